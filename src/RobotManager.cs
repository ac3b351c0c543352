/*
 * Spawns a random robot prefab at a given transform, initializes it with a player index and tracks
 * it in robotList; each frame, robots reporting repaired are dropped from that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotManager : MonoBehaviour
{

    public GameObject[] robotPrefabs;
    public List<GameObject> robotList;

    GameObject[] players;
    public Transform[] spawnPositions;

    GameObject GenerateRobot(int playerIndex, Transform transform)
    {
        GameObject currentRobot;
        // The integer Random.Range excludes its max, so three prefabs give an index of 0, 1 or 2.
        int randomIndex = Random.Range(0, robotPrefabs.Length);

        currentRobot = Instantiate(robotPrefabs[randomIndex], transform.position, Quaternion.identity);
        currentRobot.GetComponent<RobotScript>().GenerateRobot(playerIndex);
        robotList.Add(currentRobot);

        return robotList[robotList.Count - 1];
    }


    void Start()
    {

    }

    public GameObject SpawnRobot(int playerIndex, Transform transform)
    {
        players = GameObject.FindGameObjectsWithTag("Player");

        return GenerateRobot(playerIndex, transform);
    }

    void Update()
    {
        if (robotList.Count > 0)
        {
            // Iterating a ToArray copy lets Remove run without breaking the enumeration.
            foreach (GameObject robot in robotList.ToArray())
            {
                if (robot.GetComponent<RobotScript>().robot.isRepaired == true)
                {
                    // This only stops tracking; the GameObject stays in the scene.
                    robotList.Remove(robot);
                }
            }
        }
    }
}

using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ToolSpawnerScript : MonoBehaviour
{
    public List<GameObject> spawnPoints;
    //Collections of spawn point objects that are to be randomly shuffled.
    public List<GameObject> shuffledSpawnPoints;
    //This is a list that will be used to iterate through all the tools once, in a random order.
    public List<int> availableTools;

    public List<ToolToSpawn> tools = new List<ToolToSpawn>();

    private void Start()
    {
        //Orders the spawn points randomly, saves them in the shuffledSpawnPoints list.
        shuffledSpawnPoints = spawnPoints.OrderBy(x => Random.value).ToList();
        //removes the extra spawn points
        shuffledSpawnPoints.RemoveAt(11);
        // Removes index 11 before 10 so that the first removal doesn't shift the second. This
        // needs exactly 12 spawn points and leaves ten.
        shuffledSpawnPoints.RemoveAt(10);

        for (int i = 0; i < 10; i++)
        {
            ToolToSpawn toolToSpawn = new ToolToSpawn();
            tools.Add(toolToSpawn);
            int rand = Random.Range(0, availableTools.Count);
            toolToSpawn.spawnPoint = shuffledSpawnPoints[i];
            toolToSpawn.toolNumber = availableTools[rand];
            // Removing the drawn entry keeps a tool from spawning twice; availableTools needs at
            // least ten entries.
            availableTools.RemoveAt(rand);
        }

        for(int i = 0; i < shuffledSpawnPoints.Count; i++)
        {
            tools[i].spawnPoint.GetComponent<ToolSpawnPointScript>().SpawnTool(tools[i].toolNumber);
        }
    }
}
public class ToolToSpawn
{
    public GameObject spawnPoint;
    public int toolNumber;
}

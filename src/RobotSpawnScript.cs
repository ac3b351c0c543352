using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RobotSpawnScript : MonoBehaviour
{
    public bool gameStarted = false;
    private bool isMoving = false;
    public RobotManager robotManager;
    private bool canSpawn = true;
    [SerializeField]
    private GameObject assignedRobotObj;
    private Robot assignedRobot;
    public int playerIndex = 1;

    private void Start()
    {
        if(robotManager == null)
        {
            robotManager = GameObject.Find("RobotManager").GetComponent<RobotManager>();
        }
    }

    /// <summary>
    /// isMoving makes the walk-away coroutine start only once. Destroying the robot past z -15 and
    /// setting canSpawn lets the next robot spawn on a later frame.
    /// </summary>
    private void Update()
    {
        if (gameStarted == true)
        {
            
            if (assignedRobot != null)
            {
                if (assignedRobot.isRepaired && !isMoving)
                {
                    isMoving = true;
                    StartCoroutine(MoveForward(assignedRobotObj));
                }

                if (assignedRobotObj.transform.position.z < -15f)
                {
                    Destroy(assignedRobotObj);
                    assignedRobot = null;
                    canSpawn = true;
                }
            }
            else if(assignedRobot==null && canSpawn == true)
            {
                SpawnRobot();
            }
        }
    }

    public void SpawnRobot()
    {
        if (canSpawn)
        {
            GameObject go= robotManager.SpawnRobot(playerIndex, transform);
            canSpawn = false;
            isMoving = false;
            assignedRobotObj = go;
            // Robot is a class, so this is the same instance that RobotScript updates, and changes
            // to isRepaired show here directly.
            assignedRobot = assignedRobotObj.GetComponent<RobotScript>().robot;
            StartCoroutine(MoveForward(go));
        }
    }
    /// <summary>
    /// Restarts itself after each 0.01 second wait, moving 7 * deltaTime along -z per step.
    /// Unrepaired robots stop once z is at or below -7.46, or once repaired on the way in, as Update
    /// then starts the walk-away; repaired ones keep going until Update destroys them.
    /// </summary>
    IEnumerator MoveForward(GameObject robot)
    {
        //If robot has been fully repaired
        if(robot.GetComponent<RobotScript>().robot.isRepaired)
        {
            robot.transform.position += new Vector3(0, 0, -7 * Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
            if(robot!=null)
            StartCoroutine(MoveForward(robot));
        }
        else//Else if it has not, then move up to spawn point. 
        {
            if (robot.transform.position.z > -7.46f)
            {
                robot.transform.position += new Vector3(0, 0, -7 * Time.deltaTime);
                yield return new WaitForSeconds(0.01f);
                if (!robot.GetComponent<RobotScript>().robot.isRepaired)
                StartCoroutine(MoveForward(robot));
            }
        }
    }
    
}

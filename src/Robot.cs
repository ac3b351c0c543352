/*
 * Records one robot's repair state: the player it belongs to, the copied tools it still needs, the
 * range its repair count is rolled from, and its interaction target.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Robot
{
    [HideInInspector]
    public bool isRepairing;
    public Tool repairingTool;
    public bool isRepaired;
    public RepairStage repairStage;
    [HideInInspector]
    public RobotManager robotManager;
    public int assignedPlayer=-1;
    public List<Tool> Repairs = new List<Tool>();
    public int numRepairs = 0;
    public int minRepairs = 1;
    public int maxRepairs = 4;
    public GameObject robotPrefab;
    public PlayerInteractionTarget interactionTarget;
}

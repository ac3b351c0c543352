/*
 * Runs one robot's repair minigame. GenerateRobot must run first: it fetches the game manager,
 * copies each tool's data, rolls a set of distinct repairs and subscribes OnInteract. When the
 * assigned player interacts with a matching tool, OnInteract dispatches by tool type. Instant and
 * repeat handlers advance repairProgress, shrink that repair's bubble and score once. Held repairs
 * are advanced per frame in Update instead. Each completion calls CheckRepairsRemaining, which
 * marks the robot repaired when none remain and shows the animation and effect of the
 * alphabetically first unfinished tool.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RobotScript : MonoBehaviour
{
    [SerializeField]
    ToolManager toolManager;
    /// <summary>
    /// Filled in GenerateRobot from every ToolManager object. AssignTool deep-copies random entries
    /// from it, so progress on a robot lands on the copies, not on these.
    /// </summary>
    List<Tool> toolList = new List<Tool>();

    [SerializeField]
    public Robot robot = new Robot();
    RobotManager robotManager;
    GameManager gm;

    public Sprite empty;

    public Animator animator;

    public GameObject[] particleEffects;
    public GameObject genericParticleEffect;

    /// <summary>
    /// Objects tagged Player currently inside this robot's trigger.
    /// </summary>
    List<GameObject> Players = new List<GameObject>();

    private void Start()
    {
    }

    /// <summary>
    /// Called from CheckRepairsRemaining once nothing is left. Clearing Repairs makes the
    /// PlayToolAnimation call that follows fall back to Idle with every effect off, and it ends
    /// Update's loop.
    /// </summary>
    private void CompleteRepair(Robot robot)
    {
        robot.repairStage = RepairStage.REPAIRED;
        robot.isRepairing = false;
        robot.repairingTool = null;
        robot.Repairs.Clear();
    }

    /// <summary>
    /// Each press adds the held tool's progressIncrement to the repair and subtracts it from the
    /// bubble fill. With 0.25, four presses take progress from 0 to 1 and the fill from 1 to 0.
    /// Crossing 1 pays 200 points once, resets the fill to 1 with the empty sprite and completes
    /// the repair. With isFriendly false it does nothing.
    /// </summary>
    private void OnInteractRepeat(int repairIndex, Tool heldTool, bool isFriendly, GameObject player)
    {
        if (isFriendly)
        {
            Tool t = robot.Repairs[repairIndex];
            gm.sounds.PlayOneShot(t.audio);
            t.repairProgress += heldTool.progressIncrement;
            if (robot.assignedPlayer == 1)
            {
                gm.bubbleP1positions[repairIndex].fillAmount -= heldTool.progressIncrement;
            }
            if (robot.assignedPlayer == 2)
            {
                gm.bubbleP2positions[repairIndex].fillAmount -= heldTool.progressIncrement;
            }

            if (t.repairProgress >= 1)
            {
                // OnInteract only sends friendly calls for unfinished repairs, so points are added
                // on the press that first reaches 1.
                if (!t.isComplete)
                {
                    if (robot.assignedPlayer == 1)
                    {
                        gm.player1Score += 200;
                        gm.bubbleP1positions[repairIndex].fillAmount = 1;
                        gm.bubbleP1positions[repairIndex].sprite = empty;
                    }
                    else if (robot.assignedPlayer == 2)
                    {
                        gm.player2Score += 200;
                        gm.bubbleP2positions[repairIndex].fillAmount = 1;
                        gm.bubbleP2positions[repairIndex].sprite = empty;
                    }
                }
                t.isComplete = true;

                // This may clear robot.Repairs; t is still held locally, so the icon write below
                // still reaches the finished tool.
                CheckRepairsRemaining();

                t.icon = empty;

                gm.p1ScoreText.text = gm.player1Score.ToString();
                gm.p2ScoreText.text = gm.player2Score.ToString();
            }
        }
    }

    /// <summary>
    /// Only flags the repair. Update then advances it every frame and pays 300 points when it
    /// finishes.
    /// </summary>
    private void OnInteractHeld(int repairIndex, Tool heldTool, bool isFriendly, GameObject player)
    {
        if (isFriendly)
        {
            Tool t = robot.Repairs[repairIndex];

            t.isRepairing = true;

            gm.sounds.PlayOneShot(t.audio);
        }
    }

    /// <summary>
    /// Finishes the repair in one interaction for 100 points; it leaves the bubble's fill as is and
    /// only swaps its sprite to empty.
    /// </summary>
    private void OnInteractInstant(int repairIndex, Tool heldTool, bool isFriendly, GameObject player)
    {
        if (isFriendly)
        {
            Tool t = robot.Repairs[repairIndex];
            gm.sounds.PlayOneShot(t.audio);
            t.repairProgress = 1;

            //ADD SCORE
            if (!t.isComplete)
            {
                if (robot.assignedPlayer == 1)
                {
                    gm.player1Score += 100;
                    gm.bubbleP1positions[repairIndex].sprite = empty;
                }
                else if (robot.assignedPlayer == 2)
                {
                    gm.player2Score += 100;
                    gm.bubbleP2positions[repairIndex].sprite = empty;
                }
            }

            t.isComplete = true;

            CheckRepairsRemaining();

            t.icon = empty;

            gm.p1ScoreText.text = gm.player1Score.ToString();
            gm.p2ScoreText.text = gm.player2Score.ToString();
        }
    }

    /// <summary>
    /// Parses what remains after removing "Player" from the object's name, e.g. "Player2" gives 2;
    /// int.Parse throws if that is not a whole number.
    /// </summary>
    int GetPlayerIndex(GameObject player)
    {
        return int.Parse(player.name.Replace("Player", ""));
    }

    /// <summary>
    /// Subscribed in GenerateRobot. Only the assigned player's tool does work here: the other
    /// branch passes isFriendly false, and every handler returns without effect on that.
    /// </summary>
    void OnInteract(GameObject player)
    {

        int playerIndex = GetPlayerIndex(player);
        Debug.Log("Player index: " + playerIndex);

        if (playerIndex == robot.assignedPlayer)
        {
            PlayerHolding playerHolder = player.GetComponent<PlayerHolding>();

            if (playerHolder.isHoldingTool)
            {
                Tool holding = playerHolder.heldTool.tool;
                Debug.Log("is holding tool: " + holding.name);
                string toolCheckResult = "incorrect tool";
                //Check all repairs in robot.
                for (int i = 0; i < robot.Repairs.Count; i++)
                {
                    if (holding.name == robot.Repairs[i].name && !robot.Repairs[i].isComplete)
                    {
                        toolCheckResult = "correct tool detected";

                        switch (holding.toolType)
                        {
                            case Tool.ToolType.HELD:
                                OnInteractHeld(i, holding, true, player);
                                break;
                            case Tool.ToolType.INSTANT:
                                OnInteractInstant(i, holding, true, player);
                                break;
                            case Tool.ToolType.REPEAT:
                                OnInteractRepeat(i, holding, true, player);
                                break;
                        }

                        // Fires the held tool's particle burst for a matched repair of any type.
                        playerHolder.heldTool.OnCorrectInteract();
                    }
                }
                Debug.Log(toolCheckResult);
            }
        }
        else
        {
            PlayerHolding playerHolder = player.GetComponent<PlayerHolding>();

            if (playerHolder.isHoldingTool)
            {
                Tool holding = playerHolder.heldTool.tool;
                Debug.Log("is holding tool: " + holding.name);
                for (int i = 0; i < robot.Repairs.Count; i++)
                {
                    if (holding.name == robot.Repairs[i].name)
                    {
                        switch (holding.toolType)
                        {
                            case Tool.ToolType.HELD:
                                OnInteractHeld(i, holding, false, player);
                                break;
                            case Tool.ToolType.INSTANT:
                                OnInteractInstant(i, holding, false, player);
                                break;
                            case Tool.ToolType.REPEAT:
                                OnInteractRepeat(i, holding, false, player);
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts unfinished repairs. At zero it sets isRepaired, which RobotSpawnScript's Update
    /// watches to move the robot off, and calls CompleteRepair. The animation is refreshed either
    /// way, so the next unfinished tool is shown.
    /// </summary>
    private void CheckRepairsRemaining()
    {
        int numRepairsLeft = 0;
        for(int i = 0; i < robot.Repairs.Count; i++)
        {
            if (!robot.Repairs[i].isComplete)
            {
                numRepairsLeft++;
            }
        }

        if(numRepairsLeft <= 0)
        {
            robot.isRepaired = true;
            CompleteRepair(robot);
        }
        else
        {
            robot.isRepaired = false;
        }
        
        PlayToolAnimation();
    }

    /// <summary>
    /// Plays the animator state and particle effect named after the unfinished tool that sorts
    /// first by name; e.g. unfinished wrench and hammer play hammer. With none left it plays Idle
    /// and passes null, turning every effect off.
    /// </summary>
    public void PlayToolAnimation()
    {
        
        List<Tool> incompleteList = new List<Tool>();
        foreach(Tool tool in robot.Repairs)
        {
            if(!tool.isComplete)
                incompleteList.Add(tool);
        }

        incompleteList = incompleteList.OrderBy(x => x.name).ToList();

        if (incompleteList.Count > 0)
        {
            animator.Play(incompleteList[0].name);
        }
        else
        {
            animator.Play("Idle");
        }
        //Play Effect for tool
        if (incompleteList.Count > 0)
            PlayParticleEffectForTool(incompleteList[0].name);
        else
            PlayParticleEffectForTool(null);
    }

    /// <summary>
    /// Deactivates every effect first so that at most one is active. A tool without an effect of
    /// the same name falls back to the generic one, and a null name, once nothing is left to
    /// repair, leaves every effect off.
    /// </summary>
    public void PlayParticleEffectForTool(string toolName)
    {
        GameObject foundEffect = null;

        genericParticleEffect.SetActive(false);
        foreach (GameObject go in particleEffects)
        {
            go.SetActive(false);
            if (go.name == toolName)
            {
                foundEffect = go;
            }
        }
        if (foundEffect == null)
        {
            foundEffect = genericParticleEffect;
        }

        foundEffect.SetActive(toolName != null);
    }

    /// <summary>
    /// Advances each repair flagged by OnInteractHeld at progressIncrement per second, so 0.25
    /// takes four seconds, and shows 1 minus progress in its bubble. On reaching 1 it pays 300
    /// points once and resets the bubble.
    /// </summary>
    void Update()
    {
        //If robot has repairs...
        if (robot.Repairs.Count > 0)
        {
            //Iterate through repairs - check if one is being repaired.
            for (int i = 0; i < robot.Repairs.Count; i++)
            {
                if (robot.Repairs[i].isRepairing)
                {
                    robot.Repairs[i].repairProgress += robot.Repairs[i].progressIncrement * Time.deltaTime;
                 
                    if (robot.assignedPlayer == 1)
                    {
                        gm.bubbleP1positions[i].fillAmount = 1 - robot.Repairs[i].repairProgress;
                    }
                    if (robot.assignedPlayer == 2)
                    {
                        gm.bubbleP2positions[i].fillAmount = 1 - robot.Repairs[i].repairProgress;
                    }
                    
                    if (robot.Repairs[i].repairProgress >= 1)
                    {
                        if (!robot.Repairs[i].isComplete)
                        {
                            //Update UI
                            if (robot.assignedPlayer == 1)
                            {
                                gm.bubbleP1positions[i].fillAmount = 1;
                            }
                            if (robot.assignedPlayer == 2)
                            {
                                gm.bubbleP2positions[i].fillAmount = 1;
                            }
                            //Update icon
                            if (robot.assignedPlayer == 1)
                            {
                                gm.bubbleP1positions[i].sprite = empty;
                            }
                            if (robot.assignedPlayer == 2)
                            {
                                gm.bubbleP2positions[i].sprite = empty;
                            }
                            
                            //Update score
                            if (robot.assignedPlayer == 1)
                            {
                                gm.player1Score += 300;
                            }
                            else if (robot.assignedPlayer == 2)
                            {
                                gm.player2Score += 300;
                            }
                            gm.p1ScoreText.text = gm.player1Score.ToString();
                            gm.p2ScoreText.text = gm.player2Score.ToString();
                        }
                        // Marked complete before CheckRepairsRemaining counts, and isRepairing is
                        // cleared so progress stops. If that call empties Repairs, the loop ends
                        // because its count is re-read each pass.
                        robot.Repairs[i].isComplete = true;
                        robot.Repairs[i].isRepairing = false;
                        //Check if Repair Complete(All complete)
                        CheckRepairsRemaining();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets gm and the tool list that every other method here relies on. It resets the robot, rolls
    /// its repair count, assigns that many distinct tools with their bubbles, hooks OnInteract and
    /// shows the first tool's animation.
    /// </summary>
    public void GenerateRobot(int playerIndex)
    {
        gm = GameManager.Instance;
        toolManager = GameObject.Find("ToolManager").GetComponent<ToolManager>();
        foreach (GameObject toolObj in toolManager.toolList)
        {
            toolList.Add(toolObj.GetComponent<ToolScript>().tool);
        }
        robotManager = GameObject.Find("RobotManager").GetComponent<RobotManager>();

        robot.assignedPlayer = playerIndex;
        robot.isRepaired = false;
        robot.isRepairing = false;
        robot.repairingTool = null;
        robot.Repairs.Clear();
        robot.repairStage = RepairStage.BROKEN;

        // The integer overload excludes the maximum, so 1 and 4 give 1 to 3 repairs.
        robot.numRepairs = Random.Range(robot.minRepairs, robot.maxRepairs);

        for (int i = 0;i < robot.numRepairs;i++)
        {
            AssignTool();
        }
        robot.interactionTarget = GetComponentInChildren<PlayerInteractionTarget>();
        robot.interactionTarget.OnInteract += OnInteract;
        robot.robotManager = GameObject.Find("RobotManager").GetComponent<RobotManager>();


        PlayToolAnimation();
    }

    /// <summary>
    /// Redraws until a tool name not yet on the robot comes up, adds that copy, and sets the bubble
    /// at its index to the tool's icon for player 1 or 2.
    /// </summary>
    public void AssignTool()
    {
        int num = 0;
        Tool useTool=new Tool();
        bool alreadyContains = false;
        
        do
        {
            alreadyContains = false;
            num = Random.Range(0, toolList.Count);
            // A copy, so this robot's progress and completion flags are its own.
            useTool = ToolManager.DeepCopy(toolList[num]);
            for (int i = 0; i < robot.Repairs.Count; i++)
            {
                if (useTool.name == robot.Repairs[i].name)
                {
                    alreadyContains = true;
                }
            }
        } while (alreadyContains == true);

        robot.Repairs.Add(useTool);

        if (robot.assignedPlayer == 1)
        {
            gm.bubbleP1positions[robot.Repairs.Count-1].sprite = robot.Repairs[robot.Repairs.Count - 1].icon;
        }
        if (robot.assignedPlayer == 2)
        {
            gm.bubbleP2positions[robot.Repairs.Count - 1].sprite = robot.Repairs[robot.Repairs.Count - 1].icon;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Players.Add(col.gameObject);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Players.Remove(col.gameObject);
        }
    }
}

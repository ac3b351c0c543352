using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example as a player would, through its typed commands.</summary>
static class Play
{
    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Program.Execute(command);
            }
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A fresh GameScene, both pads joined, the intro run up to PLAY.</summary>
    public static GameManager StartRound()
    {
        Program.Start();
        Run("1 a1", "2 a1", "wait 3.5");
        Assert.Equal(GameState.PLAY, GameManager.Instance.currentState);
        return GameManager.Instance;
    }

    /// <summary>A round whose player 1 robot wants a repair of that type.</summary>
    public static (RobotScript robot, Tool repair) RoundWith(Tool.ToolType type)
    {
        for (int attempt = 0; attempt < 50; attempt++)
        {
            StartRound();
            Tool repair = RobotOf(1).robot.Repairs.FirstOrDefault(t => t.toolType == type);
            if (repair != null)
            {
                return (RobotOf(1), repair);
            }
        }
        throw new Xunit.Sdk.XunitException("no robot wanted a " + type + " repair");
    }

    public static GameObject Player(int number) => GameObject.Find("Player" + number);
    public static T Of<T>(int player) => Player(player).GetComponent<T>();

    public static RobotScript RobotOf(int player) =>
        Object.FindObjectsOfType<RobotScript>().Single(r => r.robot.assignedPlayer == player && !r.robot.isRepaired);

    public static ToolScript Tool(string name) => Object.FindObjectsOfType<ToolScript>().Single(t => t.tool.name == name);

    /// <summary>Sets the player down at that offset from the thing and lets the physics see it.</summary>
    public static void Place(int player, Component near, float x, float z)
    {
        Player(player).transform.position = near.transform.position + new Vector3(x, 0, z);
        Run("wait 0.02");
    }

    /// <summary>The player steps beside the tool, away from the others, and takes it.</summary>
    public static ToolScript PickUp(int player, string name)
    {
        ToolScript tool = Tool(name);
        Place(player, tool, 0, -1);
        Run(player + " a1");
        return tool;
    }

    /// <summary>Brings the tool to the player's own robot, beside the conveyor, and uses it until done.</summary>
    public static string Repair(int player, Tool repair)
    {
        PickUp(player, repair.name);
        Place(player, RobotOf(player), player == 1 ? -1.5f : 1.5f, 0);
        string output = Run(player + " a1");
        for (int press = 1; repair.toolType == global::Tool.ToolType.REPEAT && press < 10; press++)
        {
            output += Run(player + " a1");
        }
        // The tool catches up with its teleported holder before it is dropped.
        return output + Run(repair.toolType == global::Tool.ToolType.HELD ? "wait 4.1" : "wait 0.5", player + " a2");
    }
}

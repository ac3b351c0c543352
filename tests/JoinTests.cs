using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Joining with a pad, the round's intro, and the tools laid out.</summary>
public class JoinTests
{
    [Fact]
    public void EachPadTakesOnePlayerAndTheSecondStartsTheRound()
    {
        Program.Start();
        GameManager gm = GameManager.Instance;
        Image xButton = GameObject.Find("PlayerManager").GetComponent<PlayerManager>().xButton;
        Assert.True(gm.menu.activeSelf);
        Assert.False(gm.instructions.activeSelf);
        Assert.False(gm.playerScores.activeSelf);

        // The first press binds pad 1 to player 1, who only starts getting up, so the prompt stays
        // gray until that player is active.
        Play.Run("1 a1");
        Assert.Equal(PlrState.GETTING_UP, Play.Of<PlayerState>(1).state);
        Assert.Same(Program.Pads[0], Play.Of<PlayerInput>(1).controller);
        Assert.Equal(Color.gray, xButton.color);

        // A second press on the same pad leaves player 2 waiting, so one pad never takes two
        // players.
        Play.Run("1 a1", "wait 1");
        Assert.Equal(PlrState.WAITING_FOR_CONTROLLER, Play.Of<PlayerState>(2).state);
        Assert.Equal(GameState.WAITINGFORINPUT, gm.currentState);
        Assert.Equal(PlrState.ACTIVE, Play.Of<PlayerState>(1).state);
        Assert.Equal(Color.white, xButton.color);

        // Only a press on the second pad fills player 2, and that is what starts the round.
        Play.Run("2 a1");
        Assert.Same(Program.Pads[1], Play.Of<PlayerInput>(2).controller);
        Assert.Equal(PlrState.GETTING_UP, Play.Of<PlayerState>(2).state);
        Assert.Equal(GameState.ROUNDSTARTING, gm.currentState);
    }

    [Fact]
    public void TheIntroCountsDownBringsARobotToEachPlayerAndStartsTheClock()
    {
        Program.Start();
        GameManager gm = GameManager.Instance;
        string output = Play.Run("1 a1", "2 a1");
        var shown = new List<string>();
        // Polling in 0.02 s steps catches every countdown label. A label is recorded only when it
        // changes, so each one is listed once.
        while (gm.currentState == GameState.ROUNDSTARTING)
        {
            output += Play.Run("wait 0.02");
            if (gm.introTimerText.gameObject.activeSelf && shown.LastOrDefault() != gm.introTimerText.text)
            {
                shown.Add(gm.introTimerText.text);
            }
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        // The conveyor sound plays exactly once for the whole intro, not once per robot.
        Assert.Single(output.Split('\n'), line => line.Trim() == "sound: conveyorBelt");
        Assert.False(gm.menu.activeSelf);
        Assert.True(gm.spchbbl1.activeSelf && gm.spchbbl2.activeSelf && gm.playerScores.activeSelf && gm.instructions.activeSelf);

        Play.Run("wait 1");
        Assert.False(gm.introTimerText.gameObject.activeSelf);
        Assert.Equal("119", gm.gameTimerText.text);
        Assert.Contains("state PLAY", Program.Screen());
        List<GameObject> robots = GameObject.Find("RobotManager").GetComponent<RobotManager>().robotList;
        Assert.Equal(new[] { 1, 2 }, robots.Select(r => r.GetComponent<RobotScript>().robot.assignedPlayer).OrderBy(p => p));
        foreach (RobotScript robot in robots.Select(r => r.GetComponent<RobotScript>()))
        {
            // Both robots stop at the same place, with z between -7.6 and -7.46.
            Assert.InRange(robot.transform.position.z, -7.6f, -7.46f);
            List<Tool> repairs = robot.robot.Repairs;
            Assert.InRange(repairs.Count, 1, 3);
            // A robot never asks for the same tool twice.
            Assert.Equal(repairs.Count, repairs.Select(t => t.name).Distinct().Count());
            Image[] bubbles = robot.robot.assignedPlayer == 1 ? gm.bubbleP1positions : gm.bubbleP2positions;
            // The first bubbles show the repairs' icons in list order, and any bubbles after them
            // are left unchecked.
            Assert.Equal(repairs.Select(t => t.icon), bubbles.Take(repairs.Count).Select(b => b.sprite));
        }
    }

    [Fact]
    public void TheSpawnerLaysOutTheTenToolsEachWithItsOwnData()
    {
        Program.Start();
        ToolScript[] tools = Object.FindObjectsOfType<ToolScript>();
        Assert.Equal(GameScene.ToolNames.OrderBy(n => n), tools.Select(t => t.tool.name).OrderBy(n => n));
        Vector3[] spawnPoints = Object.FindObjectsOfType<ToolSpawnPointScript>().Select(p => p.transform.position).ToArray();
        Assert.All(tools, t => Assert.Contains(t.transform.position, spawnPoints));
        // Ten tools sit on ten distinct spawn points, so no two tools share a point.
        Assert.Equal(10, tools.Select(t => t.transform.position).Distinct().Count());
        GameObject[] toolList = GameObject.Find("ToolManager").GetComponent<ToolManager>().toolList;
        Assert.Equal(tools.Select(t => t.gameObject).OrderBy(t => t.name), toolList.OrderBy(t => t.name));

        // Each robot draws its repairs from these tools, and its progress is its own.
        Play.Run("1 a1", "2 a1", "wait 3.5");
        Tool repair = Play.RobotOf(1).robot.Repairs[0];
        // The repair is a separate object from the spawned tool's own data, so finishing a repair
        // leaves the tool in the scene untouched.
        Assert.NotSame(Play.Tool(repair.name).tool, repair);
        Assert.NotSame(Play.RobotOf(1).robot, Play.RobotOf(2).robot);
    }
}

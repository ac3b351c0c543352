using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Repairing robots with the right tool, scoring, and the robot cycle.</summary>
public class RepairTests
{
    /// <summary>A round whose player 1 robot wants that type; player 1 stands beside it with the tool.</summary>
    static (RobotScript robot, Tool repair, ToolScript tool, Image bubble) HoldingToolFor(Tool.ToolType type)
    {
        (RobotScript robot, Tool repair) = Play.RoundWith(type);
        // Read before the repair ends: the last one clears the robot's list.
        Image bubble = GameManager.Instance.bubbleP1positions[robot.robot.Repairs.IndexOf(repair)];
        ToolScript tool = Play.PickUp(1, repair.name);
        Play.Place(1, robot, -1.5f, 0);
        return (robot, repair, tool, bubble);
    }

    /// <summary>Scored, the bubble full and empty, and the robot on to its next unfinished repair by name, or Idle.</summary>
    static void AssertDone(RobotScript robot, Tool repair, Image bubble, int points)
    {
        Assert.True(repair.isComplete);
        Assert.Equal(points, GameManager.Instance.player1Score);
        Assert.Equal(points.ToString(), GameManager.Instance.p1ScoreText.text);
        Assert.Equal("0", GameManager.Instance.p2ScoreText.text);
        // A finished bubble is refilled to 1 and shows the robot's empty sprite.
        Assert.Equal(1, bubble.fillAmount);
        Assert.Same(robot.empty, bubble.sprite);
        // The next repair is the unfinished one whose name comes first alphabetically. The
        // animator state carries that tool's name.
        string next = robot.robot.Repairs.Where(t => !t.isComplete).Select(t => t.name).OrderBy(n => n).FirstOrDefault();
        Assert.Equal(next ?? "Idle", robot.animator.stateName);
        if (next != null)
        {
            // Only the particle effect named after the next repair is active.
            Assert.Equal(new[] { next }, robot.particleEffects.Where(e => e.activeSelf).Select(e => e.name));
        }
    }

    [Fact]
    public void AnInstantToolFinishesItsRepairAtOnceFor100()
    {
        (RobotScript robot, Tool repair, ToolScript tool, Image bubble) = HoldingToolFor(Tool.ToolType.INSTANT);
        string output = Play.Run("1 a1");

        AssertDone(robot, repair, bubble, 100);
        Assert.Contains("sound: " + tool.tool.audio.name, output);
        // The instant tool emits its whole emitAmount in one burst.
        Assert.Equal(tool.emitAmount, tool.particleEffect.particleCount);
        Assert.True(Play.Of<PlayerAnimation>(1).ik.isJabbing);
        Vector3 toRobot = robot.transform.position - Play.Player(1).transform.position;
        // After 0.6 s the player has turned to face the robot. Both directions are unit vectors
        // and must agree within 0.01.
        Play.Run("wait 0.6");
        Assert.True(Vector3.Distance(Play.Player(1).transform.forward, toRobot * (1 / toRobot.magnitude)) < 0.01f);
    }

    [Fact]
    public void ARepeatToolFinishesOnTheTenthPressFor200()
    {
        (RobotScript robot, Tool repair, _, Image bubble) = HoldingToolFor(Tool.ToolType.REPEAT);
        // Each press adds 0.1 progress, so nine presses give 0.9 and the tenth finishes.
        for (int press = 0; press < 9; press++)
        {
            Play.Run("1 a1");
        }
        Assert.Equal(0.9f, repair.repairProgress, 3);
        // The bubble drains as progress rises: 1 - 0.9 = 0.1.
        Assert.Equal(0.1f, bubble.fillAmount, 3);
        Assert.Equal(0, GameManager.Instance.player1Score);

        Play.Run("1 a1");
        AssertDone(robot, repair, bubble, 200);
    }

    [Fact]
    public void AHeldToolFinishesFourSecondsAfterOnePressFor300()
    {
        (RobotScript robot, Tool repair, _, Image bubble) = HoldingToolFor(Tool.ToolType.HELD);
        // After one press the repair runs on by itself, reaching half after 2 of its 4 seconds.
        Play.Run("1 a1", "wait 2");
        Assert.Equal(0.5f, bubble.fillAmount, 1);
        Assert.Equal(0, GameManager.Instance.player1Score);

        // Waiting 2.1 s rather than 2 gives slack past the 4 s mark.
        Play.Run("wait 2.1");
        AssertDone(robot, repair, bubble, 300);
    }

    [Fact]
    public void AToolThatNoRepairNeedsOrAnotherPlayersRobotChangesNothing()
    {
        Play.StartRound();
        RobotScript own = Play.RobotOf(1), other = Play.RobotOf(2);
        string unneeded = GameScene.ToolNames.First(n => own.robot.Repairs.All(t => t.name != n));
        Play.PickUp(1, unneeded);
        Play.Place(1, own, -1.5f, 0);
        // Player 1 presses with the unneeded tool, then drops it with a2 before taking the next
        // one.
        Play.Run("1 a1", "wait 0.5", "1 a2");

        Tool wanted = other.robot.Repairs[0];
        Play.PickUp(1, wanted.name);
        Play.Place(1, other, 1.5f, 0);
        // 4.1 s would finish a held repair, but this robot belongs to player 2.
        Play.Run("1 a1", "wait 4.1");

        Assert.All(own.robot.Repairs.Concat(other.robot.Repairs), t => Assert.False(t.isComplete));
        Assert.Equal(0, wanted.repairProgress);
        Assert.Equal(0, GameManager.Instance.player1Score + GameManager.Instance.player2Score);
    }

    [Fact]
    public void ARepairedRobotRollsAwayAndANewOneComesWithNewBubbles()
    {
        Play.StartRound();
        RobotScript robot = Play.RobotOf(1);
        List<GameObject> robotList = GameObject.Find("RobotManager").GetComponent<RobotManager>().robotList;
        // The list is copied because finishing the last repair clears the robot's own list.
        foreach (Tool repair in robot.robot.Repairs.ToList())
        {
            Play.Repair(1, repair);
        }
        Assert.True(robot.robot.isRepaired);
        // The robot leaves robotList as soon as it is repaired, before it has rolled away.
        Assert.DoesNotContain(robot.gameObject, robotList);
        Assert.Equal("Idle", robot.animator.stateName);

        Play.Run("wait 0.5");
        Assert.True(robot.transform.position.z < -8);
        Play.Run("wait 2");
        // A destroyed Unity object compares equal to null.
        Assert.True(robot == null);
        RobotScript next = Play.RobotOf(1);
        Assert.Contains(next.gameObject, robotList);
        Assert.InRange(next.transform.position.z, -7.6f, -7.46f);
        Assert.Equal(next.robot.Repairs.Select(t => t.icon), GameManager.Instance.bubbleP1positions.Take(next.robot.Repairs.Count).Select(b => b.sprite));
    }
}

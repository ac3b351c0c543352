/*
 * Checks shoving: player 1, one unit beside player 2, presses a1, and the press shoves only when
 * player 2 holds a tool. A shoved holder loses the tool, and stick input cannot move it while
 * stunned. About two seconds after the shove it is getting up, and a second later it is active and
 * can move and pick up again. The last test puts player 1 between a tool holder and its own robot
 * and expects neither a shove nor a repair.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shoving the player who holds a tool.</summary>
public class ShoveTests
{
    [Fact]
    public void AShovedHolderDropsItsToolIsStunnedAndGetsUpTwoSecondsLater()
    {
        Play.StartRound();
        ToolScript tool = Play.PickUp(2, "Hammer");
        // Player 1 stands one unit on the -x side of player 2, which is why the facing checks
        // expect +x for player 1 and -x for player 2.
        Play.Place(1, Play.Player(2).transform, -1, 0);
        string output = Play.Run("1 a1");

        Assert.Contains("sound: punch", output);
        Assert.Equal("Shove", Play.Of<PlayerAnimation>(1).animator.stateName);
        Assert.False(Play.Of<PlayerHolding>(2).isHoldingTool);
        Assert.Equal("Shoved", Play.Of<PlayerAnimation>(2).animator.stateName);
        Assert.Equal(PlrState.STUNNED, Play.Of<PlayerState>(2).state);

        Vector3 stunnedAt = Play.Player(2).transform.position;
        Play.Run("2 stick 1 0", "wait 0.6");
        Assert.Equal(stunnedAt, Play.Player(2).transform.position);
        // The dropped tool ends up lying on the floor at height 0.
        Assert.Equal(0, tool.transform.position.y);
        Assert.True(Play.Player(1).transform.forward.x > 0.99f);
        Assert.True(Play.Player(2).transform.forward.x < -0.99f);
        // Pressing a1 while stunned must not pick the tool back up.
        Play.Run("2 stick 0 0", "2 a1");
        Assert.False(tool.isBeingHeld);

        // 0.6 plus 1.4 puts this check two seconds after the shove.
        Play.Run("wait 1.4");
        Assert.Equal(PlrState.GETTING_UP, Play.Of<PlayerState>(2).state);
        Play.Run("wait 1");
        Assert.Equal(PlrState.ACTIVE, Play.Of<PlayerState>(2).state);
        Play.Run("2 a1");
        Assert.Same(tool, Play.Of<PlayerHolding>(2).heldTool);
        Play.Run("2 stick 1 0", "wait 0.5");
        // Once active, half a second of stick input must carry player 2 more than 1.5 units from
        // where it was stunned.
        Assert.True(Play.Player(2).transform.position.x > stunnedAt.x + 1.5f);
    }

    [Fact]
    public void AnEmptyHandedPlayerCannotBeShoved()
    {
        Play.StartRound();
        Play.Place(1, Play.Player(2).transform, -1, 0);
        string output = Play.Run("1 a1");

        Assert.DoesNotContain("sound: punch", output);
        Assert.Equal(PlrState.ACTIVE, Play.Of<PlayerState>(2).state);
        Assert.NotEqual("Shove", Play.Of<PlayerAnimation>(1).animator.stateName);
    }

    [Fact]
    public void AHolderPressingBesideAnotherHolderAndItsRobotNeitherShovesNorRepairs()
    {
        Play.StartRound();
        Tool repair = Play.RobotOf(1).robot.Repairs[0];
        // Player 2 takes any tool except robot 1's repair tool, so only player 1 holds that one.
        Play.PickUp(2, GameScene.ToolNames.First(n => n != repair.name));
        Play.PickUp(1, repair.name);
        // Player 2 is 2.5 units and player 1 is 1.5 units on the robot's -x side, which leaves
        // player 1 one unit from each.
        Play.Player(2).transform.position = Play.RobotOf(1).transform.position + new Vector3(-2.5f, 0, 0);
        Play.Place(1, Play.RobotOf(1), -1.5f, 0);
        string output = Play.Run("1 a1");

        Assert.DoesNotContain("sound: punch", output);
        Assert.Equal(PlrState.ACTIVE, Play.Of<PlayerState>(2).state);
        Assert.False(repair.isRepairing);
        Assert.Equal(0, repair.repairProgress);
    }
}

/*
 * Covers walking and picking up or dropping tools. The first test starts the program without
 * starting a round and feeds stick input before and after player 1 presses a1. It then checks that
 * movement starts only once the player is active. The other tests place player 1 next to a tool
 * and follow it through the prompt, highlight and look-at target, the pickup, the drop and a
 * second pickup.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Walking with the stick, picking up and dropping a tool.</summary>
public class ToolTests
{
    [Fact]
    public void TheStickWalksAnActivePlayerOnlyAndItsRingFollows()
    {
        Program.Start();
        Transform player = Play.Player(1).transform;
        // Stick input is held from the start, yet x stays at -5.5 across the first second and
        // through the a1 press, because the player is not yet active.
        Play.Run("1 stick 1 0", "wait 0.5", "1 a1", "wait 0.5");
        Assert.Equal(-5.5f, player.position.x);

        Play.Run("wait 0.6");
        Assert.Equal(PlrState.ACTIVE, Play.Of<PlayerState>(1).state);
        float start = player.position.x;
        Play.Run("wait 1");
        // One second of full stick gives about 4 units along x, with 0.1 allowed either way.
        Assert.InRange(player.position.x - start, 3.9f, 4.1f);
        Assert.Equal(0, player.position.y);
        Assert.Equal(-7.5f, player.position.z);
        Assert.True(player.forward.x > 0.99f);
        Assert.True(Play.Of<PlayerAnimation>(1).animator.GetBool(Animator.StringToHash("Walking")));
        Vector3 ring = Object.FindObjectsOfType<PlayerRingMaintainPosition>().First(r => r.transform.parent == player).transform.position;
        // The ring child tracks the player's x to three decimal places and keeps its own height of
        // 0.05.
        Assert.Equal(player.position.x, ring.x, 3);
        Assert.Equal(0.05f, ring.y, 3);

        Play.Run("1 stick 0 0", "wait 0.1");
        Assert.False(Play.Of<PlayerAnimation>(1).animator.GetBool(Animator.StringToHash("Walking")));
    }

    [Fact]
    public void APlayerInRangeOfAToolPicksItUpAndIgnoresASecondOne()
    {
        Play.StartRound();
        ToolScript[] tools = Object.FindObjectsOfType<ToolScript>();
        Play.Place(1, tools[0], 0, -1);
        Assert.True(Play.Of<PlayerInteraction>(1).xButtonPrompt.activeSelf);
        Assert.Same(tools[0].transform, Play.Of<PlayerAnimation>(1).ik.lookAtTarget);
        Assert.Equal("Highlight", tools[0].GetComponent<Animator>().stateName);

        // After the pickup the tool sits at the hold point, leaves player 1's list of interaction
        // targets, and the player itself becomes interactable.
        Play.Run("1 a1", "wait 1");
        PlayerHolding holding = Play.Of<PlayerHolding>(1);
        Assert.Same(tools[0], holding.heldTool);
        Assert.True(Vector3.Distance(tools[0].transform.position, holding.holdToolPosition.position) < 0.01f);
        PlayerInteractionTarget toolTarget = tools[0].GetComponent<PlayerInteractionTarget>();
        Assert.Empty(toolTarget.playersInRange);
        Assert.DoesNotContain(toolTarget, Play.Of<PlayerInteraction>(1).interactionTargetsInRange);
        Assert.True(Play.Of<PlayerInteractionTarget>(1).isInteractable);

        Play.Place(1, tools[1], 0, -1);
        // Pressing a1 beside a second tool while already holding one changes nothing.
        Play.Run("1 a1");
        Assert.Same(tools[0], holding.heldTool);
        Assert.False(tools[1].isBeingHeld);
    }

    [Fact]
    public void ADroppedToolFallsToTheFloorAndCanBeTakenAgain()
    {
        Play.StartRound();
        ToolScript tool = Play.PickUp(1, "Drill");
        Play.Run("wait 1");
        // While held, the drill is raised above 0.9.
        Assert.True(tool.transform.position.y > 0.9f);

        // a2 drops the tool; within a second it reaches y 0, and the player is no longer
        // interactable.
        string output = Play.Run("1 a2", "wait 1");
        Assert.False(Play.Of<PlayerHolding>(1).isHoldingTool);
        Assert.False(Play.Of<PlayerInteractionTarget>(1).isInteractable);
        Assert.Equal(0, tool.transform.position.y);
        Assert.Contains("sound: itemDrop", output);

        Play.Run("1 a1");
        Assert.Same(tool, Play.Of<PlayerHolding>(1).heldTool);
    }
}

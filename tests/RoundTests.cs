/*
 * Drives whole rounds through Play's scripted input and checks GameManager's state machine, its
 * timer and its end-of-round UI. Each test starts a round, then advances time with "wait" lines or
 * sets gm.timer directly so the round ends within a second. State, UI text, scores and
 * Time.timeScale are then asserted. A restart from the end menu destroys the manager, so the last
 * test reads the new one through GameManager.Instance.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Pausing, the round's end, restarting and quitting.</summary>
public class RoundTests
{
    [Fact]
    public void PausingStopsTimeAndResumingRunsItOn()
    {
        GameManager gm = Play.StartRound();
        // The short wait after the input lets a frame run so the pause takes effect before it is
        // checked.
        Play.Run("1 a4", "wait 0.02");
        Assert.Equal(GameState.PAUSED, gm.currentState);
        Assert.True(gm.pausedButton.gameObject.activeSelf);
        float clock = gm.timer;
        Vector3 robot = Play.RobotOf(1).transform.position;
        // A full second passes while paused; the robot's position and the timer must both stay
        // exactly as recorded.
        Play.Run("wait 1");
        Assert.Equal(robot, Play.RobotOf(1).transform.position);
        Assert.Equal(clock, gm.timer);

        // The same input resumes the round; one second later the timer has dropped by about 1,
        // with 0.05 allowed for frame timing.
        Play.Run("1 a4", "wait 1");
        Assert.Equal(GameState.PLAY, gm.currentState);
        Assert.False(gm.pausedButton.gameObject.activeSelf);
        Assert.InRange(clock - gm.timer, 0.95f, 1.05f);
    }

    [Fact]
    public void QuittingFromPauseEndsTheGame()
    {
        Play.StartRound();
        Play.Run("1 a4", "1 a3");
        Assert.True(PlayerLoop.hasQuit);
    }

    [Fact]
    public void TheClockTurnsRedAndTheRoundEndsWithAWinner()
    {
        GameManager gm = Play.StartRound();
        // One repair by player 2 gives that player a nonzero score, so the end screen names a
        // winner.
        Play.Repair(2, Play.RobotOf(2).robot.Repairs[0]);
        // 30.5 minus 0.4 leaves 30.1 and the text is still white; 0.2 more reaches 29.9 and it is
        // red, so the colour changes between those two values.
        gm.timer = 30.5f;
        Play.Run("wait 0.4");
        Assert.Equal(Color.white, gm.gameTimerText.color);
        Play.Run("wait 0.2");
        Assert.Equal(Color.red, gm.gameTimerText.color);

        gm.timer = 0.5f;
        Play.Run("wait 1");
        Assert.Equal(GameState.ROUNDFINISHED, gm.currentState);
        Assert.True(gm.endmenu.activeSelf);
        Assert.Equal("Player 2 wins!", gm.winnerText.text);
        Assert.Equal("Player 1 scored 0 points", gm.p1Text.text);
        Assert.Equal("Player 2 scored " + gm.player2Score + " points", gm.p2Text.text);
        // A timeScale of 0 freezes the scene behind the end menu.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ARoundWithoutScoresEndsInADraw()
    {
        GameManager gm = Play.StartRound();
        // With no repairs both scores stay at zero, which gives the draw text.
        gm.timer = 0.1f;
        Play.Run("wait 0.5");
        Assert.Equal("It's a draw!", gm.winnerText.text);
    }

    [Fact]
    public void TheEndMenuStartsAFreshRoundOrQuits()
    {
        GameManager gm = Play.StartRound();
        Play.Repair(1, Play.RobotOf(1).robot.Repairs[0]);
        gm.timer = 0.1f;
        Play.Run("wait 0.5", "2 a1", "wait 0.02");

        // Unity's overloaded == reports a destroyed object as null, so this checks that the old
        // manager was destroyed.
        Assert.True(gm == null);
        GameManager fresh = GameManager.Instance;
        Assert.Equal(GameState.WAITINGFORINPUT, fresh.currentState);
        Assert.Equal(0, fresh.player1Score);
        Assert.Equal("0", fresh.p1ScoreText.text);
        Assert.False(fresh.endmenu.activeSelf);
        Assert.All(new[] { 1, 2 }, p => Assert.Equal(PlrState.WAITING_FOR_CONTROLLER, Play.Of<PlayerState>(p).state));
        Assert.Equal(10, Object.FindObjectsOfType<ToolScript>().Select(t => t.tool.name).Distinct().Count());

        // Both players press a1, and 3.5 seconds carry the new round from waiting for input into
        // PLAY.
        Play.Run("1 a1", "2 a1", "wait 3.5");
        Assert.Equal(GameState.PLAY, fresh.currentState);
        fresh.timer = 0.1f;
        Play.Run("wait 0.5", "1 a2");
        Assert.True(PlayerLoop.hasQuit);
    }
}

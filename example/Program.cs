// The engine player's part, as a short example: loads GameScene, reads one command a line, turns
// it into pad input and frames, and prints the screen after each command.
//   <pad> a1..a4         pad 1 or 2 presses Action1..Action4; one frame runs
//   <pad> stick <x> <y>  the pad's left stick, -1..1, held until changed
//   wait <seconds>       frames of 1/60 s for that long
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameLength = 1f / 60;
    public static InputDevice[] Pads { get; private set; }

    /// <summary>
    /// Prints the screen once after the first frame and again after every command, until the game
    /// quits or input ends. The exit code is always 0.
    /// </summary>
    public static int Main()
    {
        Start();
        Console.WriteLine(Screen());
        // hasQuit is checked before reading, so no further line is read after a command quits the
        // game.
        for (string line; !PlayerLoop.hasQuit && (line = Console.ReadLine()) != null;)
        {
            Execute(line);
            Console.WriteLine(Screen());
        }
        return 0;
    }

    /// <summary>Loads GameScene afresh, with two untouched pads, and runs its first frame.</summary>
    public static void Start()
    {
        // Fresh pads come first, then Build is registered under the name Boot loads, then one
        // frame runs before anything is printed.
        Pads = new[] { new InputDevice(), new InputDevice() };
        PlayerLoop.scenes["GameScene"] = GameScene.Build;
        PlayerLoop.Boot("GameScene");
        PlayerLoop.RunFrame(FrameLength);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The first character of the pad number picks the index: "1" gives Pads[0] and "2" gives
        // Pads[1]. Any other first word leaves pad null.
        InputDevice pad = words.Length > 1 && (words[0] == "1" || words[0] == "2") ? Pads[words[0][0] - '1'] : null;
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // A text shown that changes meanwhile (the countdown, the clock) prints as it happens.
            var seen = UnityEngine.Object.FindObjectsOfType<Text>().ToDictionary(t => t, t => t.text);
            // The frame count is rounded: wait 2.5 runs 150 frames, and wait 0.005 runs none. A
            // quit stops the loop early.
            for (int frame = 0; frame < Math.Round(seconds / FrameLength) && !PlayerLoop.hasQuit; frame++)
            {
                PlayerLoop.RunFrame(FrameLength);
                // A Text not yet in seen counts as changed, so a label switched on mid-wait is
                // printed too. Inactive texts are not found at all.
                foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !seen.TryGetValue(t, out string was) || was != t.text))
                {
                    Console.WriteLine($"  {text.name}: \"{text.text}\"");
                    seen[text] = text.text;
                }
            }
        }
        else if (pad != null && words.Length == 4 && words[1] == "stick" &&
                 float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) &&
                 float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            // Each axis is clamped, so "stick 2 -0.5" holds (1, -0.5). No frame runs until the
            // next press or wait.
            pad.LeftStick.Set(Math.Clamp(x, -1, 1), Math.Clamp(y, -1, 1));
        }
        else if (pad != null && words.Length == 2 && Array.IndexOf(new[] { "a1", "a2", "a3", "a4" }, words[1]) is int button && button >= 0)
        {
            new[] { pad.Action1, pad.Action2, pad.Action3, pad.Action4 }[button].Press();
            // The stub's Press marks the next frame, so the one frame run here sees WasPressed and
            // later frames do not.
            PlayerLoop.RunFrame(FrameLength);
        }
        else
        {
            Console.WriteLine("commands: <pad> a1|a2|a3|a4, <pad> stick <x> <y>, wait <seconds> (pad 1 or 2)");
        }
    }

    /// <summary>The game state, the texts and images shown, the players, robots and tools.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        screen.AppendLine("state " + GameManager.Instance.currentState);
        foreach (Graphic graphic in UnityEngine.Object.FindObjectsOfType<Graphic>())
        {
            // Every Graphic the scene builds is a Text or an Image, so any non-Text is read as an
            // Image and shown by its sprite's name and fill amount.
            string shown = graphic is Text text ? "\"" + text.text + "\"" : Invariant($"{((Image)graphic).sprite} fill {((Image)graphic).fillAmount:F2}");
            // A colour is printed only when it is not white.
            string color = graphic.color.Equals(Color.white) ? "" : " " + graphic.color;
            screen.AppendLine($"  {graphic.name}: {shown}{color}");
        }
        foreach (PlayerState player in UnityEngine.Object.FindObjectsOfType<PlayerState>())
        {
            ToolScript held = player.GetComponent<PlayerHolding>().heldTool;
            // Returns false while the Walking parameter has never been set.
            bool walking = player.GetComponent<PlayerAnimation>().animator.GetBool(Animator.StringToHash("Walking"));
            bool prompt = player.GetComponent<PlayerInteraction>().xButtonPrompt.activeSelf;
            screen.AppendLine($"{player.name} {player.state} at {player.transform.position}" +
                (held != null ? " holding " + held.tool.name : "") + (walking ? ", walking" : "") + (prompt ? ", X prompt" : ""));
        }
        foreach (RobotScript robot in UnityEngine.Object.FindObjectsOfType<RobotScript>())
        {
            // A finished repair reads like "Hammer done"; one in progress shows its progress with
            // two decimals, like "Oil 0.30".
            string repairs = string.Join(", ", robot.robot.Repairs.Select(t => t.isComplete ? t.name + " done" : Invariant($"{t.name} {t.repairProgress:F2}")));
            screen.AppendLine($"robot of player {robot.robot.assignedPlayer} at {robot.transform.position}: " +
                (robot.robot.isRepaired ? "repaired" : "wants " + repairs) + ", playing " + robot.animator.stateName);
        }
        foreach (ToolScript tool in UnityEngine.Object.FindObjectsOfType<ToolScript>())
        {
            screen.AppendLine($"tool {tool.tool.name} at {tool.transform.position}" +
                (tool.isBeingHeld ? " held by " + tool.playerHoldingThis.name : "") + (tool.isHighlighted ? ", highlighted" : ""));
        }
        return screen.ToString();
    }

    static string Invariant(FormattableString text) => FormattableString.Invariant(text);
}

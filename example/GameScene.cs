// The scene "GameScene", built in code because the Unity scene file is not part of the sources:
// every object, reference and value that the game's scripts look up or read. Positions, speeds,
// radii and lengths are plain ones that make the game playable.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Tool index i means the same tool everywhere: ToolTypes[i], clips[i],
    /// toolManager.toolList[i], the numbers in toolSpawner.availableTools and a robot's
    /// particleEffects[i] all follow this order. A tool added or moved here must be added or moved
    /// in ToolTypes and in Build's clips array too.
    /// </summary>
    public static readonly string[] ToolNames =
        { "Drill", "Oil", "Extinguisher", "Hammer", "Wrench", "Tape", "Screwdriver", "Lollipop", "PowerCharger", "Reboot" };

    /// <summary>
    /// One type per entry of ToolNames, in the same order; HELD entries also get the larger
    /// progressIncrement in ToolPrefab.
    /// </summary>
    static readonly Tool.ToolType[] ToolTypes =
    {
        Tool.ToolType.HELD, Tool.ToolType.INSTANT, Tool.ToolType.HELD, Tool.ToolType.REPEAT, Tool.ToolType.REPEAT,
        Tool.ToolType.INSTANT, Tool.ToolType.REPEAT, Tool.ToolType.INSTANT, Tool.ToolType.HELD, Tool.ToolType.INSTANT
    };

    public static void Build()
    {
        // The stub's Camera.main looks for this tag, so without it Camera.main is null.
        Make(null, "Main Camera", 0, 12, -22).AddComponent<Camera>().gameObject.tag = "MainCamera";
        // Objects that scripts find by name must keep these names: the stub's GameObject.Find
        // matches the exact name, and only among active objects.
        Make(null, "Plane001", 0, 0, 0).AddComponent<Collider>();
        // One shared blank sprite, handed to every robot and to all six speech-bubble images.
        Sprite empty = new Sprite { name = "empty" };

        // Each audio manager gets an AudioSource on its own object. The stub's PlayOneShot prints
        // "sound: " and the clip's name, so these names are what the console shows.
        var sounds = Make(null, "SoundManager", 0, 0, 0).AddComponent<GamePlaySoundManagerScript>();
        sounds.gameObject.AddComponent<AudioSource>();
        sounds.buttonClick = Clip("buttonClick");
        sounds.conveyorBelt = Clip("conveyorBelt");
        sounds.itemDrop = Clip("itemDrop");
        sounds.punch = Clip("punch");
        sounds.robotComplete = Clip("robotComplete");

        var toolAudio = Make(null, "ToolAudioManager", 0, 0, 0).AddComponent<ToolAudioManagerScript>();
        toolAudio.gameObject.AddComponent<AudioSource>();
        // Each assignment sets the manager's field and puts the same clip into the array, so
        // clips[i] is the sound of ToolNames[i].
        AudioClip[] clips =
        {
            toolAudio.drill = Clip("drill"), toolAudio.oil = Clip("oil"), toolAudio.extinguisher = Clip("extinguisher"),
            toolAudio.hammer = Clip("hammer"), toolAudio.wrench = Clip("wrench"), toolAudio.tape = Clip("tape"),
            toolAudio.screwdriver = Clip("screwdriver"), toolAudio.lollipop = Clip("lollipop"),
            toolAudio.powerCharger = Clip("powerCharger"), toolAudio.reboot = Clip("reboot")
        };

        // Prefabs sit under an inactive object, so they never run.
        Transform prefabs = Make(null, "Prefabs", 0, 0, 0).transform;
        // Only the parent is switched off, and each prefab keeps its own active flag true. The
        // stub's Instantiate copies that flag and gives the clone no parent, so clones come out
        // active while the prefabs stay out of FindObjectsOfType and GameObject.Find.
        prefabs.gameObject.SetActive(false);
        var toolManager = Make(null, "ToolManager", 0, 0, 0).AddComponent<ToolManager>();
        for (int i = 0; i < ToolNames.Length; i++)
        {
            // This writes by index, so toolList must already hold at least ToolNames.Length slots.
            toolManager.toolList[i] = ToolPrefab(prefabs, i, clips[i]);
        }
        GameObject robotPrefab = RobotPrefab(prefabs, empty);

        var spawnPoints = new List<GameObject>();
        for (int i = 0; i < 12; i++)
        {
            // Two rows of six: x = -5 + 2 * (i % 6) gives -5, -3, -1, 1, 3, 5, and z is -10 for
            // the first six and -13 for the rest. For example, i = 7 gives ToolSpawnPoint8 at (-3,
            // 0, -13).
            var spawnPoint = Make(null, "ToolSpawnPoint" + (i + 1), -5 + 2 * (i % 6), 0, i < 6 ? -10 : -13)
                .AddComponent<ToolSpawnPointScript>();
            spawnPoint.toolManager = toolManager;
            spawnPoints.Add(spawnPoint.gameObject);
        }
        var toolSpawner = Make(null, "ToolSpawner", 0, 0, 0).AddComponent<ToolSpawnerScript>();
        toolSpawner.spawnPoints = spawnPoints;
        toolSpawner.shuffledSpawnPoints = new List<GameObject>();
        // The numbers 0 to ToolNames.Length - 1 (0..9 here) are indexes into toolManager.toolList,
        // one per tool.
        toolSpawner.availableTools = Enumerable.Range(0, ToolNames.Length).ToList();

        var robotManager = Make(null, "RobotManager", 0, 0, 0).AddComponent<RobotManager>();
        robotManager.robotPrefabs = new[] { robotPrefab };
        robotManager.robotList = new List<GameObject>();
        // Player 1's spawner stands at x -3 and player 2's at x 3, the same x as the speech
        // bubbles built below. The players start further out, at x -5.5 and 5.5.
        GameObject sp1 = RobotSpawner(robotManager, 1, -3);
        GameObject sp2 = RobotSpawner(robotManager, 2, 3);

        // The UI.
        Transform canvas = Make(null, "Canvas", 0, 0, 0).transform;
        GameObject menu = Make(canvas, "Menu", 0, 0, 0);
        Label(menu.transform, "MenuText", "Press a1 to join");
        GameObject instructions = Make(canvas, "Instructions", 0, 0, 0);
        Label(instructions.transform, "InstructionsText", "a1: pick up, repair, shove  a2: drop  a4: pause");
        GameObject playerScores = Make(canvas, "PlayerScores", 0, 0, 0);
        // Texts switched off here are skipped by FindObjectsOfType, so Program neither prints them
        // in Screen nor reports their changes while they stay off.
        Text introTimerText = Label(canvas, "IntroTimer", "");
        introTimerText.gameObject.AddComponent<Animator>();
        introTimerText.gameObject.SetActive(false);
        Text gameTimerText = Label(canvas, "GameTimer", "");
        gameTimerText.gameObject.SetActive(false);
        GameObject endmenu = Make(canvas, "EndMenu", 0, 0, 0);
        endmenu.SetActive(false);
        Label(endmenu.transform, "EndHint", "a1: play again  a2: quit");
        Image pausedButton = Picture(canvas, "PausedButton", new Sprite { name = "paused" });
        pausedButton.gameObject.SetActive(false);
        Image xButton = Picture(canvas, "XButton", new Sprite { name = "xButton" });

        var gm = Make(null, "GameManager", 0, 0, 0).AddComponent<GameManager>();
        gm.sounds = sounds;
        gm.introTimerText = introTimerText;
        gm.gameTimerText = gameTimerText;
        // These three labels sit under the inactive EndMenu, so they stay hidden with it.
        gm.winnerText = Label(endmenu.transform, "WinnerText", "");
        gm.p1Text = Label(endmenu.transform, "P1Text", "");
        gm.p2Text = Label(endmenu.transform, "P2Text", "");
        gm.pausedButton = pausedButton;
        // The out argument fills the manager's array with the bubble's three images, in the order
        // Bubble1, Bubble2, Bubble3.
        gm.spchbbl1 = SpeechBubble("SpeechBubble1", -3, empty, out gm.bubbleP1positions);
        gm.spchbbl2 = SpeechBubble("SpeechBubble2", 3, empty, out gm.bubbleP2positions);
        gm.sp1 = sp1;
        gm.sp2 = sp2;
        gm.menu = menu;
        gm.endmenu = endmenu;
        gm.instructions = instructions;
        gm.playerScores = playerScores;
        gm.p1ScoreText = Label(playerScores.transform, "P1Score", "0");
        gm.p2ScoreText = Label(playerScores.transform, "P2Score", "0");
        // Private fields are set by reflection. If the name does not match a private instance
        // field of GameManager, GetField returns null and SetValue throws a
        // NullReferenceException. The value must also have the field's type (3f, not 3), or
        // SetValue throws an ArgumentException.
        Serialized(gm, "maxIntroTimer", 3f);
        Serialized(gm, "maxGameTimer", 120f);

        var playerManager = Make(null, "PlayerManager", 0, 0, 0).AddComponent<PlayerManager>();
        // Player1 comes first in the list and stands at x -5.5, Player2 at x 5.5, both at z -7.5.
        playerManager.playerInputs = new List<PlayerInput> { Player("Player1", -5.5f), Player("Player2", 5.5f) };
        playerManager.xButton = xButton;
    }

    /// <summary>
    /// The parent is set first because the stub's parent setter keeps the world position. The local
    /// position set afterwards is therefore relative to the parent: Make(tool.transform,
    /// "Particles", 0, 0.5f, 0) puts the particles half a unit above the tool, wherever the tool
    /// is.
    /// </summary>
    static GameObject Make(Transform parent, string name, float x, float y, float z)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static Text Label(Transform parent, string name, string text)
    {
        var label = Make(parent, name, 0, 0, 0).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(Transform parent, string name, Sprite sprite)
    {
        var image = Make(parent, name, 0, 0, 0).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>Sets a private [SerializeField] by name, as Unity's scene loader does.</summary>
    static void Serialized(object component, string field, object value) => component.GetType()
        .GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    static GameObject ToolPrefab(Transform prefabs, int index, AudioClip clip)
    {
        // Each prefab takes the tool's name, so a spawned clone is called, for example,
        // "Drill(Clone)".
        GameObject tool = Make(prefabs, ToolNames[index], 0, 0, 0);
        tool.tag = "Tool";
        var script = tool.AddComponent<ToolScript>();
        script.tool = new Tool
        {
            name = ToolNames[index],
            toolType = ToolTypes[index],
            progressIncrement = ToolTypes[index] == Tool.ToolType.HELD ? 0.25f : 0.1f,
            icon = new Sprite { name = ToolNames[index] + "Icon" },
            audio = clip
        };
        // Interaction priorities in this scene are 1 for tools, 2 for robots and 3 for players.
        tool.AddComponent<PlayerInteractionTarget>().priority = 1;
        tool.AddComponent<SphereCollider>().isTrigger = true;
        tool.AddComponent<Collider>();
        tool.AddComponent<Rigidbody>();
        Animator animator = tool.AddComponent<Animator>();
        // These states are added with length 0, so in the stub Animator they last until another
        // state is entered.
        animator.AddState("Highlight");
        animator.AddState("Unhighlight");
        Make(tool.transform, "Mesh", 0, 0, 0).AddComponent<MeshRenderer>();
        script.particleEffect = Make(tool.transform, "Particles", 0, 0.5f, 0).AddComponent<ParticleSystem>();
        return tool;
    }

    static GameObject RobotPrefab(Transform prefabs, Sprite empty)
    {
        GameObject robot = Make(prefabs, "Robot", 0, 0, 0);
        var script = robot.AddComponent<RobotScript>();
        script.empty = empty;
        script.animator = robot.AddComponent<Animator>();
        // One effect per tool, in ToolNames order, so particleEffects[i] belongs to ToolNames[i].
        // Each is an inactive child two units above the robot.
        script.particleEffects = ToolNames.Select(name => Effect(robot.transform, name)).ToArray();
        script.genericParticleEffect = Effect(robot.transform, "Generic");
        script.robot = new Robot { minRepairs = 1, maxRepairs = 4 };
        GameObject target = Make(robot.transform, "RobotTarget", 0, 0, 0);
        // The tag, the interaction target and the 1.5-unit trigger sit on the RobotTarget child,
        // not on the robot root, so a search by the "Robot" tag finds the child.
        target.tag = "Robot";
        target.AddComponent<PlayerInteractionTarget>().priority = 2;
        SphereCollider range = target.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 1.5f;
        return robot;
    }

    static GameObject Effect(Transform robot, string name)
    {
        GameObject effect = Make(robot, name, 0, 2, 0);
        effect.AddComponent<ParticleSystem>();
        // The effect itself is switched off, and the clone copies that flag, so in every spawned
        // robot the effects start hidden.
        effect.SetActive(false);
        return effect;
    }

    /// <summary>Up the conveyor: its robot rolls down -z to a stop at about z -7.5.</summary>
    static GameObject RobotSpawner(RobotManager robotManager, int playerIndex, float x)
    {
        var spawner = Make(null, "RobotSpawner" + playerIndex, x, 0, 0).AddComponent<RobotSpawnScript>();
        spawner.robotManager = robotManager;
        spawner.playerIndex = playerIndex;
        return spawner.gameObject;
    }

    static GameObject SpeechBubble(string name, float x, Sprite empty, out Image[] bubbles)
    {
        // The bubble sits 3.5 units up at z -7.5, the robot's stop line, at the spawner's x.
        GameObject speechBubble = Make(null, name, x, 3.5f, -7.5f);
        speechBubble.AddComponent<LookTowardsCameraScript>();
        // Range(1, 3) gives 1, 2, 3, so the images are named, for example, "SpeechBubble1Bubble2".
        bubbles = Enumerable.Range(1, 3).Select(i => Picture(speechBubble.transform, name + "Bubble" + i, empty)).ToArray();
        // The bubble is switched off after its images are added, so the images stay out of
        // Program's Screen until the bubble is switched on.
        speechBubble.SetActive(false);
        return speechBubble;
    }

    static PlayerInput Player(string name, float x)
    {
        GameObject player = Make(null, name, x, 0, -7.5f);
        player.tag = "Player";
        player.AddComponent<CharacterController>().radius = 0.75f;
        SphereCollider range = player.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 0.75f;
        var target = player.AddComponent<PlayerInteractionTarget>();
        target.priority = 3;
        // A player can be shoved only while holding a tool.
        target.isInteractable = false;
        var state = player.AddComponent<PlayerState>();
        var input = player.AddComponent<PlayerInput>();
        var movement = player.AddComponent<PlayerMovement>();
        movement.speed = 4;
        movement.rotationSnappyness = 0.2f;
        var animation = player.AddComponent<PlayerAnimation>();
        var holding = player.AddComponent<PlayerHolding>();
        var interaction = player.AddComponent<PlayerInteraction>();
        player.AddComponent<PlayerHittable>();

        GameObject model = Make(player.transform, "Model", 0, 0, 0);
        animation.animator = model.AddComponent<Animator>();
        // GetUp lasts 1 s, after which the stub Animator falls back to the entry state and calls
        // GettingUpStateBehaviour's OnStateExit. Shove lasts 0.5 s, and Shoved stays until another
        // state is entered.
        animation.animator.AddState("GetUp", 1, ScriptableObject.CreateInstance<GettingUpStateBehaviour>());
        animation.animator.AddState("Shove", 0.5f);
        animation.animator.AddState("Shoved");
        var ik = model.AddComponent<PlayerIK>();
        // Local offsets in front of the player: the reach point and the held tool at (0, 1, 0.6),
        // and the jab target twice as far out at (0, 1, 1.2).
        ik.reachTowards = Make(player.transform, "ReachPoint", 0, 1, 0.6f).transform;
        ik.jabTarget = Make(player.transform, "JabTarget", 0, 1, 1.2f).transform;
        ik.playerState = state;
        ik.playerMovement = movement;
        ik.reachLerp = 0.2f;
        animation.ik = ik;
        holding.playerIK = ik;
        holding.holdToolPosition = Make(player.transform, "HoldToolPosition", 0, 1, 0.6f).transform;
        interaction.xButtonPrompt = Make(player.transform, "XButtonPrompt", 0, 2.5f, 0);
        // Starts hidden; Program's Screen reports "X prompt" while it is switched on.
        interaction.xButtonPrompt.SetActive(false);
        Make(player.transform, "Ring", 0, 0.05f, 0).AddComponent<PlayerRingMaintainPosition>();
        return input;
    }
}

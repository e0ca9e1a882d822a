/*
 * Builds the game's scene in code and drives it from typed text. Build starts an empty scene and
 * wires the music, game and menu controllers through the static fields. It makes two level prefabs
 * under an inactive holder and runs one frame so that Start methods fire. Run then reads one
 * command a line, calls a menu method by name or holds a key for the asked number of frames,
 * releases the keys and prints State's one-line snapshot. Build must run before Run and State,
 * since both read the fields it sets.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: does Unity's part for the game. It builds in code what the scene holds, runs frames of 0.02 s,
/// and turns typed commands into held keys and menu clicks.
/// </summary>
public static class Program
{
	public static GameObject mainCamera;
	public static MusicController music;
	public static GameController gameController;
	public static MenuController menu;

	static void Main()
	{
		// Invariant culture makes printed numbers such as time=0.02 use a dot, so the output reads
		// the same on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build();
		Run(Console.In, Console.Out);
	}

	/// <summary>
	/// Begins an empty scene, builds the game's objects as the scene holds them, and runs the first frame.
	/// </summary>
	public static void Build()
	{
		// NewScene clears every object, routine, contact, key and the clock, so Build can run
		// again, as each test does, with nothing left from an earlier scene.
		Engine.NewScene();
		mainCamera = Make("Main Camera");
		music = Make("MusicController").AddComponent<MusicController>();
		// The two loops are separate sources on one object, told apart only by these fields.
		music.GolemLoop = music.gameObject.AddComponent<AudioSource>();
		music.SpiritLoop = music.gameObject.AddComponent<AudioSource>();
		music.GolemToSpiritFade = music.SpiritToGolemFade = 1;

		gameController = Make("GameController").AddComponent<GameController>();
		gameController.music = music;
		gameController.mainCamera = mainCamera;

		menu = Make("Menu").AddComponent<MenuController>();
		menu.music = music;
		menu.gameController = gameController;
		menu.mainMenu = Make("main", menu.gameObject);
		menu.resumeButton = Make("Resume", menu.mainMenu);
		menu.aboutMenu = Make("about", menu.gameObject);
		menu.winMenu = Make("win", menu.gameObject);
		// Only the main panel starts shown. State checks the panels in the order main, about, win.
		menu.resumeButton.SetActive(false);
		menu.aboutMenu.SetActive(false);
		menu.winMenu.SetActive(false);

		// The level prefabs, under an inactive holder so that they don't run.
		var prefabs = Make("Prefabs");
		prefabs.SetActive(false);
		// LevelTwo is built first so that LevelOne's exit can point at it. LevelTwo's exit wins
		// the game instead of leading on.
		var levelTwo = Level("LevelTwo", prefabs, "Boulder", false, 8, out var lastExit);
		lastExit.WinGame = true;
		gameController.LevelOne = Level("LevelOne", prefabs, "Runestone", true, 12, out var exit);
		exit.nextLevel = levelTwo;
		var altar = Make("Altar", gameController.LevelOne, 8).AddComponent<DeliverRunestone>();
		altar.gameObject.AddComponent<Collider2D>();
		altar.door = Make("Door", gameController.LevelOne, 10);
		altar.doorSpeed = 1;
		// The first frame runs Start on the active behaviours and moves the clock from 0 to 0.02,
		// so Run's first printed line shows time=0.02.
		Engine.Frame();
	}

	static GameObject Level(string name, GameObject prefabs, string objectName, bool isMovable, float exitX, out LevelChange exit)
	{
		var level = Make(name, prefabs);
		var spirit = Make("Spirit", level).AddComponent<SpiritScript>();
		spirit.movementSpeed = 0.1f;
		spirit.possessDelay = 0.5f;
		spirit.gameObject.AddComponent<SpriteRenderer>();
		spirit.gameObject.AddComponent<Collider2D>();
		spirit.gameObject.AddComponent<Rigidbody2D>();

		var golem = Make("Golem", level, 3, "Golem").AddComponent<GolemScript>();
		golem.movementSpeed = 0.05f;
		golem.liftDelay = 0.5f;
		golem.gameObject.AddComponent<SpriteRenderer>();
		golem.gameObject.AddComponent<Animator>();
		golem.gameObject.AddComponent<Collider2D>();
		// Make sets the world position after parenting, so x=3 under a golem at 3 gives local 0:
		// the possessable part sits on the golem and moves with it.
		var possessable = Make("Possessable", golem.gameObject, 3).AddComponent<PossessableScript>();
		possessable.possessDelay = 0.5f;
		possessable.gameObject.AddComponent<Collider2D>();

		var liftable = Make(objectName, level, 5, "Object").AddComponent<ObjectScript>();
		liftable.isMovable = isMovable;
		liftable.gameObject.AddComponent<Collider2D>();
		exit = Make("Exit", level, exitX).AddComponent<LevelChange>();
		exit.gameObject.AddComponent<Collider2D>();
		return level;
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, string tag = "Untagged")
	{
		// SetParent must come before the position set, because the position setter subtracts the
		// parent's world position.
		var gameObject = new GameObject(name) { tag = tag };
		gameObject.transform.SetParent(parent?.transform);
		gameObject.transform.position = new Vector3(x, 0, 0);
		return gameObject;
	}

	/// <summary>
	/// Reads commands, one a line, and runs their frames until the input ends or Quit is clicked; prints the state after each.
	/// </summary>
	public static void Run(TextReader input, TextWriter output)
	{
		var quit = false;
		// Quit fires this event; the flag stops both the frame loop and the reading of further
		// lines.
		Application.quitting += () => quit = true;
		// One line is printed before any command, so output has one more line than the commands
		// that ran.
		output.WriteLine(State());
		for (string line; !quit && (line = input.ReadLine()) != null;)
		{
			// Group 1 is a MenuController method name, group 2 a key, group 3 a frame count of at
			// most five digits, so int.Parse cannot overflow. A count may follow hold or wait but
			// not click, and a missing count means one frame; "wait 0" runs no frame but still
			// prints.
			var command = Regex.Match(line.Trim(), @"^(?:click (NewGame|Resume|About|BackToMain|ToggleMusic|Quit)|(?:hold (A|D|E|Q|Escape)|wait)(?: (\d{1,5}))?)$");
			if (!command.Success)
			{
				// An unreadable line runs no frame and prints no state, only this help.
				output.WriteLine($"can't read \"{line}\"; commands: hold A|D|E|Q|Escape [N], wait [N], click NewGame|Resume|About|BackToMain|ToggleMusic|Quit");
				continue;
			}
			if (command.Groups[1].Success)
				typeof(MenuController).GetMethod(command.Groups[1].Value).Invoke(menu, null);
			// Hold makes the key down on the first frame only and held for all of them. Click and
			// wait pass no key, which releases everything.
			Input.Hold(command.Groups[2].Success ? new[] { Enum.Parse<KeyCode>(command.Groups[2].Value) } : new KeyCode[0]);
			for (var frames = command.Groups[3].Success ? int.Parse(command.Groups[3].Value) : 1; frames > 0 && !quit; frames--)
				Engine.Frame();
			// Releasing after each command means "hold E" followed by another "hold E" gives two
			// separate presses.
			Input.Hold();
			output.WriteLine(State());
		}
	}

	/// <summary>
	/// One line of name=value words: what a player sees.
	/// </summary>
	static string State()
	{
		var panel = menu.mainMenu.activeSelf ? "main" : menu.aboutMenu.activeSelf ? "about" : menu.winMenu.activeSelf ? "win" : "none";
		var state = $"time={Time.time:0.00} menu={panel} resume={menu.resumeButton.activeSelf} camera={mainCamera.activeSelf} level=";
		var level = gameController.activeLevel;
		// The bool conversion is false for a destroyed level as well as for null.
		state += level ? level.name : "none";
		if (level)
		{
			foreach (Transform part in level.transform)
			{
				// Only direct children are listed, so the possessable part under the golem is not.
				// An inactive part, such as a lifted object, prints as carried.
				state += $" {part.gameObject.name}=" + (part.gameObject.activeSelf ? $"{part.position.x:0.00},{part.position.y:0.00}" : "carried");
				if (part.GetComponent<SpiritScript>())
					state += " shown=" + part.GetComponent<SpriteRenderer>().enabled;
				if (part.GetComponent<Animator>() is Animator animator)
					state += $" inGolem={animator.GetBool("inGolem")} isWalking={animator.GetBool("isWalking")} isCarrying={animator.GetBool("isCarrying")}";
			}
		}
		return state + $" GolemLoop={Loop(music.GolemLoop)} SpiritLoop={Loop(music.SpiritLoop)}";
	}

	static string Loop(AudioSource loop) => (loop.isPlaying ? "playing" : "stopped") + $"@{loop.volume:0.00}";
}

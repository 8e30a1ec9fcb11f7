// The start: does Unity's part and no more. It builds the game's scenes from the real scripts, loads scene 0 and
// runs frames for the commands read from standard input. Arguments: screen width, height, the page's source value.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Example
{
	static Font font;

	public static void Main(string[] args)
	{
		// Width and height are read only when at least two arguments are given; otherwise the
		// screen is 1024 by 768.
		Screen.width = args.Length > 1 ? int.Parse(args[0]) : 1024;
		Screen.height = args.Length > 1 ? int.Parse(args[1]) : 768;
		Application.srcValue = args.Length > 2 ? args[2] : "";
		// This must run before the first load: Engine.Load looks up scenes[level] and only logs an
		// error for an unregistered level, and Text needs the font loaded here.
		Register();
		Run(() => Application.LoadLevel(0));
		string line;
		// Input ends at end of stream or at a line reading quit, ignoring surrounding spaces.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// Runs of spaces give no empty words, so "tap  10 20" is three words; a blank line
			// gives none and prints the help.
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				Command(words);
			}
			catch (Exception e)
			{
				// A bad number (FormatException), a missing word (IndexOutOfRangeException) or an
				// unknown key name (ArgumentException) is printed and the loop goes on.
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	// The game's resources, and how each scene is built.
	public static void Register()
	{
		// Resources.Load reads from this folder, four levels above the executable, so it has to be
		// set before the font load below.
		Engine.resources = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Part/Resources");
		// One font is shared by every label Text makes; it is null when no file matches.
		font = (Font)Resources.Load("Languages/Assets/EN/GameFont");
		Engine.scenes[0] = MainMenu;
		// All twenty levels share one builder. It can tell which level it builds from
		// Application.loadedLevel, because Engine.Load sets that before calling the builder.
		for (int level = 1; level <= 20; level++)
			Engine.scenes[level] = Level;
		Engine.scenes[21] = LevelMenu;
		Engine.scenes[22] = LanguageChoice;
	}

	// Each command runs its input frames, then one frame with no input, so that what it started shows.
	static void Run(params Action[] inputs)
	{
		int scene = Application.loadedLevel;
		// The appended empty action gives n inputs n + 1 frames. A scene loaded at the end of an
		// input frame gets its Awake and Start in that last frame.
		foreach (Action input in inputs.Concat(new Action[] { () => { } }))
		{
			input();
			// Engine.Frame clears Input at its end, so each input lasts exactly one frame.
			Engine.Frame();
		}
		// Only the scene at the end is compared, so a command that leaves and returns to the same
		// scene prints nothing.
		if (scene != Application.loadedLevel)
			Console.WriteLine("-- scene " + Application.loadedLevel);
	}

	static void Command(string[] words)
	{
		// Invariant culture reads "12.5" the same under any locale. Each word is parsed when used,
		// so a bad one throws inside Main's try.
		Func<int, float> number = i => float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
		switch (words.Length == 0 ? "" : words[0])
		{
			case "tap":
				// A tap is two frames of one touch, Began and then Ended, at the same point.
				Run(() => Input.touches = new[] { new Touch { position = new Vector2(number(1), number(2)), phase = TouchPhase.Began } },
					() => Input.touches = new[] { new Touch { position = new Vector2(number(1), number(2)), phase = TouchPhase.Ended } });
				break;
			case "click":
				// Down and up in one frame. GUI.Button turns y over as Screen.height - y, so on a
				// 768-high screen "click 512 100" hits a rectangle holding y 668.
				Run(() => { Input.mousePosition = new Vector3(number(1), number(2), 0); Input.mouseButtonDown = Input.mouseButtonUp = true; });
				break;
			case "key":
				// The name must match a KeyCode member exactly, as in "key Escape".
				Run(() => Input.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1])));
				break;
			case "frames":
				// "frames 5" repeats 4 empty actions, and Run adds the fifth frame; "frames 0"
				// asks for -1 repeats and throws.
				Run(Enumerable.Repeat<Action>(() => { }, int.Parse(words[1]) - 1).ToArray());
				break;
			case "load":
				Run(() => Application.LoadLevel(int.Parse(words[1])));
				break;
			case "language":
				// The choice is stored in PlayerPrefs, then scene 0 is rebuilt.
				Run(() => { Language.SwitchLanguage(words[1]); Application.LoadLevel(0); });
				break;
			case "finish":
			case "crash":
				// Body receives the collider of Finish, which is tagged Finish and so finishes the
				// level, or of Ground, which is untagged and so crashes the rider. This only works
				// in a level, where these objects exist.
				Run(() => GameObject.Find("Body").SendMessage("OnTriggerEnter", GameObject.Find(words[0] == "finish" ? "Finish" : "Ground").GetComponent(typeof(Collider))));
				break;
			case "screen":
				// No frame runs here; the GUI buttons listed are the ones recorded by the last
				// frame's OnGUI.
				Console.WriteLine("scene " + Application.loadedLevel + ", volume " + AudioListener.volume);
				foreach (string drawn in Engine.Drawn())
					Console.WriteLine("  " + drawn);
				break;
			default:
				Console.WriteLine("commands: tap X Y, click X Y, key K, frames N, load N, language CODE, finish, crash, screen, quit");
				break;
		}
	}

	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject g = new GameObject();
		g.name = name;
		// Parenting matters: Engine.Kill destroys children with their parent.
		if (parent)
			g.transform.parent = parent.transform;
		return g;
	}

	static GUITexture Tex(GameObject g, float x, float y, float width, float height)
	{
		GUITexture texture = g.AddComponent<GUITexture>();
		texture.pixelInset = new Rect(x, y, width, height);
		// Each texture is as big as its inset and named after its object, so Drawn shows which one
		// it is.
		texture.texture = new Texture2D((int)width, (int)height);
		texture.texture.name = g.name;
		return texture;
	}

	static GUIText Text(GameObject g, string text, float x, float y, int size)
	{
		GUIText label = g.AddComponent<GUIText>();
		label.text = text;
		label.pixelOffset = new Vector2(x, y);
		label.fontSize = size;
		label.font = font;
		return label;
	}

	static void Background()
	{
		Tex(Obj("background"), 0, 0, 1024, 768).gameObject.AddComponent<menu_bg_resize>();
	}

	static void MainMenu()
	{
		InitialiseAPI api = Obj("InitialiseAPI").AddComponent<InitialiseAPI>();
		api.appId = "demo-app";
		api.appKey = "demo-key";
		api.gameId = "bike-levels";
		Obj("LanguageScreen").AddComponent<LanguageScreen>().hasLanguageScreen = true;
		Background();
		Obj("AppleButtons").AddComponent<AppleButtonJS>();
		GameObject title = Obj("title");
		Translate translate = title.AddComponent<Translate>();
		translate.myText = Text(title, "_TITLE_", 0, 600, 64);
		translate.width = 600;
		translate.height = 100;
		GUIAdjust adjust = title.AddComponent<GUIAdjust>();
		adjust.text = translate.myText;
		adjust.scale = true;
	}

	static void LevelMenu()
	{
		Background();
		select_level_menu menu = Obj("SelectLevelMenu").AddComponent<select_level_menu>();
		menu.loadingScreen = Obj("loading");
		// The loading screen exists from the start but stays hidden.
		menu.loadingScreen.SetActive(false);
		menu.startButton = Tex(Obj("start"), 412, 334, 200, 100).gameObject;
	}

	static void LanguageChoice()
	{
		Background();
		// The loaded flags replace Tex's blank textures. A missing flag file leaves null, which
		// Drawn shows as "texture none".
		Tex(Obj("EN"), 300, 334, 128, 96).texture = (Texture)Resources.Load("Languages/Assets/EN/Flag");
		Tex(Obj("ZH"), 596, 334, 128, 96).texture = (Texture)Resources.Load("Languages/Assets/ZH/Flag");
	}

	static void Level()
	{
		GameObject motorcycle = Obj("Motorcycle");
		motorcycle.AddComponent<Motorcycle_ControllerJS>();
		// Body is a child of Motorcycle, and the finish and crash commands find it by this name.
		Obj("Body", motorcycle).AddComponent<BodyTriggerJS>();
		GameObject finish = Obj("Finish");
		// BodyTriggerJS checks this tag. Ground has none, so touching it counts as a crash.
		finish.tag = "Finish";
		finish.AddComponent<Collider>();
		Obj("Ground").AddComponent<Collider>();
		GameObject camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow2DJS>().target = motorcycle.transform;

		GameObject label = Obj("LevelText");
		Text(label, "", 30, 700, 40);
		Tex(Obj("leveltextback", label), 20, 690, 220, 60);
		label.AddComponent<LevelChange>();
		GameObject time = Obj("TimeText");
		Text(time, "Time", 830, 700, 32);
		Tex(Obj("timetextback", time), 820, 690, 180, 60);
		time.AddComponent<TimeText>();
		GameObject instruction = Obj("Instruction");
		Tex(instruction, 262, 300, 500, 200);
		Text(instruction, "Reach the finish", 300, 400, 32);
		instruction.AddComponent<InstructionChange>();

		GameObject controls = Obj("MobileControlsManager");
		controls.AddComponent<mobileControls>();
		foreach (string name in new[] { "brake", "throttle", "left", "right", "undo", "ollie", "esc" })
			Tex(Obj(name, controls), 0, 0, 100, 100);
		// Finds the esc control made in the loop just above.
		GameObject esc = GameObject.Find("esc");
		Translate menuLabel = esc.AddComponent<Translate>();
		menuLabel.myText = Text(esc, "_MENU_", 0, 0, 40);
		UnifyFont unify = Obj("UnifyFont").AddComponent<UnifyFont>();
		unify.menu = esc;
		unify.level = label;
		Tex(Obj("arrows"), 300, 200, 424, 120).gameObject.AddComponent<arrowsScaleAndPosition>();
		Tex(Obj("music"), 20, 690, 64, 64).gameObject.AddComponent<musicControlJS>();
		Obj("TimeSaving").AddComponent<TimeSaving>();

		GameObject menus = Obj("InGameMenu");
		inGameMenuManagerNew manager = menus.AddComponent<inGameMenuManagerNew>();
		manager.WinScreen = ResultScreen("WinScreen", menus, true);
		manager.WinScreenLastLevel = ResultScreen("WinScreenLastLevel", menus, true);
		manager.RestartScreen = ResultScreen("RestartScreen", menus, false);
		manager.IAS = Obj("IAS", menus);
		manager.IAS.AddComponent<AdSystem>();
		Text(Obj("EndScoreText"), "", 312, 300, 40);
	}

	// A result screen starts hidden. A won one carries the tap zones (inGameMenuManager), which stretch its
	// direct children over the screen, so its buttons sit one level lower, on the background.
	static GameObject ResultScreen(string name, GameObject parent, bool won)
	{
		GameObject screen = Obj(name, parent);
		// It is hidden before anything is added, so the screen and all its children start
		// inactive.
		screen.SetActive(false);
		GameObject background = Obj(name + "Background", screen);
		Tex(background, 0, 0, 1024, 768);
		Button(background, "menu", 124).menuButton = true;
		if (won)
		{
			// Only won screens get inGameMenuManager, its firstLevel texture and a nextLevel
			// child.
			screen.AddComponent<inGameMenuManager>().firstLevel = new Texture2D(1024, 768) { name = "firstLevel" };
			Tex(Obj("nextLevel", screen), 0, 0, 1024, 768);
			Button(background, "next", 700).nextButton = true;
		}
		else
			Button(background, "restart", 700).restartButton = true;
		return screen;
	}

	static inGameMenuButton Button(GameObject parent, string name, float x)
	{
		GameObject button = Obj(name, parent);
		// Every button is 200 by 100 at y 450. Only x differs: menu at 124, next or restart at
		// 700.
		Tex(button, x, 450, 200, 100);
		return button.AddComponent<inGameMenuButton>();
	}
}

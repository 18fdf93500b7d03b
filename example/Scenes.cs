/*
 * Registers every asset the game loads and builds the scenes and the persistent GUI, then turns
 * host commands into input. Build stores sound clips, the cursor texture and the camera,
 * character, pizza and level-controller prefabs as resources, and registers "Main" plus six level
 * scenes whose builders place spawners, camera marks, audio objects and an emitter before
 * instantiating that level's controller. BuildRoot makes the GUI tree under root: each dock is a
 * GUIEd_Object carrying its screen component, with labels and buttons made through Gui, which
 * creates any missing path step. Key, Hold and Click set key or mouse state and advance the engine
 * in steps of FRAME seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game's scenes and assets hold: the resources, the GUI root kept across scenes, and
/// the scenes "Main" and "level1" to "level6". Also the input that the host's commands give.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Length in seconds of every engine step taken here; Key, for example, advances two steps, 0.1
	/// s in all.
	/// </summary>
	public const float FRAME = 0.05f;
	const float BUTTON_WIDTH = 180f;
	const float BUTTON_HEIGHT = 50f;

	/// <summary>
	/// Each id becomes a one-second AudioClip stored under that same id, which is how
	/// AudioFacade.GetSound finds it.
	/// </summary>
	static readonly string[] SOUNDS = {
		"gui_navigate", "gui_select", "message_popup", "text_scroll", "city_ambience", "cave_ambience",
		"mu_battle", "boss_warning", "gold_bell_appears", "hud_pickup_pizza"
	};
	/// <summary>
	/// Each becomes a human character prefab with one hit point, stored at
	/// Character.GetCharacterResourcePath, e.g. "Characters/TURTLE_R".
	/// </summary>
	static readonly EElement[] HEROES = {
		EElement.TURTLE_R, EElement.TURTLE_L, EElement.TURTLE_D, EElement.TURTLE_M,
		EElement.TURTLE_GOLD, EElement.SENSEI, EElement.SPLINTER
	};
	/// <summary>
	/// Parallel to PICKUP_X: index i gives both the element and its spawner's x, so the two arrays
	/// need the same length; TURTLE_GOLD's spawner sits at x 20.
	/// </summary>
	static readonly EElement[] PICKUPS = {
		EElement.TURTLE_R, EElement.TURTLE_L, EElement.TURTLE_D, EElement.TURTLE_M, EElement.TURTLE_GOLD
	};
	static readonly float[] PICKUP_X = { 8f, -8f, 12f, -12f, 20f };
	/// <summary>
	/// One enemy spawner is placed at each x, all at y 0.
	/// </summary>
	static readonly float[] ENEMY_SPAWNER_X = { -6f, -2f, 2f, 6f, 10f };
	/// <summary>
	/// Made under every level box; nested paths such as "medals/bronze" reuse the "medals" object
	/// made by the first one, since Gui finds existing children by name.
	/// </summary>
	static readonly string[] LEVEL_BOX_LABELS = {
		"lvlNameLabel", "medals/locked", "medals/bronze", "medals/silver", "medals/gold",
		"enemiesText/enemiesKilledLbl", "enemiesText/enemiesNeededLbl", "enemiesTextGold/enemiesKilledLbl"
	};

	/// <summary>
	/// Kept across scene loads; docks hang under it, and the pause and results menu buttons send
	/// their message to it.
	/// </summary>
	public static GameObject root;
	/// <summary>
	/// Not stored as a resource; set in Build and read by the two boss spawners of every level.
	/// </summary>
	static GameObject boss;

	public static void Build()
	{
		foreach (var id in SOUNDS) {
			var clip = new AudioClip();
			clip.name = id;
			clip.length = 1f;
			Engine.AddResource(id, clip);
		}
		var cursor = new Texture2D();
		cursor.name = "HandCursor";
		Engine.AddResource("HandCursor", cursor);
		// The camera prefab gets a CamController, so whatever loads "Cameras/GameCamera" gets the
		// follow and shake logic.
		Engine.AddResource("Cameras/GameCamera", Engine.Prefab("GameCamera").AddComponent<CamController>().gameObject);
		foreach (var type in HEROES) {
			Engine.AddResource(Character.GetCharacterResourcePath(type), NewCharacter(type.ToString(), type, true, 1, 0, 0));
		}
		// The shared enemy has 1 hit point, 1 kill point and 10 xp; the boss below has 3, 5 and
		// 50.
		Engine.AddResource(Character.GetCharacterResourcePath(EElement.ENEMY), NewCharacter("ENEMY", EElement.ENEMY, false, 1, 1, 10));
		boss = NewCharacter("Boss", EElement.ENEMY, false, 3, 5, 50);
		Engine.AddResource("PizzaSlice", Engine.Prefab("PizzaSlice").AddComponent<PizzaSlice>().gameObject);
		Engine.AddScene("Main", delegate {});
		for (int n = 1; n <= 6; n++) {
			// The loop variable is copied so that each scene delegate captures its own level
			// number; without the copy every delegate would see n after the loop ends, 7.
			int level = n;
			Engine.AddResource("LevelControllers/LevelController_" + level, NewLevelController(level));
			Engine.AddScene("level" + level, delegate { BuildLevel(level); });
		}
		BuildRoot();
	}

	/// <summary>
	/// Makes a prefab with a Character component and sets its fields; used for heroes, the enemy
	/// and the boss.
	/// </summary>
	static GameObject NewCharacter(string name, EElement type, bool isHuman, float hitPoints, int killPoints, int xpToGive)
	{
		var character = Engine.Prefab(name).AddComponent<Character>();
		character.type = type;
		character.isHuman = isHuman;
		character.hitPoints = hitPoints;
		character.killPoints = killPoints;
		character.xpToGive = xpToGive;
		return character.gameObject;
	}

	/// <summary>
	/// One level controller prefab with five pickup spawners as children, one per PICKUPS entry,
	/// each spawning a pickup prefab that carries an ElementPickup of that element.
	/// </summary>
	static GameObject NewLevelController(int number)
	{
		var level = Engine.Prefab("LevelController_" + number).AddComponent<LevelController>();
		level.enemies = new EElement[] { EElement.ENEMY };
		level.introSound = "gold_bell_appears";
		level.introCamHumpAmount = 3f;
		for (int i = 0; i < PICKUPS.Length; i++) {
			var pickup = Engine.Prefab("Pickup_" + PICKUPS[i]);
			pickup.AddComponent<ElementPickup>().type = PICKUPS[i];
			var spawner = new GameObject("ElementSpawner_" + PICKUPS[i]);
			spawner.transform.parent = level.transform;
			spawner.transform.localPosition = new Vector3(PICKUP_X[i], 0f, 0f);
			var elementSpawner = spawner.AddComponent<ElementSpawner>();
			elementSpawner.prefab = pickup;
			// Disabled, so its Update does not run and nothing spawns until something enables it.
			elementSpawner.enabled = false;
		}
		return level.gameObject;
	}

	/// <summary>
	/// Runs when scene "level" + number loads; it places spawners and markers first, and
	/// instantiates the controller registered for that number last.
	/// </summary>
	static void BuildLevel(int number)
	{
		Place("PlayerRespawn", 0f, 0f).AddComponent<CharacterSpawner>();
		Place("BossSpawner_Upper", 14f, -4f).AddComponent<Spawner>().prefab = boss;
		Place("BossSpawner_Lower", 14f, 0f).AddComponent<Spawner>().prefab = boss;
		foreach (var x in ENEMY_SPAWNER_X) {
			var spawner = Place("EnemySpawner", x, 0f);
			spawner.tag = "Enemy Spawner";
			spawner.AddComponent<CharacterSpawner>();
		}
		// Start and end marks for the camera intro, each with its own rotation.
		Place("CamIntroStartPos", -15f, 12f).transform.eulerAngles = new Vector3(30f, 30f, 0f);
		Place("CamIntroEndPos", 0f, 3f).transform.eulerAngles = new Vector3(10f, 0f, 0f);
		Place("Listener", 0f, 0f).AddComponent<AudioListener>();
		Place("SewerReverb", 0f, -5f).AddComponent<AudioReverbZone>();
		var emitter = Place("Environment Emitter", 0f, 8f);
		emitter.tag = "Environment Emitter";
		emitter.AddComponent<ParticleSystem>();
		emitter.AddComponent<EnvironmentEmitterTrigger>().particlesToEmit = 20;
		Object.Instantiate(Resources.Load("LevelControllers/LevelController_" + number));
	}

	/// <summary>
	/// A new empty object at (x, y, 0) in world space.
	/// </summary>
	static GameObject Place(string name, float x, float y)
	{
		var placed = new GameObject(name);
		placed.transform.position = new Vector3(x, y, 0f);
		return placed;
	}

	/// <summary>
	/// root is marked DontDestroyOnLoad, so the whole GUI tree survives the switches between "Main"
	/// and the levels.
	/// </summary>
	static void BuildRoot()
	{
		root = new GameObject("GUIRoot");
		Object.DontDestroyOnLoad(root);
		root.AddComponent<DeepThoughtApplicationBinder>();
		root.AddComponent<LevelLoader>();
		var loadingBar = new GameObject("LoadingBar");
		// Added while inactive so the bar's Awake and OnEnable run only at SetActive(true), after
		// initialWidth and initialHeight are set.
		loadingBar.SetActive(false);
		var bar = loadingBar.AddComponent<LoadingBarGUITexture>();
		bar.initialWidth = 1024f;
		bar.initialHeight = 768f;
		loadingBar.SetActive(true);

		var menu = Dock<MainMenu>("MainMenu");
		menu.boxes = new LevelBox[6];
		for (int i = 0; i < menu.boxes.Length; i++) {
			// i 0 to 5 gives LevelBox1 to LevelBox6 under "LevelBoxes".
			var box = Gui(menu, "LevelBoxes/LevelBox" + (i + 1));
			menu.boxes[i] = box.gameObject.AddComponent<LevelBox>();
			foreach (var label in LEVEL_BOX_LABELS) {
				Gui(box, label);
			}
			// Every box gets its own play button at the same (422, 560); the box itself receives
			// PlayPressed on press and PlayReleased on release.
			AddButton(box, "playLvlBtn", 422f, 560f, box.gameObject, "PlayReleased").onPress = "PlayPressed";
		}
		foreach (var side in new string[] { "Left", "Right" }) {
			// Left gives "leftArrow" at x 20 and Right gives "rightArrow" at x 924, both 80 by
			// 100; the menu receives e.g. "LeftOver", "LeftOut" and "LeftClicked".
			var arrow = Gui(menu, side.ToLower() + "Arrow", side == "Left" ? 20f : 924f, 334f, 80f, 100f);
			Gui(arrow, "icon/image anchor");
			arrow.target = menu.gameObject;
			arrow.onOver = side + "Over";
			arrow.onOut = side + "Out";
			arrow.onRelease = side + "Clicked";
		}
		// No target or message; the button carries only the link "Options".
		AddButton(menu, "optionsButton", 20f, 20f, null, null, "Options");

		var stats = Dock<StatsScreen>("Stats");
		stats.totalScore = Gui(stats, "totalScore");
		stats.totalPickups = Gui(stats, "totalPickups");
		stats.totalEnemyKills = Gui(stats, "totalEnemyKills");
		stats.totalPlayTime = Gui(stats, "totalPlayTime");
		AddButton(stats, "actionButton", 824f, 20f, stats.gameObject, "OnActionButton");

		var options = Dock<OptionsScreen>("Options");
		AddOptions(options);
		AddButton(options, "backButton", 100f, 650f, null, null, "Back");

		// The leaderboard dock gets no screen component, only a back button.
		AddButton(Gui(root.transform, "Leaderboard"), "backButton", 100f, 650f, null, null, "Back");

		Dock<LoadingScreen>("LoadingScreen");

		var hud = Dock<HUD>("Game");
		hud.topBar = Gui(hud, "topBar");
		hud.scoreLabel = Gui(hud, "topBar/scoreLabel");
		hud.livesLabel = Gui(hud, "topBar/livesLabel");
		hud.timerLabel = Gui(hud, "topBar/timerLabel");
		// Four icons named after EElement values 0 to 3, e.g. "topBar/elements/" + (EElement)0.
		hud.elementIcons = new GUIEd_Object[4];
		for (int i = 0; i < hud.elementIcons.Length; i++) {
			hud.elementIcons[i] = Gui(hud, "topBar/elements/" + (EElement)i);
		}
		hud.help = new GUIEd_Object[] { Gui(hud, "help/move"), Gui(hud, "help/jump"), Gui(hud, "help/attack") };
		hud.instructions = Gui(hud, "instructions");
		// Made under the instructions object, but its release message goes to the HUD object.
		AddButton(hud.instructions, "continue", 422f, 500f, hud.gameObject, "OnContinue");

		var pause = Dock<PauseScreen>("Pause");
		// PauseScreen goes through AddOptions, which takes an OptionsScreen, so it gets the same
		// music, sfx and link controls.
		AddOptions(pause);
		AddButton(pause, "replayButton", 100f, 300f, null, null, "ConfirmReplay");
		AddButton(pause, "resumeButton", 350f, 300f, null, null, "Resume");
		AddButton(pause, "menuButton", 600f, 300f, root, "QuitGameToScreen");

		var popup = Dock<Popup>("popup");
		popup.title = Gui(popup, "title");
		popup.message = Gui(popup, "message");
		// Its name matches the "ConfirmReplay" link of the pause screen's replay button.
		var confirmReplay = new PopupConfig();
		confirmReplay.name = "ConfirmReplay";
		confirmReplay.title = "Replay";
		confirmReplay.message = "Start the level again?";
		popup.popups = new List<PopupConfig> { confirmReplay };
		AddButton(popup, "yesButton", 300f, 400f, null, null, "Yes");
		AddButton(popup, "noButton", 544f, 400f, null, null, "No");

		var results = Dock<ResultsScreen>("Results");
		results.bottomBar = Gui(results, "bottomBar");
		results.resultsPanel = Gui(results, "resultsPanel");
		results.enemiesDefeated = Gui(results, "resultsPanel/enemiesDefeated");
		results.record = Gui(results, "resultsPanel/record");
		results.message = Gui(results, "resultsPanel/message");
		AddButton(results.bottomBar, "replayButton", 300f, 600f, results.gameObject, "Replay");
		AddButton(results.bottomBar, "menuButton", 544f, 600f, root, "QuitGameToScreen");
	}

	/// <summary>
	/// Shared by the options and pause screens; the three link buttons all send PrivacyLinkClicked
	/// and differ only in which link field holds them.
	/// </summary>
	static void AddOptions(OptionsScreen screen)
	{
		screen.versionLabel = Gui(screen, "versionLabel");
		screen.noMusicIcon = Gui(screen, "noMusicIcon");
		screen.noSfxIcon = Gui(screen, "noSfxIcon");
		AddButton(screen, "musicButton", 100f, 100f, screen.gameObject, "OnMusicToggle");
		AddButton(screen, "sfxButton", 350f, 100f, screen.gameObject, "OnSfxToggle");
		screen.link1 = AddButton(screen, "Link1", 100f, 200f, screen.gameObject, "PrivacyLinkClicked");
		screen.link2 = AddButton(screen, "Link2", 350f, 200f, screen.gameObject, "PrivacyLinkClicked");
		screen.link3 = AddButton(screen, "Link3", 600f, 200f, screen.gameObject, "PrivacyLinkClicked");
	}

	static T Dock<T>(string name) where T : Component
	{
		return Gui(root.transform, name).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The GUI object at path under parent, made with any missing objects on the way.
	/// </summary>
	static GUIEd_Object Gui(Component parent, string path, float x = 0f, float y = 0f, float width = 0f, float height = 0f)
	{
		// Only the last path step gets the given bounds, and calling Gui again on an existing path
		// overwrites its bounds, with a zero rect when none are given.
		var t = parent.transform;
		foreach (var name in path.Split('/')) {
			var child = t.Find(name);
			if (child == null) {
				child = new GameObject(name).transform;
				child.parent = t;
				// Each created step gets a GUIEd_Object, so the GetComponent at the end finds one
				// on any object made here.
				child.gameObject.AddComponent<GUIEd_Object>();
			}
			t = child;
		}
		var gui = t.GetComponent<GUIEd_Object>();
		gui._object.screenBounds = new Rect(x, y, width, height);
		return gui;
	}

	static GUIEd_Object AddButton(Component parent, string name, float x, float y, GameObject target, string onRelease, string link = null)
	{
		// Every button is BUTTON_WIDTH by BUTTON_HEIGHT at (x, y), with a "Rollover" child.
		var button = Gui(parent, name, x, y, BUTTON_WIDTH, BUTTON_HEIGHT);
		button.gameObject.AddComponent<Button>();
		Gui(button, "Rollover");
		button.target = target;
		button.onRelease = onRelease;
		button.link = link;
		return button;
	}

	public static void Key(string name)
	{
		// Down for one step, then up for one step, so the press and the release land on separate
		// frames.
		Engine.SetKey(name, true);
		Engine.Frame(FRAME);
		Engine.SetKey(name, false);
		Engine.Frame(FRAME);
	}

	public static void Hold(string name, float seconds)
	{
		// Held for the given seconds through Engine.Run, then released for one more step.
		Engine.SetKey(name, true);
		Engine.Run(seconds, FRAME);
		Engine.SetKey(name, false);
		Engine.Frame(FRAME);
	}

	/// <summary>
	/// Presses and releases the mouse on the middle of the GUI object at path, then moves it away;
	/// false when there is no such object.
	/// </summary>
	public static bool Click(string path)
	{
		var clicked = GUIObject.Find(path);
		if (clicked == null) return false;
		var bounds = clicked.screenBounds;
		// GUI bounds count y from the top, the mouse from the bottom; bounds (422, 560, 180, 50)
		// on a 768-high screen give (512, 183).
		var position = new Vector3(bounds.x + bounds.width / 2f, Screen.height - bounds.y - bounds.height / 2f, 0f);
		Engine.SetMouse(position, true);
		Engine.Frame(FRAME);
		Engine.SetMouse(position, false);
		Engine.Frame(FRAME);
		// Moving the mouse to (-1, -1), off screen, keeps the clicked object from staying under
		// the pointer.
		Engine.SetMouse(new Vector3(-1f, -1f, 0f), false);
		Engine.Frame(FRAME);
		return true;
	}
}

/*
 * Runs one level of a side-scrolling brawler from scene start to the results screen. Start finds
 * the scene's spawners and camera markers, then either plays an intro camera sweep or goes
 * straight to StartGame. StartGame leads through optional instructions and a tutorial to
 * EndTutorial, which starts the level clock. Each frame Update spawns enemies, counts down to boss
 * waves and kills the player when time runs out; the player's death ends the level. Slow motion is
 * kept in step across the class by setTimeScale, rigidbody interpolation and the real-time
 * callback queue, which fires even when Time.timeScale is reduced or zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelController : MonoBehaviour
{
	// CONSTANTS
	public static EElement INITIAL_CHARACTER = EElement.TURTLE_R;
	public static int INIT_HIT_POINTS = 5;
	public const float TIMEOUT_TIME = 120f;
	public const float TIMEOUT_FLASH_TIME = 10f;
	public const bool HAS_TIMER = true;
	private const int ELEMENTS_PER_SCROLL = 10;
	private const float INTRO_ZOOM_TIME = 4f;
	private const int ENEMIES_PER_PIZZA = 5;
	private const float BOSS_SPAWN_INTERVAL = 30f;
	private const int NUM_CLOSEST_SPAWNERS = 5;

	// EDITOR ONLY FIELDS
	public bool QUICKSTART;
	public EElement[] enemies;
	public EnemySpawnOverride enemySpawnRateOverride;
	public float fallOff = -2f;
	public float introCamHumpAmount;
	public string introSound;

	// ENUMS
	public enum EnemySpawnOverride
	{
		/// <summary>
		/// The names describe the enemy spawn rate rather than the interval, so enemySpawnDelay
		/// maps MIN to the longest interval and MAX to the shortest.
		/// </summary>
		NONE,
		MIN,
		MAX,
		OFF,
	}

	/// <summary>
	/// The order of these values matters, because Update checks state &gt;= GAME, and that check
	/// also matches ENDED.
	/// </summary>
	public enum EState
	{
		INTRO,
		INSTRUCTIONS,
		TUTORIAL,
		GAME,
		ENDED
	}

	public delegate void Callback();
	        
	
	// PUBLIC FIELDS
	[System.NonSerialized]
	public EState state;
	public static LevelController Instance;
	[System.NonSerialized]
	public CamController camera;
	public int numElementsCollected { get { return _numElementsCollected; } }
	/// <summary>
	/// Gives zero once the player data reports that every stat is maxed; otherwise gives the count
	/// built up by AddPoint.
	/// </summary>
	public int levelPointsEarned { get { return Facades<PlayerDataFacade>.Instance.hasMaxedAllStats ? 0 : _levelPoints; } }
	public int numEnemiesKilled { get { return _numEnemiesKilled; } }
	[System.NonSerialized]
	public Character player;
	[System.NonSerialized]
	public float centreX;
	[System.NonSerialized]
	public CharacterSpawner playerRespawn;
	[System.NonSerialized]
	public bool doSkipIntro;
	[System.NonSerialized]
	public LevelDataFacade.Medal medalAtStart;
	[System.NonSerialized]
	public float maxEnemySpawnInterval = 3f;
	[System.NonSerialized]
	public float minEnemySpawnInterval = 1f;
	[System.NonSerialized]
	public float enemySpawnRateRampStart;
	[System.NonSerialized]
	public float enemySpawnRateRampTime = TIMEOUT_TIME;
	[System.NonSerialized]
	public int _scrollProgress;
	
	
	
	// PRIVATE FIELDS
	private static bool showInstructions = true;
	private int _numEnemiesKilled;
	private int _numElementsCollected;
	private List<EElement> elementsCollected = new List<EElement>();
	private Spawner bossSpawner_Upper;
	private Spawner bossSpawner_Lower;
	private int enemyPointer = 0;
	private bool _isTransformCam;
	private int _levelPoints;
	/// <summary>
	/// Starts at positive infinity, so runningTimeReal is negative infinity until EndTutorial
	/// records the real start time.
	/// </summary>
	private float _startTimeReal = float.PositiveInfinity;
    private float _startTime;
	private List<TimeScaleIndependentInvoke> timeScaleIndependentInvokes = new List<TimeScaleIndependentInvoke>();
	private float enemyTimer;
	private GameObject lastEnemySpawner;
	private GameObject[] enemySpawners;
	private ElementSpawner[] elementSpawners;
	private AudioReverbZone reverb;
	private bool _gameStarted;
	private int elementIndex;
	private EElement[] elementSequence = new EElement[] { EElement.TURTLE_R, EElement.TURTLE_L, EElement.TURTLE_D, EElement.TURTLE_M };
	private float bossSpawnTimer = BOSS_SPAWN_INTERVAL;
	
	// Intro
	private Vector3 camIntroStartPosEulerAngles, camIntroEndPosEulerAngles;
	private Transform camIntroStartPos, camIntroEndPos;
	private float introSpeedMultiplier = 1f;
	private float introT;
	private Dictionary<Rigidbody,RigidbodyInterpolation> allRigidbodyInterpolations = new Dictionary<Rigidbody, RigidbodyInterpolation>();

	/// <summary>
	/// Update only ever passes the indexes 0, 1 and 2 to UpdateTutorial, so the last entry is never
	/// removed, and the tutorial ends once the list is down to that single entry.
	/// </summary>
	private List<int> help = new List<int>(new int[] { 0, 1, 2, 123 });

	private void Awake() {
		// Set in Awake rather than Start so that other objects can reach the controller from their
		// own Start.
		Instance = this;
	}
	
	void Start()
	{
		// With no flow facade running, the level starts in quickstart mode: the intro and tutorial
		// are skipped, there is no pause, timeout or boss timer, and the player gets int.MaxValue
		// hit points.
		QUICKSTART = Facades<FlowFacade>.Instance == null;
		if (LevelLoader.Instance != null && Facades<PlayerDataFacade>.Instance != null) {
			medalAtStart = Facades<PlayerDataFacade>.Instance.GetMedal(LevelLoader.Instance.loadedLevelNumber);
		}

		// side-scroller track stage
		if (LevelLoader.Instance) {
			Debug.Log("TRACKING: START STAGE " + LevelLoader.Instance.loadedLevelNumber);
			Facades<TrackingFacade>.Instance.setMetricData("stage", LevelLoader.Instance.loadedLevelNumber.ToString());
			Facades<TrackingFacade>.Instance.LogCustomMetric("loadStage");
			Facades<TrackingFacade>.Instance.LogCustomMetric("stage" + LevelLoader.Instance.loadedLevelNumber + "Start");
		}


		// Time.timeScale is global and survives scene loads, so a scale left over from a pause or
		// slow motion is cleared here.
		Time.timeScale = 1f;
		playerRespawn = GameObject.Find("PlayerRespawn").GetComponent<CharacterSpawner>();
		bossSpawner_Upper = GameObject.Find("BossSpawner_Upper").transform.GetComponent<Spawner>();
		bossSpawner_Lower = GameObject.Find("BossSpawner_Lower").transform.GetComponent<Spawner>();
		enemySpawners = GameObject.FindGameObjectsWithTag("Enemy Spawner");
		// Spawn-rate overrides only take effect in the editor; builds always use the ramped rate.
		if (!Application.isEditor) enemySpawnRateOverride = EnemySpawnOverride.NONE;
		elementSpawners = Instance.GetComponentsInChildren<ElementSpawner>();
		// Element spawners stay off through the intro and tutorial; EndTutorial switches them on.
		elementSpawnersEnabled = false;
		
		camera = ResourceLoader.Instantiate("Cameras/GameCamera").GetComponent<CamController>();
		camera.transform.parent = transform;
		
		camIntroStartPos = GameObject.Find("CamIntroStartPos").transform;
		camIntroEndPos = GameObject.Find("CamIntroEndPos").transform;
		
		camIntroStartPosEulerAngles = camIntroStartPos.eulerAngles;
		// Unity reports Euler angles from 0 to 360, so angles above 180 are moved into the -180 to
		// 180 range, which makes the intro Lerp take the short way. For example, 350 becomes -10,
		// and a lerp to 10 then passes through 0 rather than 180.
		if (camIntroStartPosEulerAngles.x > 180) camIntroStartPosEulerAngles.x -= 360;
		if (camIntroStartPosEulerAngles.y > 180) camIntroStartPosEulerAngles.y -= 360;
		if (camIntroStartPosEulerAngles.z > 180) camIntroStartPosEulerAngles.z -= 360;
		
		camIntroEndPosEulerAngles = camIntroEndPos.eulerAngles;
		if (camIntroEndPosEulerAngles.x > 180) camIntroEndPosEulerAngles.x -= 360;
		if (camIntroEndPosEulerAngles.y > 180) camIntroEndPosEulerAngles.y -= 360;
		if (camIntroEndPosEulerAngles.z > 180) camIntroEndPosEulerAngles.z -= 360;

		HUD.visible = false;
		
		if (doSkipIntro || QUICKSTART) {
		    StartGame();
		} else {
            ShowIntro();
		}
		
		// Sets the timer one second short of the current delay, so the first enemy comes sooner
		// than a full interval after spawning begins.
		enemyTimer = enemySpawnDelay - 1f;
		HUD.Initialise();

		// The ambience sources are static and get re-created only when none exists or the old one
		// has been destroyed, which Unity's null check reports as false.
		if (FindObjectOfType<AudioListener>() && !ambienceLoop_City) {
			ambienceLoop_City = StartLoop("city_ambience");
			ambienceLoop_Sewer = StartLoop("cave_ambience");
			ambienceLoop_City.volume = 0;
			ambienceLoop_Sewer.volume = 0;
		}

		StartMusic();
		reverb = FindObjectOfType<AudioReverbZone>();
	}
	
	private void StartMusic()
    {
        if (Facades<AudioFacade>.Instance != null) {
			Facades<AudioFacade>.Instance.StartMusic("mu_battle", 0, 0.5f, false);
        }
    }

	
	private void ShowIntro()
	{
		state = EState.INTRO;
		
		UpdateIntro(0);
	}
	
	void Update()
	{
		if (Facades<AudioFacade>.Instance != null) {
			// The city and sewer loops crossfade by camera height. For example, at y = 0.3 the
			// city loop plays at 0.3 and the sewer loop at 0.7; at any height of 1 or above only
			// the city loop plays.
			ambienceLoop_City.volume = Facades<AudioFacade>.Instance.sfxEnabled ? Mathf.Clamp01(camera.transform.position.y) : 0;
			ambienceLoop_Sewer.volume = Facades<AudioFacade>.Instance.sfxEnabled ? 1-ambienceLoop_City.volume : 0;
			reverb.enabled = camera.transform.position.y < -1;
		}

		// Whenever the flow is on another screen, such as Pause, everything below is frozen,
		// including the real-time callbacks.
		if (Facades<FlowFacade>.Instance != null && Facades<FlowFacade>.Instance.CurrentLocation != "Game") {
			return;	
		}


		if (state == EState.INTRO) {
			// Advances introT so the sweep lasts INTRO_ZOOM_TIME (4 s) at normal speed, or 0.8 s
			// once UpdateIntro has raised the multiplier to 5.
			UpdateIntro(IntroZoomFunction(introT += introSpeedMultiplier * Time.deltaTime / INTRO_ZOOM_TIME));
		}
		
		if (player && state == EState.TUTORIAL) {
			UpdateTutorial(0, player.controller.isLeftPressed || player.controller.isRightPressed);
			UpdateTutorial(1, player.controller.isJumpPressed);
			UpdateTutorial(2, player.controller.isAttackPressed);
		}
		
		var ti = timeScaleIndependentInvokes;
		// Walks the list backwards so that RemoveAt does not shift entries still to be checked. It
		// compares against real time, so callbacks fire even while the time scale is slowed or
		// zero.
		for (var i=ti.Count-1; i>=0; i--) {
			var invocation = ti[i];
			if (Time.realtimeSinceStartup > invocation.startTime + invocation.time) {
				invocation.callback();
				ti.RemoveAt(i);
			}
		}

		// The timer runs on scaled time, so slow motion also slows enemy spawning; with no player,
		// the timer keeps climbing but nothing spawns.
		if (state >= EState.GAME) {
			// ENEMY SPAWNING
			if ((enemyTimer += Time.deltaTime) >= enemySpawnDelay && player) {
				enemyTimer = 0f;
				SpawnEnemy();
			}
		}

		// pause game
		if (!QUICKSTART && state == EState.GAME && Keys.pause) {
			Facades<FlowFacade>.Instance.FollowLink("Pause");
		}

		// end-game
		if (!QUICKSTART && state == EState.GAME && timeRemaining == 0) {
			player.kill();
		}
		
		// boss spawning
		if (!QUICKSTART && state == EState.GAME) {
			// The timer stops at zero and waits there until the time scale is normal, the player
			// is grounded and more than 20 s remain. Then the warning plays, and the boss follows
			// 1 s later through a scaled-time Invoke.
			bossSpawnTimer = Mathf.Max(bossSpawnTimer - Time.deltaTime, 0);
			if (bossSpawnTimer == 0 && Time.timeScale == 1 && player.colliders.isGrounded && timeRemaining > 20) {
				if (Facades<AudioFacade>.Instance != null) {
					Facades<AudioFacade>.Instance.PlaySound("boss_warning", 1);
				}
				Invoke("SpawnBoss", 1);
				bossSpawnTimer = BOSS_SPAWN_INTERVAL;
			}
		}

		
		// debug things
		if (Keys.spawnBoss) {
			// Debug key shortcuts that skip the normal triggers.
			SpawnBoss();
		}
		if (Keys.becomeGolden) {
			BecomeGold();
		}
		if (Keys.becomeSensei) {
			BecomeSensei();
		}
	}
	
	void UpdateIntro(float t)
	{
		// skip intro
		if (Keys.attack || Input.GetMouseButton(0)) {
			// Once set, the speed-up stays for the rest of the intro.
			introSpeedMultiplier = 5;
		}
		
		t = Mathf.Clamp01(t);
		
		// The position follows a straight line between the two markers, plus an upward arc of
		// sin(tπ) × introCamHumpAmount, which is largest at t = 0.5.
		camera.SnapToPos(
			Vector3.Lerp(camIntroStartPos.position, camIntroEndPos.position, t) + Vector3.Lerp(Vector3.zero, Vector3.up, Mathf.Sin(t*Mathf.PI))*introCamHumpAmount,
			Vector3.Lerp(camIntroStartPosEulerAngles, camIntroEndPosEulerAngles, t)
		);
		
		// The state stays INTRO until StartGame runs, so this line is reached on every frame while
		// t is 1; the IsInvoking check keeps StartGame from being scheduled more than once.
		if (t == 1 && !_gameStarted && !IsInvoking("StartGame")) {
			Invoke("StartGame", 1);
		}
	}
	
	public void StartGame()
	{
		state = EState.GAME;
		
		camera.SnapToPos(camIntroEndPos.position, camIntroEndPosEulerAngles);
        camera.targetDistanceFromTarget = 7;
		
		spawnPlayer(0.5f);
		if (QUICKSTART) {
			EndTutorial();
			return;
		}
		
		// if this is the first time
		if (showInstructions) {
			// The flag is static, so the instructions appear only in the first level played in
			// each run of the app.
			showInstructions = false;
			state = EState.INSTRUCTIONS;
			Invoke("ShowInstructions", 2);
		} else { // if this is not the first time
			// The tutorial shows once per device, because the flag is saved in PlayerPrefs.
			if (PlayerPrefs.GetString("hasShownTutorial", "false") == "false") {
				PlayerPrefs.SetString("hasShownTutorial", "true");
				state = EState.TUTORIAL;
				Invoke("ShowTutorial", 1);
			} else {
				EndTutorial();
			}
		}
	}
	
	private void ShowInstructions()
	{
		Time.timeScale = 0;
		HUD.instructionsVisible = true;
	}
	
	private void ShowTutorial()
	{
		HUD.ShowHelp(0);
	}
	
	private void UpdateTutorial(int index, bool condition)
	{
		// An input only counts the first time its index is seen. If the first remaining entry is
		// cleared, the help for the next entry is shown.
		if (condition && help.IndexOf(index) != -1) {
			CancelInvoke("ShowTutorial"); // don't show tutorial continue message if player doesn't need it
			
			if (help[0] == index) {
				HUD.ShowHelp(help[1]);
			}
			
			help.RemoveAt(help.IndexOf(index));
			
			if (help.Count == 1) {
				EndTutorial();
			}
		}
	}
	
	private void EndTutorial()
	{
		state = EState.GAME;
		_startTimeReal = Time.realtimeSinceStartup;
		_startTime = Time.time;
		elementSpawnersEnabled = true;
		
		if (HUD.Instance) {
            HUD.Instance.ShowTopBar();
        }
		
		camera.targetDistanceFromTarget = 10;
	}
	
	private void SpawnEnemy()
	{
		var spawners = new List<GameObject>(enemySpawners);
		spawners.Sort(SortPlayerDist);
		GameObject spawner;
		do {
			// Chooses at random among the five spawners nearest the player, never the same spawner
			// twice in a row. Random.Range with ints excludes the upper bound, so the index is 0
			// to 4.
			spawner = spawners[Random.Range(0, NUM_CLOSEST_SPAWNERS)];
		} while (spawner == lastEnemySpawner);
		lastEnemySpawner = spawner;

		spawner.GetComponent<CharacterSpawner>().spawn(ResourceLoader.GetPrefabRef(Character.GetCharacterResourcePath(enemyToSpawn.type)));

		// NOTE: index pointer not being used right now
		enemyPointer++;
	}

	private int SortPlayerDist(GameObject s1, GameObject s2)
	{
		// Measures from a point 5 units above the player and returns only the sign of the
		// difference, so the nearer spawner sorts first.
		return (int)Mathf.Sign(
			Vector3.Distance(player.transform.position + Vector3.up*5f, s1.transform.position) -
			Vector3.Distance(player.transform.position + Vector3.up*5f, s2.transform.position)
		);
	}
	
	public void elementCollected(ElementPickup element)
	{
		_numElementsCollected++;

		if (Facades<TrackingFacade>.Instance != null) {
			Facades<TrackingFacade>.Instance.LogCustomMetric(element.type.ToString());
		}

		if (element.type == EElement.TURTLE_GOLD) {
			BecomeGold();
		} else {
			// The HUD shows each element type only the first time it is collected in the current
			// set.
			if (!elementsCollected.Contains(element.type)) {
				HUD.ShowElement(element.type, !elementsCollected.Contains(element.type));
				elementsCollected.Add(element.type);
			}
			
			// Collecting all four turtle types turns the player into the sensei, and BecomeSensei
			// clears the set. For example, collecting R, L and D transforms the player each time,
			// and M then triggers the sensei.
			if (hasCollectedAllElements) {
                HUD.Instance.PulseElements();
				BecomeSensei();
			} else {
				player.TransformToType(element.type);
			}
			
			SpawnNextElement();
		}
	}
	
	public void ClearElements()
	{
		elementsCollected.Clear();
		HUD.ClearElements();
	}
	
	public void characterDied(Character character, Character.DeathType deathType)
	{		
		if (deathType == Character.DeathType.KILLED && character.isAI) {
			// Adds the enemy's killPoints, not one, so this is a score rather than a head count.
			_numEnemiesKilled += character.killPoints;
			
			if (Facades<PlayerDataFacade>.Instance != null) {
				Facades<PlayerDataFacade>.Instance.AddXp(character.xpToGive);
			}
			
		    HUD.SetScore(_numEnemiesKilled, true);

			// A pizza drops only when the running total lands exactly on a multiple of 5. For
			// example, going from 4 to 6 points skips 5, and no slice drops.
			if (numEnemiesKilled % ENEMIES_PER_PIZZA == 0) {
				var s = (GameObject)Instantiate(Resources.Load("PizzaSlice"));
				s.transform.position = character.transform.position + Vector3.up;
			}
		}
		
		// A human death of any kind ends the level, not only a kill.
		if (character.isHuman) {
			EndLevel();
		}
	}
	
	private void EndLevel()
	{
		state = EState.ENDED;

		if (Facades<PlayerDataFacade>.Instance != null) {
			Facades<PlayerDataFacade>.Instance.RecordLevelStats(LevelLoader.Instance.loadedLevelNumber, _numEnemiesKilled, _numElementsCollected, runningTimeReal);
		}

		if (Facades<TrackingFacade>.Instance != null) {
			Debug.Log("TRACKING: END LEVEL " + LevelLoader.Instance.loadedLevelNumber);
			Facades<TrackingFacade>.Instance.setMetricData("stage", LevelLoader.Instance.loadedLevelNumber.ToString());
			Facades<TrackingFacade>.Instance.LogCustomMetric("stage" + LevelLoader.Instance.loadedLevelNumber + "End");
		}

		// Cancels pending scaled-time invokes on this controller and on every child character,
		// such as a scheduled SpawnBoss.
		CancelInvoke();

		foreach (var ch in transform.GetComponentsInChildren<Character>()) {
			ch.CancelInvoke();
		}
		
		// The wait is in real time, so the results screen still opens 3 s later even while time is
		// slowed.
		Invoke_TimeScaleIndependent(showResults, 3);
	}
	
	private void showResults()
	{
		// Clearing player stops the parts of Update that depend on a player, such as enemy
		// spawning and the tutorial checks.
		player = null;
		HUD.visible = true;
		camera.target = camIntroEndPos;
		camera.targetEulerAngles = camIntroEndPosEulerAngles;
		camera.targetDistanceFromTarget = 0;

		Facades<FlowFacade>.Instance.FollowLink("Results");
	}
	
	public void ShakeScreen(float amount = 1)
	{
		// Each tagged emitter emits the particle count set on its own trigger component.
		foreach (var emitter in GameObject.FindGameObjectsWithTag("Environment Emitter")) {
			emitter.GetComponent<ParticleSystem>().Emit(
				emitter.GetComponent<EnvironmentEmitterTrigger>().particlesToEmit
			);
		}
		camera.shake(amount);
		camera.flare();
	}
	
	private bool hasCollectedAllElements { get { return
		elementsCollected.Contains(EElement.TURTLE_D) &&
		elementsCollected.Contains(EElement.TURTLE_L) &&
		elementsCollected.Contains(EElement.TURTLE_M) &&
		elementsCollected.Contains(EElement.TURTLE_R);
	} }
	
	public void spawnPlayer(float delay)
	{
		// While the spawn is pending, the camera holds on the respawn point; SpawnPlayerDelay then
		// moves it onto the new character.
		Invoke("SpawnPlayerDelay", 0.5f);

		camera.target = playerRespawn.transform;
		camera.targetEulerAngles = Vector3.zero;
		camera.followEase = 0.15f;
	}
	
	private void SpawnPlayerDelay()
	{
		var g = playerRespawn.spawn(ResourceLoader.GetPrefabRef(Character.GetCharacterResourcePath(INITIAL_CHARACTER))).GetComponent<Character>();
		
		camera.target = g.transform;
		// Quickstart gives the player effectively unlimited hit points.
		g.hitPoints = QUICKSTART ? int.MaxValue : INIT_HIT_POINTS;
		
		if (Facades<PlayerDataFacade>.Instance != null) {
			Debug.Log("PLAYER STATS: damage: " + Facades<PlayerDataFacade>.Instance.damage.Value.Int + ", speed: " + Facades<PlayerDataFacade>.Instance.speed.Value.Int + ", lives: " + Facades<PlayerDataFacade>.Instance.lives.Value.Int);
		}
		
		HUD.visible = true;
		HUD.SetScore(0, false);
	}

	public void SpawnBoss()
	{
		// All boss timings below are in real seconds, so they stay the same even though time runs
		// at 0.3 scale.
		var slowTime = 3f;	// best to make this a multiple of 1f
		// Slows time to 0.3 for 3 real seconds. The reset is queued through the real-time list,
		// because a scaled Invoke would take 10 real seconds.
		setTimeScale(0.3f, slowTime);

		camera.target = activeBossSpawner.transform;
		camera.targetDistanceFromTarget = 8f;
		camera.targetEulerAngles = Vector3.zero;
		camera.followEase = 0.4f;
		// Saves the previous flag so that the restore step puts back what was there, rather than
		// forcing it to false.
		var prevIsAlwaysInvincible = player.isAlwaysInvincible;
		player.isAlwaysInvincible = true;
		
		player.controller.isLocked = true;
		
		// Real-time sequence: the boss spawns at 1 s; the camera returns and the controls unlock
		// at 3 s; invincibility is restored at 4 s, one second after control comes back.
		Invoke_TimeScaleIndependent(delegate {
			activeBossSpawner.spawn();
		}, 1f);
		
		Invoke_TimeScaleIndependent(delegate {
			camera.target = player.transform;
			camera.targetDistanceFromTarget = 10;
			camera.followEase = 0.15f;
			player.controller.isLocked = false;
		}, slowTime);
		
		Invoke_TimeScaleIndependent(delegate {
			player.isAlwaysInvincible = prevIsAlwaysInvincible;
		}, slowTime + 1f);
		
		if (Facades<AudioFacade>.Instance != null) {
			Facades<AudioFacade>.Instance.PlaySound("gold_bell_appears", 1);
		}
	}

	/// <summary>
	/// x holds the time scale and y the duration in real seconds.
	/// </summary>
	public void setTimeScale(Vector2 timeScaleAndDuration)
	{
		setTimeScale(timeScaleAndDuration.x, timeScaleAndDuration.y);	
	}

	public void setTimeScale(float timeScale, float duration = 0)
	{
		Time.timeScale = timeScale;

		// With a positive duration, the normal scale returns after that many real seconds; with
		// zero, the new scale stays until it is changed again.
		if (duration > 0) Invoke_TimeScaleIndependent(resetTimeScale, duration);

		// Any scale below 1 switches child rigidbodies to interpolation, so slowed physics still
		// moves smoothly. A scale of 1 or more is treated as a reset, which sets the scale back to
		// exactly 1.
		if (timeScale < 1) {
			allRigidbodiesInterpolation = RigidbodyInterpolation.Interpolate;
		} else {
			resetTimeScale();
		}
	}
	
	public void resetTimeScale()
	{
		Time.timeScale = 1f;
		resetRigidbodyInterpolations();
	}
	
	/// <summary>
	/// The first value recorded for a body is kept, so repeated slow-downs do not overwrite the
	/// original setting with Interpolate.
	/// </summary>
	public void RegisterRigidbody(Rigidbody rb)
	{
		if (!allRigidbodyInterpolations.ContainsKey(rb)) {
			allRigidbodyInterpolations.Add(rb, rb.rigidbody.interpolation);
		}
	}
	
	/// <summary>
	/// Covers only rigidbodies under this controller's transform, and registers each one before
	/// changing it so its original setting can be restored.
	/// </summary>
	private RigidbodyInterpolation allRigidbodiesInterpolation {
		set {
			foreach (var rb in GetComponentsInChildren<Rigidbody>()) {
				RegisterRigidbody(rb);
				rb.interpolation = value;
			}
		}
	}

	private void resetRigidbodyInterpolations()
	{
		foreach (var kvp in allRigidbodyInterpolations) {
			// Skips bodies destroyed since they were registered. The dictionary is then cleared,
			// so the next slow-down records fresh values.
			if (kvp.Key != null) {
				kvp.Key.interpolation = kvp.Value;
			}
		}
		
		allRigidbodyInterpolations.Clear();
	}
	
	/// <summary>
	/// Looks up every object tagged Element Spawner at the moment of setting, so spawners added
	/// later are not affected.
	/// </summary>
	public bool elementSpawnersEnabled { set {
		foreach (var es in GameObject.FindGameObjectsWithTag("Element Spawner")) {
			es.GetComponent<Spawner>().enabled = value;
		}
	} }
	
	/// <summary>
	/// Chooses a uniformly random entry from enemies, so the array must not be empty.
	/// </summary>
	private Character enemyToSpawn { get {
		return ResourceLoader.GetPrefabRef(Character.GetCharacterResourcePath(enemies[Random.Range(0, enemies.Length)])).GetComponent<Character>();
	} }
	
	public bool isTransformCam {
		get { return _isTransformCam; }
		set {
			_isTransformCam = value;
			camera.targetDistanceFromTarget = value ? 5 : 10;
			camera.targetEulerAngles = value ? CamController.SLOW_MO_EULER_ANGLES : CamController.REGULAR_EULER_ANGLES;
			camera.yOffset = value ? 0f : 1.5f;
			// Slow motion here has no duration, so it lasts until isTransformCam is set to false,
			// which calls setTimeScale(1) and restores the interpolation settings.
			setTimeScale(_isTransformCam ? 0.2f : 1f);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(-999, fallOff, 0), new Vector3(999, fallOff, 0));
	}
	
	public void AddPoint()
	{
		_levelPoints++;
	}
	
	private float enemySpawnDelay { get {
		if (player) {
			// The gold and sensei forms always get the fastest spawning, whatever the override or
			// ramp.
			if (player.type == EElement.TURTLE_GOLD || player.type == EElement.SENSEI) {
				return minEnemySpawnInterval;
			}
		}
		switch (enemySpawnRateOverride) {
		default:
			// Moves from the maximum interval (3 s) to the minimum (1 s) over
			// enemySpawnRateRampTime seconds of level time. For example, 60 s into a 120 s ramp
			// that starts at 0 gives 2 s.
			return Mathf.Lerp(maxEnemySpawnInterval, minEnemySpawnInterval, Mathf.Clamp01((runningTime - enemySpawnRateRampStart) / enemySpawnRateRampTime));
		case EnemySpawnOverride.MIN:
			return maxEnemySpawnInterval;
		case EnemySpawnOverride.MAX:
			return minEnemySpawnInterval;
		case EnemySpawnOverride.OFF:
			// An infinite delay means the enemy timer never reaches it, so no enemies spawn.
			return Mathf.Infinity;
		}
	} }
	
	public float runningTimeReal { get { return Time.realtimeSinceStartup - _startTimeReal; } }
	/// <summary>
	/// Level time is scaled, so slow motion stretches the countdown, while runningTimeReal counts
	/// wall-clock time for the stats.
	/// </summary>
	private float runningTime { get { return Time.time - _startTime; } }
	/// <summary>
	/// Counts down from 120 s and stops at 0.
	/// </summary>
	public float timeRemaining { get { return Mathf.Max(TIMEOUT_TIME - runningTime, 0); } }

	private float IntroZoomFunction(float t)
	{
		t = Mathf.Clamp01(t);
		// An ease curve from 0 to 1 that starts slowly and ends slowly. For example, t = 0.5 gives
		// cos(-π/2) = 0, so (0 + 1) / 2 = 0.5, and 0.5 squared = 0.25.
		return Mathf.Pow((Mathf.Cos((t-1)*Mathf.PI)+1)/2f, 2);
	}
	
	/// <summary>
	/// Queues a callback to run after the given number of real seconds; Update checks the queue
	/// each frame.
	/// </summary>
	public void Invoke_TimeScaleIndependent(Callback callback, float time)
	{
		timeScaleIndependentInvokes.Add(new TimeScaleIndependentInvoke(callback, time));
	}
	
	private struct TimeScaleIndependentInvoke
	{
		public Callback callback;
		public float time;
		public float startTime;

		public TimeScaleIndependentInvoke(Callback callback, float time)
		{
			this.callback = callback;
			this.time = time;
			// Records the real time when the entry is created, so the wait is measured from the
			// moment of queueing.
			this.startTime = Time.realtimeSinceStartup;
		}
	}
	
	private void BecomeSensei()
    {
		if (Facades<TrackingFacade>.Instance != null) {
			Facades<TrackingFacade>.Instance.LogCustomMetric("sensei");
		}

		_scrollProgress = 0;
		ClearElements();
        player.TransformToType(EElement.SPLINTER);
    }
	
	private void BecomeGold()
    {
		if (Facades<TrackingFacade>.Instance != null) {
			Facades<TrackingFacade>.Instance.LogCustomMetric("bell");
		}

		ClearElements();
        player.TransformToType(EElement.TURTLE_GOLD);
    }
	
	public void PizzaSliceCollected()
	{
		// Adds one hit point, up to Character.MAX_HITPOINTS.
		player.hitPoints = Mathf.Min(player.hitPoints + 1, Character.MAX_HITPOINTS);
		HUD.SetLives((int)player.hitPoints);
		
		if (Facades<AudioFacade>.Instance != null) {
            Facades<AudioFacade>.Instance.PlaySound("hud_pickup_pizza", 1);
        }
	}
	
	void SpawnNextElement()
	{
	}

	private Spawner activeBossSpawner { get {
		// Uses the lower boss spawner when the player is above y = -1, and the upper one
		// otherwise. The same -1 height also switches the reverb in Update.
		return player.transform.position.y > -1 ? bossSpawner_Lower : bossSpawner_Upper;
	} }

	public void HideInstructions()
	{
		// The time scale must be restored before the Invoke calls below, because a scaled-time
		// Invoke never fires while the time scale is 0.
		Time.timeScale = 1;

		if (PlayerPrefs.GetString("hasShownTutorial", "false") == "false") {
			PlayerPrefs.SetString("hasShownTutorial", "true");
			state = EState.TUTORIAL;
			Invoke("ShowTutorial", 0.5f);
		} else {
            Invoke("EndTutorial", 0.5f);
		}
	}

	private static AudioSource ambienceLoop_City;
	private static AudioSource ambienceLoop_Sewer;

	public AudioSource StartLoop(string id) {
		// Attaching the source to the listener's object makes it play at the listener's position.
		// Bypassing effects and reverb zones keeps the reverb zone that Update switches from
		// affecting the ambience.
		var source = FindObjectOfType<AudioListener>().gameObject.AddComponent<AudioSource>();
		source.clip = AudioFacade.GetSound(id);
		source.loop = true;
		source.Play();

		source.bypassEffects = true;
		source.bypassReverbZones = true;

		return source;
	}
}

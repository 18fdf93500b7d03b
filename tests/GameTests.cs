/*
 * End-to-end tests that drive the built game from the main menu through level select, loading,
 * play, pause and results. They fake clicks, keys and elapsed time, then check the flow location,
 * which GUI docks are active, label texts and the console log.
 */
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	/// <summary>
	/// Boxes sit 0.35 screen widths apart and the row slides left as the selection moves, so
	/// -x/(0.35·width) + 1 gives the box number. For example, x = -0.7·width gives round(2) + 1 =
	/// 3.
	/// </summary>
	static int Selected { get { return (int)System.Math.Round(-Gui("LevelBoxes").gameObject.transform.position.x / (Screen.width * 0.35f)) + 1; } }

	[Fact]
	public void StartBuildsTheTreeAndOpensOnMainMenu()
	{
		var words = Facades<LocalisationFacade>.Instance;
		Assert.Equal("Cookie Policy", words.GetStringOrEmpty("PauseScreen.CookiePolicy"));
		Assert.Equal("", words.GetStringOrEmpty("PauseScreen.Nothing"));
		var root = Facades<FlowFacade>.Instance.parent;
		Assert.IsType<DeepThought.DeepThoughtRoot>(root);
		foreach (DeepThought.Neuron facade in new DeepThought.Neuron[] { words, Facades<LevelDataFacade>.Instance, Player, Facades<AudioFacade>.Instance, Facades<GUILayoutFacade>.Instance, Facades<TrackingFacade>.Instance })
			Assert.Same(root, facade.parent);
		Assert.Contains("Application.ExternalCall SetBuildNumber(86)", Log);
		Assert.Equal("MainMenu", Location);
		foreach (var dock in new[] { "MainMenu", "Stats" }) Assert.True(Gui(dock).active, dock);
		Assert.Equal("0", Text("Stats/totalScore"));
		Assert.Equal("0:00:00", Text("Stats/totalPlayTime"));
		foreach (var dock in new[] { "Options", "Leaderboard", "LoadingScreen", "Game", "Pause", "popup", "Results" }) Assert.False(Gui(dock).active, dock);
	}

	[Fact]
	public void LevelSelectMovesWrapsAndPlaysOnlyUnlocked()
	{
		Assert.Equal(1, Selected);
		Click("MainMenu/rightArrow"); Run(1); Assert.Equal(2, Selected);
		Key("right"); Run(1); Assert.Equal(3, Selected);
		Click("MainMenu/leftArrow"); Key("left"); Run(1); Assert.Equal(1, Selected);
		// Going left from the first box wraps round to the sixth, and two steps right from there
		// land on the second.
		Key("left"); Run(1); Assert.Equal(6, Selected);
		Key("right"); Key("right"); Run(1); Assert.Equal(2, Selected);
		Assert.False(Gui("LevelBox2/playLvlBtn").active);
		// Level 2 has no medal on level 1 yet, so return leaves the menu unchanged. Holding "c"
		// while pressing return starts it anyway.
		Key("return");
		Assert.Equal("MainMenu", Location);
		Engine.SetKey("c", true);
		Key("return");
		Engine.SetKey("c", false);
		Assert.Equal("LoadingScreen", Location);
		Assert.Equal(2, LevelLoader.Instance.levelToLoad);
		Run(1.6f);
		Assert.Contains("Loaded scene level2", Log);
		Assert.Equal(2, LevelLoader.Instance.loadedLevelNumber);
	}

	[Fact]
	public void LevelBoxesShowMedalKillsAndKillsNeeded()
	{
		Player.RecordLevelStats(1, 30, 0, 0);
		Player.RecordLevelStats(2, 100, 0, 0);
		// Going to Options and back shows the main menu again, after which the boxes show the
		// stats just recorded.
		Click("MainMenu/optionsButton");
		Click("Options/backButton");
		Assert.True(Gui("LevelBox1/medals/silver").active);
		Assert.False(Gui("LevelBox1/medals/bronze").active);
		Assert.Equal("30", Text("LevelBox1/enemiesText/enemiesKilledLbl"));
		// Level 1 has 30 kills, a silver medal; against a gold threshold of 50 it still needs 20.
		Assert.Equal("20", Text("LevelBox1/enemiesText/enemiesNeededLbl"));
		Assert.False(Gui("LevelBox1/enemiesTextGold").active);
		Assert.True(Gui("LevelBox2/medals/gold").active);
		Assert.Equal("100", Text("LevelBox2/enemiesTextGold/enemiesKilledLbl"));
		Assert.False(Gui("LevelBox2/enemiesText").active);
		foreach (var medal in new[] { "locked", "bronze", "silver", "gold" }) Assert.False(Gui("LevelBox3/medals/" + medal).active, medal);
		// Level 3 is open because level 2 has a medal, but it shows no medal yet.
		Assert.Equal("30", Text("LevelBox3/enemiesText/enemiesNeededLbl"));
		Assert.True(Gui("LevelBox4/medals/locked").active);
	}

	[Fact]
	public void PlayLoadsLevelThroughLoadingScreenAndQuitReturnsToMenu()
	{
		SkipHelp();
		Click("LevelBox1/playLvlBtn");
		Assert.Equal("LoadingScreen", Location);
		Assert.True(Object.FindObjectOfType<LoadingBarGUITexture>().visible);
		// Loading takes more than 1.3 and at most 1.6 seconds, so the first Run must not see the
		// scene load yet.
		Run(1.3f);
		Assert.DoesNotContain("Loaded scene", Log);
		Run(0.3f);
		Assert.Contains("Loaded scene level1", Log);
		Assert.Equal("Game", Location);
		Assert.True(Level);
		Run(8);
		Key("escape");
		Assert.Equal("Pause", Location);
		ClearLog();
		Click("Pause/menuButton");
		Assert.Equal("MainMenu", Location);
		Assert.Contains("Loaded scene Main", Log);
		Assert.DoesNotContain("level1", Log);
		Assert.False(Level);
		ClearLog();
		// Quitting while already on the main menu must not load any scene.
		LevelLoader.Instance.QuitGameToScreen();
		Run(0.5f);
		Assert.Equal("MainMenu", Location);
		Assert.DoesNotContain("Loaded scene", Log);
	}

	[Fact]
	public void RestartReplacesTheLevelController()
	{
		InGame();
		var old = Level;
		LevelLoader.Instance.Restart();
		Assert.False(old);
		Assert.True(Level);
		Run(1);
		Assert.Equal(LevelController.EState.GAME, Level.state);
		Assert.True(Level.player);
	}

	[Fact]
	public void LevelRunsIntroInstructionsTutorialAndTimerToResults()
	{
		// Help is not skipped here, so the level runs its intro, then the instructions with time
		// frozen, then the move, jump and attack prompts in that order.
		Key("return");
		Run(2);
		Assert.Equal(LevelController.EState.INTRO, Level.state);
		Run(8);
		Assert.Equal(LevelController.EState.INSTRUCTIONS, Level.state);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Gui("Game/instructions").active);
		Click("Game/instructions/continue");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Gui("Game/instructions").active);
		Run(0.5f);
		Assert.True(Gui("Game/help/move").active);
		Scenes.Hold("right", 0.5f);
		Assert.True(Gui("Game/help/jump").active);
		Assert.False(Gui("Game/help/move").active);
		Key("up");
		Assert.True(Gui("Game/help/attack").active);
		Key("space");
		Assert.False(Gui("Game/help/attack").active);
		Assert.Equal(LevelController.EState.GAME, Level.state);
		Level.player.isAlwaysInvincible = true;
		while (Level.timeRemaining > 0) Engine.Frame(Scenes.FRAME);
		Run(2.9f);
		Assert.Equal("Game", Location);
		Run(0.2f);
		Assert.Equal("Results", Location);
	}

	[Fact]
	public void KillsAddScoreAndXpAndEveryFifthDropsPizza()
	{
		InGame();
		var player = Level.player;
		// Each kill gives 10 xp, and the fifth kill drops a pizza slice that raises hit points
		// from 3 to 4. A slice collected at MAX_HITPOINTS does not push them higher.
		player.hitPoints = 3;
		Kill(4);
		Assert.Equal("4", Text("Game/topBar/scoreLabel"));
		Assert.Equal(40, Player.totalxp);
		Assert.Equal(3, player.hitPoints);
		Kill(1);
		Assert.Equal("5", Text("Game/topBar/scoreLabel"));
		Assert.Equal(50, Player.totalxp);
		Assert.Equal(4, player.hitPoints);
		Assert.Equal("4", Text("Game/topBar/livesLabel"));
		Assert.Contains("AudioSource.Play hud_pickup_pizza", Log);
		player.hitPoints = Character.MAX_HITPOINTS;
		Level.PizzaSliceCollected();
		Assert.Equal(Character.MAX_HITPOINTS, player.hitPoints);
	}

	[Fact]
	public void FourElementsAndTheBellTransformThePlayer()
	{
		InGame();
		var player = Level.player;
		foreach (var type in new[] { EElement.TURTLE_R, EElement.TURTLE_L, EElement.TURTLE_D }) {
			var pickup = new GameObject("pickup");
			pickup.transform.position = player.transform.position;
			pickup.AddComponent<ElementPickup>().type = type;
			// Pickups placed on the player are picked up within a tenth of a second and destroyed,
			// and the player takes on their element.
			Run(0.1f);
			Assert.False(pickup);
			Assert.Equal(type, player.type);
			Assert.True(Gui("Game/topBar/elements/" + type).active);
		}
		var last = new GameObject("pickup").AddComponent<ElementPickup>();
		last.type = EElement.TURTLE_M;
		// The fourth turtle element turns the player into SPLINTER and clears the element icons.
		// The gold element then counts as a fifth.
		Level.elementCollected(last);
		Assert.Equal(EElement.SPLINTER, player.type);
		Assert.False(Gui("Game/topBar/elements/TURTLE_R").active);
		last.type = EElement.TURTLE_GOLD;
		Level.elementCollected(last);
		Assert.Equal(EElement.TURTLE_GOLD, player.type);
		Assert.Equal(5, Level.numElementsCollected);
	}

	[Fact]
	public void BossBringsSlowMotionAndRestoresInvincibility()
	{
		InGame();
		var player = Level.player;
		player.isAlwaysInvincible = false;
		// The "b" key starts the boss: time slows to 0.3 and the player is locked and made
		// invincible. The boss appears after a second and normal time returns by three seconds.
		// One more second later the player's earlier invincible setting of false comes back.
		Key("b");
		Assert.Equal(0.3f, Time.timeScale);
		Assert.True(player.isAlwaysInvincible);
		Assert.True(player.controller.isLocked);
		Assert.False(GameObject.Find("Boss"));
		Run(1);
		Assert.True(GameObject.Find("Boss"));
		Run(2);
		Assert.Equal(1, Time.timeScale);
		Assert.False(player.controller.isLocked);
		Assert.True(player.isAlwaysInvincible);
		Run(1);
		Assert.False(player.isAlwaysInvincible);
	}

	[Fact]
	public void PauseFreezesAndResumesThenReplayAsksAndRestarts()
	{
		InGame();
		// Pausing sets time scale to 0, and resuming brings back the 0.5 set before, not 1.
		Level.setTimeScale(0.5f);
		Key("escape");
		Assert.Equal("Pause", Location);
		Assert.Equal(0, Time.timeScale);
		Key("escape");
		Assert.Equal("Game", Location);
		Assert.Equal(0.5f, Time.timeScale);
		Key("escape");
		Click("Pause/replayButton");
		Assert.Equal("popup", Location);
		Assert.Equal("Replay", Text("popup/title"));
		Assert.Equal("Start the level again?", Text("popup/message"));
		var old = Level;
		Click("popup/yesButton");
		Assert.Equal("Game", Location);
		Assert.False(old);
		Assert.True(Level);
	}

	[Fact]
	public void ResultsTickUpKeepTheRecordAndSave()
	{
		InGame();
		Kill(10);
		Level.player.kill();
		// Results open about three seconds after the player dies. The record of 10 is saved at
		// once, while the shown kill count ticks up from 0 over about two seconds.
		Run(3.1f);
		Assert.Equal("Results", Location);
		Assert.Contains("PlayerPrefs.Save", Log);
		Assert.Equal(10, PlayerPrefs.GetInt(ResultsScreen.RECORD_SAVE_KEY));
		Assert.Equal("0", Text("Results/resultsPanel/enemiesDefeated"));
		Run(1.2f);
		Assert.InRange(int.Parse(Text("Results/resultsPanel/enemiesDefeated")), 1, 9);
		Run(1);
		Assert.Equal("10", Text("Results/resultsPanel/enemiesDefeated"));
		Assert.Equal("CONGRATULATIONS!", Text("Results/resultsPanel/message"));
		Click("Results/bottomBar/replayButton");
		Assert.Equal("Game", Location);
		Ready();
		Kill(3);
		Level.player.kill();
		// A worse second run shows its own 3 kills but keeps the saved record of 10.
		Run(5.5f);
		Assert.Equal("3", Text("Results/resultsPanel/enemiesDefeated"));
		Assert.Equal("10", Text("Results/resultsPanel/record"));
		Assert.Equal("BETTER LUCK NEXT TIME...", Text("Results/resultsPanel/message"));
		Assert.Equal(10, PlayerPrefs.GetInt(ResultsScreen.RECORD_SAVE_KEY));
	}

	[Fact]
	public void StatsShowTotalsAndActionButtonSignsInThenOpensLeaderboard()
	{
		// 3725 seconds shows as 1:02:05.
		Player.RecordLevelStats(1, 12, 3, 3725);
		Player.AddXp(120);
		Click("MainMenu/optionsButton");
		Click("Options/backButton");
		Assert.Equal("120", Text("Stats/totalScore"));
		Assert.Equal("3", Text("Stats/totalPickups"));
		Assert.Equal("12", Text("Stats/totalEnemyKills"));
		Assert.Equal("1:02:05", Text("Stats/totalPlayTime"));
		// The first click on the action button leaves the menu where it is, and later clicks open
		// the leaderboard.
		Click("Stats/actionButton");
		Assert.Equal("MainMenu", Location);
		Click("Stats/actionButton");
		Assert.Equal("Leaderboard", Location);
		Click("Leaderboard/backButton");
		Click("Stats/actionButton");
		Assert.Equal("MainMenu", Location);
	}

	[Fact]
	public void OptionsToggleMusicAndSoundAndOpenLinks()
	{
		Click("MainMenu/optionsButton");
		// Each toggle flips the player setting and shows or hides its crossed-out icon. Music and
		// sound effects are toggled separately.
		Assert.True(Player.MusicOn);
		Assert.False(Gui("Options/noMusicIcon").visible);
		Click("Options/musicButton");
		Assert.False(Player.MusicOn);
		Assert.True(Gui("Options/noMusicIcon").visible);
		Click("Options/sfxButton");
		Assert.False(Player.SfxOn);
		Assert.True(Gui("Options/noSfxIcon").visible);
		Click("Options/musicButton");
		Assert.True(Player.MusicOn);
		Assert.False(Gui("Options/noMusicIcon").visible);
		Assert.Equal("Terms of Use", Text("Options/Link2"));
		Click("Options/Link1");
		Click("Options/Link2");
		Click("Options/Link3");
		Assert.Contains("Application.OpenURL https://example.com/cookies", Log);
		Assert.Contains("Application.OpenURL https://example.com/terms", Log);
		Assert.Contains("Application.OpenURL https://example.com/privacy", Log);
	}

	[Fact]
	public void PopupShowsKnownDialogAndClearsUnknown()
	{
		var popup = Gui("popup").gameObject;
		popup.SetActive(true);
		// A known dialog name fills the title and plays the popup sound. An unknown name is logged
		// and empties both title and message.
		popup.SendMessage("OnLocationChange", new[] { "popup", "ConfirmReplay" });
		Assert.Equal("Replay", Text("popup/title"));
		Assert.Contains("AudioSource.Play message_popup", Log);
		popup.SendMessage("OnLocationChange", new[] { "popup", "Nothing" });
		Assert.Contains("Unknown dialog 'Nothing'", Log);
		Assert.Equal("", Text("popup/title"));
		Assert.Equal("", Text("popup/message"));
	}
}

/*
 * Focused tests of single game rules, each built on the same freshly reset game as GameTests. They
 * cover button states, medal thresholds, player stats and unlocks, the prefab cache, the loading
 * bar, animation helpers, level time control, the type-keyed collection and flow navigation.
 * Several tests build GameObjects by hand and step frames themselves to reach one component's
 * behaviour directly.
 */
using DeepThought;
using UnityEngine;
using Xunit;
using Medal = LevelDataFacade.Medal;

public class RuleTests : GameTest
{
	[Fact]
	public void ButtonShowsRolloverDownAndLockedStatesWithCursorSoundsAndIndicator()
	{
		var gui = Gui("Stats/actionButton");
		var button = gui.gameObject.GetComponent<Button>();
		// Down, Locked and Indicator children are added before Init so the button can find them.
		foreach (var state in new[] { "Down", "Locked", "Indicator" }) {
			var child = new GameObject(state);
			child.transform.parent = button.transform;
			child.AddComponent<GUIEd_Object>();
		}
		button.Init();
		button.overSound = "gui_navigate";
		button.downSound = "gui_select";
		var b = gui.screenBounds;
		// screenBounds is measured from the top of the screen while the mouse is measured from the
		// bottom, so y is flipped to hit the button's centre.
		var over = new Vector3(b.x + b.width / 2, Screen.height - b.y - b.height / 2, 0);
		Engine.SetMouse(over, false);
		Engine.Frame(Scenes.FRAME);
		Assert.True(Gui("actionButton/Rollover").active);
		Assert.Contains("Cursor.SetCursor HandCursor", Log);
		Assert.Contains("AudioSource.Play gui_navigate", Log);
		Engine.SetMouse(over, true);
		Engine.Frame(Scenes.FRAME);
		Assert.False(Gui("actionButton/Rollover").active);
		Assert.True(Gui("actionButton/Down").active);
		Assert.Contains("AudioSource.Play gui_select", Log);
		Engine.SetMouse(over, false);
		Engine.Frame(Scenes.FRAME);
		Assert.False(Gui("actionButton/Down").active);
		Assert.Contains("Cursor.SetCursor null", Log);
		Engine.SetMouse(Vector3.zero, false);
		Engine.Frame(Scenes.FRAME);
		button.isLocked = true;
		Assert.True(Gui("actionButton/Locked").active);
		ClearLog();
		// A locked button shows neither rollover nor down state and writes nothing to the log, so
		// it plays no sound and sets no cursor.
		Engine.SetMouse(over, true);
		Run(0.1f);
		Assert.False(Gui("actionButton/Rollover").active);
		Assert.False(Gui("actionButton/Down").active);
		Assert.Equal("", Log);
		Button.showIndicators = false;
		Engine.Frame(Scenes.FRAME);
		Assert.False(Gui("actionButton/Indicator").active);
		Button.showIndicators = true;
		Engine.Frame(Scenes.FRAME);
		Assert.True(Gui("actionButton/Indicator").active);
		Assert.True(Gui("actionButton/Indicator").visible);
	}

	[Fact]
	public void LevelDataGivesThresholdsAndMedals()
	{
		var levels = Facades<LevelDataFacade>.Instance;
		Assert.Equal(50, levels.GetKillsRequiredForMedal(2, Medal.Silver));
		// On level 1, bronze starts at 10 kills and silver at 25. Counts far above the top
		// threshold still give gold.
		Assert.Equal(Medal.Locked, levels.GetHighestMedalForKills(1, 9));
		Assert.Equal(Medal.Bronze, levels.GetHighestMedalForKills(1, 10));
		Assert.Equal(Medal.Bronze, levels.GetHighestMedalForKills(1, 24));
		Assert.Equal(Medal.Silver, levels.GetHighestMedalForKills(1, 25));
		Assert.Equal(Medal.Gold, levels.GetHighestMedalForKills(1, 500));
		Assert.Equal("Level 3", levels.GetLevelName(3));
	}

	[Fact]
	public void PlayerDataUnlocksCountsAndTimes()
	{
		Assert.True(Player.IsLevelUnlocked(1));
		Assert.False(Player.IsLevelUnlocked(2));
		Assert.Equal(10, Player.GetKillsRequiredByNextMedal(1));
		// Stats add up per level. 9 kills then 1 more makes 10, a bronze that unlocks level 2 with
		// 15 more needed for silver. 40 more makes 50, where nothing more is needed. Time 59.5 +
		// 3600 s shows as 1:00:59.
		Player.RecordLevelStats(1, 9, 1, 59.5f);
		Assert.False(Player.IsLevelUnlocked(2));
		Player.RecordLevelStats(1, 1, 1, 3600);
		Assert.Equal(Medal.Bronze, Player.GetMedal(1));
		Assert.True(Player.IsLevelUnlocked(2));
		Assert.False(Player.IsLevelUnlocked(3));
		Assert.Equal(15, Player.GetKillsRequiredByNextMedal(1));
		Player.RecordLevelStats(1, 40, 0, 0);
		Assert.Equal(0, Player.GetKillsRequiredByNextMedal(1));
		Assert.Equal(50, Player.GetCumulativeKillsForAll());
		Assert.Equal(2, Player.GetCumulativePickupsForAll());
		Assert.Equal("1:00:59", Player.GetCumulativeTimeReadable());
	}

	[Fact]
	public void LevelPointsCountUntilStatsAreMaxed()
	{
		var level = new GameObject("level").AddComponent<LevelController>();
		Assert.False(Player.hasMaxedAllStats);
		level.AddPoint();
		level.AddPoint();
		Assert.Equal(2, level.levelPointsEarned);
		// Points stop counting once damage, speed and lives all read 5; the points earned then
		// read 0.
		Player.damage.Text = Player.speed.Text = "5";
		Assert.False(Player.hasMaxedAllStats);
		Player.lives.Text = "5";
		Assert.True(Player.hasMaxedAllStats);
		Assert.Equal(0, level.levelPointsEarned);
	}

	[Fact]
	public void ResourceLoaderCachesOnlyWhatItFinds()
	{
		// A found prefab is cached and a later resource with the same name is not seen. A miss is
		// not cached, so a resource added afterwards is found.
		var first = ResourceLoader.GetPrefabRef("PizzaSlice");
		Engine.AddResource("PizzaSlice", Engine.Prefab("Other"));
		Assert.Same(first, ResourceLoader.GetPrefabRef("PizzaSlice"));
		Assert.Null(ResourceLoader.GetPrefabRef("Later"));
		var later = Engine.Prefab("Later");
		Engine.AddResource("Later", later);
		Assert.Same(later, ResourceLoader.GetPrefabRef("Later"));
	}

	[Fact]
	public void LoadingBarKeepsOneCopyAndMovesItsCover()
	{
		var second = new GameObject("second");
		second.AddComponent<LoadingBarGUITexture>();
		// Only one loading bar is kept; a second copy is destroyed within a frame.
		Engine.Frame(Scenes.FRAME);
		Assert.False(second);
		var bar = Object.FindObjectOfType<LoadingBarGUITexture>();
		// At 0.5 the cover starts at 391.2 + 254.92 × 0.5 = 518.66. At 2 it stops at 391.2 +
		// 254.92 = 646.12, the same as a full bar, and the bar itself stays put.
		bar.SetWidthPercentage(0.5f);
		var barRect = (Rect)Get(bar, "barRect");
		Assert.Equal(391.2f, barRect.x, 2);
		Assert.Equal(254.92f, barRect.width, 2);
		Assert.Equal(518.66f, ((Rect)Get(bar, "barCoverRect")).x, 2);
		bar.SetWidthPercentage(2);
		Assert.Equal(646.12f, ((Rect)Get(bar, "barCoverRect")).x, 2);
		Assert.Equal(391.2f, ((Rect)Get(bar, "barRect")).x, 2);
	}

	[Fact]
	public void AnimationHelpersAndEmitterTrigger()
	{
		var animated = new GameObject("animated");
		var animation = animated.AddComponent<Animation>();
		var state = animation["walk"];
		animation.Play();
		var offsetter = animated.AddComponent<AnimationOffsetter>();
		offsetter.delay = 1;
		offsetter.offset = 0.25f;
		offsetter.timescale = 2;
		// The offsetter stops the animation at normalized time 0.25 with speed 2, then plays it
		// once the one-second delay has passed.
		Engine.Frame(Scenes.FRAME);
		Assert.False(animation.isPlaying);
		Assert.Equal(0.25f, state.normalizedTime);
		Assert.Equal(2, state.speed);
		Run(0.85f);
		Assert.False(animation.isPlaying);
		Run(0.15f);
		Assert.True(animation.isPlaying);

		var shrinking = new GameObject("shrinking");
		shrinking.transform.localScale = Vector3.one * 2;
		// Scale shrinks from 2 to about 1 at half the one-second timer, and the object is gone
		// soon after the timer ends.
		shrinking.AddComponent<AnimDestroyer>().startTimer(1, true);
		Run(0.5f);
		Assert.Equal(1, shrinking.transform.localScale.x, 1);
		Run(0.55f);
		Assert.False(shrinking);

		var emitter = new GameObject("emitter");
		var particles = emitter.AddComponent<ParticleSystem>();
		emitter.AddComponent<EnvironmentEmitterTrigger>().particlesToEmit = 7;
		emitter.SendMessage("OnTriggerEnter", new Collider());
		Assert.Equal(7, particles.particleCount);
	}

	[Fact]
	public void LevelTimeToolsAndScreenShake()
	{
		InGame();
		var particles = GameObject.Find("Environment Emitter").GetComponent<ParticleSystem>();
		// Shaking with strength 2 emits 20 environment particles, starts the camera flare and
		// moves the camera off its rest position on the next frame.
		Level.ShakeScreen(2);
		Assert.Equal(20, particles.particleCount);
		Assert.True(Level.camera.isFlaring);
		Engine.Frame(Scenes.FRAME);
		Assert.NotEqual(Vector3.zero, (Vector3)Get(Level.camera, "shakeOffset"));

		// The time scale set with a duration of 2 holds until just before 2 seconds and then
		// returns to 1.
		Level.setTimeScale(0.5f, 2);
		Assert.Equal(0.5f, Time.timeScale);
		Run(1.9f);
		Assert.Equal(0.5f, Time.timeScale);
		Run(0.2f);
		Assert.Equal(1, Time.timeScale);

		// The transform camera slows time to 0.2 and brings the camera in to distance 5. Turning
		// it off restores 1 and 10.
		Level.isTransformCam = true;
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Equal(5, Level.camera.targetDistanceFromTarget);
		Level.isTransformCam = false;
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(10, Level.camera.targetDistanceFromTarget);

		Level.setTimeScale(0);
		bool fired = false;
		// The callback fires after one second even though the time scale is 0.
		Level.Invoke_TimeScaleIndependent(delegate { fired = true; }, 1);
		Run(0.9f);
		Assert.False(fired);
		Run(0.2f);
		Assert.True(fired);
	}

	[Fact]
	public void KeyedByTypeCollectionFindsIndexesAndRemoves()
	{
		var plain = new Neuron(null, new CreationParameters("plain"));
		var words = new LocalisationFacade(null, new CreationParameters("words"));
		var flow = new FlowFacade(null, new CreationParameters("flow"));
		var items = new DTKeyedByTypeCollection<Neuron>(new[] { plain, words, flow });
		// The indexer matches the exact type, while Find returns the first item of the requested
		// type. GetIndexForKey gives -1 when none matches.
		Assert.Same(flow, items[typeof(FlowFacade)]);
		Assert.Same(plain, items.Find<Neuron>());
		Assert.Same(words, items.Find<LocalisationFacade>());
		Assert.Null(items.Find<AudioFacade>());
		Assert.Equal(2, items.GetIndexForKey<FlowFacade>());
		Assert.Equal(-1, items.GetIndexForKey<AudioFacade>());
		// Remove takes out only the first match and returns it, or null when none matches.
		// RemoveAll returns every item it removed.
		Assert.Same(plain, items.Remove<Neuron>());
		Assert.Equal(new Neuron[] { words, flow }, items);
		Assert.Null(items.Remove<AudioFacade>());
		Assert.Equal(new Neuron[] { words, flow }, items.RemoveAll<Neuron>());
		Assert.Empty(items);
	}

	[Fact]
	public void FlowIgnoresUnknownLinksAndGoesBack()
	{
		var flow = Facades<FlowFacade>.Instance;
		// An unknown link is logged and leaves the location unchanged. GoBack returns to the main
		// menu and brings back its Stats dock.
		flow.FollowLink("Nowhere");
		Assert.Contains("Unknown link 'Nowhere' from MainMenu", Log);
		Assert.Equal("MainMenu", Location);
		Assert.True(Gui("MainMenu").active);
		flow.FollowLink("Options");
		Assert.False(Gui("MainMenu").active);
		flow.GoBack("");
		Assert.Equal("MainMenu", Location);
		Assert.True(Gui("MainMenu").active);
		Assert.True(Gui("Stats").active);
		Assert.False(Gui("Options").active);
	}
}

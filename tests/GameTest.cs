/*
 * Shared base for the xUnit game tests. Its constructor sends Console output into a log and resets
 * the engine and static game state. It then builds the scenes and runs a tenth of a second, so
 * each test starts on a settled main menu. The helpers fake keys, clicks and elapsed time, read
 * GUI objects by path, and read or write private fields through reflection. Tests check behaviour
 * through location, GUI state and the log lines the engine writes.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(log);
		Engine.Reset();
		// These statics outlive a test instance, so they are reset here; otherwise one test's
		// loading bar, instructions flag, prefab cache or rollover list would leak into the next.
		SetStatic(typeof(LoadingBarGUITexture), "shownAlready", false);
		SetStatic(typeof(LevelController), "showInstructions", true);
		((IDictionary)Get(typeof(ResourceLoader), "prefabRefs")).Clear();
		((IList)Get(typeof(Button), "_rolledOver")).Clear();
		Button.showIndicators = true;
		Scenes.Build();
		Run(0.1f);
	}

	public void Dispose() { Console.SetOut(console); }

	protected string Log { get { return log.ToString(); } }
	protected void ClearLog() { log.GetStringBuilder().Clear(); }
	protected static string Location { get { return Facades<FlowFacade>.Instance.CurrentLocation; } }
	protected static LevelController Level { get { return LevelController.Instance; } }
	protected static PlayerDataFacade Player { get { return Facades<PlayerDataFacade>.Instance; } }
	protected static GUIObject Gui(string path) { return GUIObject.Find(path); }
	protected static string Text(string path) { return Gui(path).guiText; }
	protected static void Run(float seconds) { Engine.Run(seconds, Scenes.FRAME); }
	protected static void Key(string name) { Scenes.Key(name); }
	protected static void Click(string path) { Assert.True(Scenes.Click(path), path); }

	/// <summary>
	/// Takes either a Type, to read a static field, or an object, to read an instance field.
	/// </summary>
	protected static object Get(object o, string field)
	{
		var type = o as Type ?? o.GetType();
		return type.GetField(field, ALL).GetValue(o is Type ? null : o);
	}

	protected static void SetStatic(Type type, string field, object value) { type.GetField(field, ALL).SetValue(null, value); }

	protected static void SkipHelp()
	{
		PlayerPrefs.SetString("hasShownTutorial", "true");
		SetStatic(typeof(LevelController), "showInstructions", false);
	}

	protected static void InGame()
	{
		SkipHelp();
		Key("return");
		Ready();
	}

	protected static void Ready()
	{
		// Waits up to 400 frames for a level and its player to exist. It then stops timed enemy
		// spawns by setting huge intervals and makes the player invincible, so tests control every
		// enemy.
		for (int i = 0; i < 400 && !(Level && Level.player); i++) Engine.Frame(Scenes.FRAME);
		Assert.Equal(LevelController.EState.GAME, Level.state);
		Level.maxEnemySpawnInterval = Level.minEnemySpawnInterval = 1e6f;
		Level.player.isAlwaysInvincible = true;
	}

	/// <summary>
	/// Puts each new enemy on the player's position before the space key press, so that press acts
	/// on all of them.
	/// </summary>
	protected static void Kill(int enemies)
	{
		for (int i = 0; i < enemies; i++) {
			var enemy = (GameObject)UnityEngine.Object.Instantiate(ResourceLoader.GetPrefabRef("Characters/ENEMY"));
			enemy.transform.parent = Level.transform;
			enemy.transform.position = Level.player.transform.position;
		}
		Key("space");
	}
}

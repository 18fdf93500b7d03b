// Stand-in for the engine: time, logging, input, screen, application, preferences, resources and drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, real;
		public static float time { get { return (float)t; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; internal set; }
		internal static double After(float seconds) { return t + seconds - 1e-5; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Errors go to standard output like any other log line, with nothing to mark them as
		/// errors.
		/// </summary>
		public static void LogError(object message) { Log(message); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random(1);
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Input
	{
		internal static HashSet<string> held = Keys(), was = Keys(), down = Keys();
		internal static bool mouse, mouseWas, mouseDown, mouseUp;

		static HashSet<string> Keys() { return new HashSet<string>(StringComparer.OrdinalIgnoreCase); }

		internal static void Tick()
		{
			down = Keys(); down.UnionWith(held); down.ExceptWith(was);
			was = Keys(); was.UnionWith(held);
			mouseDown = mouse && !mouseWas;
			mouseUp = !mouse && mouseWas;
			mouseWas = mouse;
		}

		internal static void Clear()
		{
			held.Clear(); was.Clear(); down.Clear();
			mouse = mouseWas = mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is modelled; any other mouse button always reads as not pressed.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1024 by 768 here rather than the real window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		static Texture2D current;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			if (texture == current) return;
			current = texture;
			Debug.Log("Cursor.SetCursor " + (texture ? texture.name : "null"));
		}
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.Load(levelName); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		/// <summary>
		/// Save only logs; prefs live in memory and Engine.Reset clears them, whereas Unity writes
		/// them to disk.
		/// </summary>
		public static void Save() { Debug.Log("PlayerPrefs.Save"); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Engine.resources.TryGetValue(path, out o) && o ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Gizmos and GUI calls draw nothing in this stub.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) {}
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) {}
	}
}

// Stand-in for the engine: the host's side (frames, scenes, resources, input) and the engine's inner workings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { internal MonoBehaviour b; internal string name; internal double due; }

		internal class Routine
		{
			internal MonoBehaviour b;
			internal IEnumerator e;
			object wait;
			int frame;
			double until;

			internal bool Ready(bool endOfFrame)
			{
				if (wait is WaitForEndOfFrame) return endOfFrame;
				var op = wait as AsyncOperation;
				return !endOfFrame && (op != null ? op.isDone : Time.frameCount > frame && Time.t >= until);
			}

			internal void Step()
			{
				bool more;
				try { more = e.MoveNext(); }
				catch { routines.Remove(this); throw; }
				if (!more) {
					routines.Remove(this);
					return;
				}
				wait = e.Current;
				frame = Time.frameCount;
				var w = wait as WaitForSeconds;
				until = w != null ? Time.After(w.seconds) : 0;
			}
		}

		internal static HashSet<Object> all = new HashSet<Object>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Object> doomed = new List<Object>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void Reset()
		{
			foreach (var o in all) o.destroyed = true;
			all.Clear(); objects.Clear(); behaviours.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear();
			resources.Clear(); scenes.Clear(); PlayerPrefs.values.Clear(); Input.Clear();
			Time.t = Time.real = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Random.rng = new System.Random(1);
			Application.loadedLevelName = "";
		}

		public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }
		public static void AddResource(string path, Object asset) { resources[path] = asset; }
		public static void AddScene(string name, Action build) { scenes[name] = build; }
		public static void SetKey(string name, bool down) { if (down) Input.held.Add(name); else Input.held.Remove(name); }
		public static void SetMouse(Vector3 position, bool button) { Input.mousePosition = position; Input.mouse = button; }

		public static void Run(float seconds, float deltaTime = 0.05f)
		{
			for (int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4); n > 0; n--) Frame(deltaTime);
		}

		public static void Frame(float deltaTime)
		{
			Time.real += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.t += Time.deltaTime;
			Time.frameCount++;
			Input.Tick();
			var live = behaviours.Where(b => b.isOn).Reverse().ToArray();
			foreach (var b in live) if (b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in live) if (b.isOn && b.started) Call(b, "Update");
			foreach (var i in invokes.Where(i => i.due <= Time.t).OrderBy(i => i.due).ToArray())
				if (invokes.Remove(i) && i.b) Call(i.b, i.name);
			Resume(false);
			// OnGUI runs once per frame here, whereas Unity calls it several times per frame, once
			// for each GUI event.
			foreach (var b in behaviours.Where(b => b.isOn && b.started).ToArray()) if (b.isOn) Call(b, "OnGUI");
			Resume(true);
			while (doomed.Count > 0) {
				var d = doomed.ToArray();
				doomed.Clear();
				foreach (var o in d) if (o) Kill(o);
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var r in routines.ToArray()) {
				if (!routines.Contains(r)) continue;
				if (!r.b || !r.b.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.Ready(endOfFrame)) r.Step();
			}
		}

		internal static void Call(Component target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m;
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out m)) {
				for (var t = key.Item1; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
				methods[key] = m;
			}
			if (m == null) return;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				var p = ps[0];
				var type = p.ParameterType;
				bool fits = hasArg && (arg == null ? !type.IsValueType : type.IsInstanceOfType(arg));
				args = new[] { fits ? arg : p.HasDefaultValue ? p.DefaultValue : type.IsValueType ? Activator.CreateInstance(type) : null };
			}
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray()) {
				var b = c as MonoBehaviour;
				if ((object)b == null || b.destroyed) continue;
				if (!b.awoken && go.live) {
					b.awoken = true;
					Call(b, "Awake");
				}
				bool on = !b.destroyed && b.on && go.live;
				if (on != b.isOn) {
					b.isOn = on;
					Call(b, on ? "OnEnable" : "OnDisable");
				}
			}
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Kill(Object o)
		{
			var go = o as GameObject;
			var c = o as Component;
			if ((object)go != null) {
				var p = go.transform.p;
				if ((object)p != null) p.children.Remove(go.transform);
				KillTree(go);
			} else if ((object)c != null) {
				if (c is Transform) return;
				Off(c);
				c.gameObject.components.Remove(c);
			} else {
				o.destroyed = true;
				all.Remove(o);
			}
		}

		static void KillTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) Off(c);
			foreach (var t in go.transform.children.ToArray()) KillTree(t.gameObject);
			go.destroyed = true;
			objects.Remove(go);
			all.Remove(go);
		}

		static void Off(Component c)
		{
			var b = c as MonoBehaviour;
			if ((object)b != null) {
				if (b.isOn) {
					b.isOn = false;
					Call(b, "OnDisable");
				}
				behaviours.Remove(b);
			}
			c.destroyed = true;
			all.Remove(c);
		}

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			var src = original ? original.owner : null;
			if ((object)src == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
			var map = new Dictionary<Object, Object>();
			var root = Tree(src, null, map);
			root.transform.localPosition = place ? position : src.transform.position;
			if (place) root.transform.eulerAngles = rotation.eulerAngles;
			foreach (var pair in map) {
				var from = pair.Key as Component;
				if ((object)from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			Refresh(root);
			return map[original];
		}

		static GameObject Tree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, activeSelf = src.activeSelf };
			var t = go.transform;
			map[src] = go;
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition;
			t.localScale = src.transform.localScale;
			t.eulerAngles = src.transform.eulerAngles;
			if ((object)parent != null) {
				t.p = parent;
				parent.children.Add(t);
			}
			foreach (var c in src.components) if (!(c is Transform) && !c.destroyed) map[c] = go.Add(c.GetType());
			foreach (var child in src.transform.children) Tree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(Members))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map));
			var b = from as Behaviour;
			if ((object)b != null) ((Behaviour)to).on = b.on;
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			Object mapped;
			if ((object)o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
			var array = value as Array;
			if (array != null && array.Rank == 1) {
				var a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(array.GetValue(i), map), i);
				return a;
			}
			var type = value == null ? null : value.GetType();
			if (type == null || !type.IsGenericType) return value;
			var def = type.GetGenericTypeDefinition();
			if (def == typeof(List<>)) {
				var l = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)value) l.Add(Copy(e, map));
				return l;
			}
			if (def == typeof(Dictionary<,>)) {
				var d = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value) d[Copy(e.Key, map)] = Copy(e.Value, map);
				return d;
			}
			return value;
		}

		internal static AsyncOperation Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it was never added");
				return new AsyncOperation(-1);
			}
			foreach (var g in objects.ToArray())
				if (!g.destroyed && (object)g.transform.p == null && !g.asset && !g.keep) Kill(g);
			Application.loadedLevelName = name;
			// The scene is built synchronously inside LoadLevelAsync, so its objects exist before
			// the call returns and isDone turns true on the next frame. Unity loads in the
			// background over several frames.
			build();
			Debug.Log("Loaded scene " + name);
			return new AsyncOperation(Time.frameCount);
		}
	}
}

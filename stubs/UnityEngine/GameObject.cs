// Stand-in for the engine: game objects and their transforms (no rotation or scale in the hierarchy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool asset, keep;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Add(typeof(Transform));
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { var p = transform.p; return activeSelf && ((object)p == null || p.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { var t = transform; while ((object)t.p != null) t = t.p; return t.gameObject.asset; } }
		internal bool live { get { return !destroyed && activeInHierarchy && !isAsset; } }

		public void SetActive(bool value) { activeSelf = value; Engine.Refresh(this); }

		internal Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			var b = c as MonoBehaviour;
			if ((object)b != null) Engine.behaviours.Add(b);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = Add(typeof(T));
			foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
			Engine.Refresh(this);
			return (T)c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list)
		{
			foreach (var c in components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (var t in transform.children) if (t.gameObject.activeSelf) t.gameObject.Collect(list);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

		void Send(string methodName, object value, bool hasValue)
		{
			if (!live) return;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName, value, hasValue);
		}

		/// <summary>
		/// The whole name is compared, so a path such as "a/b" finds nothing here, whereas Unity's
		/// GameObject.Find follows it through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.live); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(g => g.tag == tag && g.live).ToArray(); }
	}

	public class Transform : Component
	{
		internal Transform p;
		internal List<Transform> children = new List<Transform>();
		Vector3 euler;

		internal Transform() {}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 eulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }

		public Vector3 position
		{
			get { return (object)p == null ? localPosition : p.position + localPosition; }
			set { localPosition = (object)p == null ? value : value - p.position; }
		}

		public Transform parent
		{
			get { return p; }
			set {
				if ((object)value == p) return;
				var world = position;
				if ((object)p != null) p.children.Remove(this);
				p = value;
				if ((object)value != null) value.children.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}


		public Transform Find(string name)
		{
			var t = this;
			foreach (var n in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == n);
				if ((object)t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation) { localPosition += translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}
}

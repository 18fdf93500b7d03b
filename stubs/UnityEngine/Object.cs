// Stand-in for the engine: the base of everything the engine owns, and the plain assets.
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public Object() { Engine.all.Add(this); }

		public virtual string name { get; set; } = "";

		internal GameObject owner { get { var c = this as Component; return (object)c != null ? c.gameObject : this as GameObject; } }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x || y ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { if (obj) Engine.doomed.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.Kill(obj); }
		/// <summary>
		/// Only GameObjects and Components can be cloned; any other Object makes Clone throw,
		/// whereas Unity also instantiates assets such as textures.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, true, position, rotation); }
		public static void DontDestroyOnLoad(Object target) { var g = target ? target.owner : null; if ((object)g != null) g.keep = true; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var g in Engine.objects) {
				if (!g.live) continue;
				foreach (var c in g.components) if (c is T && !c.destroyed) return (T)(Object)c;
			}
			return null;
		}
	}

	public class Texture : Object {}

	public class Texture2D : Texture {}

	public class AudioClip : Object
	{
		public float length;
	}
}

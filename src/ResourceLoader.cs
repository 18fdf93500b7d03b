/*
 * Caches prefabs loaded from Resources by path and instantiates copies of them; Recycle simply
 * destroys the given instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader {
	static Dictionary<string,GameObject> prefabRefs = new Dictionary<string, GameObject>();

	public static GameObject GetPrefabRef(string path) {
		GameObject o;
		prefabRefs.TryGetValue(path, out o);
		// Paths that fail to load are never cached, so each call retries Resources.Load and
		// returns null again.
		if (o == null) {
			o = (GameObject)Resources.Load(path, typeof(GameObject));
			if (o != null) prefabRefs.Add(path, o);
		}
		return o;
	}
	
	public static GameObject Instantiate(string path) {
		return (GameObject)GameObject.Instantiate(GetPrefabRef(path));
	}

	public static GameObject Instantiate(string path, Vector3 position, Quaternion rotation) {
		return (GameObject)GameObject.Instantiate(GetPrefabRef(path), position, rotation);
	}

	public static void Recycle(GameObject item) {
		GameObject.Destroy(item);
	}

}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The GUI element that a GUIEd_Object creates, registered under its path.
/// </summary>
public class GUIObject
{
	static Dictionary<string, GUIObject> _objects = new Dictionary<string, GUIObject>();

	public GameObject gameObject;
	public string guiText = string.Empty;
	public bool visible = true;
	public bool interactive = true;
	/// <summary>
	/// Screen pixels, y from the top.
	/// </summary>
	public Rect screenBounds;

	public GUIObject(GameObject gameObject, string path)
	{
		this.gameObject = gameObject;
		_objects[path] = this;
	}

	public bool active {
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// The object registered under path, else the one whose path ends in "/" + path.
	/// </summary>
	public static GUIObject Find(string path)
	{
		GUIObject found;
		if (_objects.TryGetValue(path, out found) && found.gameObject) return found;
		foreach (var pair in _objects) {
			if (pair.Key.EndsWith("/" + path) && pair.Value.gameObject) return pair.Value;
		}
		return null;
	}
}

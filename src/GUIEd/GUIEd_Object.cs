using UnityEngine;

/// <summary>
/// Creates its GUIObject in Awake and turns the mouse over its screen bounds into events: the
/// delegates that Button sets, the messages that the scene names for target, and a flow link.
/// </summary>
public class GUIEd_Object : MonoBehaviour
{
	public delegate void Callback();

	public GUIObject _object;
	public string path;
	public GameObject target;
	public string onOver;
	public string onOut;
	public string onPress;
	public string onRelease;
	public string link;

	public Callback OnMouseOver;
	public Callback OnMouseOut;
	public Callback OnPress;
	public Callback OnRelease;

	bool _isOver;
	bool _isDown;

	void Awake()
	{
		path = name;
		string names = name;
		for (var t = transform.parent; t != null; t = t.parent) {
			names = t.name + "/" + names;
			if (t.GetComponent<GUIEd_Object>()) path = names;
		}
		_object = new GUIObject(gameObject, path);
	}

	public bool isActive {
		get { return _object.active; }
		set { _object.active = value; }
	}

	public bool isVisible {
		get { return _object.visible; }
		set { _object.visible = value; }
	}

	void Update()
	{
		bool over = _object.visible && _object.interactive &&
			_object.screenBounds.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

		if (over != _isOver) {
			_isOver = over;
			Raise(over ? OnMouseOver : OnMouseOut, over ? onOver : onOut);
		}
		if (over && Input.GetMouseButtonDown(0)) {
			_isDown = true;
			Raise(OnPress, onPress);
		}
		if (_isDown && Input.GetMouseButtonUp(0)) {
			_isDown = false;
			if (over) {
				Raise(OnRelease, onRelease);
				if (!string.IsNullOrEmpty(link)) Facades<FlowFacade>.Instance.FollowLink(link);
			}
		}
	}

	void Raise(Callback callback, string message)
	{
		if (callback != null) callback();
		if (target && !string.IsNullOrEmpty(message)) target.SendMessage(message, this);
	}
}

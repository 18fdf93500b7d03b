/*
 * Holds fixed build-description strings, and drives the rollover, press, lock and indicator
 * visuals of buttons built on GUIEd_Object. Awake tags each button "Button" so that InitAll can
 * find it. Init then wires the GUIEd_Object callbacks to this component and hides the optional
 * state children. One static list of rolled-over buttons is shared by all instances, and the hand
 * cursor shows while any button in it stays over.
 */
using UnityEngine;
using System.Collections.Generic;


public class Bamboo {
	
	public const string BAMBOO_VERSION = "86";
	public const string BUILD_DATE = "2014-03-14T13:34:07.982Z";
	
	public const string BAMBOO_PLAN = "SELVODEX Web";
	public const string PLAN = BAMBOO_PLAN;
	
	public const string PROJECT = "LEGO Teenage Mutant Ninja Turtles";
	public const string JOB = "Default Job";
	
	public const string PROJECT_CODE = "";
	public const string BUILD_ID = "";
	public const string TITLE = "";
	public const string PLATFORM = "";
	public const string OS_VERSION = "";
	public const string VERSION = "";
	public const string BUNDLE_VERSION = "";
	public const string DEVICE_CAPS = "";
	public const string BUNDLE_ID = "";
	public const string CERTIFICATE = "";
	public const string APP_NAME = "";
	
}

public class Button : MonoBehaviour {

	public string overSound;
	public string downSound;
	public string releaseSound;
	public string outSound;
	public static bool showIndicators = true;
	[HideInInspector]
	public bool showIndicatorOverride = false;
	
	bool _isLocked;
	static Texture2D _cursorTexture;
	/// <summary>
	/// OnMouseOver adds this button each time it fires, while OnRelease and OnMouseOut each remove
	/// one entry; the cursor resets when the count reaches zero.
	/// </summary>
	static List<Button> _rolledOver = new List<Button>();

	GUIEd_Object overState;
	GUIEd_Object  downState;
	GUIEd_Object  lockedState;
	Transform indicatorTransform;
	GUIEd_Object indicatorObj;
	Vector3 initIndicatorPos;

	public static bool handCursor {
		set 
		{
			// The texture is loaded from Resources once and then cached; passing null as the
			// cursor restores the system default, and (14, 5) is the click hotspot in texture
			// pixels.
			if( !_cursorTexture )
				_cursorTexture = Resources.Load( "HandCursor" ) as Texture2D;
				
			Cursor.SetCursor( value ? _cursorTexture : null, new Vector2( 14, 5 ), CursorMode.Auto );
		}
	}
	
	public static void clearOverObjects()
	{
		_rolledOver.Clear();
		handCursor = false;
	}

	public static void InitAll() {
		// Only active objects are found, so buttons must already be active and tagged by Awake;
		// each one is expected to carry a Button component.
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		foreach (GameObject b in buttons) {
			b.GetComponent<Button>().Init();
		}

	}
	
	void Awake()
	{
		gameObject.tag = "Button";
	}
	
	public virtual void Init()
	{
		GUIEd_Object obj = transform.GetComponent<GUIEd_Object>();
		obj.OnPress = OnPress;
		obj.OnRelease = OnRelease;
		obj.OnMouseOver = OnMouseOver;
		obj.OnMouseOut = OnMouseOut;
		
		Transform tmp;
		
		// Each state child is optional and found by exact name; a missing child leaves its field
		// null, and every handler checks for that before use.
		tmp = transform.Find( "Rollover" );
		if( tmp ) {
			overState = tmp.GetComponent<GUIEd_Object>();
			overState.gameObject.SetActive( false );
		}

		tmp = transform.Find( "Down" );
		if( tmp ) {
			downState = tmp.GetComponent<GUIEd_Object>();
			downState.gameObject.SetActive( false );
		}
		
		tmp = transform.Find( "Locked" );
		if( tmp ) {
			lockedState = tmp.GetComponent<GUIEd_Object>();
			lockedState.gameObject.SetActive( false );
		}

		// The Indicator stays active; the start position of its inner _object transform is kept as
		// the centre of the bobbing in Update.
		tmp = transform.Find( "Indicator" );
		if( tmp ) {
			indicatorObj = tmp.GetComponent<GUIEd_Object>();
			indicatorTransform = indicatorObj._object.gameObject.transform;
			initIndicatorPos = indicatorTransform.localPosition;
		}
	}
	

	protected virtual void OnPress() {
		// Locked buttons ignore all input; a press swaps the rollover look for the down look but
		// leaves the rolled-over list unchanged.
		if( _isLocked )
			return;
			
		if( overState )
			overState.gameObject.SetActive( false );
			
		if( downState )
			downState.gameObject.SetActive( true );
			
		if (downSound != string.Empty) {
			Facades<AudioFacade>.Instance.PlaySound(downSound, 1f);
		}
	}

	protected virtual void OnRelease() {

		if( _isLocked )
			return;
			
		if( downState )
			downState.gameObject.SetActive( false );
			
		if (releaseSound != string.Empty) {
			Facades<AudioFacade>.Instance.PlaySound(releaseSound, 1f);
		}
		
		// A release counts as leaving the button, so the cursor reverts once no other button
		// remains over.
		_rolledOver.Remove( this );

		if( _rolledOver.Count == 0 )
			handCursor = false;
	}
	
	protected virtual void OnMouseOver () {
		
		if( _isLocked )
			return;
			
		if( overState ) {
			overState.gameObject.SetActive( true );
			overState.isActive = true;
		}
			
		if (overSound != string.Empty) {
			Facades<AudioFacade>.Instance.PlaySound(overSound, 1f);
		}
		
		_rolledOver.Add( this );
		
		handCursor = true;
	}
	
	protected virtual void OnMouseOut() {

		if( _isLocked )
			return;
			
		if( overState )
			overState.gameObject.SetActive( false );
			
		if( downState )
			downState.gameObject.SetActive( false );
			
		if (outSound != string.Empty) {
			Facades<AudioFacade>.Instance.PlaySound(outSound, 1f);
		}
		
		
		_rolledOver.Remove( this );
		
		
		if( _rolledOver.Count == 0 )
			handCursor = false;
	}
	
	protected virtual void Update() {
		if (indicatorTransform) {
			// The indicator bobs one full cycle per second, up to 10 units each way; at t = 0.25
			// s, sin(π/2) = 1 gives +10. The override keeps the object active while isVisible
			// still follows the global flag.
			indicatorObj.isVisible = showIndicators;
			indicatorObj.gameObject.SetActive( showIndicators || showIndicatorOverride );
			indicatorTransform.localPosition = initIndicatorPos + Vector3.up*Mathf.Sin(Time.time*Mathf.PI*2f)*10f;
		}
	}
	
	public bool isLocked {
		get { return _isLocked; }
		// Either value clears the over and down looks, and the locked look shows only while
		// locked; the rolled-over list is left as it is.
		set {
			_isLocked = value;
			if( lockedState )
				lockedState.gameObject.SetActive( value );
			
			if( overState )
				overState.gameObject.SetActive( false );
			
			if( downState )
				downState.gameObject.SetActive( false );
		}
	}
	
	
	

	void OnEnable()
	{
		if( GetComponent<GUIEd_Object>()._object == null )
			return;
			
		Rect rect = GetComponent<GUIEd_Object>()._object.screenBounds;

		// The mouse y is flipped from Unity's bottom-left screen origin to the top-left origin of
		// screenBounds, so a button enabled under the cursor gets its rollover at once.
		if( rect.Contains( new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y ) ) ) {
			OnMouseOver();
		}
		
	}
	
	void OnDisable()
	{
		// Disabling any one button clears the shared list for every button and resets the cursor.
		clearOverObjects();
	}
}

/*
 * Drives the main-menu level carousel. A container of LevelBox cards eases horizontally to the
 * selected card's targetX, and cards shrink as they move away from the centre. Arrow clicks or
 * keys change selectedLevel, whose setter switches off the old card, wraps the value between 1 and
 * 6, sets the new target and switches on the new card. Position and selection are saved on
 * deactivation and restored on activation. Update does nothing unless the flow is at MainMenu.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// currentBox reads boxes[_selectedLevel - 1], so boxes needs at least LAST_LEVEL entries, in
	/// level order.
	/// </summary>
	private const int FIRST_LEVEL = 1;
	private const int LAST_LEVEL = 6;
	private const int SWIPE_DECELERATION = 200;
	private const int SWIPE_VEL_CUTOFF = 10;
	private const int MAX_SWIPE_VEL = 100;
	private const int SWIPE_DAMP_VEL = 20;
	private const float Z_SPACING = 10f;
	private const float MAX_SCALE = 1f;
	private const float MIN_SCALE = 0.6f;
	private const float EASE_TIME_FAST = 0.1f;
	private const float EASE_TIME_SLOW = 0.3f;
	private const float ARROW_SCALE_TIME = 0.03f;
	private const float ARROW_OVER_SCALE = 1.2f;
	
	/// <summary>
	/// The left arrow's negative x scale mirrors the same arrow art; the over scales multiply both
	/// axes by 1.2 and keep that sign.
	/// </summary>
	private static Vector3 LEFT_ARROW_OUT_SCALE = new Vector3(-1f, 1f, 1f);
	private static Vector3 RIGHT_ARROW_OUT_SCALE = Vector3.one;
	private static Vector3 LEFT_ARROW_OVER_SCALE = new Vector3(-1f * ARROW_OVER_SCALE, 1f * ARROW_OVER_SCALE, 1f);
	private static Vector3 RIGHT_ARROW_OVER_SCALE = new Vector3(1f * ARROW_OVER_SCALE, 1f * ARROW_OVER_SCALE, 1f);
	public LevelBox[] boxes;
	
	private bool keysEnabled = false;

	private GUIObject boxContainer;
	private GUIObject _leftArrow;
	private GUIObject _rightArrow;
	
	private Transform _leftArrowIcon;
	private Transform _rightArrowIcon;
	
	private Vector3 targetLeftArrowScale = LEFT_ARROW_OUT_SCALE;
	private Vector3 targetRightArrowScale = RIGHT_ARROW_OUT_SCALE;
	private Vector3 boxContainerTarget = Vector3.zero;
	private Vector3 boxContainerVel = Vector3.zero;
	private Vector3 boxContainerTargetSave = Vector3.zero;
	
	private Vector3 leftArrowScaleVel = Vector3.zero;
	private Vector3 rightArrowScaleVel = Vector3.zero;
	
	[HideInInspector]
	public float prevMouseX;
	
	[HideInInspector]
	public float swipeVel;
	
	private float timeActivated;
	private float easeTime = EASE_TIME_FAST;
	
	
	/// <summary>
	/// The selection survives leaving and re-entering the menu; OnScreenDeactivated stores it here.
	/// </summary>
	private int _selectedLevelSave = 1;
	private int _selectedLevel = 1;
	
	void OnScreenActivated()
	{
		timeActivated = Time.time;
		boxContainer = GUIObject.Find("LevelBoxes");	
		boxContainer.gameObject.transform.position = Vector3.zero;
		
		// boxes[i] gets level i + 1, so the array order must match the level order.
		for(int i = 0; i < boxes.Length; i++)
			boxes[i].Initialise(FIRST_LEVEL + i);
       
		_leftArrow = GUIObject.Find("leftArrow");
		_rightArrow = GUIObject.Find("rightArrow");
		// inverted due to scale
		_leftArrowIcon = _leftArrow.gameObject.transform.FindChild("icon/image anchor");
		_rightArrowIcon = _rightArrow.gameObject.transform.FindChild("icon/image anchor");
		
		
		// The saved position is applied at once, without easing.
		boxContainerTarget = boxContainerTargetSave;
		boxContainer.gameObject.transform.position = boxContainerTarget;
		
		// All cards are made non-interactive; the selectedLevel assignment below re-enables only
		// the current card.
		foreach(LevelBox box in boxes)
			box.guiObject.interactive = false;
		
		// Assigning through the setter, even with an unchanged value, sets the container target
		// and activates the current card's play button.
		selectedLevel = _selectedLevelSave;
		
		// Update sets this back to true only at the end of its first frame, so key presses in the
		// frame that opened the menu are ignored.
		keysEnabled = false;//Can only use keys when in focus.
		
		Facades<AudioFacade>.Instance.StartMusic("mu_ninja_turtle_theme",EASE_TIME_FAST,1f,false);
		
		Time.timeScale = 1;
		
		Facades<GUILayoutFacade>.Instance.RemoveScreenDock("Intro");
		
		UpdateBoxes();
	}
	
	void OnScreenDeactivated()
	{
		boxContainerTargetSave = boxContainerTarget;
		_selectedLevelSave = selectedLevel;
	}

	/// <summary>
	/// Returns the card whose targetX is closest to the container's x. On a tie the earlier card
	/// stays, because &gt;= skips the later one. Returns null if boxes is empty.
	/// </summary>
	private LevelBox nearestLevelBox
	{
		get {
			LevelBox nearestBox = null;
			foreach(LevelBox box in boxes)
			{
				if(nearestBox) 
					if(Mathf.Abs(box.targetX - boxContainer.gameObject.transform.position.x) >=
						Mathf.Abs(nearestBox.targetX - boxContainer.gameObject.transform.position.x))
							continue;
				
				
				nearestBox = box;
			}
			
			return nearestBox;
		}
	}
	
	void Update ()
	{
		if(Facades<FlowFacade>.Instance == null || Facades<FlowFacade>.Instance.CurrentLocation != "MainMenu")
			return;
						
		// Easing happens only while the container is more than 0.1 from its target, and cards are
		// rescaled only during that motion (plus once on activation).
		if(Mathf.Abs(boxContainer.gameObject.transform.position.x - boxContainerTarget.x) > 0.1f)
		{
			boxContainer.gameObject.transform.position = Vector3.SmoothDamp(
			boxContainer.gameObject.transform.position, boxContainerTarget, ref boxContainerVel, easeTime);
			UpdateBoxes();
		}
		
		if(keysEnabled)
		{
			if(Keys.select_left)
			{
				Facades<AudioFacade>.Instance.PlaySound("gui_navigate", 1f);
				selectedLevel--;
			}
			if(Keys.select_right)
			{
				Facades<AudioFacade>.Instance.PlaySound("gui_navigate", 1f);
				selectedLevel++;
			}
			if(Keys.select)
			{
				// PlayReleased applies its own guards, so a select key press on a locked level
				// does nothing.
				currentBox.PlayReleased();
			}
		}
		
		keysEnabled = true;
		// The arrow icons ease toward their hover or normal scale every frame, with a 999 speed
		// cap, whether or not keys are enabled.
		_leftArrowIcon.localScale = Vector3.SmoothDamp(_leftArrowIcon.localScale, 
		targetLeftArrowScale, ref leftArrowScaleVel, ARROW_SCALE_TIME, 999f, Time.deltaTime);
		_rightArrowIcon.localScale = Vector3.SmoothDamp(_rightArrowIcon.localScale, 
		targetRightArrowScale, ref rightArrowScaleVel, ARROW_SCALE_TIME, 999f, Time.deltaTime);	
	}
		
	/// <summary>
	/// Scale goes from 1 at the centre to 0.6 at half a spacing away. For example, with spacing
	/// 350, a card at x 87.5 gives 2 * 87.5 / 350 = 0.5 and scale 0.8. Depth z = 0.1 * distance
	/// pushes far cards back.
	/// </summary>
	private void UpdateBoxes()
	{
		foreach(LevelBox box in boxes)
		{	
			float dist = Mathf.Abs(box.guiObject.gameObject.transform.position.x);
			float new_scale = Mathf.Lerp(MAX_SCALE, MIN_SCALE, Mathf.Clamp01(2*dist/box.spacing));
			float z = dist * 0.1f;
			//if selected level is not this box.
			if(selectedLevel != box.levelNumber)
			{
				// A non-selected card already at exactly the minimum scale stays there, so it does
				// not swell while sliding past the centre.
				if(box.guiObject.gameObject.transform.localScale.x==MIN_SCALE)
					new_scale = MIN_SCALE;
			}
			box.guiObject.gameObject.transform.localScale = Vector3.one*new_scale;
			// The local x is kept, y is zeroed and z is set to the depth computed above.
			box.guiObject.gameObject.transform.localPosition = Vector3.right * box.guiObject.gameObject.transform.localPosition.x + Vector3.forward * z;
		}
		
	}
	
	void LeftOver()
	{		
		targetLeftArrowScale = LEFT_ARROW_OVER_SCALE;	
	}

	void LeftOut()
	{		
		targetLeftArrowScale = LEFT_ARROW_OUT_SCALE;
	}
	
	void LeftClicked()
	{
		Facades<AudioFacade>.Instance.PlaySound("gui_navigate", 1f);
		selectedLevel --;
	}
	
	void LeftDown()
	{		
		
	}
	
	void RightOver()
	{
		targetRightArrowScale = RIGHT_ARROW_OVER_SCALE;
		
	}
	
	void RightOut()
	{
		targetRightArrowScale = RIGHT_ARROW_OUT_SCALE;
	}
	
	void RightClicked()
	{
		Facades<AudioFacade>.Instance.PlaySound("gui_navigate", 1f);
		selectedLevel ++;
			
	}
	
	void RightDown()
	{
		
	}
	
	private int selectedLevel{
		get{
			return _selectedLevel;
		}
		
		// The old card is deactivated only when the value changes. Values outside 1..6 wrap, so 0
		// becomes 6 and 7 becomes 1, and the long slide across uses the 0.3 s ease instead of 0.1
		// s.
		set{
			if(_selectedLevel != value) {
				currentBox.guiObject.interactive = false;
				currentBox.playButtonActive = false;
			}
			

			_selectedLevel = value;
			easeTime = EASE_TIME_FAST;
			
			if(_selectedLevel < FIRST_LEVEL){
				_selectedLevel = LAST_LEVEL;
				easeTime = EASE_TIME_SLOW;
			}
			if(_selectedLevel > LAST_LEVEL)
			{
				_selectedLevel = FIRST_LEVEL;
				easeTime = EASE_TIME_SLOW;
			}			
			boxContainerTarget = new Vector3(currentBox.targetX, 0f, 0f);
			currentBox.playButtonActive = true;
			currentBox.guiObject.interactive = true;
		}
	}
	
	private LevelBox currentBox{
		
		get{
			return boxes[_selectedLevel-1];
		}
	}
}

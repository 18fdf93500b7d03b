/*
 * Keeps a single HUD in the static Instance, set in Awake, and level code drives it through static
 * methods, so none of these can run before that Awake. Initialise hides the instructions, the help
 * panels and the element icons, zeroes the score, sets the starting lives, and shows the top bar
 * only in the GAME state. Each frame, Update writes the level timer as minutes:seconds and holds
 * the score label and the element icons at PULSE_SCALE until their pulse end time has passed.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
	const float PULSE_TIME = 0.5f;
	const float PULSE_SCALE = 1.3f;

	public static HUD Instance;

	public GUIEd_Object topBar;
	public GUIEd_Object scoreLabel;
	public GUIEd_Object livesLabel;
	public GUIEd_Object timerLabel;
	public GUIEd_Object instructions;
	public GUIEd_Object[] help;
	public GUIEd_Object[] elementIcons;

	float scorePulseEndTime;
	float elementsPulseEndTime;

	void Awake()
	{
		Instance = this;
	}

	public static bool visible {
		set { Instance.GetComponent<GUIEd_Object>().isVisible = value; }
	}

	public static bool instructionsVisible {
		get { return Instance.instructions.isActive; }
		set { Instance.instructions.isActive = value; }
	}

	public static void Initialise()
	{
		instructionsVisible = false;
		// -1 matches no index, so every help panel is hidden.
		ShowHelp(-1);
		ClearElements();
		SetScore(0, false);
		SetLives(LevelController.INIT_HIT_POINTS);
		Instance.topBar.isVisible = LevelController.Instance.state == LevelController.EState.GAME;
	}

	public static void ShowHelp(int index)
	{
		for (int i = 0; i < Instance.help.Length; i++) {
			Instance.help[i].isActive = i == index;
		}
	}

	public static void SetScore(int score, bool animate)
	{
		Instance.scoreLabel._object.guiText = score.ToString();
		if (animate) Instance.scorePulseEndTime = Time.time + PULSE_TIME;
	}

	public static void SetLives(int lives)
	{
		Instance.livesLabel._object.guiText = lives.ToString();
	}

	public static void ShowElement(EElement element, bool isNew)
	{
		// Icons are indexed by the enum's integer value, so the order of elementIcons must follow
		// EElement.
		Instance.elementIcons[(int)element].isActive = true;
		if (isNew) Instance.PulseElements();
	}

	public static void ClearElements()
	{
		foreach (var icon in Instance.elementIcons) {
			icon.isActive = false;
		}
	}

	public void ShowTopBar()
	{
		topBar.isVisible = true;
	}

	public void PulseElements()
	{
		elementsPulseEndTime = Time.time + PULSE_TIME;
	}

	void Update()
	{
		if (LevelController.Instance) {
			int seconds = (int)LevelController.Instance.timeRemaining;
			// The fraction is dropped first; e.g. 125.7 seconds becomes 125 and shows "2:05".
			timerLabel._object.guiText = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		}
		Pulse(scoreLabel, scorePulseEndTime);
		foreach (var icon in elementIcons) {
			Pulse(icon, elementsPulseEndTime);
		}
	}

	void Pulse(GUIEd_Object o, float endTime)
	{
		// The scale jumps to 1.3 and back rather than easing; a pulse lasts 0.5 s from the last
		// call that set it.
		o.transform.localScale = Vector3.one * (Time.time < endTime ? PULSE_SCALE : 1f);
	}

	void OnContinue()
	{
		instructionsVisible = false;
		LevelController.Instance.HideInstructions();
	}
}

/*
 * The end-of-level results screen. On activation it saves the kill count as the new record if it
 * beats the stored one and saves the game at the end of the frame. It slides the bar and panel in
 * from offscreen over 0.6 s, then after 1 s counts the shown kills up at 20 per second with a
 * scroll sound. prevRecord is read before the record is overwritten, so the display compares
 * against the earlier best. Update does nothing unless the flow is at Results.
 */
using UnityEngine;
using System.Collections;
using DeepThought;

public class ResultsScreen : MonoBehaviour
{

	public const string RECORD_SAVE_KEY = "enemiesKilledRecord";
	private Vector3 OFFSCREEN_BAR;
	private Vector3 OFFSCREEN_RESULTS;
	private float _transitionTime;
	private bool _transitioning;
	private bool isRestarting = false;
	private const float TRANSITION_TIME = 0.6f;
	private const float SCORE_TICKS_PER_SECOND = 20f;
    /// <summary>
    /// A value of -1 means the ticker is not running.
    /// </summary>
    private float tickerStartTime = -1;

    public GUIEd_Object bottomBar;
	public GUIEd_Object resultsPanel;
	public GUIEd_Object enemiesDefeated;
	public GUIEd_Object record;
	public GUIEd_Object message;
	
	private int prevRecord;
	
	private OneShotAudio textScroll;
	
	void OnScreenActivated()
	{
		// Init
		textScroll = Facades<AudioFacade>.Instance.PlaySound("text_scroll",Facades<AudioFacade>.Instance.audioController.transform, false, 1f,true) as OneShotAudio;
		textScroll.audio.volume = 0f;
		
		bottomBar._object.gameObject.transform.position = Vector3.zero;
		resultsPanel._object.gameObject.transform.position = Vector3.zero;	
		
		tickerStartTime = -1;
		// Read before the SetInt below, so this keeps the earlier best.
		prevRecord = PlayerPrefs.GetInt(RECORD_SAVE_KEY, 0);
		
		if (LevelController.Instance.numEnemiesKilled > PlayerPrefs.GetInt(RECORD_SAVE_KEY, 0))
		{
			PlayerPrefs.SetInt(RECORD_SAVE_KEY, LevelController.Instance.numEnemiesKilled);
		}
		StartCoroutine(SaveGame());
		// UPDATE TEXT
		UpdateText(0);
		
		// Transition
		StartTransition();

        // StartTicker runs after a 1 s delay, measured in scaled time.
        Invoke("StartTicker", 1f);
	}
	
	void OnScreenDeactivated()
	{
		Button.clearOverObjects();
		textScroll.Stop();
		
		// Once Replay has set isRestarting, deactivation leaves the positions and time scale
		// alone.
		if(isRestarting)
			return;
		
		bottomBar._object.gameObject.transform.position = Vector3.zero;
		resultsPanel._object.gameObject.transform.position = Vector3.zero;
		_transitioning = false;
		Time.timeScale = 1;
	}
	
	IEnumerator SaveGame()
	{
		// The game is saved one frame later, at the end of the frame, rather than during
		// activation.
		yield return new WaitForEndOfFrame();
		Facades<NinjagoUserAccountFacade>.Instance.SaveGame();
	}
	
	void StartTransition()
	{
		// set start position (offscreen)
		OFFSCREEN_BAR = new Vector3(0, -Screen.height / 2f, 0);
		OFFSCREEN_RESULTS = new Vector3(0, Screen.height*0.9f, 0);
		// start transition
		_transitionTime = Time.time;
		_transitioning = true;
		// move object into place
		bottomBar._object.gameObject.transform.position = OFFSCREEN_BAR;
		resultsPanel._object.gameObject.transform.position = OFFSCREEN_RESULTS;
	}
	
	void EndTransition()
	{
		_transitioning = false;
		bottomBar._object.gameObject.transform.position = Vector3.zero;
		resultsPanel._object.gameObject.transform.position = Vector3.zero;
		
		
		
	}
	
	void Update()
	{
		if(Facades<FlowFacade>.Instance == null || Facades<FlowFacade>.Instance.CurrentLocation != "Results")
			return;

        if (tickerStartTime != -1)
        {
            // For example, 2.5 s after the start gives 50 ticks; with 37 kills, 50 >= 37, so the
            // final value is shown and the ticker stops.
            int ticks = (int)((Time.time - tickerStartTime) * SCORE_TICKS_PER_SECOND);
            if (ticks >= LevelController.Instance.numEnemiesKilled)
            {
                UpdateText(LevelController.Instance.numEnemiesKilled);
                // Replaces the blank message from UpdateText when the final count is below the
                // previous best.
                if(LevelController.Instance.numEnemiesKilled < prevRecord)
				{ 
			 	 	message._object.guiText = "BETTER LUCK NEXT TIME...";
				}
				// set final values
                tickerStartTime = -1;
				textScroll.audio.volume = 0f;
            }
            else
            {
                UpdateText(ticks);
            }
        }

        if (!_transitioning)
			return;
		
		float t = ((Time.time - _transitionTime) / TRANSITION_TIME);
		
		if (t > 1f)
		{
			EndTransition();
		}
		else
		{
			// A cosine ease: t = 0 gives 0, t = 0.5 gives 0.5 and t = 1 gives 1, slow at both
			// ends.
			t = (Mathf.Cos(Mathf.Lerp(-Mathf.PI, 0, t)) * .5f + .5f);
			bottomBar._object.gameObject.transform.position = Vector3.Lerp(OFFSCREEN_BAR, Vector3.zero, t);
			resultsPanel._object.gameObject.transform.position = Vector3.Lerp(OFFSCREEN_RESULTS, Vector3.zero, t);
		}


	}
	
	void Replay()
	{
		isRestarting = true;
		Facades<FlowFacade>.Instance.FollowLink("Replay");
		LevelLoader.Instance.levelToLoad = 1;
		LevelLoader.Instance.Restart();	
	}
	
	void StartTicker()
	{

        tickerStartTime = Time.time;
		// The scroll sound is heard only if there is something to count.
		if(LevelController.Instance.numEnemiesKilled > 0){
			textScroll.audio.volume = 1f;
		}
		
    }
	
	
	void UpdateText(int score)
	{
		// N0 adds thousands separators. The record shown is the higher of the score and the
		// earlier best, and congratulations appear only for a positive score above that best.
		enemiesDefeated._object.guiText = score.ToString("N0");
		record._object.guiText = Mathf.Max(score, prevRecord).ToString("N0");
		message._object.guiText =	score > 0 && score > prevRecord ? "CONGRATULATIONS!" : " ";
	
	}
}

/*
 * The options screen reused as a pause screen. It freezes time while shown and restores the
 * earlier time scale when hidden. The pause key goes back, and a popup answered Yes replays from
 * level 1.
 */
using UnityEngine;

public class PauseScreen : OptionsScreen
{
	
	private float _timeScaleAtPause;

	private bool keysEnabled;
	/* === Event handlers === */
	
	protected override void OnScreenActivated()
	{
		keysEnabled = false;
		base.OnScreenActivated();
		// The scale is saved before being zeroed. It is restored only if it is still 0, so a scale
		// set elsewhere while paused is kept.
		_timeScaleAtPause = Time.timeScale;
		Time.timeScale = 0;
		
		versionLabel._object.guiText = string.Empty;
		Button.clearOverObjects();
	}

	protected override void OnScreenDeactivated()
	{
		base.OnScreenDeactivated();
		if (Time.timeScale == 0)
		{
			Time.timeScale = _timeScaleAtPause;
		}
		Button.clearOverObjects();
	}
		

	/// <summary>
	/// Replays only when args[0] is "popup" and args[1] is "Yes"; both entries must exist or
	/// indexing throws.
	/// </summary>
	void OnLocationChange(string[] args)
	{
		if(args[0] == "popup" && args[1] == "Yes") {
			Replay();
		}
	}
	
	
	void Replay()
	{
		Facades<FlowFacade>.Instance.FollowLink("Replay");
		LevelLoader.Instance.levelToLoad = 1;
		LevelLoader.Instance.Restart();	

	}

void Update()
{
	// keysEnabled turns true only after the first frame, so the same pause press that opened the
	// screen does not close it at once.
	if(Facades<FlowFacade>.Instance == null || Facades<FlowFacade>.Instance.CurrentLocation != "Pause")
		return;
	
		if(keysEnabled)
		{
			if(Keys.pause)
			{
				Facades<FlowFacade>.Instance.GoBack(string.Empty);
			}
		}
		keysEnabled = true;
}

/// <summary>
/// The same name-to-URL mapping as in OptionsScreen: "Link" followed by 1 to 3.
/// </summary>
private void PrivacyLinkClicked(GUIEd_Object clicked)
	{
		int linkIndex = int.Parse(clicked.name.Substring(4)); // skip "Link"
		string[] settingsKeys = new string[] { "CookiePolicyURL", "TermsAndConditionsURL", "PrivacyPolicyURL" };
		string settingsKey = string.Format("Url.{0}", settingsKeys[linkIndex - 1]);

		string url = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(settingsKey);
		Application.OpenURL(url);
				
	}
}

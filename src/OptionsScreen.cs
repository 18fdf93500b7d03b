/*
 * The options screen. Activation syncs the music and sound-effect icons with the saved settings
 * and fills the three link labels with localised text. The toggles flip the PlayerDataFacade
 * flags, and link clicks open localised URLs.
 */
using UnityEngine;

public class OptionsScreen : MonoBehaviour
{
	
	public GUIEd_Object versionLabel;
	public GUIEd_Object noMusicIcon;
	public GUIEd_Object noSfxIcon;

	
	private bool _showing = false;
	
	public GUIEd_Object link1;
	public GUIEd_Object link2;
	public GUIEd_Object link3;
	
	
	
	/* === Event handlers === */
	
	protected virtual void OnScreenActivated()
	{
		// show
		OnMusicToggle();
		// Together with the call above, two toggles leave MusicOn unchanged but set the icon to
		// match it; the two sfx calls below do the same.
		OnMusicToggle();
		OnSfxToggle();
		OnSfxToggle();
		link1._object.guiText = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("PauseScreen.CookiePolicy");
		link2._object.guiText = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("PauseScreen.TermsOfUse");
		link3._object.guiText = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("PauseScreen.PrivacyPolicy");
		_showing = true;
		versionLabel._object.guiText = string.Empty;
	}

	protected virtual void OnScreenDeactivated()
	{
		// hide
		if (_showing)
		{
			_showing = false;
		}

	}
	

	private void OnMusicToggle()
	{
		PlayerDataFacade facade = Facades<PlayerDataFacade>.Instance;
		facade.MusicOn = !facade.MusicOn;
		noMusicIcon._object.visible = !facade.MusicOn;
	}

	private void OnSfxToggle()
	{
		PlayerDataFacade facade = Facades<PlayerDataFacade>.Instance;
		facade.SfxOn = !facade.SfxOn;
		noSfxIcon._object.visible = !facade.SfxOn;
	}

	private void PrivacyLinkClicked(GUIEd_Object clicked)
	{
		// A name such as "Link2" gives index 2 and key "Url.TermsAndConditionsURL". Names must be
		// "Link" followed by 1 to 3; otherwise Parse or the array index throws.
		int linkIndex = int.Parse(clicked.name.Substring(4)); // skip "Link"
		string[] settingsKeys = new string[] { "CookiePolicyURL", "TermsAndConditionsURL", "PrivacyPolicyURL" };
		string settingsKey = string.Format("Url.{0}", settingsKeys[linkIndex - 1]);

		string url = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(settingsKey);
		Application.OpenURL(url);
				
	}
}

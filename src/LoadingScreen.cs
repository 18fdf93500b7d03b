/*
 * On activation, shows the loading bar and, unless quitting to a screen, loads LevelLoader's
 * chosen level while feeding progress into the bar's width.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	void OnScreenActivated()
	{
		var bar = FindObjectOfType<LoadingBarGUITexture>();
		bar.visible = true;
		if (!LevelLoader.Instance.isQuittingToScreen) {
			LevelLoader.Instance.LoadLevel(bar.SetWidthPercentage, LevelLoader.Instance.levelToLoad);
		}
	}

	void OnDisable()
	{
		var bar = FindObjectOfType<LoadingBarGUITexture>();
		if (bar) bar.visible = false;
	}
}

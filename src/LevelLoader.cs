/*
 * Loads numbered level scenes, or the Main scene, asynchronously and then moves the flow facade to
 * a link. Awake publishes the latest instance as the static Instance. During a return to Main,
 * quitToScreenLink holds the target, and isQuittingToScreen stays true until that link has been
 * followed.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {
	
	public static LevelLoader Instance;
	
	public int levelToLoad;
	public delegate void UpdateLoadingProgress(float progress);

	void Awake() {
		Instance = this;
	}
		
	public void LoadLevel(UpdateLoadingProgress opFn, int levelNumber = -1) {
		// The scene name is "level" plus the number, so the default -1 asks for "level-1".
		StartCoroutine(LoadLevel(opFn, "level" + levelNumber));
	}
	
	string quitToScreenLink;

	IEnumerator LoadLevel(UpdateLoadingProgress opFn, string name) {
		yield return new WaitForSeconds(1.5f);
		AsyncOperation loadLevel = Application.LoadLevelAsync(name);
		yield return loadLevel;
		Facades<FlowFacade>.Instance.FollowLink("Complete");
		levelToLoad = -1;
	}
	
	public int loadedLevelNumber {
		get {
			// Parses the digits after the five-character "level" prefix; "level12" gives 12.
			return int.Parse(Application.loadedLevelName.Substring(5));
		}
	}
	
	public void Restart() {
		// The old controller is destroyed immediately, before the prefab for the current level is
		// instantiated in its place.
		DestroyImmediate(LevelController.Instance.gameObject);
		
		ResourceLoader.Instantiate("LevelControllers/LevelController_"+loadedLevelNumber);
				
		LevelController.Instance.doSkipIntro = true;
	}
	
	void UpdateLoadingProgresss(float progress) {
		
	}
	
	public void QuitGameToScreen(string mainMenuQuitLink="MainMenu") {
		// Does nothing if the flow is already at the target link.
		if (Facades<FlowFacade>.Instance.CurrentLocation == mainMenuQuitLink) return;
		quitToScreenLink = mainMenuQuitLink;
		Facades<FlowFacade>.Instance.FollowLink("LoadingScreen");
		StartCoroutine(LoadMainScene());
	}
	
	IEnumerator LoadMainScene () {
		yield return Application.LoadLevelAsync("Main");
		Facades<FlowFacade>.Instance.FollowLink (quitToScreenLink);
		quitToScreenLink = null;
	}
	
	public bool isQuittingToScreen {
		get {
			return quitToScreenLink != null;
		}
	}
}

/*
 * Fills the popup's title and message from the PopupConfig whose name matches args[1], and plays a
 * sound. An unknown name logs an error and blanks both texts without playing a sound.
 */
using UnityEngine;
using DeepThought;

using System.Collections.Generic;

public class Popup : MonoBehaviour
{
	public GUIEd_Object message;
	public GUIEd_Object title;
	public List<PopupConfig> popups;
	
	void OnLocationChange(string[] args)
	{
		string link = args[1];
		
		// If several configs share a name, the first in the list wins.
		PopupConfig config = popups.Find(child => child.name == link);
		
		if(config == null) {
			Debug.LogError("Unknown dialog '" + link + "'");
			message._object.guiText = string.Empty;
			title._object.guiText = string.Empty;
			return;
		}
		message._object.guiText = config.message;
		title._object.guiText = config.title;
		Facades<AudioFacade>.Instance.PlaySound("message_popup", 1f);
	}
	 	
	
}

[System.Serializable]
public class PopupConfig
{
	public string name;
	public string message;
	public string title;
	
}

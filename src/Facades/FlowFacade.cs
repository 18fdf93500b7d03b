/*
 * On INITIALISE it registers itself, takes the start attribute as the current location,
 * deactivates every dock named by any location except the start's, and activates the start docks.
 * FollowLink looks up the child named link under the current location and goes to the location in
 * its text. GoTo deactivates only the docks the new location lacks, activates only the ones it
 * adds, then sends OnLocationChange with location and link to all the new docks, shared ones
 * included. Docks are found through GUILayoutFacade, which must be registered first.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// The screen flow: each child is a location with its docks and one child per link, whose text
/// is the location the link leads to.
/// </summary>
public class FlowFacade : Neuron
{
	public string CurrentLocation;
	string _previousLocation;

	public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) {
			Facades<FlowFacade>.Register(this);
			CurrentLocation = attributes["start"];
			var startDocks = GetDocks(CurrentLocation);
			foreach (var location in children) {
				foreach (var dock in GetDocks(location.getName())) {
					if (!startDocks.Contains(dock)) GetDock(dock).SetActive(false);
				}
			}
			foreach (var dock in startDocks) {
				GetDock(dock).SetActive(true);
				GetDock(dock).SendMessage("OnScreenActivated");
				GetDock(dock).SendMessage("OnLocationChange", new string[] { CurrentLocation, string.Empty });
			}
		}
	}

	public void FollowLink(string link)
	{
		Neuron target = getNeuron(CurrentLocation + "/" + link);
		if (target == null) {
			Debug.LogError("Unknown link '" + link + "' from " + CurrentLocation);
			return;
		}
		GoTo(target.Text, link);
	}

	public void GoBack(string link)
	{
		// Only one previous location is kept, and GoTo overwrites it, so two GoBack calls in a row
		// return to where they started.
		GoTo(_previousLocation, link);
	}

	void GoTo(string location, string link)
	{
		var oldDocks = GetDocks(CurrentLocation);
		var newDocks = GetDocks(location);
		foreach (var dock in oldDocks) {
			if (!newDocks.Contains(dock)) {
				GetDock(dock).SendMessage("OnScreenDeactivated");
				GetDock(dock).SetActive(false);
			}
		}
		_previousLocation = CurrentLocation;
		CurrentLocation = location;
		foreach (var dock in newDocks) {
			if (!oldDocks.Contains(dock)) {
				GetDock(dock).SetActive(true);
				GetDock(dock).SendMessage("OnScreenActivated");
			}
		}
		foreach (var dock in newDocks) {
			GetDock(dock).SendMessage("OnLocationChange", new string[] { location, link });
		}
	}

	List<string> GetDocks(string location)
	{
		return new List<string>(getChild(location).attributes["docks"].Split(','));
	}

	GameObject GetDock(string name)
	{
		return Facades<GUILayoutFacade>.Instance.GetDock(name).gameObject;
	}
}

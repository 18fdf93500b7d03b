/*
 * Finds docks by name through GUIObject.Find and destroys one on request, doing nothing when none
 * exists. On INITIALISE, after its children get the message, it registers itself and calls
 * Button.InitAll; StaticInitialise maps the GUILayoutFacade element to this type.
 */
using DeepThought;
using UnityEngine;

/// <summary>
/// The screen docks: the top-level GUI objects.
/// </summary>
public class GUILayoutFacade : Neuron
{
	public GUILayoutFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public static new void StaticInitialise()
	{
		NeuronFactoryStore.add<GUILayoutFacade>("GUILayoutFacade");
	}

	public GUIObject GetDock(string name)
	{
		return GUIObject.Find(name);
	}

	public void RemoveScreenDock(string name)
	{
		GUIObject dock = GetDock(name);
		if (dock != null) Object.Destroy(dock.gameObject);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) {
			Facades<GUILayoutFacade>.Register(this);
			Button.InitAll();
		}
	}
}

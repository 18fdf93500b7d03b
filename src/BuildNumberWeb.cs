using DeepThought;
using UnityEngine;

/// <summary>
/// Build numbers are usually taken from config.xml. However,
/// on the web build version is fixed at build time.
/// This neuron appends a subscriber with type="External.Call"
/// name="set_build_number"
/// Attach this neuron to any file with name="build_number"
/// </summary>
public class BuildNumberWeb : DeepThought.Neuron
{
	
	/// <summary>
	/// Registers this neuron under the "build_number" tag.
	/// </summary>
	public static new void StaticInitialise()
	{
		NeuronFactoryStore.add<BuildNumberWeb>("build_number");
	}
	
	/// <summary>
	/// Sends the text of the node to the page via the external call SetBuildNumber.
	/// </summary>
	public BuildNumberWeb(Neuron parent,DeepThought.CreationParameters parameters) : base (parent, parameters)
	{
		if(Debug.isDebugBuild) Debug.Log(getPath()+" "+Text);
		ExternalMessageHandler.ExternalCall("SetBuildNumber",Text);
	}
}

/*
 * Registers neuron types with the factory under the names the config tree uses. Start then loads
 * config.xml and sends the loaded tree an initialise message. Unity runs every Awake before any
 * Start, so all names are registered before the XML is parsed. Subclasses can override
 * BindApplicationNeurons to add their own types.
 */
using DeepThought;
using UnityEngine;

public class DeepThoughtApplicationBinder : MonoBehaviour 
{
	void Awake()
	{
		BindApplicationNeurons();
	}

	/// <summary>
	/// Runs once every object of the scene is awake: builds the tree from config.xml and
	/// initialises it.
	/// </summary>
	void Start()
	{
		// The XML loader is created with no parent, and the initialise message travels in a new
		// parentless Neuron. Every element name in config.xml must already be registered by Awake
		// for the factory to build it.
		XMLLoader.Load(null, "config.xml").onMessage(new Neuron(null, new CreationParameters(Neuron.INITIALISE_STRING)), null);
	}

    /// <summary>
    /// The core types from StaticInitialise go in first, then the application facades. An override
    /// that skips the base call loses both sets.
    /// </summary>
    protected virtual void BindApplicationNeurons()
    {
		StaticInitialise();
        if(Debug.isDebugBuild) Debug.Log ("Base application Neurons added to Neuron Factory");
        NeuronFactoryStore.add<LEGOIDFacade>("LEGOIDFacade");
        NeuronFactoryStore.add<StatisticsFacade>("StatisticsFacade");
        NeuronFactoryStore.add<AchievementsFacade>("AchievementsFacade");
        NeuronFactoryStore.add<UserAccountFacade>("UserAccountFacade");
        NeuronFactoryStore.add<LevelDataFacade>("LevelDataFacade");
        NeuronFactoryStore.add<PlayerDataFacade>("PlayerDataFacade");
        NeuronFactoryStore.add<NinjagoUserAccountFacade>("NinjagoUserAccountFacade");
        NeuronFactoryStore.add<AudioFacade>("AudioFacade");
        NeuronFactoryStore.add<FlowFacade>("FlowFacade");
        if(Debug.isDebugBuild) Debug.Log ("BrivaVik Neurons added to Neuron Factory");
    }

	/// <summary>
	/// Static, so it can be called without a binder instance. "node" and "Neuron" both map to the
	/// same type. The StaticInitialise calls below let each type add its own entries;
	/// BuildNumberWeb's, for example, adds the name "build_number".
	/// </summary>
	public static void StaticInitialise()
    {
		//core
		NeuronFactoryStore.add<DeepThought.Neuron>("node");
		NeuronFactoryStore.add<DeepThought.Neuron>("Neuron");
		NeuronFactoryStore.add<EncryptedNeuron>("EncryptedNeuron");
		NeuronFactoryStore.add<TimelineNeuron>("Timeline");
		NeuronFactoryStore.add<Synapse>("synapse");
		NeuronFactoryStore.add<Sequence>("sequence");
		NeuronFactoryStore.add<Relay>("relay");
		NeuronFactoryStore.add<DeepThoughtRoot>("root");
		NeuronFactoryStore.add<XMLLoader>("xml");
		NeuronFactoryStore.add<DtUplink.UplinkFacade>("UplinkFacade");
		NeuronFactoryStore.add<GUILayoutFacade>("GUILayoutFacade");	
		NeuronFactoryStore.add<GUIRenderFacade>("GUIRenderFacade");
		NeuronFactoryStore.add<TimelineCarousel>("TimelineCarousel");
		NeuronFactoryStore.add<VectorNeuron>("vector4");
		NeuronFactoryStore.add<TransformNeuron>("transform");
		NeuronFactoryStore.add<SignalProcessorNeuron>("proc");
		
		BuildNumberWeb.StaticInitialise();

		
        LocalisationFacade.StaticInitialise(null);
		GUILayoutFacade.StaticInitialise();	
		GUIRenderFacade.StaticInitialise();
		
		
		SaveDataFacade.StaticInitialise();
		
		
		
		// Facades
		TrackingFacade.StaticInitialise();
		AdFacade.StaticInitialise();
		
		
    }
}

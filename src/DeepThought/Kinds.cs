// Neuron kinds that only the binder names, and stand-ins for the sign-in, statistics,
// achievements, ad and analytics services, which are not rebuilt.
namespace DeepThought
{
	/// <summary>
	/// Each of these kinds only forwards to Neuron's constructor, which adds it to its parent's
	/// children; it adds no behaviour, so messages pass through it to its children.
	/// </summary>
	public class EncryptedNeuron : Neuron { public EncryptedNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class TimelineNeuron : Neuron { public TimelineNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class Synapse : Neuron { public Synapse(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class Sequence : Neuron { public Sequence(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class Relay : Neuron { public Relay(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class TimelineCarousel : Neuron { public TimelineCarousel(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class VectorNeuron : Neuron { public VectorNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class TransformNeuron : Neuron { public TransformNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class SignalProcessorNeuron : Neuron { public SignalProcessorNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }

	/// <summary>
	/// None of these four registers a tag in this file, so the factory builds them only where a tag
	/// has been mapped to them.
	/// </summary>
	public class LEGOIDFacade : Neuron { public LEGOIDFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class StatisticsFacade : Neuron { public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	public class AchievementsFacade : Neuron { public AchievementsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }
	/// <summary>
	/// Base of NinjagoUserAccountFacade.
	/// </summary>
	public class UserAccountFacade : Neuron { public UserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {} }

	public class AdFacade : Neuron
	{
		public AdFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}
		/// <summary>
		/// Hides Neuron's static StaticInitialise with new; statics are not virtual, so it runs
		/// only when called on AdFacade itself, and then the "AdFacade" element builds this type.
		/// </summary>
		public static new void StaticInitialise() { NeuronFactoryStore.add<AdFacade>("AdFacade"); }
	}

	public class GUIRenderFacade : Neuron
	{
		public GUIRenderFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}
		/// <summary>
		/// Same pattern: once called, the "GUIRenderFacade" element builds this type instead of a
		/// plain Neuron.
		/// </summary>
		public static new void StaticInitialise() { NeuronFactoryStore.add<GUIRenderFacade>("GUIRenderFacade"); }
	}

	public class SaveDataFacade : Neuron
	{
		public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}
		/// <summary>
		/// Once called, the "SaveDataFacade" element builds this type.
		/// </summary>
		public static new void StaticInitialise() { NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade"); }
	}
}

namespace DtUplink
{
	/// <summary>
	/// Its full name is DtUplink.UplinkFacade; calling StaticInitialise on it reaches Neuron's
	/// empty one.
	/// </summary>
	public class UplinkFacade : DeepThought.Neuron
	{
		public UplinkFacade(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters) {}
	}
}

using DeepThought;

/// <summary>
/// Strings by id: "A.B" is the text of the child at A/B.
/// </summary>
public class LocalisationFacade : Neuron
{
	public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public static void StaticInitialise(string language)
	{
		NeuronFactoryStore.add<LocalisationFacade>("LocalisationFacade");
	}

	public string GetStringOrEmpty(string id)
	{
		Neuron text = getNeuron(id.Replace('.', '/'));
		return text == null ? string.Empty : text.Text;
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) Facades<LocalisationFacade>.Register(this);
	}
}

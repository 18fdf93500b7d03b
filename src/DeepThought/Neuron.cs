using System.Collections.Generic;

namespace DeepThought
{
	/// <summary>
	/// What an XML element gives the neuron made from it.
	/// </summary>
	public class CreationParameters
	{
		public string name;
		public string text;
		public Dictionary<string, string> attributes;

		public CreationParameters(string name, string text = "", Dictionary<string, string> attributes = null)
		{
			this.name = name;
			this.text = text;
			this.attributes = attributes ?? new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// The Text of a neuron read as a value.
	/// </summary>
	public struct NeuronValue
	{
		public string text;

		public int Int { get { return int.Parse(text); } }
	}

	/// <summary>
	/// A named node of the tree built from config.xml.
	/// </summary>
	public class Neuron
	{
		public const string INITIALISE_STRING = "INITIALISE";

		public string Text;
		public Dictionary<string, string> attributes;
		public List<Neuron> children = new List<Neuron>();
		public Neuron parent;
		string name;

		public Neuron(Neuron parent, CreationParameters parameters)
		{
			this.parent = parent;
			name = parameters.name;
			Text = parameters.text;
			attributes = parameters.attributes;
			if (parent != null) parent.children.Add(this);
		}

		public static void StaticInitialise()
		{
		}

		public NeuronValue Value { get { return new NeuronValue { text = Text }; } }

		public string getName()
		{
			return name;
		}

		public string getPath()
		{
			return parent == null ? name : parent.getPath() + "/" + name;
		}

		public Neuron getChild(string childName)
		{
			return children.Find(child => child.name == childName);
		}

		/// <summary>
		/// The neuron at a '/'-separated path below this one, or null.
		/// </summary>
		public Neuron getNeuron(string path)
		{
			Neuron neuron = this;
			foreach (var part in path.Split('/')) {
				if (neuron == null) break;
				neuron = neuron.getChild(part);
			}
			return neuron;
		}

		/// <summary>
		/// Passes the message on to every child.
		/// </summary>
		public virtual void onMessage(Neuron messageItem, Neuron resultItem)
		{
			foreach (var child in children.ToArray()) {
				child.onMessage(messageItem, resultItem);
			}
		}
	}
}

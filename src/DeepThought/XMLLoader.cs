using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DeepThought
{
	/// <summary>
	/// Builds neurons from an XML file through the factory; as an element it loads its src file
	/// under itself.
	/// </summary>
	public class XMLLoader : Neuron
	{
		public XMLLoader(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
			Load(this, attributes["src"]);
		}

		public static Neuron Load(Neuron parent, string file)
		{
			return Build(parent, XDocument.Load(Path.Combine(AppContext.BaseDirectory, file)).Root);
		}

		static Neuron Build(Neuron parent, XElement element)
		{
			var parameters = new CreationParameters(
				element.Name.LocalName,
				string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim(),
				element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
			var neuron = NeuronFactoryStore.create(parent, parameters);
			foreach (var child in element.Elements()) {
				Build(neuron, child);
			}
			return neuron;
		}
	}

	public class DeepThoughtRoot : Neuron
	{
		public DeepThoughtRoot(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}
	}

	/// <summary>
	/// Hands calls on to the page that holds the game.
	/// </summary>
	public static class ExternalMessageHandler
	{
		public static void ExternalCall(string functionName, params object[] args)
		{
			UnityEngine.Application.ExternalCall(functionName, args);
		}
	}
}

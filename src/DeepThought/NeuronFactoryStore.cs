using System;
using System.Collections.Generic;

namespace DeepThought
{
	/// <summary>
	/// Maps XML element names to neuron kinds; an unregistered name makes a plain Neuron.
	/// </summary>
	public static class NeuronFactoryStore
	{
		static Dictionary<string, Type> _kinds = new Dictionary<string, Type>();

		public static void add<T>(string tag) where T : Neuron
		{
			_kinds[tag] = typeof(T);
		}

		public static Neuron create(Neuron parent, CreationParameters parameters)
		{
			Type kind;
			if (!_kinds.TryGetValue(parameters.name, out kind)) kind = typeof(Neuron);
			return (Neuron)Activator.CreateInstance(kind, parent, parameters);
		}
	}
}

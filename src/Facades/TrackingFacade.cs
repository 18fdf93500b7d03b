using System.Collections.Generic;
using System.Linq;
using DeepThought;
using UnityEngine;

/// <summary>
/// Stand-in for the analytics server, which is not rebuilt: a metric is logged with the data kept.
/// </summary>
public class TrackingFacade : Neuron
{
	Dictionary<string, string> _metricData = new Dictionary<string, string>();

	public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public static new void StaticInitialise()
	{
		NeuronFactoryStore.add<TrackingFacade>("TrackingFacade");
	}

	public void setMetricData(string key, string value)
	{
		_metricData[key] = value;
	}

	public void LogCustomMetric(string name)
	{
		Debug.Log("METRIC " + name + " " + string.Join(",", _metricData.Select(pair => pair.Key + "=" + pair.Value)));
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) Facades<TrackingFacade>.Register(this);
	}
}

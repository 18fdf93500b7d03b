/*
 * A serialisable named list of resource locations; hasBeenLoaded is not serialised, so it starts
 * false after each load.
 */
using UnityEngine;

[System.Serializable]
public class ResourceGroup 
{
    public ResourceGroup()
	{
	}
	public string name;
	public string[] resourceLocations = new string[0];
	[System.NonSerialized]
	public bool hasBeenLoaded = false;
}

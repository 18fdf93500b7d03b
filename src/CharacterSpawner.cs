/*
 * Makes Spawner's Spawn callable from outside with any given prefab.
 */
using UnityEngine;

public class CharacterSpawner : Spawner
{
	public GameObject spawn(GameObject prefab)
	{
		return Spawn(prefab);
	}
}

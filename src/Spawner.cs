/*
 * Clones an original at the spawner's position under the level controller's transform; spawn uses
 * the prefab field.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public GameObject prefab;

	public GameObject spawn()
	{
		return Spawn(prefab);
	}

	protected GameObject Spawn(GameObject original)
	{
		var spawned = (GameObject)Instantiate(original);
		spawned.transform.parent = LevelController.Instance.transform;
		spawned.transform.position = transform.position;
		return spawned;
	}
}

/*
 * Respawns its pickup RESPAWN_DELAY seconds after it is gone; while one exists the wait keeps
 * restarting.
 */
using UnityEngine;

public class ElementSpawner : Spawner
{
	const float RESPAWN_DELAY = 5f;

	GameObject pickup;
	float nextSpawnTime;

	void Awake()
	{
		gameObject.tag = "Element Spawner";
	}

	void Update()
	{
		if (pickup) {
			nextSpawnTime = Time.time + RESPAWN_DELAY;
		} else if (Time.time >= nextSpawnTime) {
			pickup = spawn();
		}
	}
}

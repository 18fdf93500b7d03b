/*
 * Once the level's player comes within reach, reports itself to the level controller and
 * disappears.
 */
using UnityEngine;

public class ElementPickup : MonoBehaviour
{
	public EElement type;

	void Update()
	{
		var player = LevelController.Instance.player;
		if (player && player.isInReach(this)) {
			LevelController.Instance.elementCollected(this);
			Destroy(gameObject);
		}
	}
}

/*
 * Each frame, collects itself once the player is in reach, telling the level controller and
 * destroying itself.
 */
using UnityEngine;

public class PizzaSlice : MonoBehaviour
{
	void Update()
	{
		var player = LevelController.Instance.player;
		if (player && player.isInReach(this)) {
			LevelController.Instance.PizzaSliceCollected();
			Destroy(gameObject);
		}
	}
}

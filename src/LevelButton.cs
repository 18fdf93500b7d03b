/*
 * Holds a level number on a scene object, with no behaviour.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	
	public int levelNumber;
	
}

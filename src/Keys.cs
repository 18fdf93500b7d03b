/*
 * Maps game actions to keyboard keys. The GetKeyDown properties are true only on the frame a key
 * goes down, while cheat, left and right use GetKey and stay true while the key is held.
 * select_left and left both read the left arrow, so one press reports both.
 */
using UnityEngine;

public static class Keys
{
	public static bool pause { get { return Input.GetKeyDown("escape") || Input.GetKeyDown("p"); } }
	public static bool attack { get { return Input.GetKeyDown("space"); } }
	public static bool select_left { get { return Input.GetKeyDown("left"); } }
	public static bool select_right { get { return Input.GetKeyDown("right"); } }
	public static bool select { get { return Input.GetKeyDown("return"); } }
	public static bool cheat { get { return Input.GetKey("c"); } }
	public static bool spawnBoss { get { return Input.GetKeyDown("b"); } }
	public static bool becomeGolden { get { return Input.GetKeyDown("g"); } }
	public static bool becomeSensei { get { return Input.GetKeyDown("s"); } }
	public static bool left { get { return Input.GetKey("left"); } }
	public static bool right { get { return Input.GetKey("right"); } }
	public static bool jump { get { return Input.GetKeyDown("up"); } }
}

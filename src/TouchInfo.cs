/*
 * One tap on the game field, in game-world coordinates.
 */
using UnityEngine;

public class TouchInfo
{
	public Vector3 position;
}

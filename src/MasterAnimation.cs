/*
 * Serializable record that pairs a unit type with its animations, collision box and a horizontal
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class MasterAnimation
{
	public UnitType type;
	public SsAnimation[] animation;
	public Vector2 collisionOffset;
	public Vector2 collisionSize;
	public bool Horizontal;
}

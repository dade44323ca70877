/*
 * Asset that stores a single MasterAnimation reference.
 */
using UnityEngine;

public class UnitAnimationAsset : ScriptableObject
{
	public MasterAnimation masterAnimation;
}

/*
 * Kinds and states of the units on the game field. UnitType values index
 * SceneControl.unitAnimation, whose element 0 is the player's own asset.
 */
public enum UnitType
{
	AKAKAME = 1,
	ASHIGARU,
	ZOUHYOU,
	KIHEI,
	SAKU,
	REINFORCE,
}

public enum UnitAIPattern
{
	WALK,
	ATTACK,
	DEATH,
}

/// <summary>
/// Index into MasterAnimation.animation; INVALID means no animation.
/// </summary>
public enum UnitAnimationType
{
	INVALID = -1,
	WALK,
	ATTACK,
	DEATH,
}

public enum UnitCollisionMode
{
	NORMAL,
	THRU,
}

public enum UnitCamp
{
	ENEMY,
	PLAYER,
}

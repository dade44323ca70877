/*
 * One unit on the game field (the player, an enemy or an ally), taken from GObject's pool. It
 * holds the field position and AI state that SceneControl drives, and shows itself through the
 * SsSprite bound by Initialize, playing the animations of its MasterAnimation.
 */
using UnityEngine;

public class GameUnit
{
	// Depth only orders the sprites: a collision box spans every z of the field.
	private const float COLLISION_DEPTH = 100000.0f;

	public readonly int id;

	public Vector3 position;
	public Vector2 flyDirectionAccel;
	public Vector2 nextPosition;
	public float orderZ;
	public MasterAnimation masterAnimation;

	public UnitAIPattern currentAI;
	public float aiContTime;
	public int aiState;
	public bool SpriteLastHorizontal;
	public UnitCollisionMode collisionMode;
	public float walkSpeed;

	private UnitType type;
	private UnitCamp unitCamp;
	private Bounds collisionArea;
	private bool horizontal;
	private SsSprite sprite;
	private Transform spriteTransform;

	public GameUnit(int id)
	{
		this.id = id;
		this.Reset();
	}

	public UnitType unitType { get { return type; } }
	public UnitCamp camp { get { return unitCamp; } }
	public Bounds collision { get { return collisionArea; } }
	public SsSprite ssSprite { get { return sprite; } }
	public Transform transform { get { return spriteTransform; } }

	/// <summary>
	/// Whether the sprite is drawn flipped.
	/// </summary>
	public bool Horizontal
	{
		get { return horizontal; }
		set {
			horizontal = value;
			if (sprite != null) {
				sprite.hFlip = value;
			}
		}
	}

	public void Initialize(SsSprite sss)
	{
		this.Reset();
		this.sprite = sss;
		this.spriteTransform = sss.transform;
	}

	public void Release()
	{
		this.Reset();
		this.sprite = null;
		this.spriteTransform = null;
		this.masterAnimation = null;
	}

	private void Reset()
	{
		position = Vector3.zero;
		flyDirectionAccel = Vector2.zero;
		nextPosition = Vector2.zero;
		orderZ = 0.0f;
		currentAI = UnitAIPattern.WALK;
		aiContTime = 0.0f;
		aiState = 0;
		SpriteLastHorizontal = false;
		collisionMode = UnitCollisionMode.NORMAL;
		walkSpeed = 0.0f;
		horizontal = false;
		collisionArea = new Bounds(Vector3.zero, Vector3.zero);
	}

	public void Setup(UnitCamp camp, UnitType type)
	{
		this.unitCamp = camp;
		this.type = type;
	}

	/// <summary>
	/// Plays masterAnimation.animation[anm]: looping when playMode is 0, once when it is 1. With
	/// keepPlaying, an animation already on the sprite goes on from where it is.
	/// </summary>
	public void ChangeAnimation(UnitAnimationType anm, int playMode, bool keepPlaying)
	{
		if (sprite == null || masterAnimation == null || anm == UnitAnimationType.INVALID) {
			return;
		}
		var next = masterAnimation.animation[(int)anm];
		sprite.PlayCount = (playMode == 0) ? 0 : 1;
		if (keepPlaying && sprite.Animation == next) {
			return;
		}
		sprite.Animation = next;
		sprite.Play();
	}

	/// <summary>
	/// Builds the collision box around position from masterAnimation's offset and size, through
	/// the whole depth of the field.
	/// </summary>
	public void UpdateCollisionArea()
	{
		var size = masterAnimation.collisionSize;
		collisionArea = new Bounds(Vector3.zero, new Vector3(size.x, size.y, COLLISION_DEPTH));
		UpdateCollisionPosition();
	}

	/// <summary>
	/// Moves the collision box with position.
	/// </summary>
	public void UpdateCollisionPosition()
	{
		var offset = (masterAnimation != null) ? masterAnimation.collisionOffset : Vector2.zero;
		collisionArea.center = new Vector3(position.x + offset.x, position.y + offset.y, position.z);
	}
}

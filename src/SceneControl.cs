/*
 * Runs a side-scrolling tap-to-slash game scene with three phases. Startup coroutines convert
 * scene anchors into game space, which is world position minus the game-world origin, and then
 * show the title. Starting a game fills the object pools and switches to the GAME state. From then
 * on, Update advances the simulation: taps kill enemies, enemy waves spawn and walk, ally units
 * trade kills with enemies, coin effects fly to the score, and player records are periodically
 * sent to the social bridge. LateUpdate copies game-space positions onto transforms and plays each
 * requested sound once. Units removed during a frame wait in a destroy list that is emptied at the
 * start of the next update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneControl : MonoBehaviour
{
	/// <summary>
	/// Update does nothing while in INTIALIZE. TITLE is set only when the title coroutine finishes,
	/// and only GAME runs the per-frame simulation.
	/// </summary>
	private enum SceneState
	{
		INTIALIZE,
		TITLE,
		GAME,
	}


	private const float REINPUT_TIME = 1.0f;
	/// <summary>
	/// Coins spend KOBAN_ANMTIME_1 seconds flying out (state 0) and KOBAN_ANMTIME_2 seconds flying
	/// to the score UI (state 1).
	/// </summary>
	private const float KOBAN_ANMTIME_1 = 0.3f;
	private const float KOBAN_ANMTIME_2 = 0.4f;
	private const float KOBAN_COLLECT_PERIOD = 0.5f;

	/// <summary>
	/// The single button group that is locked during transitions, dialogs and logins.
	/// Escape-to-quit only works while it is unlocked.
	/// </summary>
	private const int BUTTON_GROUPINDEX = 0;

	/// <summary>
	/// Dialog layout names passed to genericDialog.Open to choose a one-button or two-button
	/// dialog.
	/// </summary>
	private const string dialog_ok = "Ok";
	private const string dialog_yesno = "YesNo";



	public UnityEngine.Camera		cameraGame;
	public UnityEngine.Camera		camera2d;

	public GenericDialog			genericDialog;

	public Transform				FieldRoot;

	public UIPanel 					pnStatus;
	public UIPanel 					pnTitleLogo;
	public UIPanel 					pnTitle;
	public UIPanel 					pnTitleHelp;
	public UIPanel 					pnNinjaNotification;
	public UILabel 					txtNotification;
	public UIPanel 					pnIndicator;
	
	/// <summary>
	/// Culling masks saved in Awake so the cameras can render nothing until scene_initialize has
	/// computed the anchors and restores them.
	/// </summary>
	private int						cameraGame_layer;
	private int 					camera2d_layer;



	public Transform				refGameWorldOrigin;
	public Transform				refUnitPlayer;
	public Transform				refRightAnchor;
	public Transform				refLeftAnchor;
	public Transform				refDisplayOut;
	public Transform				refEnemyPop;
	public Transform				refKobanCenter;
	public Transform				refKobanUI;

	/// <summary>
	/// wpos fields hold world positions. The pos fields below hold game-space positions, each being
	/// a world position minus wposGameWorldOrigin, and they are filled in scene_initialize.
	/// </summary>
	private Vector3					wposDisplayOut;
	private Vector3					wposGameWorldOrigin;
	private Vector3					posUnitPlayer;
	private Vector3					posRightAnchor;
	private Vector3					posLeftAnchor;
	private Vector3					posEnemyPop;
	private Vector3					posKobanCenter;
	private Vector3					posKobanUI;

	public Transform				refDamageCenter;

	/// <summary>
	/// Trophy definitions loaded at game start. achievementUpdateTime counts down to the next
	/// achievement check.
	/// </summary>
	private MasterTrophy[]			masterTrophy;
	private float					achievementUpdateTime;


	/// <summary>
	/// Game-space box around the play area. Dying units that leave it are queued for destruction.
	/// </summary>
	private Bounds					clipGameWorld;
	public UIEventListener			gameTouchListener;
	private SoundBGM 				bgm;
	public  SoundSE					seMenu;
	public  SoundSE					seGame;
	private Vector3					backgroundPosition;
	private Vector3					backgroundNearTree;
	private Vector3					backgroundFarTree;
	/// <summary>
	/// Seconds left until the next enemy wave. Below zero a wave spawns and a new random period is
	/// drawn.
	/// </summary>
	private float					enemyGeneratePeriod;

	private float					deltaTime;
	/// <summary>
	/// -1 means no attack is in progress, so the next tap starts a slash. A positive value is the
	/// remaining time the attack pose is held.
	/// </summary>
	private float					touchReinputTime;
	/// <summary>
	/// Per-frame request count for each GameSE index, with 9 slots. Update clears it and LateUpdate
	/// plays every slot above zero once.
	/// </summary>
	private int[]					frame_gamesound;
	/// <summary>
	/// Scratch list reused each frame to collect and sort the enemies hit by a tap.
	/// </summary>
	private ListFieldGameUnit		listUnitSortWork;
	/// <summary>
	/// Units queued for removal. They stay in the field lists until gamemain_unit_destroy runs at
	/// the start of the next update.
	/// </summary>
	private List<GameUnit>			listUnitDestroy;
	/// <summary>
	/// Taps queued by gamemain_touch_event and consumed all at once by gamemain_ui.
	/// </summary>
	private Queue<TouchInfo>		queueTouch;
	private LinkedListGameEfx		listAnmKoban;
	/// <summary>
	/// Stays false until GameInitialize completes, so Update skips the simulation until the lists
	/// and the player unit exist.
	/// </summary>
	private bool					isMainLoop;
	private GameUnit				unitPlayer;
	/// <summary>
	/// Hitbox for tap attacks. Enemies intersecting it are the ones a tap can kill.
	/// </summary>
	private Bounds					playerBound;
	private ListFieldGameUnit		fieldUnitPlayer;
	private ListFieldGameUnit		fieldUnitEnemy;
	/// <summary>
	/// Depth factor. A unit's z is y times this value plus 0.1 per unit type index, so depth
	/// follows vertical position and types at the same y do not share a z. For example, y = 100
	/// with type index 2 gives about 90.2.
	/// </summary>
	private float					zoffsetScale;
	/// <summary>
	/// Cycles 0 to 3 to pick one of four consecutive swipe sounds starting at SWIPE_1.
	/// </summary>
	private int						attackSERotate;

	/// <summary>
	/// Each wave uses one of these types, picked uniformly.
	/// </summary>
	static private UnitType[]		popTypes = {
												UnitType.AKAKAME,
												UnitType.ASHIGARU,
												UnitType.ZOUHYOU,
												UnitType.KIHEI,
												UnitType.SAKU,
											};
	/// <summary>
	/// Negative so the background scrolls left. It is also the walk speed of every enemy, so
	/// enemies move left at 700 units per second.
	/// </summary>
	private float					scrollSpeed = -700.0f;
	
	/// <summary>
	/// Allows Escape to quit the app; turned off while the title is closing.
	/// </summary>
	private bool					is_enable_backexit;
	/// <summary>
	/// Spin applied to dying units this frame: 600 degrees per second around Y, scaled by the frame
	/// time and recomputed each update.
	/// </summary>
	private Quaternion				rotateSpeed;

	/// <summary>
	/// Fractional seconds not yet added to the whole-second play time.
	/// </summary>
	private float					playtimeWorker;
	private float					socialUpdateTime;
	private SocialPlatformSDKBridge	socialBridge;

	/// <summary>
	/// How long each tap keeps the attack pose. Every further tap resets the timer to this value.
	/// </summary>
	public float					touchAttackPeriod = 0.5f;
	/// <summary>
	/// Margin added around the play area for the clip box and for the left-edge despawn line.
	/// </summary>
	public float					clipExtentSize = 60.0f;

	//--------------------------------------------------------------------------
	// UI関連
	//--------------------------------------------------------------------------
	public UILabel			txtReinforce;
	public UILabel			txtScore;
	public UILabel			txtKDRate;
	public UIProgressBar	barReinforce;

	//--------------------------------------------------------------------------
	private int				kobanValue;
	private float			koban_collect_time;
	
	
	
	/// <summary>
	/// Indexed by (int)UnitType. Entry 0 supplies the player unit's animation.
	/// </summary>
	public UnitAnimationAsset[]			unitAnimation;
	public GameObject					prefabUnit;
	public GameObject					prefabEfx;



	public Transform					refBGLord;
	public Transform					refBGNearTree;
	public Transform					refBGFarTree;




	/// <summary>
	/// Starts as the first enum member, INTIALIZE.
	/// </summary>
	private SceneState				sceneState;




	/// <summary>
	/// Dispatches each enemy by its AI pattern. ATTACK has no behaviour. Units queued for
	/// destruction here are still iterated until the next update removes them.
	/// </summary>
	private void enemyai_main()
	{
		var enemies = fieldUnitEnemy;
		var unit = default(GameUnit);
		
		for (var i = 0; i < enemies.Count; i++) {
			unit = enemies[i];
			
			switch (unit.currentAI)
			{
			case UnitAIPattern.WALK:
				this.enemyai_walk(unit);
				break;
			case UnitAIPattern.ATTACK:
				break;
			case UnitAIPattern.DEATH:
				this.enemyai_death(unit);
				break;
			}
		}
	}

	/// <summary>
	/// Resets the AI timer and state and picks an animation; play mode 0 loops and 1 plays once.
	/// DEATH also sets THRU collision so the hit checks skip the unit. An unknown pattern returns
	/// after the reset and leaves the animation unchanged.
	/// </summary>
	private void enemyai_initialize(GameUnit unit, UnitAIPattern aipt, bool horizontal = false)
	{
		var animaType = UnitAnimationType.INVALID;
		var playMode = 1;
		
		unit.currentAI = aipt;
		unit.aiContTime = 0.0f;
		unit.aiState = 0;
		unit.SpriteLastHorizontal = horizontal;
		
		switch (aipt)
		{
		case UnitAIPattern.WALK:
			playMode = 0; // ループ
			animaType = UnitAnimationType.WALK;
			break;
		case UnitAIPattern.ATTACK:
			playMode = 1; // 単発
			animaType = UnitAnimationType.ATTACK;
			break;
		case UnitAIPattern.DEATH:
			unit.collisionMode = UnitCollisionMode.THRU;
			playMode = 1; // 単発
			animaType = UnitAnimationType.DEATH;
			break;
		default:
			return;
		}
		
		if (animaType != UnitAnimationType.INVALID) {
			unit.ChangeAnimation(animaType, playMode, false);
		}
	}

	/// <summary>
	/// walkSpeed is negative, so x decreases each frame. The unit is queued for removal once it
	/// passes the left anchor by clipExtentSize; for example, with the anchor at x = -400 and a
	/// margin of 60 that happens at x &lt;= -460.
	/// </summary>
	private void enemyai_walk(GameUnit unit)
	{
		unit.position.x += (unit.walkSpeed * deltaTime);
		unit.UpdateCollisionPosition();
		
		if (unit.position.x <= (posLeftAnchor.x - clipExtentSize)) {
			this.listUnitDestroy.Add(unit);
		}
	}

	/// <summary>
	/// Moves the unit along a ballistic arc using flyDirectionAccel as velocity, with gravity of
	/// -400 units per second squared, and spins it. It is queued for removal when outside
	/// clipGameWorld but keeps moving until the next update releases it.
	/// </summary>
	private void enemyai_death(GameUnit unit)
	{
		if (unit.aiState == 0) {
			unit.aiState = 1;
		}
		
		if (!clipGameWorld.Contains(unit.position)) {
			listUnitDestroy.Add(unit);
		}
		
		unit.aiContTime += deltaTime;
		unit.position.x += (unit.flyDirectionAccel.x * deltaTime);
		unit.position.y += (unit.flyDirectionAccel.y * deltaTime);
		unit.flyDirectionAccel.y += (-400.0f * deltaTime);
		
		unit.transform.localRotation *= rotateSpeed;
	}

	/// <summary>
	/// Launches the dead enemy 200 to 600 units per second left or right with equal chance and 500
	/// to 699 upward, then drops coins. A tap kill spreads the full kobanValue over 2 to 9 coins,
	/// and an ally kill spreads a tenth of it. For example, with kobanValue 90 and 4 coins a tap
	/// gives 22 each and an ally kill gives 2 each. If a share would be below 1, a single coin
	/// worth the full kobanValue is dropped instead.
	/// </summary>
	private void enemyai_enemy_kill(GameUnit unit, bool istap)
	{
		var xspeed = UnityEngine.Random.Range(200.0f, 600.0f);
		if (UnityEngine.Random.Range(0, 100) < 50) {
			xspeed = -xspeed;
		}
		
		unit.flyDirectionAccel.x = xspeed;
		unit.flyDirectionAccel.y = UnityEngine.Random.Range(500, 700);
		this.enemyai_initialize(unit, UnitAIPattern.DEATH, unit.SpriteLastHorizontal);

		if (istap) {
			var count = UnityEngine.Random.Range(2, 10);
			var value = kobanValue;
			value /= count;
			if (value < 1) {
				value = kobanValue;
				count = 1;
			}
			gamemain_popkoban(unit, count, value);
		}
		else {
			var count = UnityEngine.Random.Range(2, 10);
			var value = kobanValue / 10;
			value /= count;
			if (value < 1) {
				value = kobanValue;
				count = 1;
			}
			gamemain_popkoban(unit, count, value);
		}
	}


	/// <summary>
	/// The same dispatch as enemyai_main, applied to the ally list.
	/// </summary>
	private void reinforceai_main()
	{
		var allies = fieldUnitPlayer;
		var unit = default(GameUnit);
		
		for (var i = 0; i < allies.Count; i++) {
			unit = allies[i];
			
			switch (unit.currentAI)
			{
			case UnitAIPattern.WALK:
				this.reinforceai_walk(unit);
				break;
			case UnitAIPattern.ATTACK:
				break;
			case UnitAIPattern.DEATH:
				this.reinforceai_death(unit);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same as enemyai_initialize, except that the sprite orientation is always reset to false.
	/// </summary>
	private void reinforceai_initialize(GameUnit unit, UnitAIPattern aipt)
	{
		var animaType = UnitAnimationType.INVALID;
		var playMode = 1;
		
		unit.currentAI = aipt;
		unit.aiContTime = 0.0f;
		unit.aiState = 0;
		unit.SpriteLastHorizontal = false;
		
		switch (aipt)
		{
		case UnitAIPattern.WALK:
			playMode = 0; // ループ
			animaType = UnitAnimationType.WALK;
			break;
		case UnitAIPattern.ATTACK:
			playMode = 1; // 単発
			animaType = UnitAnimationType.ATTACK;
			break;
		case UnitAIPattern.DEATH:
			unit.collisionMode = UnitCollisionMode.THRU;
			playMode = 1; // 単発
			animaType = UnitAnimationType.DEATH;
			break;
		default:
			return;
		}
		
		if (animaType != UnitAnimationType.INVALID) {
			unit.ChangeAnimation(animaType, playMode, false);
		}
	}



	/// <summary>
	/// Picks a random wander target within REINFORCE_HAIKAIRANGE of the unit. x is clamped between
	/// the left anchor plus REINFORCE_WIDTHRANGE and the player minus that range, and y is kept
	/// within UNITHEIGHT_RANGE + 5 of the player's y. The unit direction toward the target is
	/// stored in flyDirectionAccel.
	/// </summary>
	private void reinforceai_walkposition_resetup(GameUnit unit)
	{
		Vector2 walk;
		
		walk = new Vector2();
		walk.x = UnityEngine.Random.Range(unit.position.x - App.REINFORCE_HAIKAIRANGE, unit.position.x + App.REINFORCE_HAIKAIRANGE);
		walk.y = UnityEngine.Random.Range(unit.position.y - App.REINFORCE_HAIKAIRANGE, unit.position.y + App.REINFORCE_HAIKAIRANGE);
		
		// 手前に 50 units を「絶対に歩かない」ようにする
		if (walk.x <= posLeftAnchor.x + App.REINFORCE_WIDTHRANGE) {
			walk.x = posLeftAnchor.x + App.REINFORCE_WIDTHRANGE;
		}
		else if (walk.x >= posUnitPlayer.x - App.REINFORCE_WIDTHRANGE) {
			walk.x = posUnitPlayer.x - App.REINFORCE_WIDTHRANGE;
		}
		
		if (walk.y >= (posUnitPlayer.y + App.UNITHEIGHT_RANGE + 5.0f)) {
			walk.y = (posUnitPlayer.y + App.UNITHEIGHT_RANGE + 5.0f);
		}
		else if (walk.y <= (posUnitPlayer.y - App.UNITHEIGHT_RANGE - 5.0f)) {
			walk.y = (posUnitPlayer.y - App.UNITHEIGHT_RANGE - 5.0f);
		}
		
		unit.nextPosition = walk;

		var spv = (unit.nextPosition - new Vector2(unit.position.x, unit.position.y));
		unit.flyDirectionAccel = spv.normalized;
	}
	
	/// <summary>
	/// Moves each axis separately along the unit direction at walkSpeed and zeroes that axis once
	/// it passes the target. When both axes are zero, the speed drops from the spawn speed to
	/// REINFORCE_NORMALSPEED and a new target is picked. z is recomputed from y on every frame.
	/// </summary>
	private void reinforceai_walk(GameUnit unit)
	{
		if (unit.flyDirectionAccel.x != 0.0f) {
			unit.position.x += (unit.flyDirectionAccel.x * unit.walkSpeed * deltaTime);

			if (unit.flyDirectionAccel.x < 0.0f) {
				if (unit.position.x <= unit.nextPosition.x) {
					unit.flyDirectionAccel.x = 0.0f;
				}
			}
			else if (unit.flyDirectionAccel.x > 0.0f) {
				if (unit.position.x >= unit.nextPosition.x) {
					unit.flyDirectionAccel.x = 0.0f;
				}
			}
		}
		
		if (unit.flyDirectionAccel.y != 0.0f) {
			unit.position.y += (unit.flyDirectionAccel.y * unit.walkSpeed * deltaTime);

			if (unit.flyDirectionAccel.y < 0.0f) {
				if (unit.position.y <= unit.nextPosition.y) {
					unit.flyDirectionAccel.y = 0.0f;
				}
			}
			else if (unit.flyDirectionAccel.y > 0.0f) {
				if (unit.position.y >= unit.nextPosition.y) {
					unit.flyDirectionAccel.y = 0.0f;
				}
			}
		}
		
		if (unit.flyDirectionAccel.x == 0.0f && unit.flyDirectionAccel.y == 0.0f) {
			unit.walkSpeed = App.REINFORCE_NORMALSPEED;
			this.reinforceai_walkposition_resetup(unit);
		}
		
		unit.position.z = (unit.position.y * zoffsetScale) + (((int)unit.unitType) * 0.1f);
		unit.UpdateCollisionPosition();
	}

	/// <summary>
	/// Same falling and spinning arc as enemyai_death.
	/// </summary>
	private void reinforceai_death(GameUnit unit)
	{
		if (unit.aiState == 0) {
			unit.aiState = 1;
		}
		
		if (!clipGameWorld.Contains(unit.position)) {
			listUnitDestroy.Add(unit);
		}
		
		unit.aiContTime += deltaTime;
		unit.position.x += (unit.flyDirectionAccel.x * deltaTime);
		unit.position.y += (unit.flyDirectionAccel.y * deltaTime);
		unit.flyDirectionAccel.y += (-400.0f * deltaTime);
		
		unit.transform.localRotation *= rotateSpeed;
	}

	/// <summary>
	/// A dead ally always flies left, at 400 to 900 units per second, with 500 to 699 upward.
	/// </summary>
	private void reinforceai_reinforce_kill(GameUnit unit)
	{
		var xspeed = UnityEngine.Random.Range(400.0f, 900.0f);
		xspeed = -xspeed;
		
		unit.flyDirectionAccel.x = xspeed;
		unit.flyDirectionAccel.y = UnityEngine.Random.Range(500, 700);
		this.reinforceai_initialize(unit, UnitAIPattern.DEATH);
	}



	/// <summary>
	/// Level 0 spawns 5 to 14 units with an extra 100 units of spacing. Any other level spawns 3 to
	/// 29 units packed more tightly.
	/// </summary>
	private void enemy_generate(int level)
	{
		var defid = popTypes[UnityEngine.Random.Range(0, popTypes.Length)];
		
		if (level == 0) {
			this.enemygenerate_standard(defid, UnityEngine.Random.Range(5, 15), scrollSpeed, 100.0f);
		}
		else {
			this.enemygenerate_standard(defid, UnityEngine.Random.Range(3, 30), scrollSpeed, 0.0f);
		}
	}

	/// <summary>
	/// Lines up num units to the right of posEnemyPop, spaced by one random gap of 50 to 150 plus
	/// xpoffset, each with a random y within ±80. For example, a gap of 120 and num = 3 gives x
	/// offsets of 0, 120 and 240.
	/// </summary>
	private void enemygenerate_standard(UnitType type, int num, float speed, float xpoffset)
	{
		Vector2 ioffset;
		
		ioffset = new Vector2();
		
		var kickVal = UnityEngine.Random.Range(50.0f, 150.0f) + xpoffset;
		
		for (var i = 0; i < num; i++) {
			ioffset.x = i * kickVal;
			ioffset.y =	UnityEngine.Random.Range(-80.0f, 80.0f);
			this.enemypop(type, posEnemyPop, ioffset, speed, false);
		}
	}

	
	
	//--------------------------------------------------------------------------
	// TROPHY
	//--------------------------------------------------------------------------

	private void achievement_initialize()
	{
		masterTrophy = MasterTrophy.GetAll();
		achievementUpdateTime = 0.0f;
	}

	/// <summary>
	/// When the countdown expires, checks every trophy. Missing records are created. An incomplete
	/// record is completed once the player's reinforce or score reaches data_value. Every completed
	/// record not yet marked as uploaded is sent to the social bridge on each check. Returns the
	/// number of trophies completed by this call, or 0 between checks.
	/// </summary>
	private int gamemain_achievement_update()
	{
		achievementUpdateTime -= deltaTime;
		if (achievementUpdateTime > 0.0f) {
			return 0;
		}
		
		var player = App.currentPlayer;
		var unlock = App.unlock;
		var count = 0;
		
		for (var i = 0; i < masterTrophy.Length; i++)
		{
			var master = masterTrophy[i];
			
			var rec = unlock.GetAchievementRecord(master.id);
			if (rec == null) {
				rec = new AchievementRecord(master.id);
				unlock.SetAchievementRecord(master.id, rec);
			}
			
			if (!rec.complete) {
				switch (master.trophy_type)
				{
				case MasterTrophy.AchievementType.REINFORCE:
					if (player.reinforce >= (int)master.data_value) {
						rec.complete = true;
						count++;
					}
					break;
				case MasterTrophy.AchievementType.SCORE:
					if (player.score >= (int)master.data_value) {
						rec.complete = true;
						count++;
					}
					break;
				default:
					break;
				}
			}
			
			// 獲得済みのアーカイブが送信されていない場合は送信する
			if (socialBridge != null) {
				if (rec.complete && !rec.uploadSocialPlatform) {
					socialBridge.SendAchievementUnlock(master, rec);
				}
			}
		}
		
		// 次の判定まで 10 秒置く
		achievementUpdateTime = App.ACHEVEMENTCHECK_PERIOD;
		
		return count;
	}
	


	//--------------------------------------------------------------------------
	// ゲーム開始時の初期化処理
	//--------------------------------------------------------------------------
	private void gamemain_initialize()
	{
		// Records the layout positions of the background layers so scrolling starts from where
		// they were placed in the scene.
		backgroundPosition = refBGLord.localPosition;
		backgroundNearTree = refBGNearTree.localPosition;
		backgroundFarTree = refBGFarTree.localPosition;

		this.listUnitSortWork = new ListFieldGameUnit(128);

		listAnmKoban = new LinkedListGameEfx();

		// 主人公を作る
		unitPlayer = GObject.GameUnit(unitAnimation[0].masterAnimation);
		// enemypop and reinforcepop read this factor, so it must be set before any unit spawns.
		zoffsetScale = 0.90000004f;
		var unitPlayerZOffset = posUnitPlayer.y * zoffsetScale;
		// プレイヤーユニットは画面外、横から登場になる
		unitPlayer.position = new Vector3(posLeftAnchor.x - 1000.0f, posUnitPlayer.y, unitPlayerZOffset);

		// 走るアニメーション
		unitPlayer.ChangeAnimation(UnitAnimationType.WALK, 0, false);
		unitPlayer.transform.position = new Vector3(unitPlayer.position.x + wposGameWorldOrigin.x,
								unitPlayer.position.y + wposGameWorldOrigin.y,
								unitPlayer.position.z + wposGameWorldOrigin.z);
		// A box centred 100 units right of the player's standing point, 150 wide and 500 tall,
		// with a depth of 2000 so z never keeps an enemy out.
		playerBound = new Bounds(new Vector3(posUnitPlayer.x + 100.0f, posUnitPlayer.y, unitPlayerZOffset), new Vector3(150.0f, 500.0f, 2000.0f));

		socialBridge = SocialPlatformSDKBridge.GetObjectInScene();
		

		// アチーブメント初期化
		achievement_initialize();

		this.StartCoroutine(unitplayer_pop());

		// The first leaderboard upload happens after 3 seconds and the first wave after 3 seconds.
		// touchReinputTime of -1 lets the first tap attack at once.
		socialUpdateTime = 3.0f;

		this.playtimeWorker = 0.0f;

		enemyGeneratePeriod = 3.0f;

		touchReinputTime = -1.0f;

		Time.timeScale = 1.0f;
	}

	// 主人公を敵エリアから入場させる
	private IEnumerator unitplayer_pop()
	{
		yield return null;
		
		var prtime = 0.0f;
		var tween = new SimpleTween.Tween(SimpleTween.Method.EaseOut, false,
							posLeftAnchor, posUnitPlayer);
		var scv = 0.0f;
		
		while (scv <= 1.0f) {
			prtime += Time.deltaTime;
			scv = prtime / 1.0f;
			
			var p = tween.LinearInterpolate(Mathf.Clamp01(scv));
			unitPlayer.position.x = p.x;
			
			unitPlayer.transform.position = new Vector3(unitPlayer.position.x + wposGameWorldOrigin.x,
								unitPlayer.position.y + wposGameWorldOrigin.y,
								unitPlayer.position.z + wposGameWorldOrigin.z);
			
			unitPlayer.UpdateCollisionPosition();
			yield return null;
		}
	}



	/// <summary>
	/// Queued units are destroyed first so that no released unit is used this frame. kobanValue is
	/// refreshed before gamemain_ui so that tap kills this frame use the current score. rotateSpeed
	/// is set before the AI spins dying units.
	/// </summary>
	private void gamemain_update()
	{
		this.deltaTime = Time.deltaTime;
		
		// プレイ時間
		this.playtimeWorker += this.deltaTime;
		// Only whole seconds are added to playTime; the remainder carries over, so 0.7 s plus 0.5
		// s adds 1 and leaves 0.2.
		if (this.playtimeWorker >= 1.0f) {
			App.currentPlayer.playTime++;
			this.playtimeWorker -= 1.0f;
		}
		
		// 複数の敵を同一フレームで削除するケースがあるので、リスト式に廃棄する
		if (listUnitDestroy.Count > 0) {
			this.gamemain_unit_destroy();
		}
		
		this.gamemain_kobanvalue_update();
		this.gamemain_background();
		this.gamemain_ui();
		this.gamemain_enemygenerate();

		this.gamemain_reinforce_update();

		rotateSpeed = Quaternion.Euler(0.0f, (600.0f * deltaTime), 0.0f);
		
		// 敵キャラを更新する
		this.enemyai_main();
		
		// 仲間が敵を倒すケース
		if (this.reinforce_collision() > 0) {
			this.UI_Refresh_Reinforce();
		}
		
		// 仲間たちを更新する
		this.reinforceai_main();
		
		this.gamemain_ui_notification();
		this.gamemain_koban_update();
		this.gamemain_social_update();
		this.gamemain_achievement_update();
	}

	// 物体を表示用に update する
	private void gamemain_background()
	{
		// Each layer wraps by 600 units once it reaches -600. The near and far tree layers move at
		// 0.8 and 0.6 times the scroll speed for parallax.
		this.backgroundPosition.x += (scrollSpeed * this.deltaTime);
		if (this.backgroundPosition.x <= -600.0f) {
			this.backgroundPosition.x += 600.0f;
		}
		
		this.backgroundNearTree.x += (scrollSpeed * 0.8f * this.deltaTime);
		if (this.backgroundNearTree.x <= -600.0f) {
			this.backgroundNearTree.x += 600.0f;
		}
		
		this.backgroundFarTree.x += (scrollSpeed * 0.6f * this.deltaTime);
		if (this.backgroundFarTree.x <= -600.0f) {
			this.backgroundFarTree.x += 600.0f;
		}
	}

	private void gamemain_kobanvalue_update()
	{
		// Scales the score by a factor chosen by its size tier. Random.Range(-10, 10) on ints adds
		// -10 to 9, and the result is clamped to between 1 and KOBAN_ADD_MAX, so a score of 0
		// still yields a value of 1.
		var val = (long)App.currentPlayer.score;

		// 桁で分岐して確率をうまく調整する
		//
		// 浮動小数点演算で得た値をキャストすると誤差を生むので
		// integer で一時的に覚えてから代入する

		if (val >= 1000000) {
			// 100 万以上
			val = (long)((double)val * (float)App.KOBAN_SCALE_OVER1000000);
		}
		else if (val >= 100000) {
			// 10 万～100 万未満
			val = (long)((double)val * (float)App.KOBAN_SCALE_UNDER1000000);
		}
		else if (val >= 10000) {
			// 1 万～10 万未満
			val = (long)((double)val * (float)App.KOBAN_SCALE_UNDER100000);
		}
		else if (val >= 1000) {
			// 1000～1 万未満
			val = (long)((double)val * (float)App.KOBAN_SCALE_UNDER10000);
		}
		else {
			// 1000 未満
			val = (long)((double)val * (float)App.KOBAN_SCALE_UNDER1000);
		}

		val += UnityEngine.Random.Range(-10, 10);
		kobanValue = (int)val;

		if (kobanValue > App.KOBAN_ADD_MAX) {
			kobanValue = (int)App.KOBAN_ADD_MAX;
		}
		else if (kobanValue < 1) {
			kobanValue = 1;
		}
	}


	private void gamemain_ui()
	{
		// When the hold timer runs out, the player returns to the looping walk and the frame-15
		// replay callback is removed.
		if (this.touchReinputTime > 0) {
			this.touchReinputTime -= this.deltaTime;
			if (this.touchReinputTime <= 0) {
				this.touchReinputTime = -1;
				this.unitPlayer.ChangeAnimation(UnitAnimationType.WALK, 0, false);
				this.unitPlayer.ssSprite.AnimationFinished = null;
			}
		}

		// 画面をタップされたらアニメーションを開始する
		if (queueTouch.Count > 0) {
			// A slash animation starts only when no attack is active. Further taps just extend the
			// hold. The finish callback replays the attack from frame 15, so the end of the swing
			// repeats while the hold lasts.
			if (this.touchReinputTime < 0) {
				this.unitPlayer.ChangeAnimation(UnitAnimationType.ATTACK, 1, false);
				this.unitPlayer.ssSprite.AnimationFinished = new SsSprite.AnimationCallback((spr) => {
					spr.AnimFrame = 15;
					spr.Play();
				});
				this.playSE(GameSE.SLASH);
			}

			this.touchReinputTime = touchAttackPeriod;

		}
		
		// 画面をタップされていない場合は処理しない
		if (queueTouch.Count <= 0) {
			return;
		}
		
		// 近い敵から撃破するために、衝突している敵を位置でソートする
		this.listUnitSortWork.Clear();
		
		// Only enemies that are still alive and overlap playerBound can be hit.
		for (var i = 0; i < fieldUnitEnemy.Count; i++) {
			var unit = fieldUnitEnemy[i];
			
			// すでに死亡状態に遷移している場合はスキップ
			if (unit.currentAI == UnitAIPattern.DEATH) {
				continue;
			}
			
			if (unit.collision.Intersects(this.playerBound)) {
				this.listUnitSortWork.Add(unit);
			}
		}
		
		// 一匹も衝突していなかったら何もせずメソッドを抜ける
		if (this.listUnitSortWork.Count <= 0) {
			// Taps with nothing in range are discarded so they cannot kill enemies that arrive
			// later.
			queueTouch.Clear();
			return;
		}
		
		this.listUnitSortWork.SortPosition(true);
		
		// タッチ数だけ
		var numEnemy = 0;
		// Each queued tap kills the next sorted candidate, and taps beyond the number of
		// candidates are dropped. For example, 3 taps with 2 candidates give 2 kills.
		while (queueTouch.Count > 0) {
			queueTouch.Dequeue();
			
			if (numEnemy >= this.listUnitSortWork.Count) {
				break;
			}
			
			this.enemyai_enemy_kill(this.listUnitSortWork[numEnemy], true);
	
			// 戦績を更新する
			App.currentPlayer.defeatEnemy++;
			App.currentPlayer.defeatWaveEnemy++;
			
			// All kills in one frame request the same swipe sound, and frame_gamesound makes it
			// play only once.
			this.playSE(GameSE.SWIPE_1 + attackSERotate);
			numEnemy++;
		}
		queueTouch.Clear();
		
		this.listUnitSortWork.Clear();
		
		// ＳＥを順番に切り替える
		if (numEnemy > 0) {
			this.attackSERotate++;
			if (this.attackSERotate >= 4) {
				this.attackSERotate = 0;
			}
		}
	}

	// 敵の出現を処理する
	private void gamemain_enemygenerate()
	{
		// The spawn rate follows the ally count. Up to 100 allies gives level-0 waves every 2.5 to
		// 3.5 s. Up to 2000 gives level-1 waves every 1.5 to 3.0 s. Above that, waves come every
		// 1.2 to 2.3 s.
		enemyGeneratePeriod -= deltaTime;
		if (enemyGeneratePeriod < 0.0f)
		{
			if (App.currentPlayer.reinforce <= 100) {
				enemyGeneratePeriod = UnityEngine.Random.Range(2.5f, 3.5f);
				enemy_generate(0);
			}
			else if (App.currentPlayer.reinforce <= 2000) {
				enemyGeneratePeriod = UnityEngine.Random.Range(1.5f, 3.0f);
				enemy_generate(1);
			}
			else {
				enemyGeneratePeriod = UnityEngine.Random.Range(1.2f, 2.3f);
				enemy_generate(1);
			}
		}
	}
	
	/// <summary>
	/// Runs after all Update work and moves every transform to its game-space position plus the
	/// world origin, so the simulation never touches transforms mid-frame.
	/// </summary>
	private void gamemain_lateupdate()
	{
		this.refBGLord.localPosition = this.backgroundPosition;
		this.refBGNearTree.localPosition = this.backgroundNearTree;
		this.refBGFarTree.localPosition = this.backgroundFarTree;
		
		// プレイヤーを更新する
		unitPlayer.transform.position = new Vector3(unitPlayer.position.x + wposGameWorldOrigin.x,
								unitPlayer.position.y + wposGameWorldOrigin.y,
								unitPlayer.position.z + wposGameWorldOrigin.z);
		gamemain_lateupdate_playerunit();
		gamemain_lateupdate_enemyunit();
		gamemain_koban_lateupdate();
	}

	private void gamemain_lateupdate_playerunit()
	{
		GameUnit unit_;
		var i = 0;
		var max = 0;
		
		var all = this.fieldUnitPlayer;
		
		max = all.Count;
		if (max <= 0)
		{
			return;
		}

		for (i = 0; i < max; i++)
		{
			unit_ = all[i];
			unit_.transform.position = new Vector3(unit_.position.x + wposGameWorldOrigin.x,
								unit_.position.y + wposGameWorldOrigin.y,
								unit_.position.z + wposGameWorldOrigin.z);
		}
	}

	private void gamemain_lateupdate_enemyunit()
	{
		GameUnit unit_;
		var i = 0;
		var max = 0;
		
		var all = this.fieldUnitEnemy;
		
		max = all.Count;
		if (max <= 0) {
			return;
		}
		
		for (i = 0; i < max; i++)
		{
			unit_ = all[i];
			unit_.transform.position = new Vector3(unit_.position.x + wposGameWorldOrigin.x,
								unit_.position.y + wposGameWorldOrigin.y,
								unit_.position.z + wposGameWorldOrigin.z);
		}
	}

	
	
	// 敵ユニットを生成する
	private void enemypop(UnitType type, Vector3 origin, Vector2 offset, float speed, bool horizon)
	{
		// If no unit is returned, nothing spawns and the pop counters stay unchanged.
		var unit = GObject.GameUnit(unitAnimation[(int)type].masterAnimation);
		if (unit == null) {
			return ;
		}
		
		// Setup runs before the sprite orientation is copied and before enemyai_initialize sets
		// the orientation and animation.
		unit.Setup(UnitCamp.ENEMY, type);

		// y オフセットから Z 軸 Order の計算を行う		
		var yoffset = origin.y + offset.y;
		var zoffset = (yoffset * zoffsetScale) + (((int)type) * 0.1f);

		unit.Horizontal = unit.masterAnimation.Horizontal;
		unit.position = new Vector3(origin.x + offset.x, yoffset, zoffset);
		this.enemyai_initialize(unit, UnitAIPattern.WALK, horizon);
		unit.collisionMode = UnitCollisionMode.NORMAL;
			
		unit.walkSpeed = speed;

		unit.UpdateCollisionArea();

		fieldUnitEnemy.Add(unit);
		
		// Pops count toward the kill ratio. The wave counter is reset each time allies are added.
		App.currentPlayer.defeatEnemyPop++;
		App.currentPlayer.defeatWaveEnemyPop++;
	}



	//--------------------------------------------------------------------------
	// 撃破されたユニットを削除する
	//--------------------------------------------------------------------------
	private void gamemain_unit_destroy()
	{
		// Removes each queued unit from the list for its camp and hands it back to GObject, then
		// empties the queue.
		foreach (var item in listUnitDestroy) {
			if (item.camp == UnitCamp.ENEMY) {
				fieldUnitEnemy.Remove(item);
			}
			else if (item.camp == UnitCamp.PLAYER) {
				this.fieldUnitPlayer.Remove(item);
			}

			GObject.Release(item);
		}
		
		listUnitDestroy.Clear();
	}
	


	//--------------------------------------------------------------------------
	// UI の表示
	//--------------------------------------------------------------------------
	private void gamemain_ui_notification()
	{
	}

	/// <summary>
	/// Slides the notification panel in and hides it at once when the slide-in completes.
	/// </summary>
	private void setingame_notification(string msg)
	{
		txtNotification.text = msg;
		NGUIPanelManager.BringIn(pnNinjaNotification, true, () => {
			NGUIPanelManager.DismissImmediate(pnNinjaNotification, false);
		});
	}



	//--------------------------------------------------------------------------
	// 忍者値の更新
	//--------------------------------------------------------------------------
	private void gamemain_reinforce_update()
	{
		// Counts down reinforceTime. On expiry the timer is reset and allies are added: the amount
		// comes from a size-tiered share of the current count, or REINFORCE_INITIAL_ADD when there
		// are none, multiplied by the wave kill ratio with REINFORCE_RATEMIN as the floor. For
		// example, 30 kills out of 40 pops gives a ratio of 0.75.
		var player = App.currentPlayer;

		var remain = player.reinforceTime - deltaTime;
		player.reinforceTime = remain;
		
		// 定期的に仲間が増える
		if (remain < 0) {
			player.reinforceTime = App.REINFORCE_PERIOD;

			// 仲間が増える処理
			{
				var add = 0.0d;
				
				// 敵の撃破率で仲間の増加数を調整する
				var hitratio = (float)App.REINFORCE_RATEMIN;
				if (player.defeatWaveEnemyPop > 0) {
					hitratio = (float)player.defeatWaveEnemy / (float)player.defeatWaveEnemyPop;
					if (hitratio < (float)App.REINFORCE_RATEMIN) {
						hitratio = (float)App.REINFORCE_RATEMIN;
					}
				}
				
				// スコアの規模を考慮して仲間の増加数を調整する
				if (player.reinforce <= 0) {
					add = App.REINFORCE_INITIAL_ADD;
				}
				else if (player.reinforce >= 1000000) {
					// 100 万以上
					add = (double)(long)player.reinforce * (float)(App.REINFORCE_SCALE_OVER1000000);
				}
				else if (player.reinforce >= 100000) {
					// 10 万～100 万未満
					add = (double)(long)player.reinforce * (float)(App.REINFORCE_SCALE_UNDER1000000);
				}
				else if (player.reinforce >= 10000) {
					// 1 万～10 万未満
					add = (double)(long)player.reinforce * (float)(App.REINFORCE_SCALE_UNDER100000);
				}
				else if (player.reinforce >= 1000) {
					// 1000～1 万未満
					add = (double)(long)player.reinforce * (float)(App.REINFORCE_SCALE_UNDER10000);
				}
				else {
					// 1000 未満
					add = (double)(long)player.reinforce * (float)(App.REINFORCE_SCALE_UNDER1000) + App.REINFORCE_INITIAL_ADD;
				}
				
				add = add * hitratio;
				// The cast truncates toward zero, and negative counts become 0.
				var count = (long)add;
				if (count < 0) {
					count = 0;
				}
				
				player.reinforce += count;
				
				// 仲間増減の影響を受けないよう、戦績をクリアしておく
				player.defeatWaveEnemyPop = 0;
				player.defeatWaveEnemy = 0;
				
				// Saving once per period keeps the stored ally count in step with the new total.
				SaveData.Save();
				
				// 0 以下はお知らせしない
				if (count > 0) {
					this.playSE(GameSE.SHOUT);
					this.UI_Refresh_Reinforce();
					this.setingame_notification(string.Format(Text.Get("NOTIFICATION_REINFORCE"), count));
				}
			}
		}
		this.UI_Refresh_ReinforceBar();
		
		// 味方キャラの生成処理
		var unitnum = fieldUnitPlayer.Count;
		
		// Keeps the number of allies on the field at the smaller of the ally count and
		// REINFORCE_FIELDCOUNT. For example, an ally count of 3 with 1 already on the field spawns
		// 2.
		if (unitnum < App.REINFORCE_FIELDCOUNT && player.reinforce > 0) {
			var popnum = player.reinforce;
			
			if (popnum > App.REINFORCE_FIELDCOUNT) {
				popnum = App.REINFORCE_FIELDCOUNT;
			}
			
			popnum = popnum - unitnum;
			
			if (popnum > 0)
			{
				for (var i = 0; i < popnum; i++)
				{
					// 左端から登場、指定した歩く位置まで直進する
					var offsetY = UnityEngine.Random.Range(-App.UNITHEIGHT_RANGE, App.UNITHEIGHT_RANGE);
					// Each new ally appears at the left anchor's x with a random game-space y
					// within ±UNITHEIGHT_RANGE.
					this.reinforcepop(UnitType.REINFORCE, new Vector3(this.posLeftAnchor.x, offsetY, 0.0f));
				}
			}
		}
	}

	/// <summary>
	/// Spawns an ally walking at REINFORCE_POPSPEED toward a random point between the left anchor
	/// and the player. The direction is set before reinforceai_initialize, which does not reset it.
	/// Nothing spawns if the pool returns no unit.
	/// </summary>
	private void reinforcepop(UnitType type, Vector3 origin)
	{
		var unit = GObject.GameUnit(unitAnimation[(int)type].masterAnimation);
		if (unit == null) {
			return ;
		}
		
		unit.Setup(UnitCamp.PLAYER, type);
		
		var yoffset = origin.y;
		var zoffset = (yoffset * zoffsetScale) + (((int)type) * 0.1f);
		
		unit.Horizontal = unit.masterAnimation.Horizontal;
		unit.position = new Vector3(origin.x, yoffset, zoffset);
		unit.collisionMode = UnitCollisionMode.NORMAL;
			
		// 歩行速度は固定にする
		unit.walkSpeed = App.REINFORCE_POPSPEED;

		//  目標地点まで移動する
		{
			Vector3 walk;
			
			walk = new Vector3();
			walk.x = UnityEngine.Random.Range(posLeftAnchor.x + App.REINFORCE_WIDTHRANGE, posUnitPlayer.x - App.REINFORCE_WIDTHRANGE);
			walk.y = UnityEngine.Random.Range(posUnitPlayer.y - App.UNITHEIGHT_RANGE, posUnitPlayer.y + App.UNITHEIGHT_RANGE);
			walk.z = zoffset;
			unit.nextPosition = walk;
		}
		var spv = (unit.nextPosition - new Vector2(unit.position.x, unit.position.y));
		unit.flyDirectionAccel = spv.normalized;
			
		this.reinforceai_initialize(unit, UnitAIPattern.WALK);
		unit.UpdateCollisionArea();
			
		fieldUnitPlayer.Add(unit);
	}



	// 仲間が敵を倒す判定を行う
	private int reinforce_collision()
	{
		var allUnit = this.fieldUnitPlayer;
		var allEnemy = this.fieldUnitEnemy;
		
		var playerUnit = default(GameUnit);
		var enemyUnit = default(GameUnit);
		var count = 0;

		for (var i = 0; i < allEnemy.Count; i++) {
			enemyUnit = allEnemy[i];

			// 死亡モーション中の敵には何もしない
			if (enemyUnit.currentAI == UnitAIPattern.DEATH) {
				continue;
			}
			
			if (enemyUnit.collisionMode != UnitCollisionMode.NORMAL) {
				continue;
			}

			// Enemies at or beyond the player's x are left for tap attacks.
			if (enemyUnit.position.x >= this.unitPlayer.position.x) {
				continue;
			}
			
			for (var j = 0; j < allUnit.Count; j++) {
				playerUnit = allUnit[j];

				// 死亡モーション中の仲間には何もしない
				if (playerUnit.currentAI == UnitAIPattern.DEATH) {
					continue;
				}
				
				if (playerUnit.collisionMode != UnitCollisionMode.NORMAL) {
					continue;
				}

				if (playerUnit.collision.Intersects(enemyUnit.collision)) {
					this.enemyai_enemy_kill(enemyUnit, false);
					this.reinforceai_reinforce_kill(playerUnit);
					count++;
					App.currentPlayer.reinforce--;
					if (App.currentPlayer.reinforce < 0) {
						App.currentPlayer.reinforce = 0;
					}
					
					// 多段ヒット防止
					break;
				}
			}
		}
		
		if (count > 0) {
			this.playSE(GameSE.SWIPE_1 + this.attackSERotate);

			this.attackSERotate++;
			if (this.attackSERotate >= 4) {
				this.attackSERotate = 0;
			}
		}
		
		return count;
	}

	/// <summary>
	/// Every SOCIALUPDATE_PERIOD seconds, sends four leaderboard values. playTime counts seconds,
	/// so on GOOGLEPLAY it is multiplied by 1000 to send milliseconds.
	/// </summary>
	private void gamemain_social_update()
	{
		if (socialBridge == null) {
			return ;
		}

		this.socialUpdateTime -= deltaTime;
		
		if (this.socialUpdateTime <= 0.0f)
		{
			var player = App.currentPlayer;
			
			socialBridge.SendLeaderboardScore(AppSocial.RANKINGID_REINFORCE, player.reinforce);
			socialBridge.SendLeaderboardScore(AppSocial.RANKINGID_KOBAN, player.score);
			socialBridge.SendLeaderboardScore(AppSocial.RANKINGID_DEFEAT, player.defeatEnemy);
			if (App.marketType == MarketType.GOOGLEPLAY) {
				socialBridge.SendLeaderboardScore(AppSocial.RANKINGID_PLAYTIME, player.playTime * 1000);
			}
			else {
				socialBridge.SendLeaderboardScore(AppSocial.RANKINGID_PLAYTIME, player.playTime);
			}

			this.socialUpdateTime = App.SOCIALUPDATE_PERIOD;
		}
	}

	/// <summary>
	/// Spawns count coins, each worth val, starting 150 units above the unit at the coin layer's z.
	/// Each coin eases toward a random point near posKobanCenter. The spin is 24 to 48 degrees per
	/// frame around z, with a random sign.
	/// </summary>
	private void gamemain_popkoban(GameUnit unit, int count, int val)
	{
		for (var i = 0; i < count; i++)
		{
			var offset = new Vector2(posKobanCenter.x + UnityEngine.Random.Range(-300, 300),
								posKobanCenter.y + UnityEngine.Random.Range(-150, 100));

			var efx = GObject.GameEfx();
			var pos = new Vector3(unit.position.x, unit.position.y + 150, posKobanCenter.z);

			efx.position = pos;
			efx.tween = new SimpleTween.Tween(
						SimpleTween.Method.EaseOut,
						true,
						unit.position, offset);
			efx.contTime = 0.0f;
			efx.state = 0;
			efx.value = val;
			var angle = UnityEngine.Random.Range(360.0f * 2, 360.0f * 4) / 30.0f; // 30 FPS ベースで計算した角度変化
			if (UnityEngine.Random.Range(0, 100) < 50) {
				angle = -angle;
			}
			efx.rotateSpeed = Quaternion.Euler(0.0f, 0.0f, angle);
			efx.transform.localRotation = Quaternion.identity;
			efx.transform.localScale = Vector3.one;

			efx.ChangeAnimation(EfxAnimationType.KOBAN);
			
			listAnmKoban.AddLast(efx);
		}
	}

	/// <summary>
	/// Advances each coin: state 0 flies out, state 1 flies to the UI, and state 2 adds its value
	/// to the score and releases it. Next is read before any Remove, so removing the current node
	/// does not break the walk. If the score changed, the coin sound and the score label are
	/// updated once.
	/// </summary>
	private void gamemain_koban_update()
	{
		var enode = listAnmKoban.First;
		var beforeScore = App.currentPlayer.score;
		
		while (enode != null) {
			var node = enode;
			var efx = node.Value;
			
			enode = enode.Next;
			
			switch (efx.state)
			{
			case 0:
				this.gamemain_koban_state0(efx);
				break;
			case 1:
				this.gamemain_koban_state1(efx);
				break;
			case 2:
				App.currentPlayer.score += efx.value;
				GObject.Release(efx);
				listAnmKoban.Remove(node);
				break;
			}
		}
		
		enode = listAnmKoban.First;
		while (enode != null) {
			var efx = enode.Value;
			
			// The spin is applied once per frame, regardless of frame time.
			efx.transform.localRotation = efx.transform.localRotation * efx.rotateSpeed;
			
			enode = enode.Next;
		}
		
		if (beforeScore != App.currentPlayer.score) {
			playSE(GameSE.KOBAN);
			UI_Refresh_Score();
		}
	}

	/// <summary>
	/// Moves coin transforms to their game-space positions plus the world origin, after the
	/// simulation for this frame.
	/// </summary>
	private void gamemain_koban_lateupdate()
	{
		var cnode = listAnmKoban.First;
		
		while (cnode != null) {
			var efx = cnode.Value;
			cnode = cnode.Next;
			
			// ゲームワールド位置から実行位置への論理座標変換を行う
			efx.transform.position = new Vector3(efx.position.x + wposGameWorldOrigin.x,
								efx.position.y + wposGameWorldOrigin.y,
								efx.position.z + wposGameWorldOrigin.z);
		}
	}

	// コインの処理（飛び出し）
	private void gamemain_koban_state0(GameEfx efx)
	{
		efx.contTime += deltaTime;
		
		// ０～１に
		var ti = efx.contTime / KOBAN_ANMTIME_1;
		var p = efx.tween.LinearInterpolate(Mathf.Clamp01(ti));	
		
		efx.position = new Vector3(p.x, p.y, efx.position.z);
		
		if (efx.contTime >= KOBAN_ANMTIME_1) {
			efx.tween = new SimpleTween.Tween(
								SimpleTween.Method.EaseIn,
								false,
								efx.position, posKobanUI);
			efx.contTime = 0.0f;
			efx.state = 1;
		}
	}
	
	// コインの処理（収納）
	private void gamemain_koban_state1(GameEfx efx)
	{
		// Over KOBAN_ANMTIME_2 seconds, eases toward the UI while the scale shrinks from 1 toward
		// 0.4. Vector3.Lerp clamps its t, so the scale stops there. Then sets state 2 so the next
		// update credits the coin.
		efx.contTime += deltaTime;
		
		// ０～１に
		var ti = efx.contTime / KOBAN_ANMTIME_2;
		var p = efx.tween.LinearInterpolate(Mathf.Clamp01(ti));	
		
		efx.position = new Vector3(p.x, p.y, efx.position.z);
		
		efx.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(KOBAN_ANMTIME_2, KOBAN_ANMTIME_2, KOBAN_ANMTIME_2), ti);
		
		if (efx.contTime >= KOBAN_ANMTIME_2) {
			efx.state = 2; // 強制終了
		}
		
	}



	/// <summary>
	/// Creates the unit lists and the sound-request slots, and blanks both cameras until the
	/// anchors are ready.
	/// </summary>
	void Awake()
	{
		this.isMainLoop = false;
		
		this.fieldUnitEnemy = new ListFieldGameUnit(128);
		this.fieldUnitPlayer = new ListFieldGameUnit(128);
		frame_gamesound = new int[9];
		
		this.camera2d_layer = this.camera2d.cullingMask;
		this.camera2d.cullingMask = App.DisableCullMask;
		
		// Awake の段階では前バージョンのレイヤーに未復帰する
		this.cameraGame_layer = this.cameraGame.cullingMask;
		this.cameraGame.cullingMask = App.DisableCullMask;
	}

	/// <summary>
	/// Subscribes the title button handler, locks the buttons and prepares the GObject prefabs and
	/// pools. DisplayOut is set again in scene_initialize once its world position has been read.
	/// </summary>
	void Start()
	{
		ButtonFlow.flowEvent += new ButtonFlowEvent(titleflow);
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		bgm = SoundBGM.GetObjectInScene();
		
		GObject.DisplayOut = wposDisplayOut;
		GObject.PrefabUnit = this.prefabUnit;
		GObject.PrefabEfx = this.prefabEfx;
		GObject.Initialize();
		
		Time.timeScale = 1.0f;

		AdvertiseView.Begin(1);


		this.gameTouchListener.gameObject.SetActive(false);
		NGUIPanelManager.DismissImmediate(pnStatus, false);
		NGUIPanelManager.DismissImmediate(pnTitleLogo, false);
		NGUIPanelManager.DismissImmediate(pnTitle, false);
		NGUIPanelManager.DismissImmediate(pnTitleHelp, false);

		IndicatorEnd();
		this.StartCoroutine(this.scene_initialize());
	}
	
	/// <summary>
	/// Waits one frame before reading the anchor transforms. The clip box is centred between the
	/// two anchors and sized to their span plus the margin. For example, a left anchor at (-400,
	/// 200) and a right anchor at (400, -200) with a margin of 60 give a centre of (0, 0) and a
	/// size of (860, 460).
	/// </summary>
	private IEnumerator scene_initialize()
	{
		yield return null;
		

		wposGameWorldOrigin = this.refGameWorldOrigin.position;
		wposDisplayOut = this.refDisplayOut.position;
		GObject.DisplayOut = wposDisplayOut;
		posUnitPlayer  = WorldToGame(refUnitPlayer);
		posRightAnchor = WorldToGame(refRightAnchor);
		posLeftAnchor  = WorldToGame(refLeftAnchor);
		posEnemyPop    = WorldToGame(refEnemyPop);
		posKobanCenter = WorldToGame(refKobanCenter);
		posKobanUI     = WorldToGame(refKobanUI);

		{
			var xoffset = posRightAnchor.x - posLeftAnchor.x;
			var yoffset = posLeftAnchor.y - posRightAnchor.y;
			
			var center = new Vector3(
						Mathf.Lerp(posLeftAnchor.x, posRightAnchor.x, 0.5f),
						Mathf.Lerp(posLeftAnchor.y, posRightAnchor.y, 0.5f));
			var clipsize = new Vector3(xoffset + this.clipExtentSize, yoffset + this.clipExtentSize, 10000.0f);
			
			clipGameWorld = new Bounds(center, clipsize);
		}

		yield return null;

		// The cameras are restored only after the game-space anchors exist.
		camera2d.cullingMask = camera2d_layer;
		cameraGame.cullingMask = cameraGame_layer;
		
		yield return null;

		StartCoroutine(TitleInitialize());
	}

	// シーンで消費した内蔵リソースを解放する
	private void ResourcesRelease()
	{
		if (fieldUnitEnemy != null) {
			fieldUnitEnemy.Clear();
			fieldUnitEnemy = null;
		}
		
		if (fieldUnitPlayer != null) {
			fieldUnitPlayer.Clear();
			fieldUnitPlayer = null;
		}
		
		GObject.Release();
	}

	/// <summary>
	/// Escape quits only while exit is enabled and the buttons are unlocked. The sound slots are
	/// cleared before the simulation fills them for this frame.
	/// </summary>
	void Update()
	{
		if (this.sceneState == SceneState.INTIALIZE) {
			return;
		}
		
		if (this.is_enable_backexit && !ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
		}
		
		if (!this.isMainLoop) {
			return;
		}
		
		System.Array.Clear(this.frame_gamesound, 0, this.frame_gamesound.Length);
		
		// システムの状態でメインの処理を分ける
		if (this.sceneState == SceneState.GAME) {
			this.gamemain_update();
		}
	}

	void LateUpdate()
	{
		// システムの状態でメインの処理を分ける
		if (this.sceneState == SceneState.GAME) {
			this.gamemain_lateupdate();
		}
		
		gamemain_lateupdate_seplayback();
	}

	/// <summary>
	/// Plays each requested sound once, however many times it was requested, going from the highest
	/// index down.
	/// </summary>
	private void gamemain_lateupdate_seplayback()
	{
		for (var i = this.frame_gamesound.Length - 1; i >= 0; i--) {
			if (this.frame_gamesound[i] > 0 ) {
				this.seGame.Play((GameSE)i);
			}
		}
	}

	private void OnApplicationPause(bool paused)
	{
		// ポーズになる場合は、とりあえずセーブデータのみ保存しておく
		if (paused) {
			SaveData.Save();
		}
	}

	// １フレーム中に２回以上同じサウンドを操作しないインターフェイスを提供する
	internal void playSE(GameSE seidx)
	{
		// seidx must fall inside the 9 slots of frame_gamesound.
		this.frame_gamesound[(int)seidx]++;
	}


	// ワールド座標をゲームワールド原点からみたローカルな位置に変換する
	
	private Vector3 WorldToGame(Vector3 pos)
	{
		return pos - wposGameWorldOrigin;
	}
	
	private Vector3 WorldToGame(Transform trans)
	{
		return trans.position - wposGameWorldOrigin;
	}

	private Vector3 GameToWorld(Vector2 xy, float z)
	{
		return new Vector3(xy.x + wposGameWorldOrigin.x, xy.y + wposGameWorldOrigin.y, z + wposGameWorldOrigin.z);
	}
	
	// objpool で割り当てたユニットのスプライト位置を調整する
	public void UpdateWorldTransform(GameUnit[] units)
	{
		foreach (var item in units) {
			item.ssSprite.transform.position = new Vector3(item.position.x, item.position.y, item.position.z + item.orderZ) + wposGameWorldOrigin;
		}
	}


	/// <summary>
	/// Converts a screen point at depth 1 in front of cam to game-space x and y.
	/// </summary>
	private Vector2 ScreenToGame(Camera cam, Vector2 screenpos)
	{
		Vector3 p;
		
		p = cam.ScreenToWorldPoint(new Vector3(screenpos.x, screenpos.y, 1.0f));
		return new Vector2(p.x - wposGameWorldOrigin.x, p.y - wposGameWorldOrigin.y);
	}



	private void IndicatorBegin()
	{
		NGUIPanelManager.BringInImmediate(pnIndicator, true);
	}

	private void IndicatorEnd()
	{
		NGUIPanelManager.DismissImmediate(pnIndicator, true);
	}


	/// <summary>
	/// Fills the pools and creates the destroy list and touch queue before gamemain_initialize and
	/// the touch listener can use them. isMainLoop and the GAME state are set last, so the update
	/// only starts once everything exists.
	/// </summary>
	private IEnumerator GameInitialize()
	{
		yield return null;
		
		stateinitialize_objectpool();

		this.listUnitDestroy= new List<GameUnit>(128);
		this.queueTouch= new Queue<TouchInfo>(128);
		bgm.Load(BGMIndex.GAME01, true, true);

		// マスタープレイヤーの情報から UI を更新する
		UI_Refresh_Score();
		UI_Refresh_Reinforce();

		yield return null;

		this.gamemain_initialize();

		this.gameTouchListener.gameObject.SetActive(true);
		this.gameTouchListener.onPress = gamemain_touch_event;
		
		this.StartCoroutine(gamebegin_scroll());
		
		yield return null;

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		this.is_enable_backexit = true;
		this.isMainLoop = true;
		this.sceneState = SceneState.GAME;
	}

	private IEnumerator gamebegin_scroll()
	{
		yield return null;
		
		
		// posKobanUI is recomputed after the status panel has slid in, because the coin target
		// sits on that panel.
		NGUIPanelManager.BringIn(pnStatus, false, () => {
			posKobanUI  = WorldToGame(refKobanUI);
		});
		
		// Eases the game camera from its current local position to the origin over one second,
		// then snaps it there.
		var tween = new SimpleTween.Tween(SimpleTween.Method.EaseOut, false,
							cameraGame.transform.localPosition, Vector2.zero);
		var tc = 0.0f;
		
		while (tc < 1.0f) {
			tc += Time.deltaTime;
			var p = tween.LinearInterpolate(Mathf.Clamp01(tc / 1.0f));
			
			cameraGame.transform.localPosition = p;
			
			yield return null;
		}
		
		cameraGame.transform.localPosition = Vector2.zero;
	}

	/// <summary>
	/// Preallocates the unit, sprite, effect and small-effect pools; always returns 0.
	/// </summary>
	private int stateinitialize_objectpool()
	{
		GObject.Alloc_unitPool(50);
		GObject.Alloc_ssSpritePool(20);
		GObject.Alloc_efxPool(50);
		GObject.Alloc_smEfxPool(20);
		return 0;
	}

	private void UI_Refresh_Score()
	{
		txtScore.text = App.currentPlayer.score.ToString();
	}
	
	private void UI_Refresh_Reinforce()
	{
		txtReinforce.text = App.currentPlayer.reinforce.ToString();
	}
	
	private void UI_Refresh_ReinforceBar()
	{
		// Fills in proportion to the time elapsed in the period. For example, a period of 10 with
		// 4 remaining gives 0.6.
		var ti = ((float)App.REINFORCE_PERIOD) - ((float)App.currentPlayer.reinforceTime);
		barReinforce.value = (ti / (float)App.REINFORCE_PERIOD);
	}
	
	private void UI_Refresh_KDRate()
	{
		// Shows the all-time kill ratio to three decimals, or "----" when no enemy has spawned.
		if (App.currentPlayer.defeatEnemyPop <= 0) {
			txtKDRate.text = "----";
			return ;
		}
		
		txtKDRate.text = string.Format("{0:F3}", (float)App.currentPlayer.defeatEnemy / (float)App.currentPlayer.defeatEnemyPop);
	}
	
	private void gamemain_touch_event(GameObject go, bool state)
	{
		// Only presses queue a tap, in game space. Releases are ignored.
		if (state) {
			var info = new TouchInfo();
			info.position = WorldToGame(UICamera.lastWorldPosition);
			queueTouch.Enqueue(info);
		}
		else {
		}
	}

	private void Update_Title()
	{
		if (this.is_enable_backexit && !ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Logs in again quietly if a login succeeded before, then slides in the logo and the menu one
	/// after the other. On the listed markets a one-time dialog offers login, and a yes answer
	/// opens leaderboards after logging in. Unlocking the buttons and setting TITLE come last.
	/// </summary>
	private IEnumerator TitleInitialize()
	{
		yield return null;

		if (PlayerPrefs.GetInt("sociallogin_already", 0) != 0) {
			this.StartCoroutine(socialplatform_relogin());
		}

		bgm.Load(BGMIndex.START, false, true);
		
		var isdone = false;
		
		// 画面下部に入る
		NGUIPanelManager.BringIn(pnTitleLogo, false, () => { isdone = true; });
		while (!isdone) {
			yield return null;
		}

		// タイトルメニューをスライドさせて入る
		isdone = false;
		NGUIPanelManager.BringIn(pnTitle, false, () => { isdone = true; });
		while (!isdone) {
			yield return null;
		}


		if (App.marketType == MarketType.UNDEFINED ||
				App.marketType == MarketType.GOOGLEPLAY ||
				App.marketType == MarketType.AMAZONAPPSTORE) {
			// タイトルから始めて１回だけ行う
			var key = "sociallogin_message";
			if (PlayerPrefs.GetInt(key, 0) == 0) {
				this.genericDialog.Open(dialog_yesno, Text.Get("START_1"), Text.Get("START_1_OK"), Text.Get("START_1_NO"));
				while (this.genericDialog.isOpen) {
					yield return null;
				}
				PlayerPrefs.SetInt(key, 1);
				PlayerPrefs.Save();
				
				if (this.genericDialog.lastButton == GenericDialog.BUTTON_POSITIVE) {
					yield return StartCoroutine(socialplatform_login(1));
				}
			}
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		this.is_enable_backexit = true;
		this.sceneState = SceneState.TITLE;
	}

	// タイトルを閉じてゲーム中に処理を移す
	private IEnumerator TitleClose()
	{
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		yield return null;
		
		// この中で別のハンドラが実行され、Unlock してしまう場合があるので２回ロックしておく
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		// Each Dismiss callback unlocks once, and GameInitialize unlocks again when the game
		// starts.
		NGUIPanelManager.Dismiss(pnTitle, false, () => { ButtonManager.Unlock(BUTTON_GROUPINDEX); });
		NGUIPanelManager.Dismiss(pnTitleLogo, false, () => { ButtonManager.Unlock(BUTTON_GROUPINDEX); });
		
		this.StartCoroutine(this.GameInitialize());
	}

	/// <summary>
	/// Handles title buttons by name. Leaderboard and achievement buttons log in and then open view
	/// mode 1 or 2. The help buttons lock input until their panel finishes moving.
	/// </summary>
	private void titleflow(string uiname, int groupIndex, ButtonFlow ui)
	{
		if (uiname == "btnStart") {
			this.is_enable_backexit = false;
			this.StartCoroutine(TitleClose());
		}
		else if (uiname == "btnGPLeaderboard") {
			this.StartCoroutine(socialplatform_login(1));
		}
		else if (uiname == "btnGPAchievement") {
			this.StartCoroutine(socialplatform_login(2));
		}
		else if (uiname == "btnGameCircle") {
			this.StartCoroutine(socialplatform_login(1));
		}
		else if (uiname == "btnGameCenter") {
			this.StartCoroutine(socialplatform_login(1));
		}
		else if (uiname == "btnHelp") {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			NGUIPanelManager.BringIn(pnTitleHelp, false, () => { ButtonManager.Unlock(BUTTON_GROUPINDEX); } );
		}
		else if (uiname == "btnHelpClose") {
			ButtonManager.Lock(BUTTON_GROUPINDEX);
			NGUIPanelManager.Dismiss(pnTitleHelp, false, () => { ButtonManager.Unlock(BUTTON_GROUPINDEX); } );
		}
	}
	
	private void socialplatform_dashboard()
	{
		var social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social != null) {
			social.Dashboard();
		}
	}

	/// <summary>
	/// Attempts login without any dialog or indicator and waits until the bridge reports done.
	/// </summary>
	private IEnumerator socialplatform_relogin()
	{
		var social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			yield break;
		}
		
		if (!social.isLogin) {
			social.Login();
			while (!social.isDone) {
				yield return null;
			}
		}
		
		if (!social.isLogin) {
			yield break;
		}
	}

	/// <summary>
	/// Locks the buttons and shows an error dialog if there is no bridge or login fails. On success
	/// it records that a login happened, opens the leaderboards (mode 1) or achievements (mode 2)
	/// and waits until the dashboard is showing. Every exit path unlocks the buttons.
	/// </summary>
	private IEnumerator socialplatform_login(int viewmode)
	{
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		
		var social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			genericDialog.Open(dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_LOGIN"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		IndicatorBegin();
		
		if (!social.isLogin) {
			social.Login();
			while (!social.isDone) {
				yield return null;
			}
		}
		
		if (!social.isLogin) {
			IndicatorEnd();
			
			genericDialog.Open(dialog_ok, Text.Get("TITLE_ERROR_REQUIRE_LOGIN"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}
		
		var key = "sociallogin_already";
		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		
		// ログインに成功し、ビューに表示するケース
		if (viewmode == 1) {
			social.DashboardLeaderboards();
			while (!social.isDashboardView) {
				yield return null;
			}
		}
		else if (viewmode == 2) {
			social.DashboardAchievement();
			while (!social.isDashboardView) {
				yield return null;
			}
		}
		
		IndicatorEnd();
		
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}
}

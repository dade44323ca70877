/*
 * Static pools for GameUnit, GameEfx, SsSprite and UnitySpriteAnimation. Each pool keeps a List of
 * every instance made plus a Stack of free ones. Getters pop from the stack and grow the pool by
 * its recorded capacity when it is empty; the Release overloads reset an object and push it back.
 * Initialize must run first, and the prefabs and DisplayOut must be set before sprites are
 * allocated. GameUnit(ma) and GameEfx pair a logical object with a sprite, and GameUnit(ma)
 * returns the sprite to its pool when no unit can be had.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲーム上で使用している、ほぼほぼすべてのオブジェクトの配置を管理します。
/// </summary>
public class GObject
{
    /// <summary>
    /// unitの見た目プレハブ
    /// </summary>
    private static GameObject prefabUnit;
    /// <summary>
    /// エフェクトの見た目プレハブ
    /// </summary>
    private static GameObject prefabEfx;

	/// <summary>
	/// 退避位置
	/// </summary>
	private static Vector3 posDisplayOut;

    /// <summary>
    /// GameUnitのプール
    /// </summary>
    private static List<GameUnit> unitPool;
    /// <summary>
    /// プールされていないGameUnitリスト
    /// </summary>
    private static Stack<GameUnit> unitPoolStack;
    /// <summary>
    /// GameEfxのプール
    /// </summary>
    private static List<GameEfx> efxPool;
    /// <summary>
    /// プールされていないGameEfxリスト
    /// </summary>
    private static Stack<GameEfx> efxPoolStack;

    /// <summary>
    /// SsSpriteのプール
    /// </summary>
    private static List<SsSprite> ssSpritePool;
    /// <summary>
    /// プールされていないSsSpriteリスト
    /// </summary>
    private static Stack<SsSprite> ssSpritePoolStack;
    /// <summary>
    /// UnitySpriteEffectのプール
    /// </summary>
    private static List<UnitySpriteAnimation> smEfxPool;
    /// <summary>
    /// プールされていないUnitySpriteEffectリスト
    /// </summary>
    private static Stack<UnitySpriteAnimation> smEfxPoolStack;

    /// <summary>
    /// GameUnitの生成連番
    /// </summary>
    private static int gameunit_idseq;

    /// <summary>
    /// GameUntプールを拡張するときに作る個数。0以下で何もしない。
    /// </summary>
    private static int unitpool_capacity;
    /// <summary>
    /// GameEfxプールを拡張するときに作る個数。0以下で何もしない。
    /// </summary>
    private static int efxpool_capacity;

    /// <summary>
    /// SsSpriteの個数
    /// </summary>
    private static int sssprpool_capacity;
    /// <summary>
    /// UnitySpriteEffectの個数
    /// </summary>
    private static int smefxpool_capacity;


    public static Transform ParentProgressSpr { get; set; }
    /// <summary>
    /// プールGameObjectを退避する場所。このVectorに指定した位置にすべてのオブジェクトが生成されます。
    /// </summary>
    /// <value>退避する場所。</value>
    public static Vector3 DisplayOut { set { posDisplayOut = value; } }
    /// <summary>
    /// GameUnitの見た目プレハブ
    /// </summary>
    /// <value>プレハブ。複数設定してもチェックは行わない。</value>
    public static GameObject PrefabUnit { set { prefabUnit = value; } }
    /// <summary>
    /// GameEfxの見た目プレハブ
    /// </summary>
    /// <value>プレハブ。複数設定してもチェックは行わない。</value>
    public static GameObject PrefabEfx { set { prefabEfx = value; } }



    /// <summary>
    /// このクラスを初期化する。インスタンスの頭でコールしてください。他の関数より先に使う。
    /// </summary>
    public static void Initialize()
    {
        // Every pool and free stack restarts empty.
        unitPool = new List<GameUnit>();
        efxPool = new List<GameEfx>();
        ssSpritePool = new List<SsSprite>();
        smEfxPool = new List<UnitySpriteAnimation>();
        unitPoolStack = new Stack<GameUnit>();
        efxPoolStack = new Stack<GameEfx>();
        ssSpritePoolStack = new Stack<SsSprite>();
        smEfxPoolStack = new Stack<UnitySpriteAnimation>();

        // Ids start at 1 so that ReferenceGameUnit can map id n to unitPool[n - 1].
        gameunit_idseq = 1;

        // A value of -1 means there is no growth step yet, so an empty pool is not grown. The
        // first Alloc_* call with a positive count records the step.
        unitpool_capacity = -1;
        efxpool_capacity = -1;
        sssprpool_capacity = -1;
        smefxpool_capacity = -1;
    }

    /// <summary>
    /// このクラスは廃棄されずに削除されます。GC.Collect必須
    /// </summary>
    public static void Release()
    {
        prefabUnit = null;
        prefabEfx = null;
        // Only the two sprite pools destroy GameObjects; GameUnit and GameEfx pools just drop
        // their references.
        if (unitPoolStack != null)
        {
            unitPoolStack.Clear();
            unitPoolStack = null;
        }
        if (efxPoolStack != null)
        {
            efxPoolStack.Clear();
            efxPoolStack = null;
        }
        if (ssSpritePoolStack != null)
        {
            ssSpritePoolStack.Clear();
            ssSpritePoolStack = null;
        }
        if (smEfxPoolStack != null)
        {
            smEfxPoolStack.Clear();
            smEfxPoolStack = null;
        }

        if (unitPool != null) { unitPool.Clear(); unitPool = null; }
        if (efxPool != null) { efxPool.Clear(); efxPool = null; }
        if (ssSpritePool != null)
        {
            // Iterates a copy while destroying; Object.Destroy takes effect at the end of the
            // frame.
            SsSprite[] sprites = ssSpritePool.ToArray();
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].Animation = null;
                UnityEngine.Object.Destroy(sprites[i].gameObject);
            }
            ssSpritePool.Clear();
            ssSpritePool = null;
        }
        if (smEfxPool != null)
        {
            UnitySpriteAnimation[] sprites = smEfxPool.ToArray();
            for (int i = 0; i < sprites.Length; i++)
            {
                UnityEngine.Object.Destroy(sprites[i].gameObject);
            }
            smEfxPool.Clear();
            smEfxPool = null;
        }
    }

    /// <summary>
    /// プールからGameUnitインスタンスをひとつ取得します。
    /// </summary>
    /// <returns>GameUnitインスタンス</returns>
    public static GameUnit GameUnit()
    {
        // If no growth step has been recorded, nothing is added and Stack.Pop on the empty stack
        // throws InvalidOperationException.
        if (unitPoolStack.Count <= 0)
        {
            GObject.Alloc_unitPool(unitpool_capacity);
        }
        // Free units come back in LIFO order.
        return unitPoolStack.Pop();
    }




    /// <summary>
    /// (半)自動でSsSpriteまで関連付けたGameUnitを返します。
    /// </summary>
    /// <param name="ma">MasterAnimation。この設定に応じて見た目も作る。</param>
    /// <returns>GameUnitインスタンス</returns>
    public static GameUnit GameUnit(MasterAnimation ma)
    {
        if (ma == null) return null;

        // The sprite is taken first; if no unit follows, it is pushed back rather than left out of
        // the free stack.
        SsSprite sss = GObject.SsSprite();

        if (sss == null) return null;

        GameUnit unit = GObject.GameUnit();

        if (unit == null)
        {
            GObject.Release(sss);
            return null;
        }

        unit.Initialize(sss);
        unit.masterAnimation = ma;
        unit.Horizontal = ma.Horizontal;

        return unit;
    }

    /// <summary>
    /// SsSpriteをプールから取得します。
    /// </summary>
    /// <returns>SsSpriteインスタンス。</returns>
    /// <exception cref="System.NullReferenceException">プールがない場合。通常はありえない。</exception>
    public static SsSprite SsSprite()
    {
        if (ssSpritePoolStack.Count <= 0)
        {
            GObject.Alloc_ssSpritePool(sssprpool_capacity);
        }
        SsSprite sprite = ssSpritePoolStack.Pop();

        // A prefab without an SsSprite component puts null into the stack, and that null comes out
        // here.
        if (sprite == null) return null;

        // Clears speed, flip, rotation and scale left by the previous user; position is not reset.
        sprite.Speed = 1.0F;
        sprite.hFlip = false;
        sprite.gameObject.SetActive(true);
        sprite.gameObject.transform.localRotation = Quaternion.identity;
        sprite.gameObject.transform.localScale = Vector3.one;

        return sprite;
    }

    /// <summary>
    /// プールからGameEfxインスタンスをひとつ取得します。
    /// </summary>
    /// <returns>発見したGameEfxインスタンス、またはnull</returns>
    public static GameEfx GameEfx()
    {
        if (efxPoolStack.Count <= 0)
        {
            GObject.Alloc_efxPool(efxpool_capacity);
        }

        // The sprite is fetched before popping a GameEfx, so a missing sprite leaves the efx stack
        // untouched.
        UnitySpriteAnimation sspr = GObject.EffectSprite();

        if (sspr == null) return null;

        GameEfx gefx = efxPoolStack.Pop();

        if (gefx == null) return null;

        gefx.Initialize(sspr);

        return gefx;
    }


    public static UnitySpriteAnimation EffectSprite()
    {
        if (smEfxPoolStack.Count <= 0)
        {
            GObject.Alloc_smEfxPool(smefxpool_capacity);
        }

        UnitySpriteAnimation sprite = smEfxPoolStack.Pop();

        if (sprite == null) return null;

        sprite.gameObject.SetActive(true);

        return sprite;
    }


    /// <summary>
    /// プールにGameUnitを返却します。GameUnit情報は完全にリリースされます。
    /// </summary>
    /// <param name="unit">GameUnitインスタンス</param>
    public static void Release(GameUnit unit)
    {
        // The sprite returns to its own pool before the unit is reset and pushed. Releasing the
        // same unit twice pushes it twice.
        if (unit.ssSprite != null)
        {
            GObject.Release(unit.ssSprite);
        }
        unit.Release();

        unitPoolStack.Push(unit);
    }

    /// <summary>
    /// プールにGameEfxを返却します。
    /// </summary>
    /// <param name="efx">GameEfxインスタンス</param>
    public static void Release(GameEfx efx)
    {
        if (efx.usSprite != null)
        {
            GObject.Release(efx.usSprite);
        }
        efx.Release();

        efxPoolStack.Push(efx);
    }

    /// <summary>
    /// プールにSsSpriteを返却します。名称由来です。
    /// </summary>
    /// <param name="sss">Releaseする対象</param>
    public static void Release(SsSprite sss)
    {
        // Hidden and detached from its animation; the object keeps its current position.
        sss.Animation = null;
        sss.gameObject.SetActive(false);

        ssSpritePoolStack.Push(sss);
    }
    public static void Release(UnitySpriteAnimation ps)
    {
        ps.gameObject.SetActive(false);

        smEfxPoolStack.Push(ps);
    }

    /// <summary>
    /// GameUnitのプールへの直接参照を返します。
    /// </summary>
    /// <param name="id">GameUnitのid</param>
    /// <returns>GameUnitの参照。プールにない場合はnull</returns>
    public static GameUnit ReferenceGameUnit(int id)
    {
        // Only Alloc_unitPool adds units, so id n is the nth unit created; for example, id 3 gives
        // unitPool[2]. The unit is returned even while it sits free in the stack.
        if (id < 1 || id > GObject.unitPool.Count)
        {
            return null;
        }
        return GObject.unitPool[id - 1];
    }

    /// <summary>
    /// GameUnitプールを追加
    /// </summary>
    /// <param name="alc">alc个GameUnitを追加</param>
    public static void Alloc_unitPool(int alc)
    {
        // Only a non-positive step is replaced. After Alloc_unitPool(32) and then
        // Alloc_unitPool(8), the step stays 32.
        if (GObject.unitpool_capacity <= 0)
        {
            GObject.unitpool_capacity = alc;
        }
        for (int i = 0; i < alc; i++)
        {
            // The id equals the unit's index in unitPool plus one.
            GameUnit unit = new GameUnit(GObject.gameunit_idseq);
            GObject.unitPool.Add(unit);
            GObject.unitPoolStack.Push(unit);
            GObject.gameunit_idseq++;
        }
    }
    /// <summary>
    /// GameEfxプールを追加
    /// </summary>
    /// <param name="alc">alc个GameEfxを追加</param>
    public static void Alloc_efxPool(int alc)
    {
        if (GObject.efxpool_capacity <= 0)
        {
            GObject.efxpool_capacity = alc;
        }
        for (int i = 0; i < alc; i++)
        {
            GameEfx efx = new GameEfx();
            GObject.efxPool.Add(efx);
            GObject.efxPoolStack.Push(efx);
        }
    }


    /// <summary>
    /// SsSpriteプールを追加
    /// </summary>
    /// <param name="alc">alc个SsSpriteを追加</param>
    public static void Alloc_ssSpritePool(int alc)
    {
        if (GObject.sssprpool_capacity <= 0)
        {
            GObject.sssprpool_capacity = alc;
        }

        for (int i = 0; i < alc; i++)
        {
            // Created at DisplayOut from prefabUnit and hidden at once until a getter activates
            // it.
            GameObject gobj = UnityEngine.Object.Instantiate(GObject.prefabUnit, GObject.posDisplayOut, Quaternion.identity) as GameObject;
            SsSprite sprite = gobj.GetComponent<SsSprite>();
            gobj.SetActive(false);

            GObject.ssSpritePool.Add(sprite);
            GObject.ssSpritePoolStack.Push(sprite);
        }
    }
    /// <summary>
    /// UnitySpriteEffectプールを追加
    /// </summary>
    /// <param name="alc">alc个UnitySpriteAnimationを追加</param>
    public static void Alloc_smEfxPool(int alc)
    {
        if (GObject.smefxpool_capacity <= 0)
        {
            GObject.smefxpool_capacity = alc;
        }

        for (int i = 0; i < alc; i++)
        {
            // Same as the SsSprite pool, but using prefabEfx.
            GameObject gobj = UnityEngine.Object.Instantiate(GObject.prefabEfx, GObject.posDisplayOut, Quaternion.identity) as GameObject;
            UnitySpriteAnimation sprite = gobj.GetComponent<UnitySpriteAnimation>();
            gobj.SetActive(false);

            GObject.smEfxPool.Add(sprite);
            GObject.smEfxPoolStack.Push(sprite);
        }
    }

}

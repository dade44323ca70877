using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using static SimpleTween;

/// <summary>
/// ゲーム中のエフェクト表示を操作するクラスです。
/// </summary>
public sealed class GameEfx
{
    /// <summary>
    /// エフェクトの表示位置
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// エフェクトの奥行z
    /// </summary>
    public float orderZ;
    /// <summary>
    /// 経過時間。未使用
    /// </summary>
    public float contTime;

    /// <summary>
    /// エフェクトにその他付属する数値
    /// </summary>
    public ObscuredInt value;
    /// <summary>
    /// エフェクトのアニメーション状態。汎用
    /// </summary>
    public int state;

    /// <summary>
    /// 表現の参照(このエフェクト専用のみを想定)
    /// </summary>
    public Tween tween;
    /// <summary>
    /// 回転速度
    /// </summary>
    public Quaternion rotateSpeed;
    /// <summary>
    /// アタッチしてるGameObjectのTransform
    /// </summary>
    public Transform transform;
    /// <summary>
    /// UnitySpriteに使うスプライトのスクリプトインスタンス
    /// </summary>
    public UnitySpriteAnimation usSprite;


    /// <summary>
    /// 初期化関数
    /// </summary>
    /// <param name="sspr">表現に使うためのUnitySprite</param>
    public void Initialize(UnitySpriteAnimation sspr)
    {
        this.Reset();

        this.usSprite = sspr;
        this.usSprite.SpriteActive = false;
        this.transform = sspr.transform;
    }
    /// <summary>
    /// 既存値の初期化のみを行います。値は微妙に解放しきれないので。
    /// </summary>
    public void Reset()
    {
        this.InactiveAnimation();

        this.position = Vector3.zero;
        this.orderZ = 0.0f;
        this.rotateSpeed = Quaternion.identity;
        this.contTime = 0.0f;
        this.state = 0;
    }

    /// <summary>
    /// 指定した値を解放します。値は微妙に解放しきれないので。
    /// </summary>
    public void Release()
    {
        this.Reset();

        this.usSprite = null;
        this.transform = null;
    }


    /// <summary>
    /// エフェクトを再生
    /// </summary>
    /// <param name="anmindex">エフェクトの種類</param>
    public void ChangeAnimation(EfxAnimationType anmindex)
    {
        if (usSprite != null)
        {
            if (!usSprite.SpriteActive)
            { usSprite.SpriteActive = true; }
            this.usSprite.Play((int)anmindex);
        }
    }
    /// <summary>
    /// 非表示を再生
    /// </summary>
    public void InactiveAnimation()
    {
        if (usSprite != null)
        {
            this.usSprite.Stop();
            this.usSprite.SpriteActive = false;
        }
    }
    /// <summary>
    /// エフェクトの再生を停止(見た目は非表示に変わりません。)
    /// </summary>
    public void StopAnimation()
    {
        if (usSprite != null)
        {
            this.usSprite.Stop();
        }
    }
}

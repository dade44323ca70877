/*
 * Routes NGUI touch callbacks for one button into a shared event pipeline. Awake makes sure a
 * UIEventListener exists, and TouchEnable attaches the press, click or drag handlers that
 * TouchEvent calls for. Each handler records lastEvent and UI_screenPos, may play the touch
 * animation and sound chosen by AnimationEvent, and then calls on_event_touch. That method runs
 * the static pre-checks, locks the button's ButtonManager group, and raises the static flowEvent
 * either at once or after the animation ends. It then schedules an unlock one frame later, so
 * buttons sharing a UI_groupIndex block one another's lock-checked events for at least a frame.
 */
using UnityEngine;
using System.Collections;

public class ButtonFlow : MonoBehaviour {

    // タッチ後のイベント調査
    public enum Event {
        TAP = 0,
        PRESS,
        RELEASE,
        DROP,
        DRAGGING
    };

    // タッチのモード切り替え
    public enum Mode {
        TAP = 0,
        PRESS,
        RELEASE,
        RELEASE_AND_RELEASEOUT,
        PRESS_REPEATABLE,
        DRAG_AND_DROP
    };

    // インスタンス化しないControl面のNGUIを検出（３Ｄ上のハンドラー）
    public GameObject UI_gameObject { get; private set; }
    // インスタンス化しないControl面のNGUIを検出（３Ｄ上で切られた位置）
    public Vector3 UI_screenPos { get; private set; }

    /// <summary>
    /// Static, so every ButtonFlow raises the same handlers; ButtonManager clears both delegates
    /// when its registered instance wakes or is destroyed.
    /// </summary>
    public static ButtonFlowEvent flowEvent;
    /// <summary>
    /// Each handler is called separately with the button's name and the button itself; a true
    /// return from any of them cancels the animation or the event.
    /// </summary>
    public static ButtonFlowPreCheckEvent flowPreCheckEvent;

    // ロックグループ番号
    public int UI_groupIndex;

    // 押されたカウント
    public int UI_value;
    // UIのＩＤ
    public string UI_name;

    // 最後に行われたイベント
    public Event lastEvent { get; private set; }

    // イベントをメインのコード側で処理するか
    // falseにするとイベントが流れてこなくなる
    public bool isControl { get; set; }

    // （エディタで設定出来る）
    // タッチイベントのモード
    public Mode TouchEvent = Mode.PRESS;

    // （エディタで設定出来る）
    // アニメーションのイベントモード
    public Mode AnimationEvent = Mode.PRESS;

    // （エディタで設定出来る）
    // 再生するサウンド
    public MenuSE TouchMenuSound;

    // （エディタで設定出来る）
    // 再生するアニメーション
    public AnimationClip TouchAnimation;

    /// <summary>
    /// Scale saved just before the touch animation starts and put back in event_touch_process after
    /// the animation stops.
    /// </summary>
    Vector3 animationLocalScale;
    /// <summary>
    /// The state TouchEnable last applied, so repeated calls with the same value do not add or
    /// remove handlers twice.
    /// </summary>
    bool lasttoucheneblemode;

    //==========================================================
    // 初期化
    //==========================================================

    void Awake() {
        isControl = true;

        UI_gameObject = null;

        // イベントのハンドラーを取得
        global::UIEventListener l = GetComponent<global::UIEventListener>();
        // TouchEnable reads the listener with GetComponent, so it has to exist before the call at
        // the end of Awake.
        if (l == null) {
            // リスナーが無い
            l = gameObject.AddComponent<global::UIEventListener>();
        }
        // Starting from false lets the TouchEnable(true) below get past its early return and
        // attach the handlers.
        lasttoucheneblemode = false;

        TouchEnable(true);
    }

    //==========================================================
    // タッチ操作を有効にする
    //==========================================================
    public void TouchEnable(bool enable) {
        // Handlers are attached with += and detached with -=, so skipping an unchanged state keeps
        // each handler attached at most once.
        if (enable == lasttoucheneblemode) {
            return;
        }

        //========================================================
        // タッチイベントのハンドラー割当（設定に関する部分ではないのでスクリプト内で直接設定する）
        //========================================================

        // Colliderのあるボタン用処理
        global::UIEventListener l = GetComponent<global::UIEventListener>();

        // The handlers removed must match those added, which requires TouchEvent to hold the same
        // value when disabling as it did when enabling.
        if (enable) {
            // 有効へ
            if( TouchEvent == Mode.DRAG_AND_DROP ) {
                l.onDrag += onDrag;
                l.onPress += pressDragDelegate;
            }
            else if (TouchEvent == Mode.TAP) {
                // In TAP mode the press handler stays attached so press or release animations
                // still run; pressDelegate raises no event when TouchEvent is TAP.
                l.onClick += tapDelegate;
                l.onPress += pressDelegate;
            }
            else {
                l.onPress += pressDelegate;
            }
        }
        else {
            // 無効へ
            if (TouchEvent == Mode.DRAG_AND_DROP) {
                l.onDrag -= onDrag;
                l.onPress -= pressDragDelegate;
            }
            else if (TouchEvent == Mode.TAP) {
                l.onClick -= tapDelegate;
                l.onPress -= pressDelegate;
            }
            else {
                l.onPress -= pressDelegate;
            }
        }
        lasttoucheneblemode = enable;
    }

    //==========================================================
    // アニメーション処理を行う前にアニメーションをセットアップする
    //==========================================================
    void setupAnimationComponent() {
        // An existing Animation component is used as it is; only a newly added one gets the clip
        // registered under the clip's name and autoplay turned off.
        if (TouchAnimation != null) {
            Animation a = GetComponent<Animation>();
            if (a == null) {
                a = gameObject.AddComponent<Animation>();
                a.playAutomatically = false;
                a.cullingType = AnimationCullingType.AlwaysAnimate;
                a.AddClip(TouchAnimation, TouchAnimation.name);
            }
        }
    }

    //==========================================================
    // TAP操作を受け取る
    //==========================================================
    void tapDelegate(GameObject go) {
        // Reached through onClick only when TouchEvent is TAP; the animation and the event are
        // each gated by their own mode.
        if (AnimationEvent == Mode.TAP) {
            on_animation_touch();
        }

        if (TouchEvent == Mode.TAP) {
            UI_screenPos = UICamera.lastTouchPosition;
            lastEvent = Event.TAP;
            on_event_touch(true);
        }
    }

    //==========================================================
    // PRESS操作を受け取る
    //==========================================================
    void pressDelegate(GameObject go, bool state) {
        // state is true on press and false on release. A press is ignored entirely while isControl
        // is false, but a release still plays its animation and leaves the rejection to
        // on_event_touch.
        if (state) {
            if (isControl == false) {
                return;
            }
            UI_screenPos = UICamera.lastTouchPosition;
            lastEvent = Event.PRESS;
            if (AnimationEvent == Mode.PRESS) {
                on_animation_touch();
            }


            // Presses go through the group lock check; for PRESS_REPEATABLE the release below
            // passes lockcheck false, so it is raised even if the group is locked.
            if (TouchEvent == Mode.PRESS || TouchEvent == Mode.PRESS_REPEATABLE) {
                on_event_touch(true);
            }
        }
        else if (!state) {
            UI_screenPos = UICamera.lastTouchPosition;
            lastEvent = Event.RELEASE;

            if (AnimationEvent == Mode.RELEASE || AnimationEvent == Mode.RELEASE_AND_RELEASEOUT) {
                on_animation_touch();

            }

            // RELEASE and RELEASE_AND_RELEASEOUT are handled the same way here.
            if (TouchEvent == Mode.RELEASE || TouchEvent == Mode.RELEASE_AND_RELEASEOUT) {
                on_event_touch(true);
            }
            else if (TouchEvent == Mode.PRESS_REPEATABLE) {
                on_event_touch(false);
            }
        }
    }

    //==========================================================
    // PRESSさらにDRAGしたときのリリース操作を受け取る
    //==========================================================
    void pressDragDelegate(GameObject go, bool state) {

        // Used only in DRAG_AND_DROP mode. A press is lock-checked; a release raises two events in
        // a row, DROP and then RELEASE, both without the lock check, and stops after DROP if that
        // one is rejected.
        if (state) {
            if (isControl == false) {
                return;
            }
            lastEvent = Event.PRESS;
            UI_screenPos = UICamera.lastTouchPosition;

            if (!on_event_touch(true)) {
                return;
            }
        }
        else {
            UI_screenPos = UICamera.lastTouchPosition;
            UI_gameObject = null;
            lastEvent = Event.DROP;
            if (!on_event_touch(false)) {
                return;
            }

            lastEvent = Event.RELEASE; // やらないと判定できないので・・・
            UI_screenPos = UICamera.lastTouchPosition;

            if (!on_event_touch(false)) {
                return;
            }
        }
    }

    //==========================================================
    // DRAG操作を受け取る
    //==========================================================
    void onDrag(GameObject go, Vector2 delta) {
        // Every drag callback raises a DRAGGING event without the lock check, so drag updates keep
        // flowing while the group is locked.
        UI_screenPos = UICamera.lastTouchPosition;
        lastEvent = Event.DRAGGING;
        on_event_touch(false);
    }

    //==========================================================
    // アニメーション処理
    //==========================================================
    void on_animation_touch() {
        // Returns before both the animation and the sound when the group is locked or any
        // pre-check handler answers true.
        if (ButtonManager.IsLock(UI_groupIndex)) {
            return;
        }

        // プレチェック
        if (flowPreCheckEvent != null) {
            // Invoking the multicast delegate directly would return only the last handler's
            // result, so the invocation list is walked and the first true answer stops the loop.
            System.Delegate[] dels = flowPreCheckEvent.GetInvocationList();
            foreach (ButtonFlowPreCheckEvent c in dels) {
                // Lock状態なら何もしない
                if (c(name, this)) {
                    return;
                }
            }
        }

        // アニメーション
        if (TouchAnimation != null) {
            setupAnimationComponent();
            // Scale is recorded before Stop and Play so event_touch_process can restore it once
            // the clip finishes.
            animationLocalScale = transform.localScale;
            animation.Stop();
            animation.Play(TouchAnimation.name);
        }

        // 再生するサウンド
        if (TouchMenuSound != MenuSE.NONE) {
            global::SoundSE se = global::SoundSE.GetMenuSEObjectInScene();
            if (se != null) {
                se.Play(TouchMenuSound);
            }
        }
    }

    //==========================================================
    // イベント処理
    //==========================================================
    bool on_event_touch(bool lockcheck) {
        // Returns true when the event was raised or no flowEvent is set. Returns false when
        // isControl is off, when the group is locked and lockcheck is set, or when a pre-check
        // refused the event; pressDragDelegate ends its release sequence on false.
        if (isControl == false) {
            return (false);
        }

        // ロック状態
        if (lockcheck && ButtonManager.IsLock(UI_groupIndex)) {
            return (false);
        }

        // プレチェック
        if( flowPreCheckEvent != null ) {
            System.Delegate[] dels = flowPreCheckEvent.GetInvocationList();
            foreach (ButtonFlowPreCheckEvent c in dels) {
                // Lock状態なら何もしない
                if (c(name, this)) {
                    return (false);
                }
            }
        }

        // With no flowEvent, nothing is locked and true is returned.
        if (flowEvent == null) {
            return (true);
        }

        // UI_groupIndex indexes ButtonManager's counters, so it must lie between 0 and
        // BLOCKGROUP_MAX - 1. Lock raises the counter, e.g. from 0 to 1, and BeginAutoUnlock with
        // 1 frame brings it back to 0 one frame after the event; meanwhile lock-checked events
        // from the same group are refused.
        Lock();

        // With an animation the event waits for the clip to finish, so the group stays locked for
        // the whole playback plus one frame.
        if (TouchAnimation != null) {
            StartCoroutine(event_touch_process());
            
        } else {
            if (flowEvent != null) {
                flowEvent(name, UI_groupIndex, this);
            }
            
            ButtonManager.BeginAutoUnlock(UI_groupIndex, 1);
        }

        return (true);
    }

    /// <summary>
    /// Polls the Animation once per frame until it stops playing, restores the saved scale, then
    /// raises flowEvent and schedules the one-frame unlock.
    /// </summary>
    IEnumerator event_touch_process() {

        // アニメーション待ち
        if (TouchAnimation != null && animation != null) {
            Animation a = animation;
            while (a.isPlaying) {
                yield return null;
            }
            a.Stop();
            transform.localScale = animationLocalScale;
        }

        if (flowEvent != null) {
            flowEvent(name, UI_groupIndex, this);
        }
        
        ButtonManager.BeginAutoUnlock(UI_groupIndex, 1);
    }

    //==========================================================
    // ボタンのLock状態に設定
    //==========================================================
    public void Lock() {
        // Adds one to the group's counter; each Lock needs a matching Unlock or auto-unlock before
        // IsLock returns false again.
        ButtonManager.Lock(UI_groupIndex);
    }

    //==========================================================
    // ボタンのLock状態を解除
    //==========================================================
    public void Unlock() {
        ButtonManager.Unlock(UI_groupIndex);
    }
}

/*
 * Keeps one lock counter per button group, for BLOCKGROUP_MAX groups, behind a static instance
 * that ButtonFlow and GenericDialog reach through static methods. Lock adds one, while Unlock and
 * the frame-delayed UnblockLate subtract one without going below zero. A group counts as locked
 * while its counter is above zero. When no instance is registered, the static calls do nothing and
 * IsLock reports false.
 */
using UnityEngine;
using System.Collections;

public class ButtonManager : MonoBehaviour {

    public const int BLOCKGROUP_MAX = 4;

    // ブロックグループの状態
    public int[] blockstate;

    // ブロックグループの状態
    int[] isBlockState;

    static ButtonManager g_instance;

    void Awake() {
        isBlockState = new int[BLOCKGROUP_MAX];
        // Only the first instance to wake registers itself, and only that one clears ButtonFlow's
        // static delegates so they start with no handlers.
        if (g_instance == null) {
            g_instance = this;
        }
        // The public field points at the same array as isBlockState, so the live counters can be
        // seen through it.
        blockstate = isBlockState;
        if (g_instance != this) {
            return;
        }
        ButtonFlow.flowEvent = null;
        ButtonFlow.flowPreCheckEvent = null;
    }

    // 破棄
    void OnDestroy() {
        // Only the registered instance clears the shared delegates and the static reference.
        if (g_instance != this) {
            return;
        }
        ButtonFlow.flowEvent = null;
        ButtonFlow.flowPreCheckEvent = null;
        g_instance = null;
    }

    //==========================================================
    // 一定フレーム数後にアンロックする
    //==========================================================
    public void UnblockLate(int blockGroup, int frame) {
        StartCoroutine(process_unblock_late(blockGroup, frame));
    }
    /// <summary>
    /// With frame 1 the loop yields once, so the counter drops one frame later; a counter already
    /// at 0 stays at 0.
    /// </summary>
    IEnumerator process_unblock_late(int blockGroup, int frame) {
        while (frame > 0) {
            yield return null;
            --frame;
        }
        isBlockState[blockGroup]--;
        if (isBlockState[blockGroup] < 0) {
            isBlockState[blockGroup] = 0;
        }
    }

    //==========================================================
    // Lockを下げる
    //==========================================================
    static public void BeginAutoUnlock(int blockGroup, int frame) {
        if (g_instance == null) {
            return;
        }
        g_instance.UnblockLate(blockGroup, frame);
    }

    //==========================================================
    // 入力判定がロックかどうか
    //==========================================================
    public static bool IsLock(int blockGroup) {

        if (g_instance == null) {
            return (false);
        }

        // blockGroup indexes the counter array directly, so it must lie between 0 and
        // BLOCKGROUP_MAX - 1.
        return (g_instance.isBlockState[blockGroup] > 0);
    }

    //==========================================================
    // 入力判定を入力不許可に設定する
    //==========================================================
    public static void Lock(int blockGroup) {
        if (g_instance == null) {
            return;
        }
        // Locks nest: two Lock calls need two decrements before the group is free.
        g_instance.isBlockState[blockGroup]++;
    }

    //==========================================================
    // 入力判定を入力不許可を解除する
    //==========================================================
    public static void Unlock(int blockGroup) {
        if (g_instance == null) {
            return;
        }
        g_instance.isBlockState[blockGroup]--;
        if (g_instance.isBlockState[blockGroup] < 0) {
            g_instance.isBlockState[blockGroup] = 0;
        }
    }

    //==========================================================
    // すべてのLockを解除
    //==========================================================
    public static void AllReset() {
        if (g_instance == null) {
            return;
        }
        for (int i = 0; i < g_instance.isBlockState.Length; ++i) {
            g_instance.isBlockState[i] = 0;
        }
    }

    //==========================================================
    // シーン上のボタンマネージャーのオブジェクトへの参照を返す
    //==========================================================
    public static ButtonManager GetObjectInScene() {
        // The static reference is cleared first. It stays null when no object tagged ButtonManager
        // carries the component, and otherwise points at the component found.
        g_instance = null;
        GameObject go = GameObject.FindGameObjectWithTag("ButtonManager");
        if (go == null) {
            return (null);
        }
        ButtonManager bm = go.GetComponent<ButtonManager>();
        if (bm == null) {
            return (null);
        }
        g_instance = bm;
        return (bm);
    }
}

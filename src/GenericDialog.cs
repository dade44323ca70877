/*
 * Shows a named dialog, either a copy of a matching prefab from dialogPrefab or a panel brought in
 * by NGUIPanelManager. It fills in the dialog's message and up to three button captions, and
 * tracks whether it is open and which button closed it. A press goes through TouchDownButton,
 * which locks the dialog's ButtonManager group, dismisses the panel and waits for the dismissal.
 * It then stores the button index in lastButton and unlocks. Escape acts like pressing the cancel
 * button while a dialog is shown and the group is free.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

// 汎用ダイアログ

public class GenericDialog : MonoBehaviour {

    // ロック番号
    public const int BLOCKGROUP = ButtonManager.BLOCKGROUP_MAX - 1;
    public const int BUTTON_POSITIVE = 0;

    // NGUIパネルの管理リソースへの参照
    NGUIPanelManager pmanager;
    // ダイアログのプレハブ設定
    public GameObject[] dialogPrefab;
    // インスタンス化したダイアログ
    UIPanel dialogInstantiating;
    // 最後に押されたボタン
    public int lastButton { get; private set; }
    // 開いているかどうか
    public bool isOpen { get; private set; }

    // サウンド再生用
    SoundSE se;
    /// <summary>
    /// The root of the dialog on screen; Update searches it for cancel buttons and does nothing
    /// while it is null.
    /// </summary>
    GameObject goViewedDialogPanel;


    // 始動時
    //------------------------------------------------------

    void Awake() {
        pmanager = GetComponent<NGUIPanelManager>();
        lastButton = -1;
        isOpen = false;

        goViewedDialogPanel = null;

        dialogInstantiating = null;
    }

    void Start() {
        se = SoundSE.GetMenuSEObjectInScene();
        // Closing in Start leaves no dialog shown and lastButton at -1 from the beginning.
        Close();
    }

    //------------------------------------------------------
    // ダイアログ画面を開く
    //------------------------------------------------------
    public void Open(string dialogName, string message, string btnMsg1, string btnMsg2, string btnMsg3, Action<GameObject> onEnabled) {

        // Only one copied dialog exists at a time; a previous copy is destroyed at once rather
        // than dismissed.
        if (dialogInstantiating != null) {
            GameObject.Destroy(dialogInstantiating.gameObject);
            dialogInstantiating = null;
        }

        // インスタンス化するかどうか
        for (int i = 0; i < dialogPrefab.Length; ++i) {
            // Prefab names are compared with dialogName exactly; the first match is copied and
            // parented under this object.
            if (dialogPrefab[i].name == dialogName) {
                GameObject g = GameObject.Instantiate(dialogPrefab[i]) as GameObject;
                g.name = dialogPrefab[i].name;
                g.transform.parent = transform;
                g.transform.localPosition = new Vector3(20000, 0, -10000);
                g.transform.localScale = Vector3.one;
                dialogInstantiating = g.GetComponent<UIPanel>();
                break;
            }
        }

        // インスタンス
        if (dialogInstantiating == null) {
            // When no prefab matched, dialogName is handed to NGUIPanelManager, which brings in
            // its own panel of that name.
            UIPanel panel = pmanager.BringIn(dialogName);
            dialogsetup(panel.cachedGameObject, message, btnMsg1, btnMsg2, btnMsg3);
            if (onEnabled != null) {
                onEnabled.Invoke(panel.cachedGameObject);
            }
            goViewedDialogPanel = panel.cachedGameObject;
        }else{
            dialogsetup(dialogInstantiating.cachedGameObject, message, btnMsg1, btnMsg2, btnMsg3);
            NGUIPanelManager.BringIn(dialogInstantiating);
            if (onEnabled != null) {
                onEnabled.Invoke(dialogInstantiating.cachedGameObject);
            }
            goViewedDialogPanel = dialogInstantiating.cachedGameObject;
        }

        // -1 means no button has closed this dialog yet; it changes only when
        // touchdownbutton_process finishes.
        lastButton = -1;
        isOpen = true;
    }

    /// <summary>
    /// Gives each GenericDialogButton a reference back to this dialog so its click reaches
    /// TouchDownButton. Captions are set by idxButton: 0 gets btnMsg1, 1 gets btnMsg2, 2 gets
    /// btnMsg3, and other indices keep their text; a null caption makes the button fall back to its
    /// LanguageSwitch text.
    /// </summary>
    void dialogsetup(GameObject parent, string message, string btnMsg1, string btnMsg2, string btnMsg3) {

        // ボタンの更新
        GenericDialogButton[] buttons = parent.GetComponentsInChildren<GenericDialogButton>();
        if (buttons != null) {
            for (int i = 0; i < buttons.Length; ++i) {
                buttons[i].parentGenericDialog = this;

                // ボタンのテキスト変更
                if (buttons[i].idxButton == 0) {
                    buttons[i].SetButtonText(btnMsg1);
                }
                if (buttons[i].idxButton == 1) {
                    buttons[i].SetButtonText(btnMsg2);
                }
                if (buttons[i].idxButton == 2) {
                    buttons[i].SetButtonText(btnMsg3);
                }
            }
        }

        GenericDialogContentText[] contenttexts = parent.GetComponentsInChildren<GenericDialogContentText>();

        // 本文の更新
        if (contenttexts != null) {
            for (int i = 0; i < contenttexts.Length; ++i) {
                // 本文の設定
                if (contenttexts[i].textType == GenericDialogContentText.TextType.MainMessage) {
                    contenttexts[i].SetText(message);
                }
            }
        }
    }


    //------------------------------------------------------
    // ダイアログ画面を開く
    //------------------------------------------------------
    public void Open(string dialogName, string message) {
        // Missing captions are passed as null, so those buttons show their LanguageSwitch text or
        // an empty label.
        Open(dialogName, message, null, null, null, null);
    }
    public void Open(string dialogName, string message, string btnMsg1) {
        Open(dialogName, message, btnMsg1, null, null, null);
    }
    public void Open(string dialogName, string message, string btnMsg1, string btnMsg2) {
        Open(dialogName, message, btnMsg1, btnMsg2, null, null);
    }

    //------------------------------------------------------
    // ダイアログ画面を閉じる
    //------------------------------------------------------
    public void Close() {
        // Cleared first so Update stops handling Escape even while the dismissal below is still
        // running.
        goViewedDialogPanel = null;

        // インスタンス化しているかどうか
        if (dialogInstantiating != null) {
            // For a copied dialog, isOpen stays true and the copy stays alive until the dismiss
            // callback runs.
            NGUIPanelManager.Dismiss(dialogInstantiating, false, ()=>{
                GameObject.Destroy(dialogInstantiating.gameObject);
                dialogInstantiating = null;
                lastButton = -1;
                isOpen = false;
            });
            return;
        }

        if (pmanager != null) {
            pmanager.Dismiss();
        }
        lastButton = -1;
        isOpen = false;
    }

    //------------------------------------------------------
    // 毎フレーム更新
    //------------------------------------------------------

    void Update() {
        if (goViewedDialogPanel == null) {
            return;
        }

        if (isOpen == false) {
            return;
        }

        // ロック判定
        if (ButtonManager.IsLock(BLOCKGROUP)) {
            // The group stays locked while a button press is processed, so Escape is ignored until
            // that completes.
            return;
        }

        // キャンセルの判定
        {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                GenericDialogButton[] buttons = goViewedDialogPanel.GetComponentsInChildren<GenericDialogButton>();
                if (buttons != null) {
                    // Each cancel button is passed to TouchDownButton, but the first call locks
                    // the group, so later calls return false and only the first cancel button
                    // found takes effect.
                    for (int i = 0; i < buttons.Length; ++i) {
                        if (buttons[i].IsCancelButton) {
                            TouchDownButton(buttons[i]);
                        }
                    }
                }
            }
        }
    }


    // ボタンを押したとき専用
    //------------------------------------------------------
    public bool TouchDownButton(GenericDialogButton button) {
        // ロック判定
        if (ButtonManager.IsLock(BLOCKGROUP)) {
            // A press arriving while another is being processed is refused with false.
            return (false);
        }
        ButtonManager.Lock(BLOCKGROUP);

        StartCoroutine(touchdownbutton_process(button));
        return (true);
    }


    IEnumerator touchdownbutton_process(GenericDialogButton button) {

        // The index is read up front; a copied dialog, buttons included, is destroyed in the
        // dismiss callback before lastButton is set.
        int buttonindex = button.idxButton;

        // サウンドを再生する
        if (se != null) {
            se.Play(button.TouchSound);
        }

        // 終了判定
        bool isdone = false;

        // isdone is captured by whichever callback is passed and is polled once per frame below.
        if (dialogInstantiating != null) {
            NGUIPanelManager.Dismiss(dialogInstantiating, false, () => {
                // インスタンス化されたものは削除
                GameObject.Destroy(dialogInstantiating.gameObject);
                dialogInstantiating = null;
                isdone = true;
            });
        } else {
            pmanager.Dismiss(() => {
                isdone = true;
            });
        }
        while (isdone == false) {
            yield return null;
        }
        // lastButton and isOpen change only after the panel is fully dismissed, so once isOpen
        // reads false, lastButton already holds the pressed index.
        lastButton = buttonindex;
        isOpen = false;

        ButtonManager.Unlock(BLOCKGROUP);
    }
}

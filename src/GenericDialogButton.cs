/*
 * Makes a dialog button report its clicks to the GenericDialog that last set it up, and sets its
 * caption on a child UILabel.
 */
using UnityEngine;

// 汎用ダイアログボタン
public class GenericDialogButton : MonoBehaviour {

    // ボタン番号
    public int idxButton;
    // 親ダイアログ
    public GenericDialog parentGenericDialog { private get; set; }

    // （エディタで設定出来る）
    // 触ったときに再生するサウンド
    public MenuSE TouchSound;

    // （エディタで設定出来る）
    // キャンセルボタンかどうか
    public bool IsCancelButton; 

    void Awake() {
        UIEventListener l = GetComponent<UIEventListener>();
        if (l == null) {
            l = gameObject.AddComponent<UIEventListener>();
        }
        l.onClick += touch_button;
    }

    void touch_button(GameObject go) {
        // parentGenericDialog is assigned by GenericDialog in dialogsetup; clicks before that are
        // ignored.
        if (parentGenericDialog == null) {
            return;
        }

        parentGenericDialog.TouchDownButton(this);

    }

    public void SetButtonText(string txt) {

        UILabel label = GetComponentInChildren<UILabel>();
        if (label == null) {
            return;
        }
        // A null caption falls back to the string-table text for the label's LanguageSwitch
        // TextID, or to an empty string when there is none; an explicit empty string is shown as
        // given.
        if (txt == null) {
            txt = string.Empty;
            LanguageSwitch ls = label.GetComponent<LanguageSwitch>();
            if(ls != null && string.IsNullOrEmpty(ls.TextID) == false ) {
                txt = Text.Get(ls.TextID);
            }
        }

        label.text = txt;
    }
}

/*
 * Sets the UILabel on the same object to a given text; GenericDialog fills MainMessage entries
 * with its message.
 */
using UnityEngine;

// ダイアログ本文
public class GenericDialogContentText : MonoBehaviour {

    public enum TextType {
        MainMessage, // メッセージ
    }

    public TextType textType;

    public void SetText(string txt) {
        UILabel label = GetComponent<UILabel>();
        if (label != null) {
            label.text = txt;
        }
    }
}

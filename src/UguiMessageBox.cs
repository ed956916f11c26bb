/*
 * Opens a message box from the UguiMessageBox prefab in Resources, with a title, a message and an
 * Ok button. The OkAndCanel style also shows a Cancel button. Ok_Click and Canel_Click close the
 * box and report the pressed button to the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息提示框
/// </summary>
public class UguiMessageBox : MonoBehaviour {
    public delegate void MessageBoxButtonEventArgs(UguiMessageButton btn);
    public Text TitleText;
    public Text MessageText;
    public GameObject CanelButton;
    private MessageBoxButtonEventArgs ButtonEvent;

    public static void Show(string title, string msg) {
        Show(title, msg, UguiMessageButtonStyle.Ok, null);
    }

    public static void Show(string title, string msg, UguiMessageButtonStyle style) {
        Show(title, msg, style, null);
    }

    /// <summary>
    /// 显示提示框，按下按钮后关闭并回调所按的按钮
    /// </summary>
    public static void Show(string title, string msg, UguiMessageButtonStyle style, MessageBoxButtonEventArgs ButtonEvent) {
        // Each call makes a new box, so several calls stack several boxes.
        GameObject Box = Instantiate(Resources.Load("UguiMessageBox")) as GameObject;
        Box.name = "UguiMessageBox";
        UguiMessageBox MessageBox = Box.GetComponent<UguiMessageBox>();
        MessageBox.TitleText.text = title;
        MessageBox.MessageText.text = msg;
        MessageBox.CanelButton.SetActive(style == UguiMessageButtonStyle.OkAndCanel);
        MessageBox.ButtonEvent = ButtonEvent;
    }

    public void Ok_Click() {
        Close(UguiMessageButton.Ok);
    }

    public void Canel_Click() {
        Close(UguiMessageButton.Canel);
    }

    private void Close(UguiMessageButton btn) {
        // Destroy only takes effect at the end of the frame, so the callback still runs with this
        // box's fields intact.
        Destroy(gameObject);
        if (ButtonEvent != null) {
            ButtonEvent(btn);
        }
    }
}

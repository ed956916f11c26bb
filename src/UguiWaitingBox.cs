/*
 * Show and Close share one waiting box held in the static Box. Show creates it from Resources the
 * first time and otherwise only changes its text, and Close destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待提示框
/// </summary>
public class UguiWaitingBox : MonoBehaviour {
    private static UguiWaitingBox Box;
    public Text MessageText;

    /// <summary>
    /// 已显示时只更换提示文字
    /// </summary>
    public static void Show(string text) {
        // Unity's null check is also true once the object has been destroyed, for example by a
        // scene change, so a fresh box is made then.
        if (Box == null) {
            GameObject boxObject = Instantiate(Resources.Load("UguiWaitingBox")) as GameObject;
            boxObject.name = "UguiWaitingBox";
            Box = boxObject.GetComponent<UguiWaitingBox>();
        }
        Box.MessageText.text = text;
    }

    public static void Close() {
        if (Box != null) {
            Destroy(Box.gameObject);
            Box = null;
        }
    }
}

/*
 * Shows a feedback form from a prefab. After checking that title and content are filled in, it
 * posts them with the user name to LoginController.NetworkApi inside a coroutine. A waiting box
 * stays up until the server answers, and a message box then reports the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 意见反馈
/// </summary>
public class FeedbackController : MonoBehaviour
{
    public static FeedbackController Init;
    public InputField TitleInputField;          //标题
    public InputField ContentInputField;        //内容

    private void Start()
    {
        // Init is the first feedback panel to start. Close destroys the panel whose button was
        // pressed.
        if (Init == null)
        {
            Init = this;
        }
    }
    public static void Show()
    {
        // Each call adds another panel from the FeedbackCanvas prefab; nothing here stops several
        // from being open at once.
        Instantiate(Resources.Load("FeedbackCanvas"));
    }
    public void Close()
    {
        Destroy(gameObject);
    }
    //发送反馈
    public void Sumbit_Click()
    {
        // The title is checked before the content, so an empty title is reported even when the
        // content is empty too.
        if(this.TitleInputField.text!=string.Empty)
        {
            if (this.ContentInputField.text != string.Empty)
            {
                StartCoroutine(SumbitFeedBack(UserDataHelper.User_Name, this.TitleInputField.text, this.ContentInputField.text));
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入内容", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入主题", UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 提交信息
    /// </summary>
    /// <param name="UserID"></param>
    /// <param name="Title"></param>
    /// <param name="Content"></param>
    /// <returns></returns>
    private IEnumerator SumbitFeedBack(string UserID, string Title, string Content)
    {
        UguiWaitingBox.Show("信息提交中...");
        WWWForm WebForm = new WWWForm();
        WebForm.AddField("a", "feedback");
        WebForm.AddField("title", Title);
        WebForm.AddField("content", Content);
        WebForm.AddField("name", UserID);
        Debug.Log(Title + ":" + Content + ":" + UserID);
        WWW NetWorkObject = new WWW(LoginController.NetworkApi, WebForm);
        yield return NetWorkObject;
        // The waiting box closes as soon as the request ends, whether it succeeded or failed.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetWorkObject.error))
        {
            Debug.Log(NetWorkObject.text);
            // Only the replies "1" and "-1" show a message; any other reply text shows nothing.
            switch (NetWorkObject.text)
            {
                case "1":
                    // The fields are cleared from the dialog callback, once the user dismisses the
                    // success message rather than straight away.
                    UguiMessageBox.Show("提示", "信息提交成功", UguiMessageButtonStyle.Ok,
                        (UguiMessageButton Ubtn) =>
                        {
                            this.TitleInputField.text = this.ContentInputField.text = string.Empty;
                        }
                        );
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "信息提交失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
    /// <summary>
    /// 重置输入
    /// </summary>
    public void Reset_Click()
    {
        this.TitleInputField.text = this.ContentInputField.text = string.Empty;
    }
}

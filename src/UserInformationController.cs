/*
 * Shows the signed-in user's profile from UserDataHelper and lets the user change nickname, sex
 * and phone number by posting forms to LoginController.NetworkApi. Three child panels of
 * InformationObject (ShowInformation, ModifyInformation, ModifyPhoneNumber) are swapped by the
 * Show and Close methods, and every field is found by its path with transform.Find. A phone change
 * takes two steps: GetVerificationCode stores the id returned by the server in VerificationCodeID,
 * and ModifyPhoneNumber_Sumbit refuses to submit until that id is set. Local profile data changes
 * only after the server answers "1" and the user confirms the success box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserInformationController : MonoBehaviour {

    public GameObject InformationObject;//用户信息整体物体

    /// <summary>
    /// Seconds left before another code can be requested; GetVerificationCode counts it down from
    /// 60.
    /// </summary>
    private int WaitVerificationCodeTime;//验证码倒计时

    /// <summary>
    /// Empty means no usable code request; it is cleared at the start of each request, so a failed
    /// request blocks submission.
    /// </summary>
    private string VerificationCodeID = string.Empty; //验证码编号

    // Use this for initialization
    void Start () {
        // The text fields are filled before the panel is activated.
        SetUserInfromation();
        InformationObject.SetActive(true);
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetUserInfromation()
    {
        // Each value is written into a Text found by a fixed child path, so renaming those
        // children in the scene breaks this lookup.
        InformationObject.transform.Find("ShowInformation/UsreName/UserNmaeText").GetComponent<Text>().text = UserDataHelper.User_Name;
        InformationObject.transform.Find("ShowInformation/PeopleName/PeopleNameText").GetComponent<Text>().text = UserDataHelper.PeopleName;
        InformationObject.transform.Find("ShowInformation/PhoneNumber/PhoneNumberText").GetComponent<Text>().text = UserDataHelper.PhoneNumber;
        InformationObject.transform.Find("ShowInformation/Sex/SexText").GetComponent<Text>().text = UserDataHelper.Sex;
    }

    #region 修改用户信息

    /// <summary>
    /// 打开修改信息页面
    /// </summary>
    public void ModifyInformationShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text = UserDataHelper.PeopleName;

        // Toggle "1" stands for "男" and toggle "0" for "女"; an empty Sex opens the form with "男"
        // selected.
        if (UserDataHelper.Sex == "男" || UserDataHelper.Sex == string.Empty)
        {
            InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// 关闭修改信息页面
    /// </summary>
    public void ModifyInformationClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(false);
    }

    /// <summary>
    /// 获取要修改的信息
    /// </summary>
    public void ModifyInformation_Sumbit()
    {
        // Stays empty if neither sex toggle is on, and is still posted as xingbie and saved
        // locally on success.
        string sex = string.Empty;

        if(InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn)
        {
            sex = "男";
        }
        else if (InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn)
        {
            sex = "女";
        }

        string people_name = InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text;

        StartCoroutine(SumbitInformation(people_name,sex));
    }

    IEnumerator SumbitInformation(string people_name,string sex)
    {
        UguiWaitingBox.Show("正在修改信息...");

        WWWForm message = new WWWForm();

        message.AddField("a", "modify");

        // An empty name field leaves nickname out of the form, and on success the local PeopleName
        // is then left unchanged.
        if (people_name != string.Empty)
        {
            message.AddField("nickname", people_name);
        }

        message.AddField("xingbie", sex);

        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        // The waiting box is closed before the result is checked, on both the success and
        // network-error paths.
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // Only the replies "1" and "-1" are handled; any other reply text shows no message.
            switch (NetworkObject.text)
            {
                case "1"://信息修改成功

                    // The local profile, the main-menu icon and the displayed texts are updated
                    // inside the OK callback, so nothing changes until the box is dismissed.
                    UguiMessageBox.Show("提示", "信息修改成功", UguiMessageButtonStyle.Ok, (UguiMessageButton MessageButton) =>
                    {
                        if(people_name!=string.Empty)
                        {
                            UserDataHelper.PeopleName = people_name;
                        }
                        UserDataHelper.Sex = sex;

                        MainMenuController.Init.SetIcon(sex);
                        ModifyInformationClose();
                        SetUserInfromation();
                    });

                    break;

                case "-1"://信息修改失败

                    UguiMessageBox.Show("提示", "信息修改失败，请重试");

                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
    #endregion

    #region 修改手机号码

    /// <summary>
    /// 打开修改手机界面
    /// </summary>
    public void ModifyPhoneNumberShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(true);
    }

    /// <summary>
    /// 打开国家码选择页面
    /// </summary>
    /// <param name="CoutryCodeText">存放国家码的文字对象</param>
    public void SelectCoutryCode(Text CoutryCodeText)
    {
        CoutryCodeController.OpenCoutryCode(CoutryCodeText, true);
    }

    /// <summary>
    /// 手机验证码获取
    /// </summary>
    /// <param name="Btn">获取验证码按钮</param>
    public void GetVerificationCode_Click(Button Btn)
    {
        string PhoneNumber = InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        // The country code is the second space-separated word of the button text, e.g. "Name 86"
        // gives "86".
        string CoutryCode= InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text.Split(' ')[1];

        if (CoutryCode != string.Empty)
        {
            if (PhoneNumber != string.Empty)
            {
                // The button stays disabled until the request fails or the 60-second countdown
                // ends.
                Btn.interactable = false;
                StartCoroutine(GetVerificationCode(Btn, CoutryCode, PhoneNumber));
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写手机号码");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择国家码");
        }
    }

    /// <summary>
    /// 验证码获取处理
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="PhoneNumber"></param>
    /// <returns></returns>
    IEnumerator GetVerificationCode(Button Btn, string CoutryCode, string PhoneNumber)
    {
        UguiWaitingBox.Show("获取验证码...");

        // Yields one frame so the waiting box can appear before the request is sent.
        yield return 0;

        VerificationCodeID = string.Empty;

        WWWForm message = new WWWForm();
        message.AddField("a", "message");
        message.AddField("coutrycode", CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("brandid", UserDataHelper.Brand);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "-1":
                    UguiMessageBox.Show("提示", "验证码获取失败，请重试");

                    break;
                default:
                    // Any reply other than "-1" is taken as the verification id and later sent as
                    // VerificationId.
                    VerificationCodeID = NetworkObject.text;
                    Debug.Log(VerificationCodeID);

                    // Worked example: the label shows 60 down to 1 followed by "秒后可以重新获取", one
                    // second apart, then resets after about 60 seconds.
                    WaitVerificationCodeTime = 60;

                    string LastText = "秒后可以重新获取";

                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1);
                        WaitVerificationCodeTime--;
                    }

                    Btn.transform.Find("Text").GetComponent<Text>().text = "点击获取验证码";
                    break;
            }

            // Reached after a "-1" reply or after the countdown, re-enabling the button either
            // way.
            Btn.interactable = true;
        }
        else
        {
            Btn.interactable = true;
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    /// <summary>
    /// 手机号码修改页面关闭
    /// </summary>
    public void ModifyPhoneNumberClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(false);

        // Both inputs are cleared so the panel opens blank next time.
        InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text = string.Empty;
        InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text = string.Empty;
    }

    /// <summary>
    /// 手机号码修改请求处理
    /// </summary>
    public void ModifyPhoneNumber_Sumbit()
    {
        string PhoneNumber = InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        string VerificationCode = InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text;
        string CoutryCode= InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text.Split(' ')[1];

        if (CoutryCode != string.Empty)
        {
            if (PhoneNumber != string.Empty)
            {
                if (VerificationCode != string.Empty)
                {
                    // VerificationCodeID is set only after a successful code request, so this
                    // blocks submission before one.
                    if (VerificationCodeID != string.Empty)
                    {
                        StartCoroutine(SumbitPhoneNumber(CoutryCode,PhoneNumber, VerificationCode, VerificationCodeID));
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请先获取验证码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入验证码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入手机号");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择国家码");
        }
    }

    /// <summary>
    /// Posts the entered code with the stored id, phone number, country code and user name as the
    /// "modifytel" action.
    /// </summary>
    IEnumerator SumbitPhoneNumber(string coutrycode,string phone_number, string verification_cade, string verification_codeid)
    {
        UguiWaitingBox.Show("信息提交中...");

        yield return 0;

        WWWForm message = new WWWForm();
        message.AddField("a", "modifytel");
        message.AddField("VerificationCode", verification_cade);
        message.AddField("VerificationId", verification_codeid);
        message.AddField("tel", phone_number);
        message.AddField("coutrycode", coutrycode);
        message.AddField("name", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    // The new number is stored locally and the display refreshed only after the
                    // success box is confirmed.
                    UguiMessageBox.Show("提示", "手机号码修改成功", UguiMessageButtonStyle.Ok, (UguiMessageButton MessageButton) =>
                     {
                         UserDataHelper.PhoneNumber = phone_number;
                         ModifyPhoneNumberClose();
                         SetUserInfromation();
                     });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "手机号修改失败");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }
    #endregion

}

/*
 * Signs a user in through the API with the user name and an MD5 hash of the password. When the
 * request fails with a network error, it falls back to the locally cached account. Both paths end
 * in LoginSuccess, which fills UserDataHelper, prepares the databases, loads the scene click
 * counts into GlobeClass.SceneClicks and opens the PeiZhuan scene. Its last argument is "1" for an
 * online login and "0" for an offline one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

/// <summary>
/// 登录界面控制器
/// </summary>
public class LoginController : MonoBehaviour {
    public static string NetworkUrl = "http://app.example";
    public static string NetworkApi = NetworkUrl + "/front/?m=api";

    public enum AppTypeEnum {
        IpadAppStore
    }

    public InputField UserNameInput;
    public InputField PassWordInput;

    void Start() {
        //创建场景数据库（离线登录需要读取用户缓存）
        DataHelper.CreateAllSceneDataBase();
    }

    /// <summary>
    /// 登录
    /// </summary>
    public void Login_Click() {
        // An empty user name or password stops here, before any request is sent.
        if (UserNameInput.text == string.Empty || PassWordInput.text == string.Empty) {
            UguiMessageBox.Show("提示", "请输入用户名和密码");
            return;
        }
        StartCoroutine(Login(UserNameInput.text, PassWordInput.text));
    }

    private IEnumerator Login(string UserName, string PassWord) {
        UguiWaitingBox.Show("登录中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "login");
        message.AddField("username", UserName);
        message.AddField("password", GlobeClass.MD5Encrypt(PassWord));
        WWW NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        // The waiting box closes as soon as the reply or error arrives, before the result is
        // handled.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error)) {
            // 成功："1*品牌*权限*有效期*角色*昵称*性别*手机"；失败："-1*提示信息"
            string[] Result = NetworkObject.text.Split('*');
            // Only exactly eight fields starting with 1 count as success. Anything else shows the
            // server's second field, or a generic message when there is none.
            if (Result.Length == 8 && Result[0] == "1") {
                UserDataHelper.PeopleName = Result[5];
                UserDataHelper.Sex = Result[6];
                UserDataHelper.PhoneNumber = Result[7];
                LoginSuccess(UserName, Result[1], Result[2], Result[3], Result[4], "1");
            } else {
                UguiMessageBox.Show("提示", Result.Length > 1 ? Result[1] : "登录失败");
            }
        } else {
            // Only a transport error leads to offline login; a reply that refuses the login does
            // not.
            OfflineLogin(UserName);
        }
    }

    /// <summary>
    /// 离线登录：网络不通时使用本地缓存的账号，仅在有效期内
    /// </summary>
    private void OfflineLogin(string UserName) {
        if (!DataHelper.SelectUserByName(UserName)) {
            UguiMessageBox.Show("提示", "网络连接错误，请检查网络连接");
            return;
        }
        string ExpTime = DataHelper.GetExptime(UserName);
        DateTime Time;
        // An expiry time that cannot be parsed counts as expired.
        if (DateTime.TryParse(ExpTime, out Time) && Time > DateTime.Now) {
            LoginSuccess(UserName, DataHelper.GetBrand(UserName), DataHelper.GetPermissions(UserName), ExpTime, DataHelper.GetRole(UserName), "0");
        } else {
            UguiMessageBox.Show("提示", "账号已过期，请连接网络后重新登录");
        }
    }

    /// <summary>
    /// 登录成功：保存用户信息，创建数据库，进入主场景
    /// </summary>
    public static void LoginSuccess(string UserName, string Brand, string Permissions, string ExpTime, string Role, string Loginway) {
        UserDataHelper.User_Name = UserName;
        UserDataHelper.Brand = Brand;
        UserDataHelper.Permissions = Permissions;
        // ExpTime must be a readable date here; DateTime.Parse throws otherwise.
        UserDataHelper.ExpirationTime = DateTime.Parse(ExpTime);
        UserDataHelper.Role = Role;
        UserDataHelper.Loginway = Loginway;
        DataHelper.CreateAllSceneDataBase();
        DataHelper.SetBrandAndIsInvitecode(UserName, Brand, Permissions, ExpTime, Role);
        UserDataHelper.CreatUserSceneDataBase();
        // Each login replaces the click counts rather than merging them; both scene id and count
        // are kept as strings.
        GlobeClass.SceneClicks = new Hashtable();
        foreach (System.Data.DataRow Row in DataHelper.GetSceneClick().Rows) {
            GlobeClass.SceneClicks[Row["id"].ToString()] = Row["scene_clicksum"].ToString();
        }
        SceneManager.LoadScene("PeiZhuan");
    }
}

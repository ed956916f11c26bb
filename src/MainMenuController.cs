/*
 * Runs the main menu: it picks an avatar from the user's sex, swaps the displayed style scene when
 * a menu toggle is turned on, and offers a confirmed logout and feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {
    public Sprite[] IconList;
    public Image IconImage;
    public static MainMenuController Init;
    public GameObject ShowScene;
    public Transform UIWindow;
    public CameraRotation Camera_Rotation;

    /// <summary>
    /// Only the first instance sets Init and the avatar.
    /// </summary>
    void Awake() {
        if (Init == null) {
            Init = this;
            SetIcon(UserDataHelper.Sex);
        }
    }
    /// <summary>
    /// 选中风格场景信息
    /// </summary>
    /// <param name="Tog">Toggle</param>
    public void Menu_Click(Toggle Tog) {
        if (Tog.isOn) {
            // A selected toggle is made non-interactable so it can't be clicked again, and turning
            // it off restores it.
            Tog.interactable = false;
            // The Free toggle loads Scene/PeiZhuan with SceneType "1", and any other toggle loads
            // Scene/ plus its own name with SceneType "0". In both cases the old ShowScene is
            // destroyed and the new one is parented to UIWindow with its local layout kept.
            if (Tog.name == "Free") {
                PeiZhuanController.SceneType = "1";
                Destroy(ShowScene);
                ShowScene = Instantiate(Resources.Load("Scene/PeiZhuan")) as GameObject;
                ShowScene.name = Tog.name;
                ShowScene.transform.SetParent(UIWindow, false);
            } else {
                PeiZhuanController.SceneType = "0";
                Destroy(ShowScene);
                ShowScene = Instantiate(Resources.Load("Scene/" + Tog.name)) as GameObject;
                ShowScene.name = Tog.name;
                ShowScene.transform.SetParent(UIWindow, false);
            }
        } else {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public void ExitApplication() {
        UguiMessageBox.Show("提示", "您确定要退出该账号吗", UguiMessageButtonStyle.OkAndCanel
           , new UguiMessageBox.MessageBoxButtonEventArgs((Btn) =>
           {
               // Only Ok unloads the global data and returns to Login, and any other button does
               // nothing.
               if (Btn == UguiMessageButton.Ok) {
                   GlobeClass.UnLoadData();
                   SceneManager.LoadScene("Login");
               }
           })
           );
    }
    /// <summary>
    /// 意见反馈
    /// </summary>
    public void FeedBack_Click() {
        FeedbackController.Show();
    }
    /// <summary>
    /// 设置头像
    /// <param name="Sex">性别</param>
    /// </summary>
    public void SetIcon(string Sex) {
        // Values other than the two listed leave the current sprite unchanged.
        switch (Sex) {
            case "男":
                IconImage.sprite = IconList[0];
                break;
            case "女":
                IconImage.sprite = IconList[1];
                break;
        }
    }
}

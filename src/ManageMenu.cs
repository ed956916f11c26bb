/*
 * Drives a two-level management menu and the content area beneath it. A first-level toggle either
 * opens a second-level menu, found by name under Xilie2Object, or loads its content directly.
 * Second-level choices go through ChildMenuChange, which restarts the GetManageItem coroutine so
 * only the latest choice loads. GetManageItem destroys the current content, instantiates a prefab
 * from Resources under "Manage/", stretches it over ContentPanel and keeps it in ShowContentObject
 * for the next swap. The class also animates menu widths with DOTween, clears the temp cache,
 * checks for a new version through a web form post, and fills the plan page from UserDataHelper.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml;
//管理的菜单
public class ManageMenu : MonoBehaviour {
    //滑动内容页面
    public RectTransform ContentPanel;
    //加载管理内容
    private GameObject ShowContentObject;
    //选择管理上级目录
    public RectTransform Xilie1Object;
    //选择管理子菜单
    public RectTransform Xilie2Object;

    /// <summary>
    /// Last second-level toggle switched on through ChildMenuChange; MenuChange switches it off
    /// when a first-level toggle goes off.
    /// </summary>
    public Toggle SelectXilie2;

    /// <summary>
    /// 入口程序
    /// </summary>
    public static ManageMenu Init;
    /// <summary>
    /// Only the first instance to wake is stored in Init; later instances leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }
    // Use this for initialization
    void Start () {
        // Loginway "1" loads the user information page at once, and "0" removes that entry and
        // hides DemandManage. Any other value keeps the menu as built.
        if (UserDataHelper.Loginway == "1")
        {
            StartCoroutine(GetManageItem("UserInformation"));
        }
        else
        {
            if (UserDataHelper.Loginway == "0")
            {
                //如果没有登陆
                Destroy(Xilie2Object.Find("UserManage/List/UserInformation").gameObject);
                Xilie1Object.Find("DemandManage").gameObject.SetActive(false);
            }
        }
        // The first-level bar's width starts at 0 and grows to 946 over 0.5 seconds; BackXilie1
        // replays the same animation.
        Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
        Xilie1Object.parent.GetComponent<RectTransform>().DOSizeDelta(new Vector2(946, 49), 0.5f);
        GlobeClass.SetProductMenuAndContent();
    }
    public void Help_Click()
    {
        HelpController.HelpShow("ManageHelp");
    }
    /// <summary>
    /// 展开二级菜单
    /// </summary>
    /// <param name="List"></param>
    public void OrderMore_Click(RectTransform List)
    {


        // Each click pages the list left by one 670-wide view, clamped so the last view ends at
        // the list's right edge. With a 2000-wide list: from 0, 670 < 1330, so it moves to -670.
        // From -670, 1340 is not below 1330, so it goes to -1330 and stays there on later clicks.
        if (Mathf.Abs(List.anchoredPosition.x) + 670 < List.sizeDelta.x - 670)
        {
            List.DOAnchorPosX(List.anchoredPosition.x - 670, 0.3f);
        }
        else
        {
            List.DOAnchorPosX(-(List.sizeDelta.x - 670), 0.3f);
        }
    }
    /// <summary>
    /// 显示管理菜单
    /// </summary>
    /// <param name="Tog"></param>
    public void MenuChange(Toggle Tog)
    {
        // A first-level toggle with no child of the same name under Xilie2Object is a leaf. It is
        // locked, it loads its content through ChildMenuChange, and its label marker turns from ▼
        // to ▶.
        if (Tog.isOn)
        {
            if (Xilie2Object.Find(Tog.name) == null)
            {
                Tog.interactable = false;
                ChildMenuChange(Tog);//查找子菜单
                Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▼", "▶");
            }
            else
            {
                // Otherwise the view switches to the second level, whose header shows this
                // toggle's label, and the matching submenu grows from 0 to 670 wide. When the
                // tween ends, the first toggle in its List is switched on, so a sub-item is
                // selected by default.
                Xilie1Object.gameObject.SetActive(false);
                Xilie2Object.gameObject.SetActive(true);
                Xilie2Object.Find("Parent").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▼", "▶");
                Xilie2Object.Find(Tog.name).gameObject.SetActive(true);
                Xilie2Object.Find(Tog.name).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
                Xilie2Object.Find(Tog.name).GetComponent<RectTransform>().DOSizeDelta(new Vector2(670, 49), 0.5f).OnComplete(() => {
                    Xilie2Object.Find(Tog.name + "/List").transform.GetChild(0).GetComponent<Toggle>().isOn = true;
                });
            }
        }
        else
        {
            // Going off restores the ▼ marker, hides this toggle's submenu if it has one, and
            // switches off the remembered second-level toggle.
            Tog.interactable = true;
            if (Tog.transform.Find("Label").GetComponent<Text>().text.Contains("▶"))
            {
                Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▶", "▼");
            }
            if (Xilie2Object.Find(Tog.name) != null)
            {
                Xilie2Object.Find(Tog.name).gameObject.SetActive(false);
            }
            if (SelectXilie2 != null)
            {
                SelectXilie2.isOn = false;
            }
        }
    }
    /// <summary>
    /// Switches off every first-level toggle that is on, then replays the width animation and swaps
    /// back to the first-level view. Each child of Xilie1Object must carry a Toggle, or
    /// GetComponent returns null here.
    /// </summary>
    public void BackXilie1()
    {
        for (int i = 0; i < Xilie1Object.transform.childCount; i++)
        {
            if (Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        }
        Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
        Xilie1Object.parent.GetComponent<RectTransform>().DOSizeDelta(new Vector2(946, 49), 0.5f);
        Xilie2Object.gameObject.SetActive(false);
        Xilie1Object.gameObject.SetActive(true);
    }
    /// <summary>
    /// 加载子菜单管理内容
    /// </summary>
    /// <param name="Tog"></param>
    public void ChildMenuChange(Toggle Tog)
    {
        // Remembers the toggle, locks it, and stops all coroutines on this component before
        // starting GetManageItem, so an earlier, slower load cannot finish after this one. This
        // also stops an UpdateValidation that is still waiting for its response.
        if (Tog.isOn)
        {
            SelectXilie2 = Tog;
            Tog.interactable = false;
            StopAllCoroutines();
            StartCoroutine(GetManageItem(Tog.name));
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 选择不同的管理界面
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    IEnumerator GetManageItem(string name)
    {
        // Waits one frame before loading anything.
        yield return null;
        switch (name)
        {
            case "Plan":
                //如果没有方案管理权限
                if (UserDataHelper.Permissions.Substring(0, 1) == "0")
                {
                    UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) => {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            Application.OpenURL(GlobeClass.UpdateUrl);
                        }
                    });
                }
                else
                {
                    // The old content is destroyed before the load, so a missing prefab leaves the
                    // area empty and only a message is shown.
                    Destroy(ShowContentObject);
                    if (Resources.Load("Manage/Plan") != null)
                    {
                        GameObject go = Instantiate(Resources.Load("Manage/Plan")) as GameObject;
                        go.name = "Plan";
                        // Only Plan is parented with worldPositionStays false; the other cases
                        // keep world position and therefore also reset anchoredPosition3D to zero.
                        // Zero offsets make the object fill its anchors within the parent.
                        go.transform.SetParent(ContentPanel, false);
                        ShowContentObject = go;
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                        go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                        // GetLocalPlan finds its PlanPage through ShowContentObject, so it must
                        // run after ShowContentObject is set above.
                        GetLocalPlan();
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "功能正在开发中...");
                    }
                }
                break;
            case "JSQManage":
                Destroy(ShowContentObject);
                if (Resources.Load("Manage/JSQPanel") != null)
                {
                    GameObject go = Instantiate(Resources.Load("Manage/JSQPanel")) as GameObject;
                    go.name = "JSQPanel";
                    go.transform.SetParent(ContentPanel);
                    ShowContentObject = go;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    UguiMessageBox.Show("提示", "功能正在开发中...");
                }
                break;
            case "allOrder":
            case "0Order":
            case "1Order":
            case "2Order":
            case "3Order":
            case "4Order":
            case "5Order":
            case "6Order":
            case "7Order":
            case "8Order":
                Destroy(ShowContentObject);
                if (Resources.Load("Manage/OrderManage") != null)
                {
                    GameObject go = Instantiate(Resources.Load("Manage/OrderManage")) as GameObject;
                    go.name = "OrderManage";
                    go.transform.SetParent(ContentPanel);
                    ShowContentObject = go;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    // The order filter is the name without "Order": "3Order" passes "3", and
                    // "allOrder" passes "all".
                    go.GetComponent<ManageOrderAdmin>().GetOrder(name.Replace("Order", string.Empty));
                }
                else
                {
                    UguiMessageBox.Show("提示", "功能正在开发中...");
                }
                break;
            default:
                //如果没有DIY模式权限
                if (name == "DIYMode" && UserDataHelper.Permissions.Substring(2, 1) == "0")
                {
                    UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            Application.OpenURL(GlobeClass.UpdateUrl);
                        }
                    });
                }
                else
                {
                    Destroy(ShowContentObject);
                    if (Resources.Load("Manage/" + name) != null)
                    {
                        GameObject go = Instantiate(Resources.Load("Manage/" + name)) as GameObject;
                        go.name = name;
                        go.transform.SetParent(ContentPanel);
                        ShowContentObject = go;
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                        go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                        go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "功能正在开发中...");
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 清除缓存
    /// </summary>
    public void CleraCache(GameObject Item)
    {
        // Sends a pointer-exit event to the clicked item first, so the item leaves its hover state
        // before the message box appears.
        ExecuteEvents.Execute(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        try
        {
            // This recursively deletes the whole temp directory (GetApp_Temp makes it first if it
            // is missing). A failure, such as a file in use, is told to the user.
            System.IO.Directory.Delete(GlobeClass.GetApp_Temp(), true);
            UguiMessageBox.Show("提示", "清理完毕");
        }
        catch
        {
            UguiMessageBox.Show("提示", "清理失败，请重试");
        }
    }
    /// <summary>
    /// 更新版本
    /// </summary>
    public void UpdateVersion()
    {
        // Started by name, so it can also be stopped by name.
        StartCoroutine("UpdateValidation");
    }
    /// <summary>
    /// 检查更新
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateValidation()
    {
        WWWForm form = new WWWForm();
        form.AddField("auth_type", "check_version");
        // Posts auth_type=check_version to GlobeClass.WebPath; the using block disposes the WWW
        // once the response has been handled.
        using (WWW www = new WWW(GlobeClass.WebPath, form))
        {
            yield return www;
            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load treats its argument as a file path or URL, so Rewrapping's result
            // is loaded as a location, not parsed as XML text.
            doc.Load(GlobeClass.Rewrapping(www.text));//从地址载入Xml文档
            // Selected from the document node, this matches only a root element named Operation,
            // so the loop runs at most once.
            XmlNodeList nodeList = doc.SelectNodes("Operation"); //选择所有name节点  
            foreach (XmlNode node in nodeList)
            {
                //循环读取
                switch (node.Attributes["auth"].Value)
                {
                    // An auth of "0" or "1" offers an update, and OK opens the link attribute and
                    // quits the application. "2" only shows the content attribute; other values do
                    // nothing.
                    case "0":
                    case "1":
                        UguiMessageBox.Show("更新", node.Attributes["content"].Value + " 是否更新", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton MessageButton) =>
                        {
                            if (MessageButton == UguiMessageButton.Ok)//确定
                            {
                                Application.OpenURL(node.Attributes["link"].Value);
                                Application.Quit();//需要关闭进行
                            }
                        });
                        break;
                    case "2":
                        UguiMessageBox.Show("提示", node.Attributes["content"].Value, UguiMessageButtonStyle.Ok);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// 获取得到本地方案管理
    /// </summary>
    public void GetLocalPlan()
    {
        // Builds one PlanItem per row of UserDataHelper.GetPlan(). Each path is the persistent
        // data folder, then User, the current User_Name, Plan and the plan_name.
        ArrayList items = new ArrayList();
        System.Data.DataTable dt = UserDataHelper.GetPlan();
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string id = dt.Rows[i]["id"].ToString();
            string name = dt.Rows[i]["plan_name"].ToString();
            string sceneNumber = dt.Rows[i]["scene_number"].ToString();
            string time = dt.Rows[i]["plan_time"].ToString();
            string path = Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan/" + name;
            items.Add(new PlanItem(id, name, sceneNumber, path, time));
        }
        // Expects the Plan prefab to contain PlanPanel/Mask with a PlanPage component.
        ShowContentObject.transform.FindChild("PlanPanel/Mask").GetComponent<PlanPage>().SetItems(items);
    }
}

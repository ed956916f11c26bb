/*
 * Builds a menu from vr.xml and fills VRPage with the entries of the selected menu or of a title
 * search. Start loads the file once, keeping the menu nodes and the entry nodes. It then creates
 * one toggle per menu node in a shared ToggleGroup and switches the first one on. Selecting a menu
 * collects the entries whose parentid matches the menu's id, while a search collects entries from
 * every menu whose title contains the text. Either result goes to VRPage.SetItems, or a message
 * box appears when nothing matches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class VRImageController : MonoBehaviour
{
    public RectTransform XiLie1List;

    //VR主窗体
    public VRImagePage VRPage;

    //VR文件
    private XmlNodeList VRItems;

    //当前大类名
    private XmlNodeList VRMenu;

    private string SelectMenuName;
    private string SelectString;

    // Use this for initialization
    private void Start()
    {
        LoadVRXml();
        LoadMenu();
    }

    //读取XML文件
    private void LoadVRXml()
    {
        XmlDocument doc = new XmlDocument();
        // Load throws if the file is missing or malformed, and Start then never builds the menu.
        doc.Load(GlobeClass.GetXml_Path() + "/vr.xml");
        //读取所有一级菜单
        VRMenu = doc.SelectNodes("note/menu");
        //读取所有节点
        VRItems = doc.SelectNodes("note/xml");
    }

    //加载菜单列表
    private void LoadMenu()
    {
        foreach (XmlNode Node in VRMenu)
        {
            GameObject Item = Instantiate(Resources.Load("Product/XiLie1Base")) as GameObject;
            // Each toggle is named by its menu id, and Menu_Click later uses that name as the
            // parentid filter.
            Item.name = Node.Attributes["id"].Value;
            Item.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = Node.Attributes["title"].Value;
            Item.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
            Item.GetComponent<RectTransform>().SetParent(XiLie1List, false);
            Item.GetComponent<Toggle>().isOn = false;
            Item.GetComponent<ToggleValueChange>().ValueChange += Menu_Click;
        }
        // With no menu nodes the list stays empty and only a notice is shown.
        if (XiLie1List.childCount > 0)
        {
            XiLie1List.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
        }
        else
        {
            UguiMessageBox.Show("提示", "暂无内容", UguiMessageButtonStyle.Ok);
        }
    }

    //菜单点击
    private void Menu_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // The selected toggle is made non-interactable so it cannot be clicked again while on;
            // it becomes interactable again when it turns off.
            Tog.interactable = false;
            // Remembered so that clearing the search can reload this menu.
            SelectMenuName = Tog.name;
            StartCoroutine(GetVRItems(Tog.name));
        }
        else
        {
            Tog.interactable = true;
        }
    }

    //加载详细产品信息
    private IEnumerator GetVRItems(string parentid)
    {
        // Every entry needs a parentid attribute, and matching entries also need id, title, src
        // and bigthumb; a missing attribute gives null and the Value access throws.
        ArrayList VRItemList = new ArrayList();
        foreach (XmlNode node in VRItems)
        {
            if (node.Attributes["parentid"].Value == parentid)
            {
                // src becomes the thumbnail URL and bigthumb the full image path, through the
                // VRImageInformation constructor.
                VRItemList.Add(new VRImageInformation(node.Attributes["id"].Value, node.Attributes["title"].Value, node.Attributes["src"].Value, node.Attributes["bigthumb"].Value));
            }
        }
        yield return null;
        if (VRItemList.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无内容");
        }
        else
        {
            VRPage.SetItems(VRItemList);
        }
    }

    //搜索
    public void SelectVR(InputField SelectText)
    {
        // Text equal to the last search does nothing; empty text clears the remembered search and
        // reloads the selected menu.
        if (SelectText.text != string.Empty)
        {
            if (SelectText.text != SelectString)
            {
                SelectString = SelectText.text;
                StartCoroutine(GetSelectVR(SelectText.text));
            }
        }
        else
        {
            SelectString = string.Empty;
            StartCoroutine(GetVRItems(SelectMenuName));
        }
    }

    private IEnumerator GetSelectVR(string SelectText)
    {
        ArrayList VRItemList = new ArrayList();
        foreach (XmlNode node in VRItems)
        {
            // Case-insensitive substring match on titles over all entries, ignoring the selected
            // menu; for example "ab" matches a title "CAB-1".
            if (node.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper()))
            {
                VRItemList.Add(new VRImageInformation(node.Attributes["id"].Value, node.Attributes["title"].Value, node.Attributes["src"].Value, node.Attributes["bigthumb"].Value));
            }
        }
        yield return null;
        if (VRItemList.Count == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的内容");
        }
        else
        {
            VRPage.SetItems(VRItemList);
        }
    }

    //销毁
    private void OnDestroy()
    {
        // Resets the shared camera rotation when this controller is destroyed.
        MainMenuController.Init.Camera_Rotation.Reset();
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.UI;
using DG.Tweening;

public class CaseController : MonoBehaviour {

    public RectTransform NetworkMenuList;
    private XmlNodeList NetworkMenus;
    private XmlNodeList NetworkCases;
    public GameObject NetworkPanel;
    public CasePage NetworkCasePage;
    public GameObject NetworkMenuPanel;
    public GameObject NetworkCasePanel;

    public RectTransform LocationMenuList;
    public GameObject LocationPanel;
    public CasePage LocationCasePage;
    public GameObject LocationCasePanel;
    public GameObject LocationAddMenuWindow;
    public GameObject LocationMenuPanel;
    public Toggle DeleteLocationMenuToggle;
    public Toggle DeleteLocationCaseToggle;
    public GameObject LocationAddImageWindow;
    private XmlNodeList LocationMenus;
    private XmlNodeList LocationCases;
    /// <summary>
    /// Copies of the menunumber and casenumber counters from the index node; -1 until
    /// LoadLocationXML first reads the file.
    /// </summary>
    private int LocationMenuNumber = -1;
    private int LocationCaseNumber = -1;
    /// <summary>
    /// Id of the local menu last switched on; used as parentid both when adding a case and when
    /// refreshing the case page.
    /// </summary>
    private string SelectLocationMenuId;

    public static CaseController Init;

    void Start()
    {
        // The first instance to start keeps Init; CasePage.Delete_Click calls DeleteImage through
        // it.
        if(Init == null)
        {
            Init = this;
        }
        // Must run before the coroutine, which iterates NetworkMenus.
        LoadNetworkCaseXml();
        StartCoroutine("ILoadNetworkMenu");
     }
    
    //菜单切换
    public void TypeChange(Toggle Tog)
    {
        // While a tab toggle is on it is made non-interactable, so clicking it again cannot switch
        // it off; it becomes clickable only when another toggle in its group takes over.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "Network":
                    NetworkPanel.SetActive(true);
                    // The tab being left is reset to its menu list and empty case page before its
                    // panel is hidden, so returning to it starts at the menu.
                    BackLocationMenu();
                    LocationPanel.SetActive(false);
                    break;
                case "Location":
                    LocationPanel.SetActive(true);
                    BackNetworkMenu();
                    NetworkPanel.SetActive(false);
                    // Only reads the file on the first switch; later switches reuse the cached
                    // lists, while the coroutine rebuilds the menu toggles every time.
                    LoadLocationXML();
                    StartCoroutine("ILoadLocationMenu");
                    break;
                default:
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    #region 网络案例
    private void LoadNetworkCaseXml()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(GlobeClass.GetXml_Path() + @"/ncase.xml");
        // Menus are the note/menu nodes and cases the note/xml nodes; each case is matched to a
        // menu by its parentid against the menu's id.
        NetworkMenus = doc.SelectNodes("note/menu");
        NetworkCases = doc.SelectNodes("note/xml");
    }

    /// <summary>
    /// 网络案例菜单加载
    /// </summary>
    /// <returns>协程</returns>
    private IEnumerator ILoadNetworkMenu()
    {
        // Waits one frame before instantiating the menu toggles.
        yield return null;
        foreach (XmlNode node in NetworkMenus)
        {
            GameObject go = Instantiate(Resources.Load(@"Case/MenuBase")) as GameObject;
            // The toggle is named by the menu id; NetworkMenu_Click later reads that name back as
            // the parentid filter.
            go.name = node.Attributes["id"].Value;
            go.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
            go.transform.SetParent(NetworkMenuList, false);
            go.GetComponent<Toggle>().group = NetworkMenuList.GetComponent<ToggleGroup>();
            // Network menus get no Close handler, unlike local menus, so they cannot be deleted.
            go.GetComponent<ToggleValueChange>().ValueChange += NetworkMenu_Click;
        }
    }


    /// <summary>
    /// 网络案例主菜单
    /// </summary>
    /// <param name="Tog"></param>
    private void NetworkMenu_Click(Toggle Tog)
    {
        // Only the toggle being switched on acts; the one switched off by the group is ignored.
        if(Tog.isOn)
        {
            NetworkCasePanel.SetActive(true);
            NetworkMenuPanel.SetActive(false);
            NetworkCasePanel.transform.FindChild("MenuTitle").GetComponent<Text>().text = Tog.transform.FindChild("Label").GetComponent<Text>().text;
            // The "Network" type makes GetPageItems build paths under GetProduct_Path and keep the
            // file's order.
            NetworkCasePage.SetItems(GetPageItems(NetworkCases, "Network", Tog.name));
        }

    }

    /// <summary>
    /// 网络案例案例返回主菜单
    /// </summary>
    public void BackNetworkMenu()
    {
        NetworkCasePage.ClearItems();
        NetworkCasePanel.transform.FindChild("MenuTitle").GetComponent<Text>().text = string.Empty;
        NetworkCasePanel.SetActive(false);
        NetworkMenuPanel.SetActive(true);
    }
    #endregion

    #region 方案定制

    /// <summary>
    /// 本地案例返回主菜单
    /// </summary>
    public void BackLocationMenu()
    {
        // Delete mode is switched off for both lists so the Close buttons do not stay shown after
        // leaving.
        DeleteLocationCaseToggle.isOn = false;
        DeleteLocationMenuToggle.isOn = false;
        LocationCasePage.ClearItems();
        LocationCasePanel.transform.FindChild("MenuTitle").GetComponent<Text>().text = string.Empty;
        LocationCasePanel.SetActive(false);
        LocationMenuPanel.SetActive(true);
    }

    /// <summary>
    /// 获取方案定制的Xml路径
    /// </summary>
    /// <returns>Xml路径</returns>
    private string GetXmlPath()
    {
        return GlobeClass.GetLocationCasePath() + @"/LocationCase.xml";
    }

    /// <summary>
    /// 加载方案定制xml文件
    /// </summary>
    private void LoadLocationXML()
    {
        // Loads once; after that the lists are only replaced by methods that save the file.
        if (LocationMenus == null || LocationCases == null)
        {
            string xmlpath = GetXmlPath();
            if (!File.Exists(xmlpath))
            {
                // A missing file is created with both counters at zero and empty menu and case
                // sections, so the parse below finds the nodes it needs.
                File.WriteAllText(xmlpath, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note><index menunumber='0' casenumber='0'/><menu></menu><case></case></note>");
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlpath);
            XmlNode index = doc.SelectSingleNode("note/index");
            LocationMenuNumber = int.Parse(index.Attributes["menunumber"].Value);
            LocationCaseNumber = int.Parse(index.Attributes["casenumber"].Value);
            // ChildNodes lists stay tied to this document; every later save reassigns them from
            // the document it just saved.
            LocationMenus = doc.SelectSingleNode("note/menu").ChildNodes;
            LocationCases = doc.SelectSingleNode("note/case").ChildNodes;
        }

    }

    /// <summary>
    /// 展示添加菜单窗口
    /// </summary>
    public void ShowAddLocationMenu()
    {
        // Delete mode is turned off before the add window opens.
        DeleteLocationMenuToggle.isOn = false;
        LocationAddMenuWindow.SetActive(true);
    }

    /// <summary>
    /// 添加菜单
    /// </summary>
    /// <param name="NameField">菜单的名称</param>
    public void AddLocationMenu(InputField NameField)
    {
        if (NameField.text != string.Empty)
        {
            // Checked against the cached list, which AddLocationMenu and DeleteLocationMenu_Click
            // keep equal to the saved file.
            if (!IsNameExists(LocationMenus, NameField.text))
            {
                string xmlPath = GetXmlPath();
                XmlDocument doc = new XmlDocument();
                // The file is reloaded rather than reusing the cached document, and saved right
                // after the change.
                doc.Load(xmlPath);
                XmlNode SelectNode = doc.SelectSingleNode("note/menu");
                XmlElement node = doc.CreateElement("xml");
                // The id is the counter before incrementing, e.g. menunumber 3 gives id "3" and
                // writes 4 back; since the counter is stored and never lowered, ids of deleted
                // menus are not reused.
                node.SetAttribute("id", LocationMenuNumber.ToString());
                node.SetAttribute("title", NameField.text);
                LocationMenuNumber++;
                XmlNode indexNode = doc.SelectSingleNode("note/index");
                indexNode.Attributes["menunumber"].Value = LocationMenuNumber.ToString();
                SelectNode.AppendChild(node);
                doc.Save(xmlPath);
                GameObject go = Instantiate(Resources.Load(@"Case/MenuBase")) as GameObject;
                // Matches the id just written: with the counter now 4, the name is "3".
                go.name = (LocationMenuNumber - 1).ToString();
                go.transform.FindChild("Label").GetComponent<Text>().text = NameField.text;
                go.transform.SetParent(LocationMenuList, false);
                // Placed first because ILoadLocationMenu lists menus newest first.
                go.transform.SetAsFirstSibling();
                go.GetComponent<Toggle>().group = LocationMenuList.GetComponent<ToggleGroup>();
                go.GetComponent<ToggleValueChange>().ValueChange += LocationMenu_Click;
                // The Close child's parent is this toggle, whose name DeleteLocationMenu_Click
                // reads as the menu id.
                go.transform.FindChild("Close").GetComponent<ButtonClick>().ButtonOnClick += DeleteLocationMenu_Click;
                LocationMenus = doc.SelectSingleNode("note/menu").ChildNodes;
                CloseAddLocationMenu();
            }
            else
            {
                UguiMessageBox.Show("提示", "文件夹名称已存在，请更换名称");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "文件夹名称不能为空");
        }
    }

    /// <summary>
    /// 添加菜单窗口关闭
    /// </summary>
    public void CloseAddLocationMenu()
    {
        // Clears the typed name so the window opens empty next time.
        LocationAddMenuWindow.transform.FindChild("Window/Name/InputField").GetComponent<InputField>().text = string.Empty;
        LocationAddMenuWindow.SetActive(false);
    }

    /// <summary>
    /// 判断菜单名称是否存在
    /// </summary>
    /// <param name="nodes">菜单节点列表</param>
    /// <param name="title">菜单名称</param>
    /// <returns>是否存在此菜单</returns>
    private bool IsNameExists(XmlNodeList nodes, string title)
    {
        // Compares exact title strings; the first match ends the loop.
        bool isExists = false;
        foreach (XmlNode node in nodes)
        {
            if (node.Attributes["title"].Value == title)
            {
                isExists = true;
                break;
            }
        }
        return isExists;
    }

    /// <summary>
    /// 判断案例名称是否存在
    /// </summary>
    /// <param name="nodes">案例节点列表</param>
    /// <param name="title">案例名称</param>
    /// <param name="parentid">所属菜单的id</param>
    /// <returns>是否存在此案例</returns>
    private bool IsNameExists(XmlNodeList nodes, string title, string parentid)
    {
        bool isExists = false;
        foreach (XmlNode node in nodes)
        {
            // Case names only need to be unique within one menu: the same title under parentid "1"
            // and "2" passes.
            if (node.Attributes["title"].Value == title && node.Attributes["parentid"].Value == parentid)
            {
                isExists = true;
                break;
            }
        }
        return isExists;
    }

    /// <summary>
    /// 加载主菜单
    /// </summary>
    /// <returns>协程</returns>
    private IEnumerator ILoadLocationMenu()
    {
        // Existing toggles are cleared first so repeated tab switches do not add duplicates.
        GlobeClass.ClearList(LocationMenuList);
        yield return null;
        // Walks backwards so the last appended menu, the newest, becomes the first toggle.
        for (int i = LocationMenus.Count - 1; i >= 0; i--)
        {
            XmlNode node = LocationMenus[i];
            GameObject go = Instantiate(Resources.Load(@"Case/MenuBase")) as GameObject;
            go.name = node.Attributes["id"].Value;
            go.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
            go.transform.SetParent(LocationMenuList, false);
            go.GetComponent<Toggle>().group = LocationMenuList.GetComponent<ToggleGroup>();
            go.GetComponent<ToggleValueChange>().ValueChange += LocationMenu_Click;
            go.transform.FindChild("Close").GetComponent<ButtonClick>().ButtonOnClick += DeleteLocationMenu_Click;
        }
    }

    /// <summary>
    /// 方案定制主菜单
    /// </summary>
    /// <param name="Tog">主菜单</param>
    private void LocationMenu_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Stored before the case page is filled; AddLocationImage uses it as the new case's
            // parentid.
            SelectLocationMenuId = Tog.name;
            LocationCasePanel.SetActive(true);
            LocationMenuPanel.SetActive(false);
            LocationCasePanel.transform.FindChild("MenuTitle").GetComponent<Text>().text = Tog.transform.FindChild("Label").GetComponent<Text>().text;
            // The "Location" type makes paths under GetLocationCasePath and sorts the cases by id,
            // newest first.
            LocationCasePage.SetItems(GetPageItems(LocationCases, "Location", SelectLocationMenuId));
        }

    }

    /// <summary>
    /// 删除菜单
    /// </summary>
    /// <param name="Btn">所属菜单的删除按钮</param>
    private void DeleteLocationMenu_Click(Button Btn)
    {
        // Nothing is changed unless the user confirms with Ok.
        UguiMessageBox.Show("提示", "您确定要删除文件夹(包含文件夹下的全部图片)吗？", UguiMessageButtonStyle.OkAndCanel, (uBtn) =>
        {
            if (uBtn == UguiMessageButton.Ok)
            {
                // The Close button's parent is the menu toggle, named with the menu id.
                string id = Btn.transform.parent.name;
                string XmlPath = GetXmlPath();
                XmlDocument doc = new XmlDocument();
                doc.Load(XmlPath);
                XmlNode caseNode = doc.SelectSingleNode("note/case");
                XmlNodeList caseNodes = caseNode.ChildNodes;
                Debug.Log(caseNodes.Count + "：" + id);
                // Runs backwards because removing a node from the live ChildNodes list shifts the
                // indexes of the nodes after it.
                for (int i = caseNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode node = caseNodes[i];
                    Debug.Log(node.Attributes["title"].Value + ":" + node.Attributes["parentid"].Value);
                    if (node.Attributes["parentid"].Value == id)
                    {
                        // Any exception from deleting the two image files is swallowed, and the
                        // case node is still removed from the XML.
                        try
                        {
                            File.Delete(GlobeClass.GetLocationCasePath() + @"/" + node.Attributes["src"].Value);
                            File.Delete(GlobeClass.GetLocationCasePath() + @"/" + node.Attributes["bigthumb"].Value);
                        }
                        catch { }
                        caseNode.RemoveChild(node);
                    }
                }
                XmlNode Menunode = doc.SelectSingleNode("note/menu");
                XmlNodeList MenunodeList = Menunode.ChildNodes;
                foreach (XmlNode node in MenunodeList)
                {
                    // Stops at the first menu with this id; the menu is removed after its cases.
                    if (node.Attributes["id"].Value == id)
                    {
                        Menunode.RemoveChild(node);
                        break;
                    }
                }
                // The cached lists are taken from the edited document so name checks and pages
                // match what is saved next.
                LocationMenus = Menunode.ChildNodes;
                LocationCases = caseNode.ChildNodes;
                doc.Save(XmlPath);
                Destroy(Btn.transform.parent.gameObject);

            }
        });

    }

    /// <summary>
    /// 菜单删除按钮显示
    /// </summary>
    /// <param name="Tog"></param>
    public void DeleteLocationMenuButton(Toggle Tog)
    {
        // The toggle's normal color is black in delete mode and clear otherwise.
        if (Tog.isOn)
        {
            ColorBlock temp = Tog.colors;
            temp.normalColor = Color.black;
            Tog.colors = temp;
        }
        else
        {
            ColorBlock temp = Tog.colors;
            temp.normalColor = Color.clear;
            Tog.colors = temp;
        }
        // Shows or hides the Close button on every menu toggle in the list.
        for (int i = 0; i < LocationMenuList.childCount; i++)
        {
            LocationMenuList.GetChild(i).FindChild("Close").gameObject.SetActive(Tog.isOn);
        }
    }

    /// <summary>
    /// 显示案例添加
    /// </summary>
    public void ShowAddLocationImage()
    {
        // Delete mode for cases is turned off before picking an image.
        DeleteLocationCaseToggle.isOn = false;
        OpenPhotoAlbum.Init.OpenPhoto((Tex) => 
        {
            // Kept until AddLocationImage saves it or CloseAddLocationImage clears it.
            OpenTexture = Tex;

            LocationAddImageWindow.SetActive(true);
            // The preview is a 200 by 150 sprite; AddLocationImage saves its texture as the
            // thumbnail.
            LocationAddImageWindow.transform.FindChild("Window/Image").GetComponentInChildren<Image>().sprite = GlobeClass.CreatSprite(Tex, 200, 150);
        });
    }

    /// <summary>
    /// The picked full-size texture; AddLocationImage does nothing when it is null.
    /// </summary>
    Texture2D OpenTexture;

    /// <summary>
    /// 添加案例
    /// </summary>
    /// <param name="NameField">案例名称</param>
    public void AddLocationImage(InputField NameField)
    {
        if (NameField.text != string.Empty)
        {
            if (!IsNameExists(LocationCases, NameField.text, SelectLocationMenuId))
            {


                // Without a picked texture no files are written and no message is shown.
                if (OpenTexture != null)
                {
                    byte[] thumbData = null;
                    byte[] bigData = null;

                    string thumbName = string.Empty;
                    string bigName = string.Empty;
                    // RGB24 images are saved as JPG at quality 100, and any other format as PNG so
                    // alpha is kept. The "min" file is the preview sprite's texture and the "Big"
                    // file is the original.
                    if (OpenTexture.format == TextureFormat.RGB24)
                    {
                        thumbData = LocationAddImageWindow.transform.FindChild("Window/Image").GetComponentInChildren<Image>().sprite.texture.EncodeToJPG(100);
                        bigData = OpenTexture.EncodeToJPG(100);

                        // Names are a prefix, a timestamp and a random number from 0 to 999; thumb
                        // and big names draw separate random numbers.
                        thumbName = "min" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + Random.Range(0, 1000) + ".jpg";
                        bigName = "Big" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + Random.Range(0, 1000) + ".jpg";
                    }
                    else
                    {
                        thumbData = LocationAddImageWindow.transform.FindChild("Window/Image").GetComponentInChildren<Image>().sprite.texture.EncodeToPNG();
                        bigData = OpenTexture.EncodeToPNG();

                        thumbName = "min" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + Random.Range(0, 1000) + ".png";
                        bigName = "Big" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + Random.Range(0, 1000) + ".png";
                    }
                    // Both image files are written before the XML entry that refers to them.
                    File.WriteAllBytes(GlobeClass.GetLocationCasePath() + @"/" + thumbName, thumbData);
                    File.WriteAllBytes(GlobeClass.GetLocationCasePath() + @"/" + bigName, bigData);
                    string XmlPath = GetXmlPath();
                    XmlDocument doc = new XmlDocument();
                    doc.Load(XmlPath);
                    XmlNode SelectNode = doc.SelectSingleNode("note/case");
                    XmlElement node = doc.CreateElement("xml");
                    // Same counter rule as menus: casenumber 5 gives id "5" and writes 6 back to
                    // the index.
                    node.SetAttribute("id", LocationCaseNumber.ToString());
                    node.SetAttribute("title", NameField.text);
                    node.SetAttribute("src", thumbName);
                    node.SetAttribute("bigthumb", bigName);
                    node.SetAttribute("parentid", SelectLocationMenuId);
                    LocationCaseNumber++;
                    XmlNode indexNode = doc.SelectSingleNode("note/index");
                    indexNode.Attributes["casenumber"].Value = LocationCaseNumber.ToString();
                    SelectNode.AppendChild(node);
                    doc.Save(XmlPath);
                    // Refreshing the cache before SetItems lets the page include the new case.
                    LocationCases = doc.SelectSingleNode("note/case").ChildNodes;


                    CloseAddLocationImage();
                    LocationCasePage.SetItems(GetPageItems(LocationCases, "Location", SelectLocationMenuId));
                    CloseAddLocationImage();
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "图片名称已存在，请更换名称");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "图片名称不能为空");
        }
    }

    /// <summary>
    /// 删除图片
    /// </summary>
    /// <param name="ImageId">图片id</param>
    /// <returns>删除事否成功</returns>
    public bool DeleteImage(string ImageId)
    {
        // Any exception from loading, editing or saving the XML gives false; image file deletion
        // errors are ignored on their own.
        try
        {
            string XmlPath = GetXmlPath();
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlPath);
            XmlNode caseNode = doc.SelectSingleNode("note/case");
            XmlNodeList caseNodes = caseNode.ChildNodes;
            for (int i = caseNodes.Count - 1; i >= 0; i--)
            {
                XmlNode node = caseNodes[i];
                // Ids come from the stored counter, so the first match is the only one and the
                // loop stops there.
                if (node.Attributes["id"].Value == ImageId)
                {
                    try
                    {
                        File.Delete(GlobeClass.GetLocationCasePath() + @"/" + node.Attributes["src"].Value);
                        File.Delete(GlobeClass.GetLocationCasePath() + @"/" + node.Attributes["bigthumb"].Value);
                    }
                    catch { }
                    caseNode.RemoveChild(node);
                    break;
                }
            }
            // Keeps the cached list in line with the saved file for later name checks and page
            // fills.
            LocationCases = caseNode.ChildNodes;
            doc.Save(XmlPath);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// 获取分页初始化参数(案例)
    /// </summary>
    /// <param name="nodes">案例节点列表</param>
    /// <param name="parentid">所属菜单的id</param>
    /// <returns>分页初始化参数</returns>
    public ArrayList GetPageItems(XmlNodeList nodes, string type, string parentid)
    {
        // Only nodes whose parentid equals the given menu id are kept; every node must have
        // parentid, id, title, src and bigthumb attributes.
        ArrayList cases = new ArrayList();
        string path = GlobeClass.GetProduct_Path() + "/";
        if (type == "Location")
        {
            path = GlobeClass.GetLocationCasePath() + "/";
        }
        foreach (XmlNode node in nodes)
        {
            if (node.Attributes["parentid"].Value == parentid)
            {
                cases.Add(new CaseInformation(node.Attributes["id"].Value, node.Attributes["title"].Value, path + node.Attributes["src"].Value, path + node.Attributes["bigthumb"].Value));
            }
        }
        // Local cases are sorted by SortCaseId so higher ids, the newer ones, come first; network
        // cases keep their file order.
        if (type == "Location")
        {
            cases.Sort(new SortCaseId());
        }
        return cases;
    }

    /// <summary>
    /// 图片添加窗口关闭
    /// </summary>
    public void CloseAddLocationImage()
    {
        // Clearing the texture makes a later add without a new pick do nothing.
        OpenTexture = null;
        LocationAddImageWindow.SetActive(false);
        // The window is hidden by now (and on the second call from AddLocationImage already was),
        // so the preview is looked up among inactive objects too.
        LocationAddImageWindow.transform.FindChild("Window/Image").GetComponentInChildren<Image>(true).sprite = null;
        LocationAddImageWindow.transform.FindChild("Window/Name/InputField").GetComponent<InputField>().text = string.Empty;
    }
    #endregion
}

/// <summary>
/// 案例Id排序
/// </summary>
class SortCaseId : IComparer
{
    int IComparer.Compare(object a, object b)
    {
        // Sorts by numeric id, descending: for ids "2" and "10", 10 minus 2 is positive, so "10"
        // comes first, where plain string order would put "10" before "2" only by chance.
        return int.Parse((b as CaseInformation?).Value.Case_ID) - int.Parse((a as CaseInformation?).Value.Case_ID);
    }
}

/// <summary>
/// 案例信息结构
/// </summary>
public struct CaseInformation
{
    /// <summary>
    /// 案例Id
    /// </summary>
    public string Case_ID;
    /// <summary>
    /// 案例名称
    /// </summary>
    public string Case_Name;
    /// <summary>
    /// 案例缩略图路径
    /// </summary>
    public string Case_Image;
    /// <summary>
    /// 案例大图路径
    /// </summary>
    public string Case_Path;

    /// <summary>
    /// 实例化案例信息结构
    /// </summary>
    /// <param name="id">案例Id</param>
    /// <param name="name">案例名称</param>
    /// <param name="image">案例缩略图路径</param>
    /// <param name="path">案例大图路径</param>
    public CaseInformation(string id, string name, string image, string path)
    {
        Case_ID = id;
        Case_Name = name;
        Case_Image = "file://" + GlobeClass.EscapeURL(image);
        Case_Path = "file://" + GlobeClass.EscapeURL(path);
    }
}

/// <summary>
/// 案例的分页控件
/// </summary>
public class CasePage : PageListBase
{
    /// <summary>
    /// List的容器内边距
    /// </summary>
    public float ParentPadding;
    /// <summary>
    /// Default thumbnail size handed to CreatSprite when page items are filled.
    /// </summary>
    public int ItemImageWidth = 210;
    public int ItemImageHeight = 100;
    public override void AdaptiveScreen()
    {
        GridLayoutGroup glp = List.GetComponent<GridLayoutGroup>();
        // Available height is the scaled scene height minus the panel's top and bottom offsets and
        // ParentPadding.
        float pageHeight = GlobeClass.GetScaleSceneHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;
        // Rows that fit: with height 700 and rows of 150 plus spacing 20, 700/170 floors to 4.
        int count = Mathf.FloorToInt(pageHeight / (glp.cellSize.y + glp.spacing.y));
        // One more row is counted when the leftover exceeds a full cell without spacing: height
        // 670 gives 3 rows with 160 left over, which is over 150, so 4 rows.
        if ((pageHeight - (glp.cellSize.y + glp.spacing.y) * count) > glp.cellSize.y)
        {
            count++;
        }
        // The grid always has four columns, so 4 rows give 16 items per page.
        pageItems = count * 4;

        // Sized for four cells and three gaps: cells 210 wide with 10 spacing and no padding give
        // 4*210+3*10 = 870.
        float width = 4 * glp.cellSize.x + 3 * glp.spacing.x + glp.padding.left + glp.padding.right;
        // Height uses one gap fewer than rows: 4 rows of 150 with spacing 20 give 600+60 = 660
        // plus padding.
        float height = count * glp.cellSize.y + (count - 1) * glp.spacing.y + glp.padding.top + glp.padding.bottom;
        List.sizeDelta = new Vector2(width, height);
    }

    public override void ClearItem(GameObject Item)
    {
        // A cleared slot is hidden and renamed "object", so its name no longer holds a case id.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.FindChild("CaseName").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("Image").GetComponent<Image>().sprite = null;
    }

    public delegate void ItemClickEventHandler(Button Btn);

    public event ItemClickEventHandler Item_Click;


    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 1000 units left over AnimSpeed, then calls Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000f, AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Same as NextPageAnimation but slides 1000 units right.
        List.GetComponent<RectTransform>().DOLocalMoveX(1000f, AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }

    public override void SetPageOrItems(ArrayList Items)
    {
        // Stopping the running load first keeps an earlier page's loads from writing into the same
        // slots; the string-based stop matches the string-based start.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="Items">图片信息</param>
    /// <returns>协程</returns>
    private IEnumerator ILoadItems(ArrayList Items)
    {
        WWW LoadTexture = null;
        // Slot i shows Items[i]; thumbnails load one by one, each waiting for its WWW to finish.
        for (int i = 0; i < Items.Count; i++)
        {
            CaseInformation caseInfo = (CaseInformation)Items[i];
            LoadTexture = new WWW(caseInfo.Case_Image);
            yield return LoadTexture;
            // On a load error the slot keeps its sprite but still gets the id, name and becomes
            // visible.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                GameObjectItems[i].transform.FindChild("Image").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, ItemImageWidth, ItemImageHeight);
            }

            // The slot's name holds the case id that Delete_Click passes to DeleteImage.
            GameObjectItems[i].name = caseInfo.Case_ID;

            GameObjectItems[i].transform.FindChild("CaseName").GetComponent<Text>().text = caseInfo.Case_Name;

            GameObjectItems[i].SetActive(true);
        }
        LoadTexture = null;

        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        // Runs once after all items are set, freeing sprites and textures left from earlier pages.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 案例点击
    /// </summary>
    /// <param name="Item">Item所属GameObject</param>
    public void ItemClick(GameObject Item)
    {
        // Every entry of Items goes into the viewer list, and the clicked item's index selects
        // which image opens first.
        int selectIndex = GetIndexInItems(Item);
        ArrayList images = new ArrayList();
        for (int i = 0, count = Items.Count; i < count; i++)
        {
            CaseInformation tempCase = (CaseInformation)Items[i];
            // The viewer gets the big image path, not the thumbnail.
            images.Add(new uguiShowImageList.ImageItem(tempCase.Case_Name, tempCase.Case_Path));
        }
        uguiShowImageList.Show(images, selectIndex);
    }
   
    /// <summary>
    /// 案例删除按钮显示
    /// </summary>
    /// <param name="Tog"></param>
    public void DeleteLocation(Toggle Tog)
    {
        if (Tog.isOn)
        {
            ColorBlock temp = Tog.colors;
            temp.normalColor = Color.black;
            Tog.colors = temp;
        }
        else
        {
            ColorBlock temp = Tog.colors;
            temp.normalColor = Color.clear;
            Tog.colors = temp;
        }

        // Shows or hides the Close button on every item in the list.
        for (int i = 0; i < List.childCount; i++)
        {
             List.GetChild(i).FindChild("Close").gameObject.SetActive(Tog.isOn);
        }
    }


    /// <summary>
    /// 案例删除
    /// </summary>
    /// <param name="Item">所属Item</param>
    public void Delete_Click(GameObject Item)
    {
        UguiMessageBox.Show("提示", "您确定要删除该图片吗？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
             {
                 if (Ubtn == UguiMessageButton.Ok)
                 {
                     // The item's name was set to its case id when it was loaded.
                     string ImageId = Item.name;
                     // The item leaves the page only when the XML change was saved.
                     if (CaseController.Init.DeleteImage(ImageId))
                     {
                         DeleteItem(Item);
                     }
                     else
                     {
                         Debug.Log("删除失败");
                     }
                 }
             });
    }

    public override void DeleteFirstItem(GameObject Item)
    {
       ClearItem(Item);
    }

    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        // Each slot from the deleted one onward takes the next slot's id, name and sprite, while
        // ItemsIndex advances one per slot.
        for (int i = index; i < pageItems; i++)
        {
            // With pageItems 4, index 1 and 6 items, slots 1 and 2 copy from 2 and 3, and slot 3
            // loads Items[3]; with 3 items, slot 3 finds ItemsIndex 3 past the end, is cleared and
            // the loop stops.
            if (ItemsIndex < Items.Count)
            {
                if (i < (pageItems - 1))
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    GameObjectItems[i].transform.FindChild("CaseName").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("CaseName").GetComponent<Text>().text;
                    GameObjectItems[i].transform.FindChild("Image").GetComponent<Image>().sprite = GameObjectItems[i + 1].transform.FindChild("Image").GetComponent<Image>().sprite;
                }
                else
                {
                    // The last slot has no next slot to copy from, so its case is loaded from
                    // Items.
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
                }
            }
            else
            {
                ClearItem(GameObjectItems[i]);
                break;
            }
            ItemsIndex++;
        }
    }

    /// <summary>
    /// 加载最后一个
    /// </summary>
    /// <param name="ItemIndex">最后一个的索引</param>
    /// <returns>协程</returns>
    private IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        // Fills the page's last slot with the case at the given index, in the same way as
        // ILoadItems fills a slot.
        CaseInformation caseInfo = (CaseInformation)Items[ItemIndex];
        WWW LoadTexture = new WWW(caseInfo.Case_Image);
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.FindChild("Image").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, ItemImageWidth, ItemImageHeight);
        }

        GameObjectItems[pageItems - 1].name = caseInfo.Case_ID;

        GameObjectItems[pageItems - 1].transform.FindChild("CaseName").GetComponent<Text>().text = caseInfo.Case_Name;

        GameObjectItems[pageItems - 1].SetActive(true);
    }
}

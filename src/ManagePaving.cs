/*
 * Shows the products used in a saved plan's paving. LoadPaving starts a coroutine that reads the
 * plan folder's paving.xml and builds a PavingBase row under PavingList for each parsed object
 * that has product names. It then fills that row's ProductList with PackageBase entries matched by
 * cid in GlobeClass.ProductNodes. Clicking an entry's image calls ShowProduct, which finds the
 * product again by the entry's name. The coroutine ends by swapping PlanWindows for
 * PackageWindows, and BackPlanList swaps them back and empties the list.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
public class ManagePaving : MonoBehaviour
{
    public GameObject PackageWindows;
    public GameObject PlanWindows;
    /// <summary>
    /// 该方案预览铺贴图预览铺贴图预览铺贴图的view
    /// </summary>
    public RectTransform PavingList;
    public static ManagePaving UserPaving;
    private static Dictionary<string, int> lu;

    /// <summary>
    /// The first instance to wake becomes UserPaving and later instances leave it unchanged;
    /// PlanPage.ShowProductList reaches the view through this static.
    /// </summary>
    void Awake()
    {
        if (UserPaving == null)
        {
            UserPaving = this;
        }
    }
    /// <summary>
    /// 查看巡皮信息
    /// </summary>
    /// <param name="dirPath"></param>
    public void LoadPaving(string dirPath)
    {
        // The file name is fixed, so the folder passed in must be the plan folder itself, as
        // PlanPage.ShowProductList builds it from GetUserPlan_Path and the plan name.
        string xmlpath = dirPath + "/paving.xml";
        StartCoroutine(CreatPavingInformation(xmlpath));
    }
    /// <summary>
    /// 创建铺贴信息
    /// </summary>
    /// <param name="xmlpath"></param>
    /// <returns></returns>
    IEnumerator CreatPavingInformation(string xmlpath)
    {
        UguiWaitingBox.Show("信息加载中...");
        // Old rows are removed and the scroll view is reset to its top before loading, so rows
        // from a previous plan do not mix with the new ones.
        ClearList(PavingList);
        PavingList.anchoredPosition = new Vector2(0, 0);
        // A read error skips parsing and goes straight to the window switch at the end, which
        // leaves the list empty.
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(xmlpath));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument xmldoc = new XmlDocument();
            Hashtable PavingModes = new Hashtable();
            // A file that can't be parsed (empty, malformed, without the "note" root or an
            // attribute) lists nothing, as a file that can't be read does.
            try
            {
                xmldoc.LoadXml(LoadXml.text);
                // Each child of the "note" root is one painted object.
                XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;
                foreach (XmlNode node in pavnodes)
                {
                    ArrayList productNames = new ArrayList();
                    // productnames holds ids separated by '$', so "A01$B02" gives A01 and B02.
                    for (int i = 0; i < node.Attributes["productnames"].Value.Split('$').Length; i++)
                    {
                        productNames.Add(node.Attributes["productnames"].Value.Split('$')[i]);
                    }
                    // Hashtable.Add throws on a second node with the same objectname, and the
                    // catch then drops every object read so far, not just the duplicate.
                    PavingModes.Add(node.Attributes["objectname"].Value, new ModePavingInformation(node.Attributes["pavingname"].Value, node.Attributes["pavingnum"].Value, productNames));
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                PavingModes.Clear();
            }
            // Hashtable enumeration does not follow the node order, so rows can appear in a
            // different order from paving.xml.
            foreach (DictionaryEntry entry in PavingModes)
            {
                ModePavingInformation paving = (ModePavingInformation)entry.Value;
                //扫描部件是否存在
                if (paving.ProductNames.Count > 0)
                {
                    GameObject pav = Instantiate(Resources.Load("Manage/PavingBase")) as GameObject;
                    pav.transform.SetParent(PavingList, false);
                    pav.name = paving.PavingNum;
                    pav.transform.localScale = new Vector3(1, 1, 1);
                    pav.transform.FindChild("PavingText").GetComponent<Text>().text = paving.PavingName + "\n" + paving.PavingNum.ToUpper();
                    // Each of the four paving names draws its 80x80 thumbnail from its own image
                    // folder, with the paving number as the file name; any other name leaves the
                    // image unset.
                    switch (paving.PavingName)
                    {
                        case "常规铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetConventionImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "组合铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetHuapianImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "不规则铺贴":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetIrregularImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                        case "拼花":
                            pav.transform.FindChild("PavingImage").GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, GlobeClass.GetPinhuaImage_Path() + "/" + paving.PavingNum + ".jpg");
                            break;
                    }
                    WWW LoadTexture = null;
                    // For every product name, all of ProductNodes is scanned, and each node whose
                    // cid matches (ignoring case) gets its own entry; a name with no match adds
                    // nothing.
                    for (int i = 0; i < paving.ProductNames.Count; i++)
                    {
                        foreach (XmlNode node in GlobeClass.ProductNodes)
                        {
                            if (node.Attributes["cid"].Value.ToUpper() == paving.ProductNames[i].ToString().ToUpper())
                            {
                                GameObject pack = Instantiate(Resources.Load("Manage/PackageBase")) as GameObject;
                                pack.name = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductType").GetComponent<Text>().text = node.Attributes["ptitle"].Value;
                                pack.transform.FindChild("ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;
                                // Products whose parentid equals UserProductPid load their image
                                // from the user product folder and all others from the shared
                                // product folder; ShowProduct makes the same choice.
                                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                else
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                // Images load one at a time; on a failed load the entry keeps the
                                // image from its prefab.
                                yield return LoadTexture;
                                if (string.IsNullOrEmpty(LoadTexture.error))
                                {
                                    pack.transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 80, 80);
                                }
                                // Once the entry is parented into ProductList, the list changes
                                // size, and PavingItem reacts by numbering the entries and
                                // resizing the row.
                                pack.transform.SetParent(pav.transform.FindChild("ProductList").transform, false);
                                pack.transform.localScale = new Vector3(1, 1, 1);
                                // ShowProduct later looks the product up by this entry's name,
                                // which is the product title set above.
                                pack.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                                LoadTexture = null;
                                yield return 0;
                            }
                        }
                    }
                    // A row whose names matched no product shows a message instead of an empty
                    // list.
                    if (pav.transform.FindChild("ProductList").transform.childCount == 0)
                    {
                        pav.transform.FindChild("Message").GetComponent<Text>().text = "该产品已经下架";
                        pav.transform.FindChild("Message").gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            Debug.Log(LoadXml.error);
        }
        // These steps run whether or not the XML loaded, so the package window opens and the
        // waiting box closes in both cases.
        Resources.UnloadUnusedAssets();
        PlanWindows.SetActive(false);
        PackageWindows.SetActive(true);
        UguiWaitingBox.Close();
    }
    /// <summary>
    /// 清空
    /// </summary>
    private void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so the children are still counted
        // here. DetachChildren then unparents them at once, leaving List empty for rows added in
        // the same frame.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 获取产品分类
    /// </summary>
    /// <param name="parentid"></param>
    /// <returns></returns>
    private string GetTypeFromProduct(string parentid)
    {
        // Walks up ProductMenuNodes by parentid until it reaches a node whose parentid is "6", and
        // returns that node's title. For example, tid 12 with parentid 8, then tid 8 with parentid
        // 6, returns the title of node 8. An id that matches no node returns an empty string.
        string PType = string.Empty;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == parentid)
            {
                if (node.Attributes["parentid"].Value == "6")
                {
                    PType = node.Attributes["title"].Value;
                    break;
                }
                else
                {
                    PType = GetTypeFromProduct(node.Attributes["parentid"].Value);
                    break;
                }
            }
        }
        return PType;
    }
    /// <summary>
    /// 展示产品
    /// </summary>
    /// <param name="Btn"></param>
    private void ShowProduct(Button Btn)
    {
        // Btn's parent is the PackageBase entry named after the product title, and only the first
        // node whose title matches it (ignoring case) is shown.
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["title"].Value.ToUpper() == Btn.transform.parent.name.ToUpper())
            {
                string PNumber = node.Attributes["title"].Value;
                string PSize = node.Attributes["size"].Value;
                string productdescribe = string.Empty;
                // Each part is added only when non-empty, so a product with no size shows just its
                // number.
                if (!string.IsNullOrEmpty(PNumber))
                {
                    productdescribe = "产品编号：" + PNumber + "        ";
                }
                if (!string.IsNullOrEmpty(PSize))
                {
                    productdescribe = productdescribe + "产品尺寸：" + PSize;
                }
                // The large image uses the puthumb attribute, not the src used for the list
                // thumbnail, and takes its folder from parentid.
                string url = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                {
                    url = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(url, productdescribe);
                break;
            }
        }
    }
    /// <summary>
    ///用方案保存的场景编号打开对应场景
    /// </summary>
    /// <param name="Btn"></param>
    public void ShowCreatOrderByPlan(UnityEngine.UI.Button Btn)
    {
        // PlanPage names the parent row Plan_Id*Plan_Name, so [1] is the plan name: "12*P001"
        // gives "P001", which is then used as the plan folder name.
        string planNumber = Btn.transform.parent.name.Split('*')[1];
        string sceneNumber = Btn.transform.parent.Find("SceneNumber").GetComponent<Text>().text;
        // Only the first matching scene row is used; with none, the order screen is not opened.
        DataTable SceneInform = DataHelper.SelectSceneBySceneNumber(sceneNumber);
        string planpath = GlobeClass.GetUserPlan_Path() + "/" + planNumber;
        if (SceneInform.Rows.Count > 0)
        {
            string scenetext = SceneInform.Rows[0]["scene_text"].ToString();
            ManageOrderController.Init.SetOrderInformation(planNumber, scenetext, sceneNumber, planpath);
        }
        else
        {
            UguiMessageBox.Show("提示", "缺少数据，暂无法打开");
        }
    }
    public void BackPlanList()
    {
        // Reverses the window switch made at the end of CreatPavingInformation and drops the rows
        // so that their textures can be unloaded.
        PackageWindows.SetActive(false);
        ClearList(PavingList);
        PlanWindows.SetActive(true);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 上架之后需要刷新一下页面，去掉被诡的产品
    /// </summary>
    public void UpdatePlanList()
    {
        ManageMenu.Init.GetLocalPlan();
    }
}

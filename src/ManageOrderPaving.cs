/*
 * Builds the paving list for an order: a paving XML file is downloaded and parsed into one entry
 * per paving mode. Each entry becomes a PavingBase panel filled with PackageBase items for the
 * products it names, looked up in GlobeClass.ProductNodes. LoadPaving starts the
 * CreatPavingInformation coroutine, which shows a waiting box, loads product images one at a time,
 * then swaps OrderWindows for PackageWindows. Clicking a product image calls ShowProduct, which
 * finds the product again by its item's name. BackOrderWindows clears the list and returns to the
 * order window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DG.Tweening;
public class ManageOrderPaving : MonoBehaviour {

    public GameObject PackageWindows;
    public GameObject OrderWindows;
    public RectTransform PavingList;
    private static Dictionary<string, int> ls;
    /// <summary>
    /// 加载铺贴方式
    /// </summary>
    public void LoadPaving(string url)
    {
        // Runs as a coroutine because the XML and every product image are loaded with WWW and
        // waited on across frames.
        StartCoroutine(CreatPavingInformation(url));
    }
    IEnumerator CreatPavingInformation(string xmlpath)
    {
        UguiWaitingBox.Show("信息加载中...");
        // Old panels go first and the scroll content returns to its top, so a new load never shows
        // panels from a previous order.
        ClearList(PavingList);
        PavingList.anchoredPosition = new Vector2(0, 0);
        WWW LoadXml = new WWW(xmlpath);
        yield return LoadXml;
        // On a download error nothing is listed, but the windows are still switched below, so the
        // package window opens empty.
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument xmldoc = new XmlDocument();
            Hashtable PavingModes = new Hashtable();
            // A file that can't be parsed lists nothing, as a file that can't be read does.
            try
            {
                xmldoc.LoadXml(LoadXml.text);
                // Each child of the root note element is one paving mode. A missing note root or a
                // missing objectname, pavingname, pavingnum or productnames attribute throws and
                // ends in the catch below.
                XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;
                foreach (XmlNode node in pavnodes)
                {
                    //生成该铺贴方式所需的产品列表
                    ArrayList productNames = new ArrayList();
                    // productnames holds product cids joined by '$', so "A1$B2" gives the two
                    // names "A1" and "B2". An empty attribute still gives one empty name.
                    for (int i = 0; i < node.Attributes["productnames"].Value.Split('$').Length; i++)
                    {
                        productNames.Add(node.Attributes["productnames"].Value.Split('$')[i]);
                    }
                    //将铺贴方式按照编号为键放入table
                    PavingModes.Add(node.Attributes["objectname"].Value, new ModePavingInformation(node.Attributes["pavingname"].Value, node.Attributes["pavingnum"].Value, productNames));
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
                // Clearing drops the modes parsed before the failure, so one bad node, or a
                // duplicate objectname key (Hashtable.Add throws on it), lists no paving at all.
                PavingModes.Clear();
            }
            // Hashtable enumeration does not follow insertion order, so panels need not appear in
            // file order.
            foreach (DictionaryEntry entry in PavingModes)
            {
                ModePavingInformation paving = (ModePavingInformation)entry.Value;
                if (paving.ProductNames.Count > 0)
                {
                    //生成铺贴主体
                    GameObject pav = Instantiate(Resources.Load("Manage/PavingBase")) as GameObject;
                    pav.transform.SetParent(PavingList, false);
                    // The panel is named by its paving number, and its label shows the paving name
                    // over the upper-cased number.
                    pav.name = paving.PavingNum;
                    pav.transform.localScale = new Vector3(1, 1, 1);
                    pav.transform.FindChild("PavingText").GetComponent<Text>().text = paving.PavingName+"\n"+paving.PavingNum.ToUpper();
                    // The paving name picks the folder its 80x80 preview is read from, always as
                    // <number>.jpg. A name outside these four cases leaves the prefab's image.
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
                    for (int i = 0; i < paving.ProductNames.Count; i++)
                    {
                        //生成对应产品项和产品图片
                        WWW LoadTexture = null;
                        foreach (XmlNode node in GlobeClass.ProductNodes)
                        {
                            // Every product node whose cid equals the name, ignoring case, adds an
                            // item, because the scan does not stop at the first match.
                            if (node.Attributes["cid"].Value.ToUpper() == paving.ProductNames[i].ToString().ToUpper())
                            {
                                GameObject pack = Instantiate(Resources.Load("Manage/PackageBase")) as GameObject;
                                pack.name = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                                pack.transform.FindChild("ProductType").GetComponent<Text>().text = node.Attributes["ptitle"].Value;
                                pack.transform.FindChild("ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;
                                // Products under GlobeClass.UserProductPid are read from the user
                                // product folder, and all others from the shared product folder.
                                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                else
                                {
                                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                                }
                                // A failed image load keeps the prefab's sprite, but the item is
                                // still added.
                                yield return LoadTexture;
                                if (string.IsNullOrEmpty(LoadTexture.error))
                                {
                                    pack.transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 80, 80);
                                }
                                pack.transform.SetParent(pav.transform.FindChild("ProductList").transform, false);
                                pack.transform.localScale = new Vector3(1, 1, 1);
                                // The handler gets the image's Button, and ShowProduct reads the
                                // product title from the name of the button's parent item.
                                pack.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                                LoadTexture.Dispose();
                                LoadTexture = null;
                                // Waiting a frame after each item spreads the panel building over
                                // frames.
                                yield return 0;
                            }
                        }
                    }
                    // A paving whose names matched no product node gets the off-shelf message in
                    // place of items.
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
        // Runs whether or not the file loaded, so the waiting box is always closed and the package
        // window always shown.
        Resources.UnloadUnusedAssets();
        OrderWindows.SetActive(false);
        PackageWindows.SetActive(true);
        UguiWaitingBox.Close();
    }
    private void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so children stay in place while the
        // loop runs. DetachChildren is what empties childCount at once.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Walks up ProductMenuNodes by parentid, starting from the node whose tid is the given id. It
    /// stops at a node whose parentid is "6" and returns that node's title. An id with no matching
    /// tid gives an empty string.
    /// </summary>
    private string GetTypeFromProduct(string parentid)
    {
        string Result = string.Empty;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == parentid)
            {
                if (node.Attributes["parentid"].Value == "6")
                {
                    Result = node.Attributes["title"].Value;
                    break;
                }
                else
                {
                    Result = GetTypeFromProduct(node.Attributes["parentid"].Value);
                    break;
                }
            }
        }
        return Result;
    }
    /// <summary>
    /// 显示产品详细
    /// </summary>
    private void ShowProduct(Button Btn)
    {
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            // Matches the clicked item's name to a product title, ignoring case, and uses the
            // first such node.
            if (node.Attributes["title"].Value.ToUpper() == Btn.transform.parent.name.ToUpper())
            {
                string prodcutid = node.Attributes["title"].Value;
                string productsize = node.Attributes["size"].Value;
                string productmesg = string.Empty;
                if (!string.IsNullOrEmpty(prodcutid))
                {
                    // The number shown is the node's title. Each part is left out when it is
                    // empty.
                    productmesg = "产品编号：" + prodcutid + "        ";
                }
                if (!string.IsNullOrEmpty(productsize))
                {
                    productmesg += "产品尺寸：" + productsize;
                }
                // Uses the same folder rule as the list images, but for the larger puthumb file.
                string path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                {
                    path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                }
                uguiShowProduct.Show(path, productmesg);
                break;
            }
        }
    }
    /// <summary>
    /// 返回订单窗口
    /// </summary>
    public void BackOrderWindows()
    {
        // Undoes the switch made at the end of loading, and frees the panels before the order
        // window returns.
        PackageWindows.SetActive(false);
        ClearList(PavingList);
        OrderWindows.SetActive(true);
        Resources.UnloadUnusedAssets();
    }
}

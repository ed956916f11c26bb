/*
 * Runs a product browser built from the menu and product XML nodes held by GlobeClass. Start fills
 * a strip of top-level series toggles. Choosing a series either lists its products at once or
 * builds a second-level strip of sub-series, which can be descended and climbed back with
 * BackProXilie. GetProduct and the title search both fill the ProductPage that matches the series,
 * and clicking an item there opens a detail panel. That panel shows the product's name, its size,
 * a QR code of a web link, and toggles that swap between its main, effect and accessory images
 * read from disk. SelectXiLie1Id, XilieName and ContentNode carry the current selection between
 * these steps, and a check of SelectXiLie1Id against "1079" decides which panel and page are used.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZXing;
using ZXing.QrCode;

/// <summary>
/// 产品选型功能的脚本
/// </summary>
public class Product : MonoBehaviour
{
    //产品系列一列表
    public GameObject XiLie1;

    //产品系列一列表
    public RectTransform XiLie1List;

    //选择的系列一ID
    public string SelectXiLie1Id;

    //产品列表容器脚本
    public ProductPage PPage;

    //异型列表容器脚本
    public ProductPage YXPage;

    //系列一返回按钮
    public GameObject Xilie1Back;

    //产品系列二列表
    public GameObject XiLie2;

    //产品系列二的更多按钮
    public GameObject XiLie2More;

    //产品系列二列表
    public RectTransform XiLie2List;

    //产品详细内容
    public GameObject ProductContent;

    //产品详细内容的按钮列表
    public RectTransform ContentBtnList;

    //当前显示的产品节点
    private XmlNode ContentNode;

    //产品ID
    public static string ProductId;

    //产品系列一的起始ID
    public static string XiLie1Pid = "6";

    /// <summary>
    /// Series title written into the detail panel's XilieName label; it is set whenever a series or
    /// sub-series with no children is chosen.
    /// </summary>
    private string XilieName = string.Empty;
    /// <summary>
    /// Id of the series whose children currently fill the second-level strip; BackProXilie climbs
    /// one parent up from it.
    /// </summary>
    private string XiLiePid = string.Empty;
    /// <summary>
    /// Last leaf toggle chosen in the second-level strip, kept so a search can switch it off.
    /// </summary>
    private Toggle SelectXiLie2;

    //大板页面
    public GameObject ProductPanel;

    //异型页面
    public GameObject YXPanel;

    /// <summary>
    /// 初始化后执行
    /// </summary>
    private void Start()
    {
        Resources.UnloadUnusedAssets();
        // Both pages feed the same click handler, so an item in either list opens the detail view;
        // the detail panel is hidden before the series are built.
        PPage.Item_Click += Product_Click;
        YXPage.Item_Click += Product_Click;
        ProductContent.SetActive(false);
        CreatXiLie1();
    }

    /// <summary>
    /// 寻找最末尾的系列ID
    /// </summary>
    public string GetChildMenu(string id)
    {
        // Follows only the first child at each level: it finds the first node whose parentid
        // equals id and recurses on that node's tid, and when no child exists tid stays empty and
        // id itself is returned. Example: if 10 has children 11 and 12, and 11 has child 20 with
        // no children, GetChildMenu("10") returns "20".
        string tid = string.Empty;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                tid = GetChildMenu(node.Attributes["tid"].Value);
                break;
            }
        }
        if (tid == string.Empty)
        {
            tid = id;
        }
        return tid;
    }

    #region 创建系列一

    /// <summary>
    /// 创建系列一的UI界面
    /// </summary>
    private void CreatXiLie1()
    {
        // Runs as a coroutine so that the first series is selected one frame after the toggles are
        // created.
        StartCoroutine(GetXiLie1());
    }

    private IEnumerator GetXiLie1()
    {
        // Called before any menu node is read; every lookup in this class walks
        // GlobeClass.ProductMenuNodes or GlobeClass.ProductNodes.
        GlobeClass.SetProductMenuAndContent();
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            // Only direct children of XiLie1Pid become top-level toggles; each GameObject is named
            // after its tid, which the click handlers read back as the series id.
            if (node.Attributes["parentid"].Value == XiLie1Pid)
            {
                GameObject product = Instantiate(Resources.Load("Product/XiLie1Base")) as GameObject;
                product.name = node.Attributes["tid"].Value;

                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                // Sharing one ToggleGroup keeps only one top-level series on at a time.
                product.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie1List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,0);
                // Switched off before ValueChange is subscribed, so this reset never reaches
                // XiLie1_Click.
                product.GetComponent<Toggle>().isOn = false;
                product.GetComponent<ToggleValueChange>().ValueChange += XiLie1_Click;
            }
        }
        // After a frame, the first series is switched on, and its ValueChange handler,
        // XiLie1_Click, loads its content.
        yield return null;
        if (XiLie1List.childCount > 0)
        {
            XiLie1List.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
        }
        else
        {
            // With no top-level series, the message is shown and nothing is selected.
            UguiMessageBox.Show("提示", "暂无产品", UguiMessageButtonStyle.Ok);
        }
    }

    private void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // The chosen toggle is locked so clicking it again cannot switch it off; the else
            // branch unlocks it once another toggle in the group takes over.
            Tog.interactable = false;
            SelectXiLie1Id = Tog.name;

            // The "1079" series uses ProductPanel and PPage, and every other series uses YXPanel
            // and YXPage; the same check is repeated in GetProduct, GetSelectProduct,
            // Product_Click, CreatProductContent, XiaoGuoShow_Click and Back.
            if (Tog.name == "1079")
            {
                ProductPanel.SetActive(true);
                YXPanel.SetActive(false);
            }
            else
            {
                ProductPanel.SetActive(false);
                YXPanel.SetActive(true);
            }
            // A series without children hides the second strip and lists its own products under
            // its own title.
            if (!IsHaveMenuTwo(Tog.name))
            {
                XiLie2.gameObject.SetActive(false);
                XilieName = Tog.transform.FindChild("Label").GetComponent<Text>().text;
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                // Recorded so that BackProXilie knows which level the strip shows.
                XiLiePid = Tog.name;                
                // The strip starts at this series' own sub-series, so there is nothing to go back to.
                Xilie1Back.SetActive(false);
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Label").GetComponent<Text>().text);
                // A series with sub-series starts by showing the products of its first leaf
                // sub-series, under that sub-series' name.
                string leaf = GetChildMenu(Tog.name);
                // The loop has no break, so if several nodes share the tid, the last title wins.
                foreach (XmlNode node in GlobeClass.ProductMenuNodes)
                    if (node.Attributes["tid"].Value == leaf) XilieName = node.Attributes["title"].Value;
                StartCoroutine(GetProduct(leaf));
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    #endregion

    #region 创建系列二

    /// <summary>
    /// 判断该系列是否有下一级系列
    /// </summary>
    private bool IsHaveMenuTwo(string id)
    {
        // Returns true as soon as any menu node names id as its parentid, and false for an unknown
        // id.
        bool have = false;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                have = true;
                break;
            }
        }
        return have;
    }

    /// <summary>
    /// 清除列表
    /// </summary>
    /// <param name="List">要清除的列表</param>
    private void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so DetachChildren is also called to
        // make childCount zero at once; the childCount checks that follow a rebuild then count
        // only the new children.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        // Frees assets no longer referenced, such as the textures of destroyed items.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 点击更多时下拉列表
    /// </summary>
    public void XiLie2More_Click()
    {
        // Each press tweens the strip 750 further left over 0.3 s with snapping; when less than
        // that remains, it stops at -(width - 750) so the right edge meets the 750-wide view.
        // Example: with width 2000 and x at 0, 0+700 < 1300 moves x to -750; next, 750+700 is not
        // below 1300, so x goes to -1250 and stays there on further presses.
        if (System.Math.Abs(XiLie2List.anchoredPosition.x) + 700 < XiLie2List.sizeDelta.x - 700)
        {
            XiLie2List.DOAnchorPosX(XiLie2List.anchoredPosition.x - 750, 0.3F, true);
        }
        else
        {
            XiLie2List.DOAnchorPosX(-(XiLie2List.sizeDelta.x - 750), 0.3F, true);
        }
    }

    /// <summary>
    /// 创建系列二的UI界面
    /// </summary>
    private void CreatXiLie2(string id, string text)
    {
        XiLie2.gameObject.SetActive(true);
        // Rebuilds the strip in a coroutine so its width can be read after a frame.
        StartCoroutine(GetXiLie2(id));
    }

    private IEnumerator GetXiLie2(string id)
    {
        // The ScrollView is collapsed to width 0, keeping its height, and is tweened back to 750
        // over 0.5 s once the new entries exist, which animates each rebuild of the strip.
        float height = XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta.y;
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        ClearList(XiLie2List);

        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                GameObject product = Instantiate(Resources.Load("Product/XiLie2Base")) as GameObject;
                product.name = node.Attributes["tid"].Value;

                // The "▶" suffix marks an entry that is not chosen; XiLie2_Click swaps it for "▼"
                // while the entry is selected.
                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value + " ▶";
                product.GetComponent<Toggle>().group = XiLie2List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie2List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                product.GetComponent<ToggleValueChange>().ValueChange += XiLie2_Click;
                product.GetComponent<Toggle>().isOn = false;
            }
        }
        // The list width is checked one frame after the new children were added.
        yield return null;
        // The More button appears only when the entries are wider than the 750-unit view.
        if (XiLie2List.sizeDelta.x > 750)
        {
            XiLie2More.SetActive(true);
        }
        else
        {
            XiLie2More.SetActive(false);
        }
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(750, height), 0.5F, true);
    }

    private void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A sub-series without children loads its products; one with children replaces the
            // strip with its own children.
            if (!IsHaveMenuTwo(Tog.name))
            {
                SelectXiLie2 = Tog;
                Tog.interactable = false;
                // Strips the arrow and its space so XilieName holds only the title.
                XilieName = Tog.transform.FindChild("Label").GetComponent<Text>().text.Replace(" ▶", string.Empty);
                // The label keeps "▼" while selected; the else branch turns it back into "▶".
                Tog.transform.FindChild("Label").GetComponent<Text>().text = XilieName + " ▼";
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                // The strip is now at least one level below the selected top-level series, so
                // going back is possible.
                Xilie1Back.SetActive(true);
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Label").GetComponent<Text>().text);
                // The entry that was used to descend is not left selected.
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
            // Runs when another entry in the group takes over: it unlocks this toggle and restores
            // its arrow.
            Tog.transform.FindChild("Label").GetComponent<Text>().text = Tog.transform.FindChild("Label").GetComponent<Text>().text.Replace("▼", "▶");
        }
    }

    #endregion

    #region 按钮返回上一系列

    /// <summary>
    /// 获取该产品系列的父系列和父名字
    /// </summary>
    private string[] GetXiliePid(string id)
    {
        // Returns the parent id of id and that parent's title. Pid[0] falls back to XiLie1Pid when
        // id has no node, and Pid[1] stays null when no node has the parent's tid.
        string[] Pid = new string[2];
        Pid[0] = XiLie1Pid;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                Pid[0] = node.Attributes["parentid"].Value;
                break;
            }
        }

        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == Pid[0])
            {
                Pid[1] = node.Attributes["title"].Value;
                break;
            }
        }
        return Pid;
    }

    /// <summary>
    /// 获取该产品的系列一ID
    /// </summary>
    private string GetXiLie1id(string id)
    {
        // Climbs parentid links until it reaches a node whose parent is XiLie1Pid, and returns
        // that node's tid. It returns an empty string when the chain hits an unknown id. Example:
        // a product under 20, with 20 under 11, 11 under 10, and 10 under "6", gives "10".
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                if (node.Attributes["parentid"].Value == XiLie1Pid)
                {
                    return id;
                }
                else
                {
                    return GetXiLie1id(node.Attributes["parentid"].Value);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 系列二返回系列一
    /// </summary>
    public void BackProXilie()
    {
        // Moves the strip up one level. When the new level is the selected top-level series
        // itself, the Back button is hidden because that is where the strip started; both branches
        // rebuild the strip the same way.
        string[] Pid = GetXiliePid(XiLiePid);
        XiLiePid=Pid[0];
        if (XiLiePid == SelectXiLie1Id)
        {
            Xilie1Back.SetActive(false);
            CreatXiLie2(Pid[0], Pid[1]);
        }
        else
        {
            CreatXiLie2(Pid[0], Pid[1]);
        }
    }

    #endregion

    #region 加载产品

    /// <summary>
    /// 加载产品
    /// </summary>
    private IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();

        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["parentid"].Value == parentid)
            {
                // Product_ID takes the node's cid; Product_Click and CreatProductContent later use
                // the clicked item's name to look the product up by cid, which assumes the page
                // names each item by this id.
                products.Add(new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value,
                     "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value)));
            }
        }
        yield return null;
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
        else
        {
            if (SelectXiLie1Id == "1079")
            {
                PPage.SetItems(products);
            }
            else
            {
                YXPage.SetItems(products);
            }
        }
    }

    #endregion

    #region 显示产品详细内容

    /// <summary>
    /// 产品点击
    /// </summary>
    private void Product_Click(Button Btn)
    {
        // Hides the list panel of the current series kind before opening the detail panel.
        if (SelectXiLie1Id == "1079")
        {
            ProductPanel.SetActive(false);
        }
        else
        {
            YXPanel.SetActive(false);
        }
        ProductContent.SetActive(true);
        StartCoroutine(CreatProductContent(Btn.name));
    }

    #endregion

    #region 输入匹配产品

    /// <summary>
    /// 输入匹配产品名搜素
    /// </summary>
    public void SelectProduct(InputField SelectText)
    {
        // An empty search is ignored.
        if (SelectText.text != string.Empty)
        {
            if (SelectXiLie2 != null)
            {
                // Switching the chosen sub-series off lets XiLie2_Click restore its arrow and
                // unlock it, since the list now shows search results rather than that sub-series.
                SelectXiLie2.isOn = false;
            }
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }

    /// <summary>
    /// Matching is a case-insensitive substring test on the title, done by uppercasing both sides,
    /// and only counts products whose parent chain leads to the selected top-level series. i counts
    /// matches, so it always equals products.Count.
    /// </summary>
    private IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        int i = 0;
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper()) && GetXiLie1id(node.Attributes["parentid"].Value) == SelectXiLie1Id)
            {
                products.Add(new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value,
                   "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value)));
                i++;
            }
        }
        if (i == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的产品！", UguiMessageButtonStyle.Ok);
        }
        else
        {
            if (SelectXiLie1Id == "1079")
            {
                PPage.SetItems(products);
            }
            else
            {
                YXPage.SetItems(products);
            }
        }
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region 创建产品详细内容

    /// <summary>
    /// 创建产品详细内容
    /// </summary>
    /// <param name="id">产品的ID</param>
    private IEnumerator CreatProductContent(string id)
    {
        //记录产品id
        ProductId = id;

        RectTransform Content = ProductContent.GetComponent<RectTransform>();

        // The old buttons are removed, horizontal scrolling is switched off and the list is
        // scrolled back to its start; scrolling is switched on again only if more than three
        // buttons are built below.
        ClearList(ContentBtnList);
        Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = false;
        ContentBtnList.anchoredPosition = new Vector2(0, 0);

        yield return null;

        // Only the "1079" kind shows the scene preview button, and the size caption differs
        // between the two kinds.
        if (SelectXiLie1Id == "1079")
        {
            Content.FindChild("SceneBtn").gameObject.SetActive(true);
            Content.FindChild("ProductText/TitleSize").GetComponent<Text>().text = "大板规格：";
        }
        else
        {
            Content.FindChild("SceneBtn").gameObject.SetActive(false);
            Content.FindChild("ProductText/TitleSize").GetComponent<Text>().text = "异型规格：";
        }

        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            // The first product node with the matching cid is used; the break at the end of this
            // block stops the search.
            if (node.Attributes["cid"].Value == id)
            {
                ContentNode = node;
                // The image stays hidden until ChangeImage loads one.
                Content.FindChild("Image").gameObject.SetActive(false);
                
                Content.FindChild("ProductText/XilieName").GetComponent<Text>().text =XilieName;
                Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = node.Attributes["title"].Value;
                Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;

                // A 256x256 RGB24 texture receives the QR pixels for a link made of
                // LoginController.NetworkUrl and the product id. Apply uploads the pixels so the
                // RawImage can show them.
                Texture2D qrImage = new Texture2D(256, 256, TextureFormat.RGB24, false);
                qrImage.SetPixels32(Encode(LoginController.NetworkUrl + "/front/?a=product&id=" + id, qrImage.width, qrImage.height));
                qrImage.Apply();
                Content.Find("QrCodeImage").GetComponent<RawImage>().texture = qrImage;

                                
                #region 创建产品主图按钮
                
                // The main-image button is always created first, so every product has at least one
                // button.
                GameObject productBtn = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                productBtn.name = "product";
                productBtn.transform.Find("Label").GetComponent<Text>().text = "产品主图";
                productBtn.transform.SetParent(ContentBtnList, false);
                productBtn.transform.localScale = new Vector3(1, 1, 1);
                productBtn.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                productBtn.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;
                #endregion
                // The loops read xiaoguo1, xiaoguo2 and so on, and stop at the first attribute
                // that is missing or empty, so numbering must be contiguous. If only xiaoguo1 and
                // xiaoguo3 exist, a single effect button is built. The condition i > 0 only keeps
                // the loop going until the break.
                int i = 1;

                #region 创建效果图按钮
                while (i > 0)
                {
                    if (node.Attributes["xiaoguo" + i.ToString()] != null && node.Attributes["xiaoguo" + i.ToString()].Value != string.Empty)
                    {
                        GameObject XiaoGuoBtn = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                        // Each button is named after its attribute; ChangeImage uses the name both
                        // as the attribute key and as the source of the index.
                        XiaoGuoBtn.name = "xiaoguo" + i.ToString();
                        XiaoGuoBtn.transform.Find("Label").GetComponent<Text>().text = "效果图" + i.ToString();
                        XiaoGuoBtn.transform.SetParent(ContentBtnList, false);
                        XiaoGuoBtn.transform.localScale = new Vector3(1, 1, 1);
                        XiaoGuoBtn.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                        XiaoGuoBtn.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;

                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                #endregion

                // The accessory buttons restart numbering at 1 and follow the same contiguous
                // rule.
                i = 1;

                #region 创建配件按钮
                while (i > 0)
                {
                    if (node.Attributes["peijian" + i.ToString()] != null && node.Attributes["peijian" + i.ToString()].Value != string.Empty)
                    {
                        GameObject Peijian = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                        Peijian.name = "peijian" + i.ToString();
                        Peijian.transform.Find("Label").GetComponent<Text>().text = "配件" + i.ToString();
                        Peijian.transform.SetParent(ContentBtnList, false);
                        Peijian.transform.localScale = new Vector3(1, 1, 1);
                        Peijian.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                        Peijian.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                #endregion

                // More than three buttons make the row scrollable; with three or fewer it stays
                // fixed.
                if (ContentBtnList.childCount > 3)
                {
                    Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = true;
                }

                // The main-image toggle is switched on only after every button has joined the
                // group, so ChangeImage opens the detail view on the main image.
                productBtn.GetComponent<Toggle>().isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// 二维码编码
    /// </summary>
    private Color32[] Encode(string textForEncoding, int width, int height)
    {
        // ZXing's BarcodeWriter renders a UTF-8 QR code at the given size into a Color32 array.
        // The caller passes the texture's own width and height, so the array fills that texture.
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                CharacterSet = "UTF-8",
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }

    /// <summary>
    /// 打开情景预览按钮点击
    /// </summary>
    public void SceneBtn_Click(GameObject ScenePanel)
    {
        // Swaps the detail panel for the scene panel and asks the ProductSceneController on the
        // same GameObject to load its list; CloseScenePanel swaps them back.
        ProductContent.SetActive(false);
        ScenePanel.SetActive(true);
        GetComponent<ProductSceneController>().LoadSceneList();
    }


    /// <summary>
    /// 关闭情景预览面板
    /// </summary>
    public void CloseScenePanel(GameObject ScenePanel)
    {
        ScenePanel.SetActive(false);
        ProductContent.SetActive(true);
    }

    /// <summary>
    /// 点击显示效果图大图
    /// </summary>
    public void XiaoGuoShow_Click(Image XG)
    {
        RectTransform Content = ProductContent.GetComponent<RectTransform>();

        // The caption is built from the labels currently shown, so after an accessory is chosen it
        // holds that accessory's name and size.
        string name = Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text;
        string size = Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text;
        string productxt = string.Empty;

        // Either part is left out when its label is empty. Example: name "A1" and size "600x600"
        // in the "1079" kind give "产品编号：A1" followed by eight spaces and "大板规格：600x600".
        if (!string.IsNullOrEmpty(name))
        {
            productxt = "产品编号：" + name + "        "; 
        }
        if (!string.IsNullOrEmpty(size))
        {
            if (SelectXiLie1Id == "1079")
            {
                productxt = productxt + "大板规格：" + size; 
            }
            else
            {
                productxt = productxt + "异型规格：" + size; 
            }
        }
        uguiShowProduct.Show(XG.sprite, productxt);
    }

    /// <summary>
    /// 按钮切换图片
    /// </summary>
    public void ChangeImage(Toggle Tog)
    {
        // The toggle name picks the content. "product" shows the product title, its size and
        // bigthumb. "xiaoguoN" keeps the product title and size and shows that effect image.
        // "peijianN" shows pnN, psN and the peijianN image. Example: "peijian2" gives count "2",
        // then reads pn2, ps2 and peijian2.
        if (Tog.isOn)
        {
            RectTransform Content = ProductContent.GetComponent<RectTransform>();
            // Same lock pattern as the series toggles: the selected button cannot switch itself
            // off.
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "product":
                    Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                    Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                    Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes["bigthumb"].Value);
                    Content.FindChild("Image").gameObject.SetActive(true);
                    break;
                default:
                    string count = string.Empty;
                    if (Tog.name.Contains("xiaoguo"))
                    {
                        count = Tog.name.Replace("xiaoguo", string.Empty);
                        Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                        Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                        Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        Content.FindChild("Image").gameObject.SetActive(true);
                    }
                    else if (Tog.name.Contains("peijian"))
                    {
                        count = Tog.name.Replace("peijian", string.Empty);
                        Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["pn" + count].Value;
                        Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["ps" + count].Value;
                        Content.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        Content.FindChild("Image").gameObject.SetActive(true);
                    }
                    break;
            }
            // Frees textures of images that are no longer shown.
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 获取产品大图
    /// </summary>
    private Sprite GetBigImage(string fileName)
    {
        try
        {
            // LoadImage resizes the 1x1 placeholder to the image's own size; the sprite covers the
            // whole texture with its pivot at the bottom-left.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            texture.LoadImage(System.IO.File.ReadAllBytes(GlobeClass.GetProduct_Path() + "/" + fileName));
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
        catch
        {
            return null;
        }
    }

    #endregion

    #region 返回按钮回到选型主界面
    /// <summary>
    /// 返回
    /// </summary>
    public void Back()
    {
        // Acts only while the detail panel is open. It clears the image, the labels, the QR
        // texture and ContentNode, then shows the list panel for the current kind again.
        if (ProductContent.gameObject.activeSelf)
        {
            ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = null;
            ContentNode = null;
            ProductContent.transform.FindChild("ProductText/XilieName").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.Find("QrCodeImage").GetComponent<RawImage>().texture = null;
            if (SelectXiLie1Id == "1079")
            {
                ProductPanel.SetActive(true);
            }
            else
            {
                YXPanel.SetActive(true);
            }
            ProductContent.SetActive(false);
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region 产品收藏
    /// <summary>
    /// 获取当前账户收藏产品列表流程
    /// </summary>
    public void Conllection_Click()
    {
        // Favourites are fetched only when Loginway is "1"; any other mode gets the offline
        // message.
        if (UserDataHelper.Loginway == "1")
        {
            StartCoroutine("GetConllection");
        }
        else
        {
            UguiMessageBox.Show("提示", "当前是离线登录状态，请打开网络并重新登录！");
        }
    }

    private IEnumerator GetConllection()
    {
        // Posts the action name, user name and brand to LoginController.NetworkApi, and closes the
        // waiting box once the request finishes, whether it succeeded or failed.
        UguiWaitingBox.Show("获取数据...");
        WWWForm Message = new WWWForm();
        Message.AddField("a", "Get_Userfavorite");

        Message.AddField("username", UserDataHelper.User_Name);
        Message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, Message);
        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT = new XmlDocument();
            // With no resolver, external resources referenced by the reply are not fetched while
            // parsing.
            XDT.XmlResolver = null;
            XDT.LoadXml(NetworkObject.text);
            // Each child of the root "note" element is one favourite, carrying an id and a proid.
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;

            ArrayList Items = new ArrayList();
            // The shared list is cleared before refilling so it mirrors only this reply; entries
            // are keyed by proid with the favourite id as value.
            ProductConllection.ConllectionList.Clear();
            foreach (XmlNode node in nodes)
            {
                Items.Add(new ProductConllectionItem(node.Attributes["id"].Value, node.Attributes["proid"].Value));
                ProductConllection.ConllectionList.Add(node.Attributes["proid"].Value, node.Attributes["id"].Value);
            }
            ProductConllection.ShowProductConllection(Items);
        }
        else
        {
            // On a network error, the shared favourites list is left unchanged.
            UguiMessageBox.Show("提示", "获取失败，请重试");
        }
    }
    #endregion
}

/// <summary>
/// 产品的基本信息
/// </summary>
public struct ProductInformation
{
    public string Product_ID;
    public string Product_Name;
    public string Product_Path;
    public ProductInformation(string id,string name,string path)
    {
        Product_ID = id;
        Product_Name = name;
        Product_Path = path;
    }
}

/*
 * Runs a product picker window. It lists menu nodes whose parentid equals XiLie1Pid as a first row
 * of toggles and lets the user drill into a second row of child menus. It then fills PList with
 * the products under the chosen leaf menu, leaving out any cid already in the Hashtable given to
 * Show. Menus and products come from GlobeClass.ProductMenuNodes and ProductNodes, matched on the
 * tid, parentid, cid, title and src attributes. XiLiePid records which menu's children the second
 * row shows, so BackProXilie can climb back one level. A title search is an alternative filter,
 * and AddProduct passes the selected keys to ManageOrderController.Init.AddProductInList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;

public class ManageAddProductController : MonoBehaviour {
    #region 变量
    public static string ProductId;//用来存储要编辑产品的id为空则是新建产品

    /// <summary>
    /// Holds the first instance that ran Awake; later instances leave it unchanged.
    /// </summary>
    public static ManageAddProductController Init;
    public GameObject AddProductWindows;
    //两列列表
    public static string XiLie1Pid = "6";
    public GameObject XiLie1;
    public RectTransform XiLie1List;
    public GameObject XiLie1More;
    public ManageSelectProductPage PList;

    public GameObject Xilie1Back;
    public GameObject XiLie2;
    public GameObject XiLie2More;
    public RectTransform XiLie2List;

    /// <summary>
    /// Set to the clicked leaf menu's title, with arrow marks removed for first-row entries.
    /// </summary>
    private string XilieName = string.Empty;//点击保存时系列名称
    /// <summary>
    /// Menu id whose children the second row shows, or XiLie1Pid while the first row is showing.
    /// </summary>
    private string XiLiePid = string.Empty;

    /// <summary>
    /// Products already in the order, keyed by cid; both product lists skip any product whose cid
    /// is a key here, so Show must set it before any list is built.
    /// </summary>
    private Hashtable OrderProductList;

    #endregion
    #region 初始化
    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }
    public void Show(Hashtable Products)
    {
        OrderProductList = Products;
        AddProductWindows.SetActive(true);
        // Opens at the first row, however deep the last visit went.
        XiLie1.SetActive(true);
        XiLie2.SetActive(false);
        // Stays hidden until GetXiLie1 has counted the new rows.
        XiLie1More.SetActive(false);
        CreatXiLie1();
    }
    #endregion
    #region 新建两列选择产品列表
    private void CreatXiLie1()
    {
        // Resetting to the top-level id keeps BackProXilie in step after Show reopens the window.
        XiLiePid = XiLie1Pid;
        StartCoroutine(GetXiLie1());
    }
    //获取指定ID的最子节点
    public string GetChildMenu(string id) {
        // Follows the first child found at each level down to a menu with no children and returns
        // its tid. Example: if A has children B and C, and B has child D with no children,
        // GetChildMenu(A) returns D.
        string leafId = string.Empty;
        foreach (XmlNode product in GlobeClass.ProductMenuNodes)
        {
            if (product.Attributes["parentid"].Value == id)
            {
                leafId = GetChildMenu(product.Attributes["tid"].Value);
                break;
            }
        }
        // Still empty only when id has no child, so id itself is the leaf.
        if (leafId == string.Empty)
        {
            leafId = id;
        }
        return leafId;
    }
    //获得系列1
    private IEnumerator GetXiLie1()
    {
        // Rebuilds the first row from scratch, one toggle per matching menu node in document
        // order. It then loads the products of the first entry's deepest first descendant without
        // turning that toggle on.
        ClearList(XiLie1List);
        //获取表格
        GlobeClass.SetProductMenuAndContent();
        // The node list is read only after the GlobeClass refresh above, so each Show works on
        // current menu data.
        foreach (XmlNode menu in GlobeClass.ProductMenuNodes)
        {
            if (menu.Attributes["parentid"].Value == XiLie1Pid)
            {
                GameObject Menu = (GameObject)Instantiate(Resources.Load("Prefabs/ProductXiLie1Base"));
                Menu.name = menu.Attributes["tid"].Value;
                // The ◀ mark shows an unselected entry; XiLie1_Click swaps it to ▶ while a leaf
                // entry is selected.
                Menu.GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>().text = menu.Attributes["title"].Value + "  ◀";
                // Sharing the list's ToggleGroup means turning one toggle on turns the previous
                // one off, which runs XiLie1_Click's off branch for it.
                Menu.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
                Menu.GetComponent<RectTransform>().SetParent(XiLie1List, false);
                Menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                Menu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                Menu.GetComponent<Toggle>().isOn = false;
                Menu.GetComponent<ToggleValueChange>().ValueChange += XiLie1_Click;

            }
        }
        if (XiLie1List.childCount > 0)
        {
            // More than five first-row entries shows the scroll button.
            if (XiLie1List.childCount > 5)
            {
                XiLie1More.SetActive(true);
            }
            else
            {
                XiLie1More.SetActive(false);
            }
            //模拟点击第一个产品系列
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(860, 49), 0.5f);
            // Walking GetChildMenu means a first entry that has sub-menus still fills PList with
            // products.
            yield return StartCoroutine(GetProduct(GetChildMenu(XiLie1List.GetChild(0).name)));
        }
        else
        {
            // With no first-row entries, no product load happens and only a message box appears.
            UguiMessageBox.Show("提示", "暂无产品", UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// Turning on a leaf locks it, so it cannot be clicked off again, flips its mark and loads its
    /// products. Turning on a menu with children opens the second row instead, and the toggle is
    /// set back to off.
    /// </summary>
    private void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                Tog.transform.Find("Text").GetComponent<Text>().text = Tog.transform.Find("Text").GetComponent<Text>().text.Replace("◀", "▶");
                XiLie2.gameObject.SetActive(false);
                // Example: "Sofa  ▶" becomes "Sofa  "; the two spaces added in GetXiLie1 stay in
                // the name.
                XilieName = Tog.transform.FindChild("Text").GetComponent<Text>().text.Replace("◀", string.Empty).Replace("▶", string.Empty);
                //获取该节点的产品
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                // Recorded so BackProXilie returns from this menu's children.
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Text").GetComponent<Text>().text);
                Tog.isOn = false;
            }
        }
        else
        {
            // Reached when the group turns this toggle off; it is unlocked and gets its ◀ mark
            // back.
            Tog.interactable = true;
            Tog.transform.Find("Text").GetComponent<Text>().text = Tog.transform.Find("Text").GetComponent<Text>().text.Replace("▶", "◀");
        }
    }
    /// <summary>
    /// True when any menu node names id as its parentid, meaning the menu has sub-menus; product
    /// nodes are not checked.
    /// </summary>
    private bool IsHaveMenuTwo(string id)
    {
        bool result = false;
        foreach (XmlNode product in GlobeClass.ProductMenuNodes)
        {
            if (product.Attributes["parentid"].Value == id)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren is what makes
    /// childCount read zero at once. The builders rely on this when they count the rows they add
    /// right after.
    /// </summary>
    private void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    #endregion





    #region 列表滚动按钮
    /// <summary>
    /// Pages left by 860, the width GetXiLie1 tweens the ScrollView to, clamping at the content's
    /// end. Example: sizeDelta.x 3000 at x -860 gives 1720 &lt; 2140, so it moves to -1720; at
    /// -1720, 2580 is not below 2140, so it stops at -2140.
    /// </summary>
    public void XiLie1More_Click()
    {
        if (Mathf.Abs(XiLie1List.anchoredPosition.x) + 860 < XiLie1List.sizeDelta.x - 860)
        {
            XiLie1List.DOAnchorPosX(XiLie1List.anchoredPosition.x - 860, 0.3f);
        }
        else
        {
            XiLie1List.DOAnchorPosX(-(XiLie1List.sizeDelta.x - 860), 0.3f);
        }
    }

    /// <summary>
    /// Same paging as XiLie1More_Click, using 630, the width GetXiLie2 tweens its ScrollView to.
    /// </summary>
    public void XiLie2More_Click()
    {
        if (Mathf.Abs(XiLie2List.anchoredPosition.x) + 630 < XiLie2List.sizeDelta.x - 630)
        {
            XiLie2List.DOAnchorPosX(XiLie2List.anchoredPosition.x - 630, 0.3f);
        }
        else
        {
            XiLie2List.DOAnchorPosX(-(XiLie2List.sizeDelta.x - 630), 0.3f);
        }
    }
    #endregion

    #region 生成系列2
    /// <summary>
    /// Hides the first row, shows the Back control and builds id's children. text comes either from
    /// a first-row toggle, whose "  ◀" becomes ▶, or from a second-row label or GetXiliePid title,
    /// which has no mark, so "  ▶" is appended.
    /// </summary>
    private void CreatXiLie2(string id, string text)
    {
        XiLie1.SetActive(false);
        XiLie2.gameObject.SetActive(true);
        Xilie1Back.SetActive(true);
        if (text.Contains("◀"))
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text = text.Replace("◀", "▶");
        }
        else
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text = text + "  ▶";
        }
        StartCoroutine(GetXiLie2(id));
    }
    //获取系列2列表
    private IEnumerator GetXiLie2(string id)
    {
        // Collapsing the width to zero first lets the tween to 630 replay the opening animation.
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta=new Vector2(0,49);
        ClearList(XiLie2List);
        foreach (XmlNode menu in GlobeClass.ProductMenuNodes)
        {
            if (menu.Attributes["parentid"].Value == id)
            {
                GameObject Menu = (GameObject)Instantiate(Resources.Load("Prefabs/ProductXiLie2Base"));
                Menu.name = menu.Attributes["tid"].Value;
                Menu.GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>().text = menu.Attributes["title"].Value;
                Menu.GetComponent<Toggle>().group = XiLie2List.GetComponent<ToggleGroup>();
                Menu.GetComponent<RectTransform>().SetParent(XiLie2List, false);
                Menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                Menu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                Menu.GetComponent<ToggleValueChange>().ValueChange += XiLie2_Click;
                Menu.GetComponent<Toggle>().isOn = false;
            }

        }
        if (XiLie2List.childCount > 0)
        {
            // More than four entries shows the second-row scroll button.
            if (XiLie2List.childCount > 4)
            {
                XiLie2More.SetActive(true);
            }
            else
            {
                XiLie2More.SetActive(false);
            }
        }
        yield return null;
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(630, 49), 0.5f);
    }
    /// <summary>
    /// Mirrors XiLie1_Click without arrow marks: a leaf is locked and loads its products, while a
    /// menu with children replaces the second row with its own children, to any depth.
    /// </summary>
    private void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                XilieName = Tog.transform.FindChild("Text").GetComponent<Text>().text;
                //获取该节点的产品
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Text").GetComponent<Text>().text);
                Tog.isOn = false;
            }
        }
        else
        {
            // Only the lock is lifted, since second-row labels carry no mark.
            Tog.interactable = true;
        }

    }
    //搜索该ID下的已知父类
    private string[] GetXiliePid(string id)
    {
        // Returns id's parentid and that parent's title. If id has no node, the first entry stays
        // XiLie1Pid; if the parent has no node, the title stays null. Example: for second-row menu
        // B under first-row menu A, it returns A's tid and title.
        string[] result = new string[2] { XiLie1Pid, null };
        //获取这个系列的父系列
        foreach (XmlNode menu in GlobeClass.ProductMenuNodes)
        {
            if (menu.Attributes["tid"].Value == id)
            {
                result[0] = menu.Attributes["parentid"].Value;
                break;
            }
        }
        //获取系列1的名称
        foreach (XmlNode menu in GlobeClass.ProductMenuNodes)
        {
            if (menu.Attributes["tid"].Value == result[0])
            {
                result[1] = menu.Attributes["title"].Value;
                break;
            }
        }
        return result;
    }
    #endregion
    #region 返回选择产品系列
    /// <summary>
    /// 返回按钮
    /// </summary>
    public void BackProXilie()
    {
        // Climbs one level: a parent equal to XiLie1Pid reshows the first row, and any other
        // parent has its children rebuilt in the second row under its title.
        string[] result=GetXiliePid(XiLiePid);
        XiLiePid = result[0];
        if (XiLiePid == XiLie1Pid)
        {
            // Reset to zero so the tween to 860 replays the opening animation.
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(860, 49), 0.5f);
            XiLie1.SetActive(true);
            XiLie2.SetActive(false);
        }
        else
        {
            CreatXiLie2(result[0], result[1]);
        }
        
        
    }
    //获取产品列表
    private IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();
        foreach (XmlNode product in GlobeClass.ProductNodes)
        {


            if (product.Attributes["parentid"].Value == parentid && !OrderProductList.Contains(product.Attributes["cid"].Value))
            {

                products.Add(new ProductInformation(product.Attributes["cid"].Value, product.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() +"/"+ product.Attributes["src"].Value)));
            }
        }

        PList.SetItems(products);
        yield return null;
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
    }
    #endregion
    #region 搜索产品
    /// <summary>
    /// An empty field leaves the current list as it is.
    /// </summary>
    public void SelectProduct(InputField SelectText)
    {
        if (SelectText.text != string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }
    private IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        foreach (XmlNode product in GlobeClass.ProductNodes)
        {
            // A case-insensitive substring test on the title, so "so" matches "Sofa"; products
            // already in the order are skipped, as in GetProduct.
            if ((product.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper())) && !OrderProductList.Contains(product.Attributes["cid"].Value))
            {
                products.Add(new ProductInformation(product.Attributes["cid"].Value, product.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + product.Attributes["src"].Value)));
            }
        }
        // Unlike GetProduct, no match keeps PList's previous items and only shows a notice.
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的产品！", UguiMessageButtonStyle.Ok);
        }
        else
        {
            PList.SetItems(products);
        }
        Resources.UnloadUnusedAssets();
    }
    #endregion
    #region 关闭和确认
    public void AddProduct()
    {
        if (PList.SelectProduts.Count > 0)
        {
            // Keys are copied out first because CloseAddProductWindows clears SelectProduts before
            // the order controller gets them.
            ArrayList AddProductList=new ArrayList();
            foreach (DictionaryEntry SelectedProduct in PList.SelectProduts)
            {
                AddProductList.Add(SelectedProduct.Key);
            }
            CloseAddProductWindows();
            ManageOrderController.Init.AddProductInList(AddProductList);
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择要添加的产品");
        }

    }
    /// <summary>
    /// Turns off every item toggle, empties the selection and steps the menu rows back one level
    /// before hiding the window; Show resets the rows to the top on the next open.
    /// </summary>
    public void CloseAddProductWindows()
    {
        for (int i = 0; i < PList.GameObjectItems.Length; i++)
        {
            PList.GameObjectItems[i].GetComponent<Toggle>().isOn = false;
        }
        PList.SelectProduts.Clear();
        BackProXilie();
        AddProductWindows.SetActive(false);
    }
    #endregion
}

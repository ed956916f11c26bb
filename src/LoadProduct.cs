/*
 * Builds the series list from the product menu. A series is added only when some product has its
 * id as parent id, plus a custom-products entry when the user has products of their own. Turning a
 * series on fills the product list with its products and restarts the grid. Turning a product on
 * loads its large image and makes it the selected texture, sized by the product's size attribute.
 * Every lookup scans GlobeClass.ProductNodes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;

/// <summary>
/// 设计界面的产品面板：产品系列与产品（含用户自己的产品），选中产品即作为铺贴纹理
/// </summary>
public class LoadProduct : MonoBehaviour {
    public static LoadProduct LoadProductObject;
    /// <summary>
    /// 产品类型：public（砖）、yaoxian、shiying、beijingqiang
    /// </summary>
    [System.NonSerialized]
    public string ProductType = "public";
    /// <summary>
    /// 选中的系列
    /// </summary>
    [System.NonSerialized]
    public string XilieName = string.Empty;
    public RectTransform XilieList;
    public RectTransform ProductList;
    public ScrollViewGrid Grid;
    public GameObject XilieBase;
    public GameObject ProductBase;

    void Awake() {
        LoadProductObject = this;
    }

    void Start() {
        GlobeClass.SetProductMenuAndContent();
        CreatXilie();
    }

    /// <summary>
    /// 系列：有产品的菜单项，用户有自己的产品时再加“自定义产品”
    /// </summary>
    void CreatXilie() {
        GlobeClass.ClearList(XilieList);
        foreach (XmlNode node in GlobeClass.ProductMenuNodes) {
            if (HaveProduct(node.Attributes["tid"].Value)) {
                AddXilie(node.Attributes["tid"].Value, node.Attributes["title"].Value);
            }
        }
        if (HaveProduct(GlobeClass.UserProductPid)) {
            AddXilie(GlobeClass.UserProductPid, "自定义产品");
        }
        // The first series is switched on, so a series is selected whenever the list is not empty.
        if (XilieList.childCount > 0) {
            XilieList.GetChild(0).GetComponent<Toggle>().isOn = true;
        }
    }

    void AddXilie(string id, string title) {
        GameObject go = Instantiate(XilieBase) as GameObject;
        go.name = id;
        go.transform.FindChild("Label").GetComponent<Text>().text = title;
        go.transform.SetParent(XilieList, false);
        go.GetComponent<Toggle>().group = XilieList.GetComponent<ToggleGroup>();
        go.GetComponent<ToggleValueChange>().ValueChange += Xilie_Click;
    }

    bool HaveProduct(string parentId) {
        foreach (XmlNode node in GlobeClass.ProductNodes) {
            if (node.Attributes["parentid"].Value == parentId)
                return true;
        }
        return false;
    }

    void Xilie_Click(Toggle Tog) {
        if (Tog.isOn) {
            // The active series is made non-interactable so clicking it again cannot turn it off;
            // it becomes interactable again once it is turned off.
            Tog.interactable = false;
            XilieName = Tog.name;
            ShowProduct(Tog.name);
        } else {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 列出系列下的产品，缩略图由ScrollViewGrid按可见范围加载
    /// </summary>
    void ShowProduct(string parentId) {
        GlobeClass.ClearList(ProductList);
        bool IsUser = parentId == GlobeClass.UserProductPid;
        foreach (XmlNode node in GlobeClass.ProductNodes) {
            if (node.Attributes["parentid"].Value != parentId)
                continue;
            GameObject go = Instantiate(ProductBase) as GameObject;
            go.name = node.Attributes["cid"].Value;
            go.transform.FindChild("MainPanel/ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
            // User products take their thumbnail from the user folder and all others from the
            // product folder.
            go.GetComponent<ImageItem>().ImagePath = (IsUser ? GlobeClass.GetUserProduct_Path() : GlobeClass.GetProduct_Path()) + "/" + node.Attributes["src"].Value;
            go.GetComponent<ProductDrag>().ParentScrollRect = Grid.SR;
            go.transform.SetParent(ProductList, false);
            go.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
            go.GetComponent<ToggleValueChange>().ValueChange += Product_Click;
        }
        // Restarts the grid so that it loads the thumbnails of the new items.
        Grid.enabled = false;
        Grid.enabled = true;
    }

    void Product_Click(Toggle Tog) {
        if (Tog.isOn) {
            foreach (XmlNode node in GlobeClass.ProductNodes) {
                // The series is matched too, so a cid found in more than one series resolves to
                // the node of the series on show.
                if (node.Attributes["cid"].Value == Tog.name && node.Attributes["parentid"].Value == XilieName) {
                    StartCoroutine(SelectProduct(node));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 加载产品大图，按产品规格（宽X高mm）设为铺贴纹理
    /// </summary>
    IEnumerator SelectProduct(XmlNode node) {
        bool IsUser = node.Attributes["parentid"].Value == GlobeClass.UserProductPid;
        // User products use their puthumb image; the others use bigthumb.
        string ImagePath = IsUser ? GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value : GlobeClass.GetProduct_Path() + "/" + node.Attributes["bigthumb"].Value;
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(ImagePath));
        yield return LoadTexture;
        if (!string.IsNullOrEmpty(LoadTexture.error)) {
            UguiMessageBox.Show("提示", "产品图片加载失败");
            yield break;
        }
        Texture2D Tex = LoadTexture.texture;
        // Example: "600X300mm" becomes "600x300" and splits into 600 and 300, giving a 600x300
        // size. If the text does not split into two parts, the image's pixel size stays; a part
        // that is not a number gives 0.
        int Width = Tex.width, Height = Tex.height;
        string[] Size = node.Attributes["size"].Value.ToLower().Replace("mm", string.Empty).Split('x');
        if (Size.Length == 2) {
            int.TryParse(Size[0], out Width);
            int.TryParse(Size[1], out Height);
        }
        TextureController.UserTexture.SelectTextureName = node.Attributes["title"].Value;
        TextureController.UserTexture.SetSelectTexture(Tex, Width, Height);
    }

    /// <summary>
    /// 用户上传产品后刷新系列
    /// </summary>
    public void RefreshUserProduct() {
        CreatXilie();
    }
}

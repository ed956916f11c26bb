/*
 * Lists every product that the order does not already hold in a paged picker, and hands the cids
 * the user picks to OrderController.AddProductInList. Closing the window clears the picker's
 * selection, and that selection is shared with AddProduct.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// 设计界面的添加产品窗口（下单时）：列出订单中还没有的产品，选中后加入订单
/// </summary>
public class AddProductController : MonoBehaviour {
    public static AddProductController Init;
    public GameObject AddProductWindows;
    public SelectProductPage PList;

    void Awake() {
        if (Init == null) {
            Init = this;
        }
    }

    /// <summary>
    /// 打开窗口，Products为订单中已有的产品
    /// </summary>
    public void Show(Hashtable Products) {
        AddProductWindows.SetActive(true);
        GlobeClass.SetProductMenuAndContent();
        ArrayList products = new ArrayList();
        foreach (XmlNode product in GlobeClass.ProductNodes) {
            // A product is left out when its parent id is the user-product id, or when the order
            // table already has its cid or its title as a key.
            if (product.Attributes["parentid"].Value != GlobeClass.UserProductPid && !Products.Contains(product.Attributes["cid"].Value) && !Products.Contains(product.Attributes["title"].Value)) {
                products.Add(new ProductInformation(product.Attributes["cid"].Value, product.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + product.Attributes["src"].Value)));
            }
        }
        PList.SetItems(products);
    }

    public void AddProduct() {
        if (PList.SelectProduts.Count > 0) {
            // The keys are copied before CloseAddProductWindows clears SelectProduts, so the list
            // that is passed on is not emptied.
            ArrayList AddProductList = new ArrayList(PList.SelectProduts.Keys);
            CloseAddProductWindows();
            OrderController.Init.AddProductInList(AddProductList);
        } else {
            UguiMessageBox.Show("提示", "请选择要添加的产品");
        }
    }

    public void CloseAddProductWindows() {
        PList.SelectProduts.Clear();
        AddProductWindows.SetActive(false);
    }
}

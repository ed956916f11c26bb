/*
 * Opens the favorites window from a list of ProductConllectionItem values. It builds one row per
 * item by finding the node in GlobeClass.ProductNodes whose cid equals the item's product ID. Each
 * row is a clone of the list's first child, which stays hidden as the template. Close destroys the
 * window.
 */
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我的收藏：显示当前账户收藏的产品
/// </summary>
public class ProductConllection : MonoBehaviour {
    //收藏列表：产品ID → 收藏ID
    public static Hashtable ConllectionList = new Hashtable();

    //收藏产品列表，第一个子物体是产品模板
    public RectTransform List;

    /// <summary>
    /// 显示收藏的产品，标题和缩略图从产品目录中按产品ID查找
    /// </summary>
    public static void ShowProductConllection(ArrayList Items) {
        // A new window is created on every call, and no earlier one is closed here.
        GameObject ConllectionObject = Instantiate(Resources.Load("ProductConllection")) as GameObject;
        ConllectionObject.name = "ProductConllection";
        ProductConllection Show = ConllectionObject.GetComponent<ProductConllection>();
        GameObject ItemBase = Show.List.GetChild(0).gameObject;
        ItemBase.SetActive(false);
        GlobeClass.SetProductMenuAndContent();
        // Items whose product ID matches no node get no row. When a node matches, only the first
        // match is used, because of the break.
        foreach (ProductConllectionItem Item in Items) {
            foreach (XmlNode node in GlobeClass.ProductNodes) {
                if (node.Attributes["cid"].Value == Item.Product_ID) {
                    GameObject go = Instantiate(ItemBase, Show.List, false);
                    go.name = Item.Product_ID;
                    go.transform.Find("ProductName").GetComponent<Text>().text = "编号：" + node.Attributes["title"].Value;
                    string Image = GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value;
                    // When the thumbnail file is missing, the row keeps the template's image.
                    if (File.Exists(Image)) {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(GlobeClass.LoadTextureByPath(Image), 210, 100);
                    }
                    go.SetActive(true);
                    break;
                }
            }
        }
    }

    public void Close() {
        Destroy(gameObject);
    }
}

/// <summary>
/// 收藏的产品：收藏ID和产品ID
/// </summary>
public struct ProductConllectionItem
{
    public string Conllection_ID;
    public string Product_ID;
    public ProductConllectionItem(string id, string proid)
    {
        Conllection_ID = id;
        Product_ID = proid;
    }
}

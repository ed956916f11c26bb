/*
 * Shows a paged grid of products to pick from, five per row, by overriding PageListBase's sizing,
 * clearing, page-animation and filling hooks. SetProduct fills the pooled GameObjectItems with
 * each product's image and name. Select_Click keeps the picked product IDs in SelectProduts. That
 * table is not cleared when pages change, so ticks come back when a product is shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class ManageSelectProductPage : PageListBase {

    public RectTransform AdaptPanel;
    public Hashtable SelectProduts=new Hashtable();
    public override void AdaptiveScreen()
    {
        // The height left for the grid is the scaled scene height less the panel's top and bottom
        // offsets and a further 170 units.
        float FreeHeight = GlobeClass.GetScaleSceneHeight() - Mathf.Abs (AdaptPanel.offsetMax.y) - Mathf.Abs (AdaptPanel.offsetMin.y)-170;
        int Row = Mathf.FloorToInt(FreeHeight / (List.GetComponent<GridLayoutGroup>().cellSize.y + List.GetComponent<GridLayoutGroup>().spacing.y));
        // The last row needs no spacing below it, so a leftover taller than one cell still fits a
        // row. With FreeHeight 740, cell 168 and spacing 20, floor(740/188) is 3; the leftover 176
        // exceeds 168, and the 4 rows take 732.
        if (FreeHeight - (List.GetComponent<GridLayoutGroup>().cellSize.y + List.GetComponent<GridLayoutGroup>().spacing.y) * Row > List.GetComponent<GridLayoutGroup>().cellSize.y)
        {
            Row += 1;
        }
        // Five columns per row set the page size and the list width of 5 cells and 4 gaps.
        pageItems = Row * 5;
        float ListWidth = 5 * List.GetComponent<GridLayoutGroup>().cellSize.x + 4 * List.GetComponent<GridLayoutGroup>().spacing.x;
        float ListHeight = Row * List.GetComponent<GridLayoutGroup>().cellSize.y + (Row - 1) * List.GetComponent<GridLayoutGroup>().spacing.y;
        List.sizeDelta = new Vector2(ListWidth, ListHeight);
    }
    /// <summary>
    /// 清除列表项
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);
        // The name is reset before the toggle goes off, so the item no longer carries a product ID
        // when it is unticked.
        Item.name = "ProductBase";
        Item.transform.FindChild("ProductImage").GetComponent<Image>().sprite = null;
        Item.transform.FindChild("ProductName").GetComponent<Text>().text = string.Empty;
        Item.GetComponent<Toggle>().isOn = false;
    }
    /// <summary>
    /// 翻页下一页响应
    /// </summary>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 800 units left in 0.3 s and only then calls Complete.
        List.DOLocalMoveX(-800, 0.3f).OnComplete(() =>
        {
            Complete();
        });
    }
    /// <summary>
    /// 翻页上一页响应
    /// </summary>
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.DOLocalMoveX(800, 0.3f).OnComplete(() =>
        {
            Complete();
        });
    }
    /// <summary>
    /// 设置具体页码或列表项
    /// </summary>
    public override void SetPageOrItems(ArrayList Items)
    {
        StartCoroutine(SetProduct(Items));
    }
    IEnumerator SetProduct(ArrayList products)
    {
        yield return null;
        WWW LoadTexture = null;
        // pindex advances only when an image loads, so a product whose image fails is skipped and
        // later products move up into its slot.
        int pindex = 0;
        for (int i = 0; i < products.Count; i++)
        {
            ProductInformation product = (ProductInformation)products[i];
            Debug.Log(product.Product_Path);
            LoadTexture = new WWW(product.Product_Path);
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                // The item takes the product's name before its toggle is set from the kept
                // selection, so the Select_Click this fires keeps the selection as it is.
                GameObjectItems[pindex].name = product.Product_ID;
                if (SelectProduts.Contains(product.Product_ID))
                {
                    GameObjectItems[pindex].transform.GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    GameObjectItems[pindex].transform.GetComponent<Toggle>().isOn = false;
                }
                GameObjectItems[pindex].transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 168, 168);
                GameObjectItems[pindex].transform.FindChild("ProductName").GetComponent<Text>().text = "编号：" + product.Product_Name;
                GameObjectItems[pindex].SetActive(true);
                pindex++;
            }
            else
            {
                Debug.Log(LoadTexture.error);
            }
            LoadTexture.Dispose();
        }
        LoadTexture = null;
        // Switched off only after every product on the page has been tried.
        ColliderGamgObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 选择产品
    /// </summary>
    public void Select_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!SelectProduts.Contains(Tog.name))
            {
                // Keys are product IDs and values are null. The Contains checks keep repeated
                // events from throwing on Add or doing a needless Remove.
                SelectProduts.Add(Tog.name, null);
            }
        }
        else
        {
            if (SelectProduts.Contains(Tog.name))
            {
                SelectProduts.Remove(Tog.name);
            }
        }
    }
}

/*
 * Shows a page of products in a grid of four columns, filling reused slots from an ArrayList of
 * ProductInformation. AdaptiveScreen sizes the grid and sets pageItems from the free height.
 * SetPageOrItems then restarts a coroutine that downloads each thumbnail in turn and writes the
 * product ID into the slot's name. Collection_Click later sends that name to the server to
 * favourite the product. A success is stored in ProductConllection.ConllectionList, so a second
 * click on the same product only shows a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class ProductPage:PageListBase
{
    public float ParentPadding;
    public int ItemImageWidth=210;
    public int ItemImageHeight=100;
    public delegate void ItemClickEventHandler(Button Btn);
    public event ItemClickEventHandler Item_Click;
    /// <summary>
    /// Rows are counted from the height left after the rect's offsets and ParentPadding. A leftover
    /// taller than one cell adds a row, since the last row needs no trailing spacing. With Height
    /// 590, cell 100 and spacing 20: floor(590/120) is 4, the leftover 110 exceeds 100, so 5 rows
    /// and pageItems 20.
    /// </summary>
    public override void AdaptiveScreen()
    {
       GridLayoutGroup ListGridLayout = List.GetComponent<GridLayoutGroup>();
       float Height=GlobeClass.GetScaleSceneHeight()-Mathf.Abs(GetComponent<RectTransform>().offsetMax.y)-Mathf.Abs(GetComponent<RectTransform>().offsetMin.y)-ParentPadding;
       int CountV = Mathf.FloorToInt(Height / (ListGridLayout.cellSize.y + ListGridLayout.spacing.y));
       if (Height - (ListGridLayout.cellSize.y + ListGridLayout.spacing.y) * CountV > ListGridLayout.cellSize.y)
       {
           CountV ++;
       }
       pageItems = CountV * 4;
       // The list is resized to fit four columns and CountV rows exactly, counting the spacing
       // between cells and the layout padding.
       float SizeW = 4 * ListGridLayout.cellSize.x + 3 * ListGridLayout.spacing.x + ListGridLayout.padding.left + ListGridLayout.padding.right;
       float SizeH = CountV * ListGridLayout.cellSize.y + (CountV - 1) * ListGridLayout.spacing.y + ListGridLayout.padding.top + ListGridLayout.padding.bottom;
       List.sizeDelta = new Vector2(SizeW,SizeH);
    }
    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.FindChild("ProductName").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("ProductImage").GetComponent<Image>().sprite = null;
    }
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list to local x -1000 over AnimSpeed seconds and only then calls Complete;
        // ProPageAnimation mirrors this toward +1000.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000f, AnimSpeed).OnComplete((() =>
        {
            Complete();
        }));
    }
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000f, AnimSpeed).OnComplete((() =>
        {
            Complete();
        }));
    }
    public override void SetPageOrItems(ArrayList Items)
    {
        // The coroutine is started by name so it can be stopped by name, which keeps a fill still
        // downloading for the previous page from writing into the reused slots.
        StopCoroutine("ISetProduct");
        StartCoroutine("ISetProduct", Items);
    }

    /// <summary>
    /// Slots are filled in item order, each waiting for its own thumbnail download, so Items.Count
    /// must not exceed the number of slots. A failed download leaves that slot's sprite as it was.
    /// </summary>
    IEnumerator ISetProduct(ArrayList Items)
    {
        WWW LoadTexture=null;
        for (int i = 0; i < Items.Count; i++)
        {
            ProductInformation product=((ProductInformation)Items[i]);
            LoadTexture = new WWW(product.Product_Path);
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                GameObjectItems[i].transform.FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, ItemImageWidth, ItemImageHeight);
            }
            // The collection button is hidden when Loginway is "0" and shown for any other value.
            if (UserDataHelper.Loginway == "0")
            {
                GameObjectItems[i].transform.FindChild("Collection").gameObject.SetActive(false);
            }
            else 
            {
                GameObjectItems[i].transform.FindChild("Collection").gameObject.SetActive(true);
            }
            GameObjectItems[i].name = product.Product_ID;
            GameObjectItems[i].transform.FindChild("ProductName").GetComponent<Text>().text = "编号：" + product.Product_Name;
            GameObjectItems[i].SetActive(true);
        }
        LoadTexture = null;
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        
        // Runs once every slot is filled, freeing assets that no slot references any more.
        Resources.UnloadUnusedAssets();
    }
    public void ItemClick(Button Btn)
    {
        if (Item_Click != null)
        {
            Item_Click(Btn);
        }
    }

    public void Collection_Click(GameObject Item) 
    {
        string objPid = Item.name;
        if (!ProductConllection.ConllectionList.Contains(objPid))
        {
           StartCoroutine(UpdateCollection(objPid));
        }
        else
        {
            UguiMessageBox.Show("提示", "已经收藏过了");
        }
           
    }

    IEnumerator UpdateCollection(string Pid)
    {
        UguiWaitingBox.Show("添加到收藏...");
        WWWForm message = new WWWForm();
        message.AddField("a", "Add_Userfavorite");
        message.AddField("proid",Pid);
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi,message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is split on '*'. Code "1" stores Pid with the second field in the
            // collection list, "-1" shows the second field as a message, and any other code is
            // ignored.
            string[] Result = NetworkObject.text.Split('*');
            switch (Result[0])
            {
                case "1":
                    ProductConllection.ConllectionList.Add(Pid,Result[1]);
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", Result[1]);
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "添加失败，请检查网络连接");
        }
    }
}

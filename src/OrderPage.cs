/*
 * Lists orders page by page in pooled ManageOrderBase rows. Each row is filled from an OrderData
 * with its thumbnail, details and size. DeleteOrder asks for confirmation, and DeleteNetOrder
 * posts the delete request using the row's order id. On success it hands the row to the base
 * class's DeleteItem. DeleteFirstItem and DeleteUpdateItems are the hooks for clearing or
 * refilling rows after a removal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
public class OrderPage : PageListBase
{
    public GameObject MessageText;
    /// <summary>
    /// 自适应屏幕
    /// </summary>
    public override void AdaptiveScreen()
    {
        // Each row takes 100 units after 120 are kept back: 820 free units give floor(700 / 100) =
        // 7 rows per page.
        pageItems = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - 120) / 100);
    }
    /// <summary>
    /// 清除列表项
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        // Clears the row's content first, then hides it and gives back the pool name.
        Item.GetComponent<ManageOrderBase>().Clear();
        Item.SetActive(false);
        Item.name = "OrderBase";
    }
    /// <summary>
    /// 翻页下一页响应
    /// </summary>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 900 units left in 0.3 s and only then calls Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(-900, 0.3f).OnComplete(() =>
        {
            Complete();
        });
    }
    /// <summary>
    /// 翻页上一页响应
    /// </summary>
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(900, 0.3f).OnComplete(() =>
        {
            Complete();
        });
    }
    /// <summary>
    /// 设置具体页码或列表项
    /// </summary>
    public override void SetPageOrItems(ArrayList Items)
    {
        StartCoroutine(CreatItems(Items));
    }
    IEnumerator CreatItems(ArrayList Items)
    {
        // MessageText stays visible while the rows load, one WWW at a time.
        MessageText.SetActive(true);
        yield return null;
        WWW LoadTexture = null;
        for (int i = 0; i < Items.Count; i++)
        {
            OrderData OD = (OrderData)Items[i];
            // The row is named by OrderId, which DeleteNetOrder later sends as the id field. Each
            // Items entry fills the row with the same index, so GameObjectItems must hold at least
            // Items.Count rows.
            GameObjectItems[i].name = OD.OrderId;
            LoadTexture = new WWW(OD.OrderMinImage);
            yield return LoadTexture;
            string Size = string.Empty;
            // A size is shown only when both sides are set and non-zero; width 600 and height 300
            // give "600X300mm". Otherwise the size stays empty.
            if (OD.JSWidth != string.Empty && OD.JSWidth != "0" && OD.JSHeight != string.Empty && OD.JSHeight != "0")
            {
                Size = OD.JSWidth + "X" + OD.JSHeight + "mm";
            }
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                Sprite ImageSprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, 200);
                GameObjectItems[i].GetComponent<ManageOrderBase>().SetOrderInformation(OD.OrderNumber, OD.OrderTime, OD.OrderWay, OD.OrderTotal, OD.OrderPay, OD.OrderState, OD.CustomerName, OD.CustomerPhone, OD.CustomerAddress, ImageSprite, OD.OrderBigImage, Size, OD.JSTotal);
            }
            else
            {
                // A failed thumbnail still shows the row, with a null sprite.
                GameObjectItems[i].GetComponent<ManageOrderBase>().SetOrderInformation(OD.OrderNumber, OD.OrderTime, OD.OrderWay, OD.OrderTotal, OD.OrderPay, OD.OrderState, OD.CustomerName, OD.CustomerPhone, OD.CustomerAddress, null, OD.OrderBigImage, Size, OD.JSTotal);
            }
            GameObjectItems[i].SetActive(true);
        }
        MessageText.SetActive(false);
        ColliderGamgObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 删除订单
    /// </summary>
    public void DeleteOrder(GameObject Item)
    {
        // Only the Ok button starts the deletion; cancelling does nothing.
        UguiMessageBox.Show("提示", "您确定要删除该订单吗？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
        {
            if (Ubtn == UguiMessageButton.Ok)
            {
                StartCoroutine(DeleteNetOrder(Item));
            }
        });
    }
    /// <summary>
    /// 请求删除订单
    /// </summary>
    IEnumerator DeleteNetOrder(GameObject Item)
    {
        UguiWaitingBox.Show("订单删除中...");
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "orderdel");
        message.AddField("id", Item.name);
        message.AddField("username", UserDataHelper.User_Name);
        // Posts action orderdel with the order id and the current user name to
        // LoginController.NetworkApi.
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        // The waiting box closes before the result is checked, so it closes on a network error
        // too.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is '*'-separated. A leading "1" removes the row through DeleteItem, "-1"
            // shows the second field as the message, and any other code shows nothing.
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1"://成功
                    UguiMessageBox.Show("提示", "删除成功");
                    DeleteItem(Item);
                    break;
                case "-1"://失败
                    UguiMessageBox.Show("提示", Relust[1]);
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }
    /// <summary>
    /// 删除第一个列表项响应函数
    /// </summary>
    public override void DeleteFirstItem(GameObject Item)
    {
        // Only clears the row; nothing is reloaded into it.
        ClearItem(Item);
    }

    /// <summary>
    /// 删除列表项之后更新其他项
    /// </summary>
    /// <param name="index">更新开始的下标</param>
    /// <param name="ItemsIndex">更新数据集合开始的下标</param>
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        StartCoroutine(LoadItems(index, ItemsIndex));
    }
    /// <summary>
    /// Refills rows from index to the end of the page, using Items from ItemsIndex on, and clears
    /// rows once Items runs out. With pageItems 7, index 2, ItemsIndex 9 and 10 items, row 2 gets
    /// Items[9] and rows 3 to 6 are cleared.
    /// </summary>
    IEnumerator LoadItems(int index, int ItemsIndex)
    {
        // ColliderGamgObject and MessageText stay on for the whole refill and go off together at
        // the end.
        ColliderGamgObject.SetActive(true);
        MessageText.SetActive(true);
        yield return null;
        WWW LoadTexture = null;
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                OrderData OD = (OrderData)Items[ItemsIndex];
                GameObjectItems[i].name = OD.OrderId;
                LoadTexture = new WWW(OD.OrderMinImage);
                yield return LoadTexture;
                string Size = string.Empty;
                if (OD.JSWidth != string.Empty && OD.JSWidth != "0" && OD.JSHeight != string.Empty && OD.JSHeight != "0")
                {
                    Size = OD.JSWidth + "X" + OD.JSHeight + "mm";
                }
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    Sprite ImageSprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, 200);
                    GameObjectItems[i].GetComponent<ManageOrderBase>().SetOrderInformation(OD.OrderNumber, OD.OrderTime, OD.OrderWay, OD.OrderTotal, OD.OrderPay, OD.OrderState, OD.CustomerName, OD.CustomerPhone, OD.CustomerAddress, ImageSprite, OD.OrderBigImage, Size, OD.JSTotal);
                }
                else
                {
                    GameObjectItems[i].GetComponent<ManageOrderBase>().SetOrderInformation(OD.OrderNumber, OD.OrderTime, OD.OrderWay, OD.OrderTotal, OD.OrderPay, OD.OrderState, OD.CustomerName, OD.CustomerPhone, OD.CustomerAddress, null, OD.OrderBigImage, Size, OD.JSTotal);
                }
                GameObjectItems[i].SetActive(true);
                // ItemsIndex moves only on filled rows, so the rows take the remaining orders in
                // sequence.
                ItemsIndex++;
            }
            else
            {
                ClearItem(List.GetChild(i).gameObject);
            }
            // Waits a frame after every row, whether it was filled or cleared.
            yield return null;
        }
        MessageText.SetActive(false);
        ColliderGamgObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }
}

/*
 * Shows ModeItem entries in a paged set of reused slot GameObjects, loading each image from a
 * local file and showing an Add button when IsAll is true or a Delete button otherwise. Add_Click
 * inserts the item through UserDataHelper while its type has fewer than 50 modes. Delete_Click
 * removes it after confirmation while the type has more than 10. On success, both remove the item
 * from the page with DeleteItem. The class overrides PageListBase's slot clearing, page-turn
 * animation and post-delete shifting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;


public class SquarePage : PageListBase
{
    /// <summary>
    /// AddBtn is shown on filled slots when true, DeleteBtn when false.
    /// </summary>
    public bool IsAll = true;
    //跳转页面清除Item
    public override void ClearItem(GameObject Item)
    {
        // Resets a reused slot to empty: hidden, renamed, both buttons off and no texture, so
        // nothing of its previous item shows.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.Find("AddBtn").gameObject.SetActive(false);
        Item.transform.Find("DeleteBtn").gameObject.SetActive(false);
        Item.transform.Find("Image").GetComponent<RawImage>().texture = null;
    }
    public override void NextPageAnimation(Transform transform,ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the whole List 820 units left over AnimSpeed; ProPageAnimation slides it 820
        // right. Complete runs after the slide.
        List.GetComponent<RectTransform>().DOLocalMoveX(-820, this.AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(820, this.AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }  
#region 业务逻辑
    //加载首页所有数据
    public override void SetPageOrItems(ArrayList Items)
    {
        // Started by name, so it can also be stopped by name.
        StartCoroutine("ILoadItems", Items);
    }
    private IEnumerator ILoadItems(ArrayList Items)
    {
        //前提必须要条目数量和获得的条目数量一致
        WWW LoadTexture=null;
        // Images load one after another. Each slot is shown first and gets its texture once its
        // file finishes loading, and a failed load leaves it without one. Every entry must be a
        // ModeItem.
        for (int i = 0; i < Items.Count; i++)
        {
            ModeItem Item = (ModeItem)Items[i];
            GameObjectItems[i].name = Item.Mode_Name;
            if (IsAll)
            {
                GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
            }
            else
            {
                GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
            }
            GameObjectItems[i].SetActive(true);
            LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Item.Mode_Ipath));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
            }
        }
        LoadTexture = null;
        Resources.UnloadUnusedAssets();
    }
#endregion
#region 按钮事件
    public void Add_Click(GameObject Item)
    {
        // The count uses the type of Items[0], so the page's items are taken to share one type.
        // Example: 49 saved modes lets the add go ahead; 50 refuses it.
        if (UserDataHelper.GetModeSumByType(((ModeItem)base.Items[0]).Mode_Type) < 50)
        {
            int index = GetIndexInItems(Item);
            ModeItem CurrentItem = (ModeItem)base.Items[index];
            if (UserDataHelper.InsertMode(CurrentItem.Mode_Name, CurrentItem.Mode_Type))
            {
                DeleteItem(Item);
            }
            else
            {
                UguiMessageBox.Show("提示", "添加失败，请重试");
            }
            Resources.UnloadUnusedAssets();
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最多可以添加50个模型，请删除不需要的再添加");
        }
    }
    public void Delete_Click(GameObject Item)
    {
        // Needs more than 10 saved modes of the type, checked before the confirmation box: 11
        // allows the delete, 10 only shows a notice.
        if (UserDataHelper.GetModeSumByType(((ModeItem)base.Items[0]).Mode_Type) > 10)
        {
            UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.Ok)
                {
                    // The index is looked up only after the user confirms.
                    int index = GetIndexInItems(Item);
                    ModeItem CurrentItem = (ModeItem)base.Items[index];
                    if (UserDataHelper.DeleteModeByName(CurrentItem.Mode_Name))
                    {
                        DeleteItem(Item);
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "删除失败，请重试");
                    }
                }
            });
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最少需要10个以上才可以删除");
        }
    }
    public override void DeleteFirstItem(GameObject Item)
    {
        ClearItem(Item);
    }
    /// <summary>
    /// After a deletion, each slot from index copies the next slot's texture and name until
    /// ItemsIndex reaches Items.Count. Then that slot is cleared and shifting stops. Example: index
    /// 2, ItemsIndex 2, Items.Count 4 and more than five slots: slots 2 and 3 copy from 3 and 4,
    /// and slot 4 is cleared.
    /// </summary>
    public override void DeleteUpdateItems(int index,int ItemsIndex)
    {
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("Image").GetComponent<RawImage>().texture;
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    if (IsAll)
                    {
                        GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
                    }
                    GameObjectItems[i].SetActive(true);
                }
                else
                {
                    // The last slot has no neighbour to copy from, so its item is loaded from
                    // disk.
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
                }
            }
            else
            {
                ClearItem(GameObjectItems[i]);
                return;
            }
            ItemsIndex++;
        }
    }
    private IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        ModeItem Item = (ModeItem)Items[ItemIndex];
        // The last slot shows its new name and button at once; its image is replaced only when the
        // file loads without error.
        GameObjectItems[pageItems - 1].name = Item.Mode_Name;
        if (IsAll)
        {
            GameObjectItems[pageItems - 1].transform.Find("AddBtn").gameObject.SetActive(true);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("DeleteBtn").gameObject.SetActive(true);
        }
        GameObjectItems[pageItems - 1].SetActive(true);
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(Item.Mode_Ipath));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
    }

#endregion
}

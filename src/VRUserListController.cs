/*
 * Shows a list of user records six at a time, paging by buttons or by horizontal swipes.
 * VRUserItem holds one record; VRUserList takes an ArrayList of them, works out the page count,
 * and fills a fixed set of child slots one per frame in a coroutine, using a DOTween slide before
 * each page change. Swipes count only after a page has finished filling. VRUserPage does the same
 * item work as a PageListBase subclass, where each slot also has a Select toggle.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Stored in an ArrayList, so it is boxed, and readers unbox it with a cast that requires exactly
/// this type.
/// </summary>
public struct VRUserItem
{
    public string Id;
    public string Name;
    public string PhoneNumber;
    public string Password;
    public string State;//激活状态
    public VRUserItem(string id, string name, string phonenumber, string password, string state)
    {
        Id = id;
        Name = name;
        PhoneNumber = phonenumber;
        Password = password;
        State = state;
    }
}
public class VRUserList : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    //容纳物体的容器
    public RectTransform List;
    //总页数
    public Text PageSumText;
    //当前页码
    public Text PageIndexText;
    private int pageSum;
    //每页个数
    private int pageCount = 6;
    private ArrayList Items = new ArrayList();
    //页数下标
    private int pageIndex = 1;
    //是否可以换页
    private bool IsNextOrPro;

    //记录拖动前的X坐标
    private float oldx;
    //拖动后X坐标
    private float newx;

    public Button NextBtn;
    public Button ProBtn;

    //容器中的物体
    private GameObject[] ObjcetList;

    /// <summary>
    /// List must have at least pageCount children; the first six become the reusable slots.
    /// </summary>
    void Awake()
    {
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
            ObjcetList[i] = List.transform.GetChild(i).gameObject;
        ClearList();
        NextBtn.interactable = false;
        ProBtn.interactable = false;
    }
    public void SetItems(ArrayList list)
    {
        IsNextOrPro = false;
        StopAllCoroutines();

        Items = list;

        // Rounds up: 13 items give 13/6 = 2 with remainder 1, so 3 pages; 0 items give 0 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
            pageSum++;

        CreatScene(1);
    }
    private void CreatScene(int Index)
    {

        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;
        // With no pages both buttons are disabled; with one page both end up disabled because that
        // page is both first and last.
        if (pageSum == 0)
        {
            NextBtn.interactable = false;
            ProBtn.interactable = false;
        }
        else
        {
            NextBtn.interactable = true;
            ProBtn.interactable = true;

            if (pageIndex == pageSum)
                NextBtn.interactable = false;
            if (pageIndex == 1)
                ProBtn.interactable = false;
        }

        ClearList();

        ArrayList templist = new ArrayList();

        // Page 2 covers items 6 to 11; the loop stops early at the end of Items, so the last page
        // may be shorter.
        for (int i = (Index - 1) * pageCount; i < Index * pageCount; i++)
        {
            if (i < Items.Count)
                templist.Add(Items[i]);
            else
                break;
        }
        // Filling happens in a coroutine. IsNextOrPro stays false until it finishes, so swipes are
        // ignored while a page is still loading. A fill still running for an earlier page is stopped.
        StopAllCoroutines();
        StartCoroutine(SetScene(templist));
    }
    /// <summary>
    /// 使用IEnumerator的yield实现场景分批加载
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetScene(ArrayList templist)
    {
        // Waits one frame before filling, after ClearList has hidden every slot.
        yield return null;
        int pindex = 0;
        for (int i = 0; i < templist.Count; i++)
        {
            VRUserItem user = (VRUserItem)templist[i];
            // A slot missing one of the named children throws and is skipped without advancing
            // pindex, so the next user is written into the same slot.
            try
            {
                ObjcetList[pindex].name = user.Id;
                ObjcetList[pindex].transform.FindChild("NameText").GetComponent<Text>().text = "姓名：" + user.Name;
                ObjcetList[pindex].transform.FindChild("PhoneText").GetComponent<Text>().text = "手机号码：" + user.PhoneNumber;
                ObjcetList[pindex].transform.FindChild("Password").GetComponent<Text>().text = "邀请码：" + user.Password;
                ObjcetList[pindex].transform.FindChild("StateText").GetComponent<Text>().text = user.State;
                ObjcetList[pindex].SetActive(true);
                pindex++;
            }
            catch (System.Exception)
            {

            }
            yield return null;
        }
        // Swipes are accepted again only once the whole page is filled.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }
    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
    }
    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // The drag must exceed 20 pixels: dragging right goes back, dragging left goes
            // forward, for example 300 to 250 gives 50 and calls NextPage.
            if (oldx - newx < -20)
                ProPage();
            else if (oldx - newx > 20)
                NextPage();
        }
    }
    /// <summary>
    /// 下一页
    /// </summary>
    public void NextPage()
    {
        // The bound check keeps paging inside 1..pageSum whatever the button state.
        if (pageIndex + 1 <= pageSum)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Slides the list 500 units left over 0.3 seconds, rebuilds it with the next page,
            // then snaps it back to 0 at once.
            List.transform.DOLocalMoveX(-500, 0.3f, true).OnComplete(
                () =>
                {
                    CreatScene(pageIndex + 1);
                    List.transform.DOLocalMoveX(0, 0, true);
                    NextBtn.interactable = true;
                    ProBtn.interactable = true;
                });
        }
    }
    /// <summary>
    /// 上一页
    /// </summary>
    public void ProPage()
    {
        if (pageIndex - 1 >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Mirror of NextPage: slides right and loads the previous page.
            List.transform.DOLocalMoveX(500, 0.3f, true).OnComplete(
                () =>
                {
                    CreatScene(pageIndex - 1);
                    List.transform.DOLocalMoveX(0, 0, true);
                    NextBtn.interactable = true;
                    ProBtn.interactable = true;
                });
        }
    }
    /// <summary>
    /// Hides every slot and blanks its texts so that slots on a short page show nothing stale.
    /// </summary>
    public void ClearList()
    {
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.FindChild("NameText").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("PhoneText").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.FindChild("StateText").GetComponent<Text>().text = string.Empty;
        }
        Resources.UnloadUnusedAssets();
    }
}
public class VRUserPage : PageListBase
{
    /// <summary>
    /// 清理每个对象
    /// </summary>
    /// <param name="Item"></param>
    public override void ClearItem(GameObject Item)
    {
        // Besides hiding the slot and clearing its texts, this also turns off its Select toggle.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.FindChild("NameText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("PhoneText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("StateText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("Select").GetComponent<Toggle>().isOn = false;
    }
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list left over AnimSpeed and calls Complete when done, so the base class can
        // continue the page change.
        List.GetComponent<RectTransform>().DOLocalMoveX(-500, AnimSpeed).OnComplete(
            () =>
            {
                Complete();
            });
    }
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(500, AnimSpeed).OnComplete(
            () =>
            {
                Complete();
            });
    }
    /// <summary>
    /// 设置每个对象的内容
    /// </summary>
    /// <param name="ItemObject"></param>
    /// <param name="ItemData"></param>
    public override void SetItem(GameObject ItemObject, object ItemData)
    {
        // A wrong item type throws here, before the try, and is not caught.
        VRUserItem user = (VRUserItem)ItemData;
        try
        {
            ItemObject.name = user.Id;
            ItemObject.transform.FindChild("NameText").GetComponent<Text>().text = "姓名：" + user.Name;
            ItemObject.transform.FindChild("PhoneText").GetComponent<Text>().text = "手机号码：" + user.PhoneNumber;
            ItemObject.transform.FindChild("Password").GetComponent<Text>().text = "邀请码：" + user.Password;
            ItemObject.transform.FindChild("StateText").GetComponent<Text>().text = user.State;
            ItemObject.SetActive(true);
        }
        catch (System.Exception)
        {

        }
    }
    public void Select(Toggle Tog)
    {
        // Once a toggle is on it can't be clicked off; only code, such as ClearItem, turns it off
        // again.
        if (Tog.isOn)
            Tog.interactable = false;
        else
            Tog.interactable = true;
    }
}

/*
 * Base for paged lists that reuse a fixed set of slot objects under List. Items holds all the
 * data, and pageIndex and pageSum track the page. ShowPage clears the slots and hands the current
 * page's slice to SetPageOrItems. Subclasses supply slot clearing and the page-turn animations.
 * The completion callback clears the turning flag and changes the page, so a turn that never
 * completes blocks any further turns. The optional mask is shown while a page turns or fills and
 * is hidden by SetPageOrItems.
 */
using System.Collections;
using UnityEngine;

/// <summary>翻页动画结束时的回调，子类的翻页动画完成时调用它。</summary>
public delegate void ChangePageAmimationOnCompleteEvent();

/// <summary>
/// 分页列表基类：List 的前 pageItems 个子物体是复用的槽位，显示全部数据 Items 中的一页。
/// </summary>
public abstract class PageListBase : MonoBehaviour
{
    public int pageItems = 6;                  //每页个数（AdaptiveScreen 可以改写）
    public RectTransform List;                 //容器，槽位是它的直接子物体
    public float AnimSpeed = 0.3f;             //翻页动画时长
    public GameObject[] GameObjectItems;       //槽位，GameObjectItems[i] == List.GetChild(i)
    public GameObject ColliderGamgObject;      //翻页或加载时挡住输入的遮罩，可为空
    protected ArrayList Items = new ArrayList(); //全部数据（所有页）
    protected int pageIndex = 1;               //当前页码，从 1 开始
    protected int pageSum = 1;                 //总页数，至少为 1
    private bool isInited;
    private bool isTurning;

    protected virtual void Awake() { InitList(); }

    /// <summary>只执行一次（Awake，或更早的 SetItems/ClearItems）：自适应屏幕，收集槽位（不够时复制第一个）并清空。</summary>
    private void InitList()
    {
        if (isInited) return;
        isInited = true;
        AdaptiveScreen();
        if (pageItems < 1) pageItems = 1;
        // 没有模板子物体就没有槽位（预制体配置错误）
        GameObjectItems = new GameObject[List != null && List.childCount > 0 ? pageItems : 0];
        // Missing slots are copies of the first child: with pageItems 6 and 4 children, 2 copies
        // are added.
        for (int i = 0; i < GameObjectItems.Length; i++)
            GameObjectItems[i] = i < List.childCount ? List.GetChild(i).gameObject
                : Instantiate(List.GetChild(0).gameObject, List, false);
        // 多出来的子物体不属于任何槽位，隐藏掉
        for (int i = pageItems; List != null && i < List.childCount; i++)
            List.GetChild(i).gameObject.SetActive(false);
        ClearSlots();
    }

    /// <summary>子类在这里根据屏幕计算 pageItems、调整 List 大小。</summary>
    public virtual void AdaptiveScreen() { }
    /// <summary>清空并隐藏一个槽位。</summary>
    public abstract void ClearItem(GameObject Item);
    /// <summary>翻页动画（transform 为 List），完成时必须调用 Complete。</summary>
    public abstract void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete);
    public abstract void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete);

    /// <summary>用当前页的数据（只是这一页）填充槽位 0..Count-1。</summary>
    public virtual void SetPageOrItems(ArrayList Items)
    {
        // Slots beyond this page's data stay empty because ShowPage cleared all slots first.
        for (int i = 0; i < Items.Count && i < GameObjectItems.Length; i++)
            SetItem(GameObjectItems[i], Items[i]);
        if (ColliderGamgObject != null)
            ColliderGamgObject.SetActive(false);
    }

    /// <summary>填充一个槽位，默认 SetPageOrItems / DeleteUpdateItems 使用。</summary>
    public virtual void SetItem(GameObject ItemObject, object ItemData) { }
    /// <summary>删除了当前页唯一的一项时调用。</summary>
    public virtual void DeleteFirstItem(GameObject Item) { ClearItem(Item); }

    /// <summary>删除后刷新槽位 index 起：依次显示 Items[ItemsIndex++]，数据用完时清空该槽位并停止。</summary>
    public virtual void DeleteUpdateItems(int index, int ItemsIndex)
    {
        // Removing one item can empty only the last filled slot, so clearing that one and stopping
        // leaves the later slots as they already were: empty.
        for (int i = index; i < pageItems && i < GameObjectItems.Length; i++)
        {
            if (ItemsIndex >= Items.Count)
            {
                ClearItem(GameObjectItems[i]);
                break;
            }
            SetItem(GameObjectItems[i], Items[ItemsIndex++]);
        }
    }

    /// <summary>设置全部数据并显示第一页。保存的是副本，DeleteItem 不会改动调用者的列表。</summary>
    public void SetItems(ArrayList items)
    {
        InitList();
        Items = items != null ? new ArrayList(items) : new ArrayList();
        // isTurning is reset so turning works on the new data even if an earlier turn was cut
        // short.
        isTurning = false;
        // pageSum is Count divided by pageItems, rounded up, and at least 1: 13 items at 6 per
        // page give 3 pages, and 0 items give 1.
        UpdatePageSum();
        pageIndex = 1;
        ShowPage();
    }

    /// <summary>清空所有槽位和数据，回到第一页。</summary>
    public void ClearItems()
    {
        InitList();
        Items = new ArrayList();
        pageIndex = 1;
        pageSum = 1;
        ClearSlots();
    }

    /// <summary>下一页：播放动画，动画完成后换页。最后一页或正在翻页时无效。</summary>
    public void NextPage()
    {
        // pageIndex is read when the animation completes, not when it starts.
        if (pageIndex < pageSum && BeginTurn())
            NextPageAnimation(List, () => { ChangePage(pageIndex + 1); });
    }

    /// <summary>上一页：播放动画，动画完成后换页。第一页或正在翻页时无效。</summary>
    public void ProPage()
    {
        if (pageIndex > 1 && BeginTurn())
            ProPageAnimation(List, () => { ChangePage(pageIndex - 1); });
    }

    /// <summary>开始翻页：正在翻页时返回 false，否则打开遮罩。</summary>
    private bool BeginTurn()
    {
        if (isTurning) return false;
        isTurning = true;
        if (ColliderGamgObject != null) ColliderGamgObject.SetActive(true);
        return true;
    }

    private void ChangePage(int index)
    {
        isTurning = false;
        // The clamp keeps the page valid if pageSum has dropped during the animation.
        pageIndex = Mathf.Clamp(index, 1, pageSum);
        ShowPage();
        // 新页面加载好后容器回到原位
        List.localPosition = new Vector3(0, List.localPosition.y, List.localPosition.z);
    }

    /// <summary>槽位对应的数据在 Items 中的下标，不是槽位时返回 -1。</summary>
    public int GetIndexInItems(GameObject Item)
    {
        int slot = System.Array.IndexOf(GameObjectItems, Item);
        // Example: pageItems 6, page 3, slot 2 gives index 14.
        return slot < 0 ? -1 : (pageIndex - 1) * pageItems + slot;
    }

    /// <summary>从 Items 删除该槽位的数据并刷新当前页；当前页删空时回到上一页。</summary>
    public void DeleteItem(GameObject Item)
    {
        int index = GetIndexInItems(Item);
        if (index < 0 || index >= Items.Count) return;
        int slot = index - (pageIndex - 1) * pageItems;
        Items.RemoveAt(index);
        UpdatePageSum();
        // If items remain from this page's start on, the page refills from the deleted slot.
        // Example: pageItems 6, page 2 holding only index 6; after the removal Count 6 is not
        // above 6, so it falls back to page 1.
        if (Items.Count > (pageIndex - 1) * pageItems)
            DeleteUpdateItems(slot, index);
        else if (pageIndex > 1)
        {
            // 当前页删空了，回到上一页（不播放动画）
            pageIndex--;
            ShowPage();
        }
        else
            DeleteFirstItem(Item);
    }

    /// <summary>parent 下的槽位 Item 所显示的数据在 Items 中的下标（不只是本页的位置），不是其子物体时返回 -1。</summary>
    public int GetChildIndex(GameObject Item, RectTransform parent)
    {
        return Item.transform.parent == parent ? GetIndexInItems(Item) : -1;
    }

    //总页数 = ceil(Count / pageItems)，至少 1
    private void UpdatePageSum() { pageSum = Mathf.Max(1, (Items.Count + pageItems - 1) / pageItems); }

    /// <summary>清空槽位，打开遮罩，再用当前页的数据填充。</summary>
    private void ShowPage()
    {
        ClearSlots();
        if (ColliderGamgObject != null) ColliderGamgObject.SetActive(true);
        int start = (pageIndex - 1) * pageItems;
        // Example: 13 items at 6 per page, page 3 starts at 12 and takes 1; on an empty list the
        // count clamps to 0 and an empty page is shown.
        int count = Mathf.Clamp(Items.Count - start, 0, pageItems);
        // ArrayList.GetRange returns a view over Items, so it is copied before subclasses receive
        // it.
        SetPageOrItems(new ArrayList(Items.GetRange(start, count)));
    }

    private void ClearSlots()
    {
        for (int i = 0; i < GameObjectItems.Length; i++)
            ClearItem(GameObjectItems[i]);
    }
}

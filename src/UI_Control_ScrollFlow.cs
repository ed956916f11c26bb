/*
 * Lays its child items out in a row and scrolls them through a single Offset, placing item i at x
 * = i * ItemWidth - Offset. Dragging moves Offset with the pointer, and releasing snaps to the
 * nearest item and raises MoveEnd. Items forward clicks to Click, which raises ItemClick. Refresh
 * must run after the children change, since only Refresh collects the items and links them back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 横向滑动列表：子物体依次排开，每次显示一项；滑动结束时停在最近的一项并通知 MoveEnd，点击某项通知 ItemClick
/// </summary>
public class UI_Control_ScrollFlow : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    //相邻两项的间距
    public float ItemWidth = 1024;
    public event CallBack<UI_Control_ScrollFlow_Item> MoveEnd;
    public event CallBack<UI_Control_ScrollFlow_Item> ItemClick;

    private List<UI_Control_ScrollFlow_Item> Items = new List<UI_Control_ScrollFlow_Item>();
    /// <summary>
    /// Horizontal scroll position. A value of 0 shows the first item at x = 0, and k * ItemWidth
    /// shows item k.
    /// </summary>
    private float Offset;
    private float StartOffset;
    private Vector2 StartPosition;

    /// <summary>
    /// 重新收集子物体中的项，回到第一项
    /// </summary>
    public void Refresh() {
        Items.Clear();
        for (int i = 0; i < transform.childCount; i++) {
            UI_Control_ScrollFlow_Item Item = transform.GetChild(i).GetComponent<UI_Control_ScrollFlow_Item>();
            if (Item != null) {
                Item.Flow = this;
                Items.Add(Item);
            }
        }
        MoveTo(0);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        StartPosition = eventData.position;
        StartOffset = Offset;
    }

    public void OnDrag(PointerEventData eventData) {
        // Dragging left lowers the pointer's x and so raises Offset, which moves the items left
        // with the pointer.
        SetOffset(StartOffset - (eventData.position.x - StartPosition.x));
    }

    public void OnEndDrag(PointerEventData eventData) {
        OnDrag(eventData);
        // Example: with ItemWidth 1024 and Offset 1600 at release, 1600 / 1024 rounds to 2. Offset
        // becomes 2048 and item 2 sits at 0.
        MoveTo(Mathf.RoundToInt(Offset / ItemWidth));
    }

    private void MoveTo(int index) {
        if (Items.Count == 0) {
            return;
        }
        // Out-of-range indexes are clamped, so overshooting either end settles on the first or
        // last item. With no items nothing moves and MoveEnd is not raised.
        index = Mathf.Clamp(index, 0, Items.Count - 1);
        SetOffset(index * ItemWidth);
        if (MoveEnd != null) {
            MoveEnd(Items[index]);
        }
    }

    private void SetOffset(float offset) {
        Offset = offset;
        for (int i = 0; i < Items.Count; i++) {
            Items[i].transform.localPosition = new Vector3(i * ItemWidth - Offset, 0, 0);
        }
    }

    public void Click(UI_Control_ScrollFlow_Item Item) {
        if (ItemClick != null) {
            ItemClick(Item);
        }
    }
}

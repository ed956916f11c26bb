/*
 * Forwards drags on a scrollbar to a ScrollViewGrid. Begin records the pointer on the axis set by
 * MoveDirection, drag clears SVG.IsUpdate, and end restores it and hands the negated signed drag
 * distance to SVG.ScrollBarSetItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewGridScrollBar : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{
    //滚动方向
    public Direction MoveDirection;

    private float dragStartPosition;

    public ScrollViewGrid SVG;

    //开始拖拽事件
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (MoveDirection == Direction.Horizontal)
        {
            dragStartPosition = eventData.position.x;
        }
        else
        {
            dragStartPosition = eventData.position.y;
        }
    }

    //拖拽时
    public void OnDrag(PointerEventData eventData)
    {
        SVG.IsUpdate = false;
    }

    //结束拖拽事件
    public void OnEndDrag(PointerEventData eventData)
    {
        SVG.IsUpdate = true;
        if (MoveDirection == Direction.Horizontal)
        {
            // Negated, so a scrollbar drag selects the opposite SetItemLoadImage branch from a
            // content drag with the same pointer motion.
            SVG.ScrollBarSetItem(-(eventData.position.x - dragStartPosition));
        }
        else
        {
            SVG.ScrollBarSetItem(-(eventData.position.y - dragStartPosition));
        }
    }
}

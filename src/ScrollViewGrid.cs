/*
 * Decides which children of a GridLayoutGroup list, scrolled inside a mask, fall in a window
 * around the visible area. Every frame LateUpdate shows or hides each child's MainPanel by that
 * window. Separate coroutine passes set each child's ImageItem.IsLoadImage, enabling at most one
 * child per frame and ending with Resources.UnloadUnusedAssets. One pass runs on enable. Later
 * passes start when a drag ends on this object or when ScrollViewGridScrollBar reports a scrollbar
 * drag, and starting one stops any SetItemLoadImage pass still running. The window covers the mask
 * plus FrontCell cells before it and BackCell cells after it, on the axis chosen by MoveDirection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewGrid : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{

    // 绑定滚动的区域
    public RectTransform Mask;

    // 绑定滚动的List
    public RectTransform GridList;

    // 滚动方向
    public Direction MoveDirection;

    /// <summary>
    /// Pointer position on the scroll axis, in screen pixels, captured at drag start; OnEndDrag
    /// subtracts it to get the signed drag distance.
    /// </summary>
    private float dragStartPosition;

    //开启更新
    public bool IsUpdate = true;

    // 绑定滚动条
    public ScrollRect SR;

    //向前加载个数
    public int FrontCell = 1;
    //向后加载个数
    public int BackCell = 2;

    //设定速度达到多少后开始判断
    public float MoveVelocity = 100f;

    //开始拖拽事件
    public void OnBeginDrag(PointerEventData eventData)
    {
        //用于检测拖拽方向 y 1  x 0
        if (MoveDirection == Direction.Horizontal)
        {
            // Horizontal grids track only x and vertical grids only y, so the later subtraction
            // measures movement along the scroll axis alone.
            dragStartPosition = eventData.position.x;
        }
        else
        {
            dragStartPosition = eventData.position.y;
        }
    }

    private void OnEnable()
    {
        // Runs one initial pass that flags which children should load their image, using the grid
        // position at enable time.
        StartCoroutine("SetItemLoadImageByStart");
    }

    private void OnDisable()
    {
        // Stops a drag-triggered loading pass that is still stepping through children.
        StopCoroutine("SetItemLoadImage");
    }

    //拖拽时
    public void OnDrag(PointerEventData eventData)
    {
        // Marks a drag in progress; OnEndDrag sets it back before starting a pass, and
        // SetItemLoadImage reads it only once, when a pass begins.
        IsUpdate = false;
    }

    //结束拖拽事件
    public void OnEndDrag(PointerEventData eventData)
    {
        IsUpdate = true;
        // A pass still stepping through the children from an earlier drag would keep its old
        // window, so only the newest pass runs.
        StopCoroutine("SetItemLoadImage");
        // The signed distance (end minus start) picks the branch in SetItemLoadImage: positive
        // values take the first branch for each axis, zero and negative values the second.
        if (MoveDirection == Direction.Horizontal)
        {
            StartCoroutine("SetItemLoadImage", eventData.position.x - dragStartPosition);
        }
        else
        {
            StartCoroutine("SetItemLoadImage", eventData.position.y - dragStartPosition);
        }
    }

    //每帧刷新
    private void LateUpdate()
    {
        // Recomputes the window every frame and only toggles each child's MainPanel; the image
        // loading flags are left to the coroutine passes.
        if (MoveDirection == Direction.Horizontal)
        {
            float CellWidth = GridList.GetComponent<GridLayoutGroup>().cellSize.x;
            // Window in grid coordinates, with the grid's negated anchored x as the left edge of
            // the view. Example: anchoredPosition.x -300, cell width 100, FrontCell 1, BackCell 2
            // and mask width 800 give StartX 200 and EndX 1300.
            float StartX = -GridList.anchoredPosition.x - (CellWidth * FrontCell);
            float EndX = -GridList.anchoredPosition.x + Mask.rect.width + (CellWidth * BackCell);
            // A child is hidden as soon as either half-cell edge leaves the window: with
            // 200..1300, a child at x 250 (edges 200 and 300) is shown, and one at x 1260 (right
            // edge 1310) is hidden.
            for (int i = 0; i < GridList.childCount; i++)
            {
                //设置回收Toggle 状态
                if (GridList.GetChild(i).GetComponent<Toggle>() != null)
                {
                    if (GridList.GetChild(i).GetComponent<Toggle>().isOn == false)
                    {
                        GridList.GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                }
                //检测X轴边界 ，
                if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x + CellWidth / 2 > EndX
                    || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x - CellWidth / 2 < StartX)
                {
                    //超出边界回收两个Item
                    GridList.GetChild(i).transform.FindChild("MainPanel").gameObject.SetActive(false);
                }
                else
                {
                    // Each child needs a direct child named MainPanel; FindChild returns null
                    // otherwise and the gameObject access throws.
                    GridList.GetChild(i).transform.FindChild("MainPanel").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            float CellHeight = GridList.GetComponent<GridLayoutGroup>().cellSize.y;
            // Here EndY is the lower bound and StartY the upper one, widened by FrontCell cells
            // above and by the mask height plus BackCell cells below. Example: anchoredPosition.y
            // 200, cell height 100, FrontCell 1, BackCell 2 and mask height 600 give StartY -100
            // and EndY -1000.
            float StartY = -GridList.anchoredPosition.y + (CellHeight * FrontCell);
            float EndY = -(GridList.anchoredPosition.y + Mask.rect.height + (CellHeight * BackCell));

            for (int i = 0; i < GridList.childCount; i++)
            {
                // Unlike the horizontal test, a child is hidden only when it lies wholly outside,
                // with its upper edge below EndY or its lower edge above StartY. With the bounds
                // above, a child at y -50 (edges -100 and 0) is shown and one at y 20 (lower edge
                // -30) is hidden.
                if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + CellHeight / 2 < EndY
                    || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - CellHeight / 2 > StartY)
                {
                    //超出边界回收两个Item
                    GridList.GetChild(i).transform.FindChild("MainPanel").gameObject.SetActive(false);
                }
                else
                {
                    GridList.GetChild(i).transform.FindChild("MainPanel").gameObject.SetActive(true);
                }
            }
        }
    }

    //开始时初始化
    IEnumerator SetItemLoadImageByStart()
    {
        // The bounds are taken once, before any yield, and used for the whole pass even if the
        // grid scrolls during it.
        if (MoveDirection == Direction.Horizontal)
        {
            float CellWidth = GridList.GetComponent<GridLayoutGroup>().cellSize.x;
            float StartX = -GridList.anchoredPosition.x - (CellWidth * FrontCell);
            float EndX = -GridList.anchoredPosition.x + Mask.rect.width + (CellWidth * BackCell);

            for (int i = 0; i < GridList.childCount; i++)
            {
                //检测X轴边界 ，
                if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x + CellWidth / 2 > EndX
                    || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x - CellWidth / 2 < StartX)
                {
                    //超出边界则回收Item
                    GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                }
                else
                {
                    // Yielding before each enable spreads image loads over frames, one child per
                    // frame, while children outside the window are disabled without waiting.
                    yield return null;
                    GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                }
            }
        }
        else
        {
            float CellHeight = GridList.GetComponent<GridLayoutGroup>().cellSize.y;
            float StartY = -GridList.anchoredPosition.y + (CellHeight * FrontCell);
            float EndY = -(GridList.anchoredPosition.y + Mask.rect.height + (CellHeight * BackCell));

            for (int i = 0; i < GridList.childCount; i++)
            {
                // Same whole-cell-outside test as the vertical branch of LateUpdate.
                if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + CellHeight / 2 < EndY
                    || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - CellHeight / 2 > StartY)
                {
                    //超出边界回收两个Item
                    GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                }
                else
                {
                    yield return null;
                    GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                }
            }
        }
        // Asks Unity to unload assets nothing references any more, once per completed pass.
        Resources.UnloadUnusedAssets();
    }

    //拖动ScrollBar时刷新
    public void ScrollBarSetItem(float dic)
    {
        // Stops the running pass first so that only the newest drag drives IsLoadImage; both
        // branches pass the same value, and the sign of dic alone chooses the pass order.
        StopCoroutine("SetItemLoadImage");
        if (MoveDirection == Direction.Horizontal)
        {
            StartCoroutine("SetItemLoadImage", dic);
        }
        else
        {
            StartCoroutine("SetItemLoadImage", dic);
        }
    }

    /// <summary>
    /// dic is a signed drag distance. The pass first waits until the ScrollRect's velocity on the
    /// axis, in the drag's direction, is no more than MoveVelocity. It then computes the window
    /// once from that position and walks the children in an order set by the sign, enabling at most
    /// one per frame.
    /// </summary>
    IEnumerator SetItemLoadImage(float dic)
    {
        // Read only once, when the pass begins; after that only the StopCoroutine calls in this
        // class end the pass.
        if (IsUpdate)
        {
            if (MoveDirection == Direction.Horizontal)
            {
                if (dic > 0)
                {
                    while (SR.velocity.x > MoveVelocity) yield return null;
                    // Reached once velocity.x is at most MoveVelocity; for example, with
                    // MoveVelocity 100, a fling at 900 keeps the loop above yielding each frame
                    // until it decays to 100.
                    float CellWidth = GridList.GetComponent<GridLayoutGroup>().cellSize.x;
                    float StartX = -GridList.anchoredPosition.x - (CellWidth * FrontCell);
                    float EndX = -GridList.anchoredPosition.x + Mask.rect.width + (CellWidth * BackCell);

                    // Positive horizontal drags walk the children from last to first, so the
                    // highest-index children in the window are enabled first.
                    for (int i = GridList.childCount - 1; i >= 0; i--)
                    {
                        //检测X轴边界 ，
                        if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x + CellWidth / 2 > EndX
                            || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x - CellWidth / 2 < StartX)
                        {
                            //超出边界回收两个Item
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                        }
                        else
                        {
                            yield return null;
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                        }
                    }
                }
                else
                {
                    while (SR.velocity.x < -(MoveVelocity)) yield return null;
                    float CellWidth = GridList.GetComponent<GridLayoutGroup>().cellSize.x;
                    float StartX = -GridList.anchoredPosition.x - (CellWidth * FrontCell);
                    float EndX = -GridList.anchoredPosition.x + Mask.rect.width + (CellWidth * BackCell);

                    // Zero or negative horizontal drags walk the children from first to last.
                    for (int i = 0; i < GridList.childCount; i++)
                    {
                        //检测X轴边界 ，
                        if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x + CellWidth / 2 > EndX
                            || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x - CellWidth / 2 < StartX)
                        {
                            //超出边界则回收Item
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                        }
                        else
                        {
                            yield return null;
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                        }
                    }
                }
            }
            else
            {
                // On the vertical axis the orders are swapped: a positive drag walks first to
                // last, and a zero or negative drag walks last to first.
                if (dic > 0)
                {
                    while (SR.velocity.y > MoveVelocity) yield return null;
                    float CellHeight = GridList.GetComponent<GridLayoutGroup>().cellSize.y;
                    float StartY = -GridList.anchoredPosition.y + (CellHeight * FrontCell);
                    float EndY = -(GridList.anchoredPosition.y + Mask.rect.height + (CellHeight * BackCell));

                    for (int i = 0; i < GridList.childCount; i++)
                    {
                        if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + CellHeight / 2 < EndY
                            || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - CellHeight / 2 > StartY)
                        {
                            //超出边界回收两个Item
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                        }
                        else
                        {
                            yield return null;
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                        }
                    }
                }
                else
                {
                    while (SR.velocity.y < -MoveVelocity) yield return null;
                    // Reached once velocity.y is no less than -MoveVelocity.
                    float CellHeight = GridList.GetComponent<GridLayoutGroup>().cellSize.y;
                    float StartY = -GridList.anchoredPosition.y + (CellHeight * FrontCell);
                    float EndY = -(GridList.anchoredPosition.y + Mask.rect.height + (CellHeight * BackCell));

                    for (int i = GridList.childCount - 1; i >= 0; i--)
                    {
                        if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + CellHeight / 2 < EndY
                            || GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - CellHeight / 2 > StartY)
                        {
                            //超出边界回收两个Item
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = false;
                        }
                        else
                        {
                            yield return null;
                            GridList.GetChild(i).GetComponent<ImageItem>().IsLoadImage = true;
                        }
                    }
                }
            }
            // Runs only for passes that began with IsUpdate true.
            Resources.UnloadUnusedAssets();
        }
    }
}

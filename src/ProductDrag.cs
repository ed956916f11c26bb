/*
 * Lets an item in a scrolling list either start a dragged product icon or pass the gesture to its
 * parent ScrollRect, chosen by the first drag delta's direction. A mostly horizontal start creates
 * an icon under the Canvas. A mostly vertical start forwards begin, drag and end to the ScrollRect
 * and to its ScrollViewGrid when one is present and enabled. Whether m_DraggingIcon is set decides
 * the routing in OnDrag and OnEndDrag. Ending an icon drag destroys it, clears the static IsDrag
 * and notifies TextureController.UserTexture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Image))]
public class ProductDrag : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerUpHandler, IBeginDragHandler
{

    public Image ProductImage;
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    public ScrollRect ParentScrollRect;
    public bool dragOnSurfaces = true;
    private Vector2 PointPosition;
    public static int gi = 0;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // With no Canvas ancestor no icon is created, so later drag events forward to
        // ParentScrollRect.
        var canvas = FindInParents<Canvas>(gameObject);

        if (canvas == null)
            return;
        // A delta of (5,2) starts an icon, while (2,5) or a tie such as (3,3) scrolls.
        if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
        {
            if (GetComponent<Toggle>() != null)
            {
                GetComponent<Toggle>().isOn = true;
            }
            IsDrag = true;
            // Loads the "CreatModeUI" prefab, which needs an Image, and SetAsLastSibling draws it
            // above the other Canvas children.
            m_DraggingIcon = Instantiate(Resources.Load("CreatModeUI")) as GameObject;
            m_DraggingIcon.name = "icon";
            m_DraggingIcon.transform.SetParent(canvas.transform, false);
            m_DraggingIcon.transform.SetAsLastSibling();
            m_DraggingIcon.transform.GetComponent<Image>().sprite = ProductImage.sprite;

            if (dragOnSurfaces)
                m_DraggingPlane = transform as RectTransform;
            else
                m_DraggingPlane = canvas.transform as RectTransform;

            SetDraggedPosition(eventData);
        }
        else
        {
            // Stops the release after a scroll from counting as a click.
            eventData.eligibleForClick = false;
            ParentScrollRect.OnBeginDrag(eventData);
            if (ParentScrollRect.GetComponent<ScrollViewGrid>() != null && ParentScrollRect.GetComponent<ScrollViewGrid>().enabled)
            {
                ParentScrollRect.GetComponent<ScrollViewGrid>().OnBeginDrag(eventData);
            }
        }
    }

    /// <summary>
    /// Static, so it is shared by every ProductDrag and tells others an icon drag is active.
    /// </summary>
    public static bool IsDrag = false;

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
        else
        {
            ParentScrollRect.OnDrag(data);
            if (ParentScrollRect.GetComponent<ScrollViewGrid>() != null && ParentScrollRect.GetComponent<ScrollViewGrid>().enabled)
            {
                ParentScrollRect.GetComponent<ScrollViewGrid>().OnDrag(data);
            }
        }
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        // With dragOnSurfaces the plane follows whichever RectTransform the pointer is over.
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;
        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 pos;
        // The icon moves only when the screen point projects onto the plane; otherwise it stays
        // where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out pos))
        {
            rt.position = pos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
        {
            Destroy(m_DraggingIcon);
            IsDrag = false;
            TextureController.UserTexture.EndProductDrag();
        }
        else
        {
            ParentScrollRect.OnEndDrag(eventData);
            if (ParentScrollRect.GetComponent<ScrollViewGrid>() != null && ParentScrollRect.GetComponent<ScrollViewGrid>().enabled)
            {
                ParentScrollRect.GetComponent<ScrollViewGrid>().OnEndDrag(eventData);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    /// <summary>
    /// Checks go, then each ancestor upward, and returns the nearest match, or null when go is null
    /// or nothing matches.
    /// </summary>
    static public T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}

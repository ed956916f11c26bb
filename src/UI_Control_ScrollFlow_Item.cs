/*
 * Reports a pointer click on this list item to the UI_Control_ScrollFlow in Flow, which Refresh
 * fills in. Without a Flow the click is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 滑动列表中的一项，点击时交给所属的 UI_Control_ScrollFlow
/// </summary>
public class UI_Control_ScrollFlow_Item : MonoBehaviour, IPointerClickHandler {
    public UI_Control_ScrollFlow Flow;

    public void OnPointerClick(PointerEventData eventData) {
        if (Flow != null) {
            Flow.Click(this);
        }
    }
}

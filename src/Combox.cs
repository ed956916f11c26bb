/*
 * Drives a drop-down list that grows from zero height to ListSize when opened and shrinks back
 * before it is deactivated. Any mouse press that misses the list closes it, and choosing an item
 * shows its name and passes it on as a floor or wall choice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Combox : MonoBehaviour {
    public RectTransform ItemList;
    public Vector2 ListSize;
    public Text ComboxText;
    public float AnimationSpeed = 0.2f;
    // Use this for initialization
    void Start() {

        // Starting at zero height lets the first open animate up from nothing.
        ItemList.sizeDelta = new Vector2(ListSize.x, 0);
        ItemList.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(0) && ItemList.gameObject.activeSelf) {
            // With a BoxCollider, a 3D ray from the main camera up to 10 units tests the click;
            // otherwise a 2D ray at the screen position is used.
            if (ItemList.GetComponent<BoxCollider>() != null) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit, 10);
                if (hit.collider != null && hit.collider.gameObject.name == "ComBoBoxList") {
                    return;
                }
                Hide();
            } else {
                RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
                if (hit.collider != null && hit.collider.gameObject.name == "ComBoBoxList") {
                    return;
                }
                Hide();
            }
        }
    }

    /// <summary>
    /// 展示下拉列表
    /// </summary>
    public void Combox_Click() {
        if (!ItemList.gameObject.activeSelf) {
            ItemList.gameObject.SetActive(true);
            ItemList.DOSizeDelta(ListSize, AnimationSpeed, true);
        }
    }

    /// <summary>
    /// 隐藏下拉列表
    /// </summary>
    private void Hide() {
        // Deactivation waits for the shrink tween, so the list stays visible while it collapses.
        ItemList.DOSizeDelta(new Vector2(ListSize.x, 0), AnimationSpeed, true).OnComplete(() => { ItemList.gameObject.SetActive(false); });
    }

    /// <summary>
    /// 选择地面或墙壁材质
    /// <param name="Btn">Button</param>
    /// </summary>
    public void Item_Click(Button Btn) {
        ComboxText.text = Btn.name;
        Hide();
        // A type of 1 sends the button name to the floor handler, and any other value sends it to
        // the wall handler.
        if (JSQController.UserJSQ.type == 1) {
            JSQController.UserJSQ.FloorCombox_Click(Btn.name);
        } else {
            JSQController.UserJSQ.WallCombox_Click(Btn.name);
        }
    }
}

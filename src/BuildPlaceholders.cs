using UnityEngine;

// Build-only placeholder for a class whose file joins the build with later work: ManageOrderAdmin.cs
// with the order pages. It holds only the members that ManageMenu names,
// and no view reaches them yet (no Manage/OrderManage view, no open-plan or new-order button).
// Delete each class here when its own file joins the build.

public class ManageOrderAdmin : MonoBehaviour {
    public void GetOrder(string _state) { }
}

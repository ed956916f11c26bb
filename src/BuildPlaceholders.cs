using UnityEngine;

// Build-only placeholders for three classes whose files join the build with later work:
// PlanController.cs with the room editor, ManageOrderAdmin.cs and ManageOrderController.cs with
// the order pages. They hold only the members that ManageMenu, PlanPage and ManagePaving name,
// and no view reaches them yet (no Manage/OrderManage view, no open-plan or new-order button).
// Delete each class here when its own file joins the build.

public class PlanController : MonoBehaviour {
    public static bool IsLoadPlan = false;
    public static string LoadPlanName = string.Empty;
}

public class ManageOrderAdmin : MonoBehaviour {
    public void GetOrder(string _state) { }
}

public class ManageOrderController : MonoBehaviour {
    public static ManageOrderController Init;
    public void SetOrderInformation(string _PlanName, string _Size, string _SceneNumber, string _PlanPath) { }
}

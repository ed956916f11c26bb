using UnityEngine;

// Build-only placeholders for classes whose files join the build with later work: PlanController.cs,
// BJQType and CustomerPage.cs with the room editor. They hold only the members that the built files
// name: PlanController's for ManageMenu and PlanPage; BJQType's type name for a row of the new order and
// CustomerPage.CustomerData for the customer picker, each as its own file has it.
// Delete each class here when its own file joins the build.

public class PlanController : MonoBehaviour {
    public static bool IsLoadPlan = false;
    public static string LoadPlanName = string.Empty;
}

public class BJQType : MonoBehaviour {
    public static string GetTypeString(BMType type) { return type.ToString(); }
    public static BMType StringToBMType(string type) { return (BMType)System.Enum.Parse(typeof(BMType), type, true); }
}

public class CustomerPage : MonoBehaviour {
    public struct CustomerData
    {
        public string Id;
        public string CustomerName;
        public string CustomerPhone;
        public string CustomerAddress;
        public CustomerData(string _id, string _customername, string _customerphone, string _customeraddress)
        {
            Id = _id;
            CustomerName = _customername;
            CustomerPhone = _customerphone;
            CustomerAddress = _customeraddress;
        }
    }
}

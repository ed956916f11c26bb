using UnityEngine;

/// <summary>
/// 设计界面客户列表的一项（CustomerPage）：滑出的按钮面板与编辑状态
/// </summary>
public class Customer : MonoBehaviour {
    public RectTransform ButtonPanel;
    public bool IsShow;
    public static Customer ShowCustomerBase;
    public bool IsEdit = false;
}

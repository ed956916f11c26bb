/*
 * A customer row that passes its edits to the CustomerPage two levels up, which updates this row's
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// 设计界面客户列表的一项（CustomerPage）：与管理界面的客户项一样滑出按钮面板、编辑保存
/// </summary>
public class Customer : ManageCustomer {
    protected override void UpdateItem(string cName, string cPhone, string cAddress) {
        transform.parent.parent.GetComponent<CustomerPage>().UpdateItem(this.gameObject, cName, cPhone, cAddress);
    }
}

/*
 * Shows customers as rows of a paged list from PageListBase, filling and resetting each row's
 * texts, toggle and edit fields by child path. A row's GameObject name carries the customer Id,
 * which selection, deletion and update all read back. Select copies the chosen row into public
 * fields that CustomerController reads on submit. Deleting posts to the server and, on success,
 * removes the customer from both the controller's master list and this page; UpdateItem replaces
 * the entry in both. Page changes slide List 900 units left or right with DOTween and then run the
 * completion callback.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class CustomerPage : PageListBase
{
    #region import
    /// <summary>
    /// Current selection, set by Select and emptied by CustomerController when the window closes.
    /// </summary>
    public string CustomerID;
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    #endregion
    #region struct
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
    #endregion

    /// <summary>
    /// Returns a row to its blank reusable state: hidden, renamed away from any Id, toggle unticked
    /// and clickable again, all texts and inputs empty, and its button panel hidden at the origin
    /// and not in edit mode.
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);//隐藏列表
        Item.name = "CustomerBase";
        Item.transform.FindChild("CustomerInformation/Select").GetComponent<Toggle>().isOn = false;
        Item.transform.FindChild("CustomerInformation/Select").GetComponent<Toggle>().interactable = true;
        Item.transform.FindChild("CustomerInformation/NameText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("CustomerInformation/PhoneText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("CustomerInformation/AddressText").GetComponent<Text>().text = string.Empty;
        //账户编辑框
        Item.transform.FindChild("CustomerEdit/NameInputField").GetComponent<InputField>().text = string.Empty;
        Item.transform.FindChild("CustomerEdit/PhoneInputField").GetComponent<InputField>().text = string.Empty;
        Item.transform.FindChild("CustomerEdit/AddressInputField").GetComponent<InputField>().text = string.Empty;

        Item.GetComponent<Customer>().ButtonPanel.gameObject.SetActive(false);
        Item.GetComponent<Customer>().ButtonPanel.anchoredPosition = new Vector2(0, 0);
        Item.GetComponent<Customer>().IsShow = false;
        // ShowCustomerBase is static, so this clears it for every row, not only Item.
        Customer.ShowCustomerBase = null;
        Item.GetComponent<Customer>().IsEdit = false;


    }
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides List, not the transform argument, to local x -900; Complete runs only when the
        // tween finishes.
        List.GetComponent<RectTransform>().DOLocalMoveX(-900, UIController.UIObject.AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Mirror of NextPageAnimation, sliding to x 900.
        List.GetComponent<RectTransform>().DOLocalMoveX(900, UIController.UIObject.AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void SetItem(GameObject ItemObject, object ItemData)
    {
        CustomerData data = (CustomerData)ItemData;
        // The Id stored here as the row name is what Select, DeleteNetWork and UpdateItem read
        // back.
        ItemObject.name = data.Id;
        ItemObject.transform.FindChild("CustomerInformation/NameText").GetComponent<Text>().text = data.CustomerName;
        ItemObject.transform.FindChild("CustomerInformation/PhoneText").GetComponent<Text>().text = data.CustomerPhone;
        ItemObject.transform.FindChild("CustomerInformation/AddressText").GetComponent<Text>().text = data.CustomerAddress;
        ItemObject.SetActive(true);
    }

    /// <summary>
    /// Expects the toggle at Row/CustomerInformation/Select, so parent holds the text children and
    /// parent.parent is the row named by Id. A ticked toggle is made non-clickable so the user
    /// cannot untick the current choice by clicking it again.
    /// </summary>
    public void Select(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            CustomerID = Tog.transform.parent.parent.name;
            // Values come from the row's shown texts, not from Items.
            CustomerName = Tog.transform.parent.FindChild("NameText").GetComponent<Text>().text;
            CustomerPhone = Tog.transform.parent.FindChild("PhoneText").GetComponent<Text>().text;
            CustomerAddress = Tog.transform.parent.FindChild("AddressText").GetComponent<Text>().text;
        }
        else
        {
            Tog.interactable = true;
        }
    }


    public override void DeleteFirstItem(GameObject Item)
    {
        ClearItem(Item);
    }

    public void DeleteNetWorkItem(GameObject Item)
    {
        StartCoroutine(DeleteNetWork(Item));
    }

    IEnumerator DeleteNetWork(GameObject item)
    {
        UguiWaitingBox.Show("删除客户中...");
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "delcustomer");
        message.AddField("cid", item.name);
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // Reply is split on '*': code "1" means deleted, "-1" shows the text after the first
            // '*', anything else is a system fault.
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("提示", "删除客户成功");
                    // The controller list drops the customer first, while the row's name still
                    // holds its Id, since DeleteItem fills the row with the next customer.
                    CustomerController.Init.DeleteCustomer(item.name);
                    DeleteItem(item);
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", Relust[1]);
                    break;
                default:
                    UguiMessageBox.Show("提示", "系统故障，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }

    public void UpdateItem(GameObject Item,string cName,string cPhone,string cAddress)
    {
        // GetChildIndex gives the index in Items of the entry the row shows, on any page.
        Items[GetChildIndex(Item, List)] = new CustomerData(Item.name, cName, cPhone, cAddress);
        // Item.name still holds the Id, which is not changed by an update.
        CustomerController.Init.UpdateCustomer(Item.name, cName, cPhone, cAddress);
    }
}

/*
 * Lays out and fills the rows of the customer picker, handles row selection and sends deletions to
 * the server. It sizes the list to fit the screen and sets the page size from that. Each row is
 * named with its customer Id, so selection, deletion and edits can read the Id back from the row.
 * Cleared rows are reset to a blank state. Successful deletes and edits are mirrored into
 * ManageCustomerController's full list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ManageCustomerPage : PageListBase
{
    /// <summary>
    /// Selection written by Select and read by the controller's Sumbit; the controller resets all
    /// four to empty on close.
    /// </summary>
    public string CustomerID;
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;

    public override void AdaptiveScreen()
    {
        // 248 units of the scaled screen height are left out of the space given to the list.
        float Height = GlobeClass.GetScaleSceneHeight() - 248;

        // Rows that fit whole, each taking a cell plus one spacing: with 800 units, cell 100 and
        // spacing 10, Count is floor(800 / 110) = 7.
        int Count = Mathf.FloorToInt(Height / (List.GetComponent<GridLayoutGroup>().cellSize.y + List.GetComponent<GridLayoutGroup>().spacing.y));

        // One more row is added when the leftover exceeds a cell, because the last row needs no
        // trailing spacing: at 875 units the leftover is 875 - 770 = 105 > 100, so Count becomes
        // 8.
        if (Height - ((List.GetComponent<GridLayoutGroup>().cellSize.y + List.GetComponent<GridLayoutGroup>().spacing.y) * Count) > List.GetComponent<GridLayoutGroup>().cellSize.y)
        {
            Count++;
        }
        pageItems = Count;

        // Count cells with spacing only between them: 8 rows give 800 + 70 = 870.
        float ListHight = Count * List.GetComponent<GridLayoutGroup>().cellSize.y + (Count - 1) * List.GetComponent<GridLayoutGroup>().spacing.y;

        List.sizeDelta = new Vector2(List.sizeDelta.x, ListHight);
    }

    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);

        Item.name = "CustomerBase";

        // Returns the toggle to unchecked and clickable, since Select locks it while on.
        Item.transform.FindChild("CustomerInformation/Select").GetComponent<Toggle>().isOn = false;
        Item.transform.FindChild("CustomerInformation/Select").GetComponent<Toggle>().interactable = true;

        Item.transform.FindChild("CustomerInformation/NameText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("CustomerInformation/PhoneText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("CustomerInformation/AddressText").GetComponent<Text>().text = string.Empty;

        Item.transform.FindChild("CustomerEdit/NameInputField").GetComponent<InputField>().text = string.Empty;
        Item.transform.FindChild("CustomerEdit/PhoneInputField").GetComponent<InputField>().text = string.Empty;
        Item.transform.FindChild("CustomerEdit/AddressInputField").GetComponent<InputField>().text = string.Empty;

        Item.GetComponent<ManageCustomer>().ButtonPanel.gameObject.SetActive(false);

        Item.GetComponent<ManageCustomer>().ButtonPanel.anchoredPosition = new Vector2(0, 0);

        Item.GetComponent<ManageCustomer>().IsShow = false;
        // Clears the shared record of which row shows its button panel, as this row is being
        // reset.
        ManageCustomer.ShowCustomerBase = null;

        Item.GetComponent<ManageCustomer>().IsEdit = false;
    }

    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 900 units left and calls Complete when the tween ends; ProPageAnimation
        // mirrors this to the right.
        List.GetComponent<RectTransform>().DOLocalMoveX(-900, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(900, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void SetItem(GameObject ItemObject, object ItemData)
    {
        CustomerPage.CustomerData data = (CustomerPage.CustomerData)ItemData;

        // The row's name holds the customer Id; Select and the network delete read it back from
        // here.
        ItemObject.name = data.Id;
        ItemObject.transform.FindChild("CustomerInformation/NameText").GetComponent<Text>().text = data.CustomerName;
        ItemObject.transform.FindChild("CustomerInformation/PhoneText").GetComponent<Text>().text = data.CustomerPhone;
        ItemObject.transform.FindChild("CustomerInformation/AddressText").GetComponent<Text>().text = data.CustomerAddress;

        ItemObject.SetActive(true);
    }

    /// <summary>
    /// 选定客户并显示用户信息
    /// </summary>
    /// <param name="Tog"></param>
    public void Select(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A checked toggle is locked so clicking it again cannot uncheck it; it becomes
            // clickable again only when it turns off by other means or the row is cleared.
            Tog.interactable = false;

            // The toggle sits two levels under the row, whose name is the Id set by SetItem.
            CustomerID = Tog.transform.parent.parent.name;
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
            // The reply is split on '*': a leading 1 means success, -1 carries a message in the
            // second part, and anything else is reported as a failure.
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("提示", "删除客户成功");
                    // Also removed from the controller's full list so a cleared search does not
                    // bring the row back; first, while the row's name still holds its Id, since
                    // DeleteItem fills the row with the next customer.
                    ManageCustomerController.Init.DeleteCustomer(item.name);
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
        // Writes the new values into the page's own item at the row's position and into the
        // controller's full list, so both the current view and a later search show them.
        Items[GetChildIndex(Item, List)] = new CustomerPage.CustomerData(Item.name, cName, cPhone, cAddress);
        ManageCustomerController.Init.UpdateCustomer(Item.name, cName, cPhone, cAddress);
    }
}

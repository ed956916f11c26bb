/*
 * Loads the user's customers from the server, keeps them as a master list and hands full or
 * filtered copies of it to the paged list in CPage. CustomerShow opens the window and starts
 * GetCustomer, which posts the request, parses the XML reply into CustomerData entries and passes
 * them to CPage. SelectCustomer filters by name, phone or address. Sumbit sends CPage's chosen
 * customer to OrderController and closes the window, which clears that choice. DeleteCustomer and
 * UpdateCustomer keep the master list in step after CPage changes a row.
 */
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using System.Collections;

public class CustomerController : MonoBehaviour {

    /// <summary>
    /// Holds boxed CustomerPage.CustomerData in server order; filtering builds new lists from it,
    /// so it always keeps the full set.
    /// </summary>
    private ArrayList MainItems = new ArrayList();

    public GameObject CustomerWindows;//客户信息窗口
    public CustomerPage CPage;

    public static CustomerController Init;
    void Awake()
    {
        // The first instance to wake becomes Init; later instances leave it unchanged.
        if(Init == null)
        {
            Init = this;
        }
    }

    /// <summary>
    /// Last filter text applied, so SelectCustomer skips rebuilding the list when the input has not
    /// changed.
    /// </summary>
    private string SelectText = string.Empty;//当前选中客户内容

    #region Function
    public void CustomerShow()
    {
        CustomerWindows.SetActive(true);
        StartCoroutine("GetCustomer");
    }

    IEnumerator GetCustomer()
    {
        UguiWaitingBox.Show("获取客户信息...");
        // Waits one frame after showing the waiting box before the request is built and sent.
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "cuslist");
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources named in the reply.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(NetworkObject.text);
                // Expects a root "note" whose children carry id, title, phone and address
                // attributes; title becomes the customer name. A missing root or attribute throws
                // into the catch below, leaving MainItems cleared or partly filled and CPage
                // unchanged.
                XmlNodeList CustomerNodes = xmldoc.SelectSingleNode("note").ChildNodes;
                MainItems.Clear();
                foreach (XmlNode node in CustomerNodes)
                {
                    MainItems.Add(new CustomerPage.CustomerData(node.Attributes["id"].Value, node.Attributes["title"].Value, node.Attributes["phone"].Value, node.Attributes["address"].Value));
                }
                CPage.SetItems(MainItems);
            }
            catch
            {
                UguiMessageBox.Show("提示","服务器故障，请重试");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }

    public void CloseCustomerWindows()
    {
        CPage.ClearItems();
        CustomerWindows.SetActive(false);
        CPage.CustomerName = CPage.CustomerPhone = CPage.CustomerAddress = CPage.CustomerID = string.Empty;
    }

    /// <summary>
    /// Matching uses case-sensitive Contains on name, phone or address; for example, input "13"
    /// keeps a customer whose phone contains "13" even if name and address do not.
    /// </summary>
    public void SelectCustomer(InputField InputText)
    {
        if (InputText.text != SelectText)
        {
            // Empty input restores the full master list.
            if (InputText.text == string.Empty)
            {
                SelectText = string.Empty;
                CPage.SetItems(MainItems);
            }
            else
            {
                SelectText = InputText.text;
                ArrayList Items = new ArrayList();
                for (int i = 0; i < MainItems.Count; i++)
                {
                    CustomerPage.CustomerData Customer = (CustomerPage.CustomerData)MainItems[i];
                    if (Customer.CustomerName.Contains(InputText.text) || Customer.CustomerPhone.Contains(InputText.text) || Customer.CustomerAddress.Contains(InputText.text))
                    {
                        Items.Add(Customer);
                    }
                }
                CPage.SetItems(Items);
            }
        }
    }

    /// <summary>
    /// 提交选择到订单
    /// </summary>
    public void Sumbit()
    {
        // CustomerID is filled by CPage.Select and emptied by CloseCustomerWindows, so empty here
        // means no row was chosen since the window opened.
        if (CPage.CustomerID == string.Empty)
        {
            UguiMessageBox.Show("提示", "请选择一个客户");
        }
        else
        {
            OrderController.Init.SetAddress(CPage.CustomerName, CPage.CustomerPhone, CPage.CustomerAddress);
            // Runs after SetAddress because closing empties the CPage fields it reads.
            CloseCustomerWindows();
        }
    }
    #endregion

    #region NetWork

    /// <summary>
    /// Removes only the first entry with this Id; an unknown Id changes nothing, and the page's own
    /// items are left to CustomerPage.
    /// </summary>
    public void DeleteCustomer(string Id)
    {
        for (int i = 0; i < MainItems.Count; i++)
        {
            if (((CustomerPage.CustomerData)MainItems[i]).Id == Id)
            {
                MainItems.RemoveAt(i);
                break;
            }
        }
    }

    public void UpdateCustomer(string Id, string cName, string cPhone,string cAddress)
    {
        for (int i = 0; i < MainItems.Count; i++)
        {
            if (((CustomerPage.CustomerData)MainItems[i]).Id == Id)
            {
                // CustomerData is a struct held boxed in the ArrayList, so the entry is replaced
                // whole; changing a cast copy would not change the list.
                MainItems[i] = new CustomerPage.CustomerData (Id,cName,cPhone,cAddress);
                break;
            }
        }
    }
    #endregion
}

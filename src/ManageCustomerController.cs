/*
 * Loads the user's customer list from the server, keeps it in memory and drives a paged customer
 * picker. The fetched list feeds the page, a search box filters it locally, and the chosen
 * customer's name, phone and address are handed to the order screen. The page writes the current
 * selection into its own fields. After a delete or an edit it calls back through the static Init
 * to keep the full list in step, so clearing a search shows current data.
 */
using System.Xml;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ManageCustomerController : MonoBehaviour {

    public GameObject CustomerWindows;
    public ManageCustomerPage CPage;

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged. The customer page
    /// reaches this controller through it.
    /// </summary>
    public static ManageCustomerController Init;

    /// <summary>
    /// Full list of CustomerPage.CustomerData from the last fetch; searches filter a copy and never
    /// shrink it.
    /// </summary>
    ArrayList MainItems = new ArrayList();

    /// <summary>
    /// Last search text applied; starts empty, which matches the unfiltered list.
    /// </summary>
    string SelectText = string.Empty;

    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }

    /// <summary>
    /// 显示客户窗口
    /// </summary>
    public void CustomerShow()
    {
        CustomerWindows.SetActive(true);

        StartCoroutine("GetCustomer");
    }

    /// <summary>
    /// 获取客户信息
    /// </summary>
    IEnumerator GetCustomer()
    {
        UguiWaitingBox.Show("获取客户信息...");

        // Waits one frame so the waiting box is drawn before the request starts.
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

                xmldoc.LoadXml(NetworkObject.text);

                // Each child of the note root is one customer with id, title (used as the name),
                // phone and address attributes; a missing root or attribute throws and ends in the
                // catch below.
                XmlNodeList CustomerNodes = xmldoc.SelectSingleNode("note").ChildNodes;

                // Cleared right before refilling so repeated opens do not duplicate entries.
                MainItems.Clear();

                foreach (XmlNode node in CustomerNodes)
                {
                    MainItems.Add(new CustomerPage.CustomerData(node.Attributes["id"].Value, node.Attributes["title"].Value, node.Attributes["phone"].Value, node.Attributes["address"].Value));
                }

                CPage.SetItems(MainItems);
            }
            catch
            {
                UguiMessageBox.Show("提示", "服务器故障，请重试");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }

    /// <summary>
    /// 关闭客户窗口
    /// </summary>
    public void CloseCustomerWindows()
    {
        CPage.ClearItems();

        CustomerWindows.SetActive(false);

        // Clearing the selection means Sumbit refuses until a row is picked again after the next
        // open.
        CPage.CustomerName = CPage.CustomerPhone = CPage.CustomerAddress = CPage.CustomerID = string.Empty;
    }

    /// <summary>
    /// 搜索用户
    /// </summary>
    /// <param name="InputText"></param>
    public void SelectCustomer(InputField InputText)
    {
        // Skips work when the text has not changed since the last search.
        if (InputText.text != SelectText)
        {
            if (InputText.text == string.Empty)
            {
                SelectText = InputText.text;
                CPage.SetItems(MainItems);
            }
            else
            {
                SelectText = InputText.text;
                ArrayList Items = new ArrayList();
                for (int i = 0; i < MainItems.Count; i++)
                {
                    CustomerPage.CustomerData Data = ((CustomerPage.CustomerData)MainItems[i]);

                    // Case-sensitive substring test on name, phone or address, not Id: typing 138
                    // keeps every customer whose phone contains 138.
                    if (Data.CustomerName.Contains(InputText.text) || Data.CustomerPhone.Contains(InputText.text) || Data.CustomerAddress.Contains(InputText.text))
                    {
                        Items.Add(Data);
                    }
                }
                CPage.SetItems(Items);
            }
        }
    }

    /// <summary>
    /// 选定客户
    /// </summary>
    public void Sumbit()
    {
        // CustomerID is only filled when a row's toggle turns on, so an empty Id means nothing is
        // selected.
        if(CPage.CustomerID != string.Empty)
        {
            ManageOrderController.Init.SetAddress(CPage.CustomerName, CPage.CustomerPhone, CPage.CustomerAddress);
            CloseCustomerWindows();
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择一个客户");
        }
    }

    /// <summary>
    /// 删除客户
    /// </summary>
    /// <param name="Id"></param>
    public void DeleteCustomer(string Id)
    {
        // Removes only the first entry with that Id; an unknown Id leaves the list unchanged.
        for(int i = 0; i < MainItems.Count; i++)
        {
            if (((CustomerPage.CustomerData)MainItems[i]).Id == Id)
            {
                MainItems.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="cName"></param>
    /// <param name="cPhone"></param>
    /// <param name="cAddress"></param>
    public void UpdateCustomer(string Id, string cName,string cPhone,string cAddress)
    {
        // Swaps the matching entry for a new record with the same Id; an unknown Id is ignored.
        for(int i = 0; i < MainItems.Count; i++)
        {
            if (((CustomerPage.CustomerData)MainItems[i]).Id == Id)
            {
                MainItems[i] = new CustomerPage.CustomerData(Id, cName, cPhone, cAddress);
                break;
            }
        }
    }
}

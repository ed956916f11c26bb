/*
 * Lists the user's orders filtered by a status code and search text, and shows one order's details
 * with its products. GetOrder or a changed search starts GetNetOrder, which reads the current
 * State and the search box, parses the XML reply into OrderData and hands the results to the order
 * page. ShowInformation swaps the list window for the detail panel. It fills the header from the
 * clicked row and the product rows, other fees, note and paving path from a second request.
 * CloseInformation clears the panel and returns to the list.
 */
using System.Xml;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 订单结构体
/// </summary>
public struct OrderData
{
    /// <summary>
    /// Every field holds the reply's attribute text unconverted, including amounts, sizes and the
    /// state code.
    /// </summary>
    public string OrderId;
    public string OrderNumber;
    public string OrderTime;
    public string OrderTotal;
    public string OrderPay;
    public string OrderState;
    public string OrderWay;
    public string OrderNote;
    public string OrderMinImage;
    public string OrderBigImage;

    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;

    public string JSWidth;
    public string JSHeight;
    public string JSTotal;

    /// <summary>
    /// GetNetOrder passes the values in this order, read from the reply's id, orderid, time and
    /// following attributes.
    /// </summary>
    public OrderData(string _id, string _number, string _time, string _total, string _pay, string _state, string _way, string _note, string _minimage, string _bigimage, string _cname, string _cphone, string _caddress,string _jswidth,string _jsheight,string _jstotal)
    {
        this.OrderId = _id;
        this.OrderNumber = _number;
        this.OrderTime = _time;
        this.OrderTotal = _total;
        this.OrderPay = _pay;
        this.OrderState = _state;
        this.OrderWay = _way;
        this.OrderNote = _note;
        this.OrderMinImage = _minimage;
        this.OrderBigImage = _bigimage;

        this.CustomerName = _cname;
        this.CustomerPhone = _cphone;
        this.CustomerAddress = _caddress;

        this.JSWidth = _jswidth;
        this.JSHeight = _jsheight;
        this.JSTotal = _jstotal;
    }
}

public class ManageOrderAdmin : MonoBehaviour {

    public InputField SelectInput;
    public OrderPage OPage;
    /// <summary>
    /// Status code sent with each list request; all asks for every status, and the digit codes are
    /// the ones ConversionState names.
    /// </summary>
    public string State = "all";
    public Text TypeText;
    public RectTransform ProductList;
    public GameObject OrderWindows, OrderInformation;
    /// <summary>
    /// Large image reference of the order being shown, passed unchanged to the image viewer.
    /// </summary>
    string BigImage;

    public ManageOrderPaving PavingInit;
    /// <summary>
    /// Set from the detail reply's paving attribute and read by ShowPaving.
    /// </summary>
    string PavingFilePath;

    Image SceneImage;
    Text NumberText, TimeText, WayText, OtherExpensesText, TotalText, PayText, StateText, NameAndPhoneText, AddressText, NoteText,JSSizeText,JSTotalText;

    /// <summary>
    /// Last search text sent, so an unchanged box does not trigger a new request.
    /// </summary>
    string SelectText = string.Empty;

    void Start()
    {
        // Detail widgets are looked up once by path; the panel's child names must match these
        // paths.
        SceneImage = OrderInformation.transform.FindChild("OrderPanel/Product/SceneImage").GetComponent<Image>();

        NumberText = OrderInformation.transform.FindChild("OrderPanel/Other/NumberText").GetComponent<Text>();
        TimeText = OrderInformation.transform.FindChild("OrderPanel/Other/TimeText").GetComponent<Text>();
        WayText = OrderInformation.transform.FindChild("OrderPanel/Other/WayText").GetComponent<Text>();
        OtherExpensesText = OrderInformation.transform.FindChild("OrderPanel/Other/OtherExpensesText").GetComponent<Text>();
        TotalText = OrderInformation.transform.FindChild("OrderPanel/Other/TotalText").GetComponent<Text>();
        PayText = OrderInformation.transform.FindChild("OrderPanel/Other/PayText").GetComponent<Text>();
        StateText = OrderInformation.transform.FindChild("OrderPanel/Other/StateText").GetComponent<Text>();
        NameAndPhoneText = OrderInformation.transform.FindChild("OrderPanel/Other/NameAndPhoneText").GetComponent<Text>();
        AddressText = OrderInformation.transform.FindChild("OrderPanel/Other/AddressText").GetComponent<Text>();
        NoteText = OrderInformation.transform.FindChild("OrderPanel/Other/NoteText").GetComponent<Text>();
        JSSizeText = OrderInformation.transform.FindChild("OrderPanel/Other/SizeText").GetComponent<Text>();
        JSTotalText = OrderInformation.transform.FindChild("OrderPanel/Other/JSTotalText").GetComponent<Text>();
    }

    /// <summary>
    /// 转换显示为中文描述
    /// </summary>
    /// <param name="_orderState"></param>
    /// <returns></returns>
    string ConversionState(string _orderState)
    {
        // Used both for the category caption and for the status line of the detail panel.
        string stateText = string.Empty;

        // Codes outside the cases below map to an empty string.
        switch (_orderState)
        {
            case "all":
                stateText = "全部订单";
                break;
            case "0":
                stateText = "订单确认中";
                break;
            case "1":
                stateText = "未付款";
                break;
            case "2":
                stateText = "已付款";
                break;
            case "3":
                stateText = "处理中";
                break;
            case "4":
                stateText = "已发货";
                break;
            case "5":
                stateText = "已收货";
                break;
            case "6":
                stateText = "退货";
                break;
            case "7":
                stateText = "已完成";
                break;
            case "8":
                stateText = "异常订单";
                break;
        }

        return stateText;
    }

    /// <summary>
    /// 请求获取订单，调用GetNetOrder
    /// </summary>
    /// <param name="_state"></param>
    public void GetOrder(string _state)
    {
        // Set before the coroutine starts because GetNetOrder reads it when it builds the request.
        State = _state;
        TypeText.text = "当前分类：" + ConversionState(_state);
        // Each call starts a new request; one already running is not stopped.
        StartCoroutine("GetNetOrder");
    }

    /// <summary>
    /// 网络获取订单
    /// </summary>
    IEnumerator GetNetOrder()
    {
        UguiWaitingBox.Show("获取数据中...");

        // Lets the waiting box show for a frame before the request.
        yield return null;

        WWWForm message = new WWWForm();
        message.AddField("a", "orderlist");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("state", State);
        // The server does the text filtering here; nothing is filtered locally.
        message.AddField("select", SelectInput.text);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();

                xmldoc.LoadXml(NetworkObject.text);

                // Each child of note is one order; a missing attribute throws before SetItems, so
                // the error message shows instead of a partial list.
                XmlNodeList OrderNodes = xmldoc.SelectSingleNode("note").ChildNodes;

                ArrayList Orders = new ArrayList();

                foreach (XmlNode node in OrderNodes)
                {
                    string OrderId = node.Attributes["id"].Value;
                    string OrderNumber = node.Attributes["orderid"].Value;
                    string OrderTime = node.Attributes["time"].Value;
                    string OrderTotal = node.Attributes["total"].Value;
                    string OrderPay = node.Attributes["paid"].Value;
                    string OrderState = node.Attributes["state"].Value;
                    string OrderWay = node.Attributes["shipping"].Value;
                    string OrderNote = node.Attributes["remaks"].Value;
                    string OrderMinImage = node.Attributes["minthumb"].Value;
                    string OrderBigImage = node.Attributes["thumb"].Value;

                    string CustomerName = node.Attributes["username"].Value;
                    string CustomerPhone = node.Attributes["phone"].Value;
                    string CustomerAddress = node.Attributes["address"].Value;

                    string JSWidth = node.Attributes["jswidth"].Value;
                    string JSHeight = node.Attributes["jsheight"].Value;
                    string JSTotal = node.Attributes["jstotal"].Value;

                    Orders.Add(new OrderData(OrderId, OrderNumber, OrderTime, OrderTotal, OrderPay, OrderState, OrderWay, OrderNote, OrderMinImage, OrderBigImage, CustomerName, CustomerPhone, CustomerAddress,JSWidth,JSHeight,JSTotal));
                }

                OPage.SetItems(Orders);
            }
            catch
            {
                UguiMessageBox.Show("提示", "服务器故障，请重试");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接失败");
        }
    }

    /// <summary>
    /// 更新订单
    /// </summary>
    public void UpdateDate()
    {
        // Requests again with the current State and search text.
        StartCoroutine("GetNetOrder");
    }

    /// <summary>
    /// 搜索订单
    /// </summary>
    /// <param name="InputText"></param>
    public void Select(InputField InputText)
    {
        // Repeated calls with the same text send no identical request.
        if (InputText.text != SelectText)
        {
            SelectText = InputText.text;
            UpdateDate();
        }
    }


    public void ShowInformation(GameObject Item)
    {
        // The list window stays hidden while details are shown; CloseInformation reverses this.
        OrderWindows.SetActive(false);

        OrderInformation.SetActive(true);

        StartCoroutine(GetOrderInformation(Item));
    }

    IEnumerator GetOrderInformation(GameObject Item)
    {
        UguiWaitingBox.Show("获取数据中...");

        yield return null;

        WWWForm message = new WWWForm();
        message.AddField("a", "orderinfo");
        // The row's object name is sent as the order id.
        message.AddField("id", Item.name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlNodeList nodes;
            // A reply that is not the detail is refused as the order list refuses one.
            try
            {
                xmldoc.LoadXml(NetworkObject.text);

                nodes = xmldoc.SelectSingleNode("note").ChildNodes;
            }
            catch
            {
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "服务器故障，请重试");
                yield break;
            }

            // Reused for each product image request and disposed after each.
            WWW LoadTexture = null;

            ManageOrderBase MOB = Item.GetComponent<ManageOrderBase>();

            // Header fields come from the clicked row's ManageOrderBase, not from this reply, so
            // they show what the list already loaded.
            SceneImage.sprite = MOB.MinImage;

            NumberText.text = "订单编号：" + MOB.OrderNumber;
            TimeText.text = "下单时间：" + MOB.OrderTime;
            // The row has already turned the shipping code into its label (物流 or 自提).
            WayText.text = "提货方式：" + MOB.OrderWay;

            JSSizeText.text = "实际尺寸：" + MOB.JSSize;
            JSTotalText.text = "实际预估价格（不包含其他费用）：" + MOB.JSTotal;

            TotalText.text = "合计：" + MOB.OrderTotal;
            PayText.text = "实际付款：" + MOB.OrderPay;
            StateText.text = "订单状态：" + ConversionState(MOB.OrderState);
            NameAndPhoneText.text = "姓名：" + MOB.CustomerName + "       联系电话：" + MOB.CustomerPhone;
            AddressText.text = "地址：" + MOB.CustomerAddress;
            BigImage = MOB.BigImage;

            foreach (XmlNode node in nodes)
            {
                // Children named pro are products and the child named xml carries order-wide
                // extras; other names are ignored.
                if (node.Name == "pro")
                {
                    string ProductNumber = node.Attributes["proid"].Value;
                    string SceneNumber = node.Attributes["scene_number"].Value;
                    string ModeType = node.Attributes["position"].Value;

                    // The product number is matched to catalog nodes by title; only the first
                    // match creates a row, and a product not in the catalog gets no row.
                    foreach (XmlNode pnode in GlobeClass.ProductNodes)
                    {
                        if (pnode.Attributes["title"].Value == ProductNumber)
                        {
                            GameObject go = Instantiate(Resources.Load("Manage/OrderProductBase")) as GameObject;

                            // Named with the product number so ShowProduct can find the product
                            // from the clicked image's parent.
                            go.name = ProductNumber;

                            go.transform.SetParent(ProductList, false);

                            go.transform.FindChild("ModeType").GetComponent<Text>().text = SceneNumber + "\n" + ModeType;
                            go.transform.FindChild("ProductText").GetComponent<Text>().text = "编号：" + pnode.Attributes["title"].Value + "\n规格：" + pnode.Attributes["size"].Value;
                            // Price and note come from the order line, while number and size come
                            // from the catalog node.
                            go.transform.FindChild("PeiceText").GetComponent<Text>().text = node.Attributes["price"].Value;
                            go.transform.FindChild("NoteText").GetComponent<Text>().text = node.Attributes["remaks"].Value;

                            // Reads the image from the local product folder named by the catalog's
                            // src attribute, escaped into a file URL.
                            LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + pnode.Attributes["src"].Value));

                            // Yielding per product makes rows appear one at a time and keeps the
                            // waiting box up until every image is read; a failed load leaves the
                            // image as it was.
                            yield return LoadTexture;

                            if (string.IsNullOrEmpty(LoadTexture.error))
                            {
                                go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                            }
                            LoadTexture.Dispose();

                            // The click handler is attached after the load whether or not it
                            // succeeded.
                            go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                            break;
                        }
                    }
                }
                else if (node.Name == "xml")
                {
                    OtherExpensesText.text = "其他费用：" + node.Attributes["other"].Value;

                    // paving is optional; without it the path becomes empty.
                    PavingFilePath = node.Attributes["paving"] != null ? node.Attributes["paving"].Value : string.Empty;

                    NoteText.text = "备注：" + node.Attributes["remaks"].Value;
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }

        // Closes the box for both the success and network-error paths; the parse-failure path
        // closes it early.
        UguiWaitingBox.Close();
    }

    /// <summary>
    /// 查看产品
    /// </summary>
    /// <param name="Btn"></param>
    void ShowProduct(Button Btn)
    {
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            // The clicked image's parent is the product row, named with the product number when it
            // was created.
            if (node.Attributes["title"].Value == Btn.transform.parent.name)
            {
                string tit = node.Attributes["title"].Value;
                string size = node.Attributes["size"].Value;

                string message = string.Empty;

                // Each part is added only when present: with title A1 and no size, the message is
                // the number label followed by spaces.
                if (!string.IsNullOrEmpty(tit))
                {
                    message = "产品编号：" + tit + "        ";
                }
                if (!string.IsNullOrEmpty(size))
                {
                    message += "产品尺寸：" + size;
                }

                // The viewer gets the catalog's puthumb file, not the src image used in the row.
                string url = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);

                uguiShowProduct.Show(url, message);
                break;
            }
        }
    }

    public void ShowBigImage()
    {
        // Passed as stored, without the file prefix added for product images.
        uguiShowProduct.Show(BigImage, string.Empty);
    }


    public void CloseInformation()
    {
        SceneImage.sprite = null;
        NumberText.text = string.Empty;
        TimeText.text = string.Empty;
        WayText.text = string.Empty;
        TotalText.text = string.Empty;
        PayText.text = string.Empty;
        NameAndPhoneText.text = string.Empty;
        StateText.text = string.Empty;
        AddressText.text = string.Empty;
        OtherExpensesText.text = string.Empty;
        NoteText.text = string.Empty;
        BigImage = string.Empty;
        // Destroys the product rows, then unloads unused assets so the loaded product textures can
        // be released.
        ClearList(ProductList);
        Resources.UnloadUnusedAssets();
        OrderWindows.SetActive(true);
        OrderInformation.SetActive(false);
    }

    void ClearList(RectTransform List)
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is reached; DetachChildren then empties the list at once, so a new
        // detail view starts with no leftover rows.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();

        Resources.UnloadUnusedAssets();
    }

    public void ShowPaving()
    {
        // Uses the path from the last detail reply; it is empty if that reply had no paving
        // attribute.
        PavingInit.LoadPaving(PavingFilePath);
    }
}

/*
 * Drives an order form built from a saved plan folder: CreatOrder reads the folder's scene image
 * and paving.xml, matches each entry against GlobeClass.ProductNodes, and fills a scrolling list
 * of OrderProduct rows priced from GlobeClass.SceneModePrice. Rows raise PriceChange, which reruns
 * CalculateTotal; the extra-fee box and the delete button feed the same total, and OrderTotal
 * keeps the last result. The customer block switches between an editor and a read-only summary,
 * and Sumbit goes ahead only while the summary is shown. SumbitNetWork posts rows, fees, customer,
 * calculator values and plan files as one form, and CloseOrderWindows resets everything. Start
 * must run before any other handler, because it fills the UI references by child path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.IO;
using ElicitIce;

public class OrderController : MonoBehaviour
{
    /// <summary>
    /// 订单控制信息
    /// </summary>
    public static OrderController Init;
    /// <summary>
    /// The main UI shown again when the order form closes; OrderWindows holds the form itself and
    /// OrderUI is hidden and shown along with it.
    /// </summary>
    public RectTransform UIWindows;
    public RectTransform OrderWindows;
    public RectTransform OrderUI;

    /// <summary>
    /// Folder of the plan opened by SetOrderInformation; the scene image, paving.xml and the
    /// saved-picture name are all derived from it.
    /// </summary>
    private string PlanPath = string.Empty;
    private string SceneNumber = string.Empty;

    public OrderPaving PavingInit;
    private Image SceneImage;
    private RectTransform ProductList;
    private ScrollRect ProductScrollRect;

    private Toggle DeleteProductSwitch;
    private InputField OtherExpenses;
    private Text Total;

    private InputField NameInput;
    private InputField PhoneInput;
    private InputField AddressInput;
    private InputField NoteInput;
    private Text AddressText;
    private GameObject AddressEdit;
    private GameObject AddressInformation;

    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    /// <summary>
    /// Sum of row prices plus extra fees, written by CalculateTotal; JSQEnd subtracts the fees back
    /// out, and Sumbit asks for confirmation when it is zero.
    /// </summary>
    public float OrderTotal;

    /// <summary>
    /// Shipping choice sent as "shipping"; ChangeWay replaces it with the name of whichever toggle
    /// was switched on.
    /// </summary>
    public string Way = "0";

    private Text Size;
    private InputField JSQWidth;
    private InputField JSQHeight;
    private Text JSQTotal;

    private void Awake()
    {
        // Only the first instance registers itself; a later instance leaves the existing static
        // reference in place.
        if (Init == null)
        {
            Init = this;
        }
    }

    void Start()
    {
        // Every lookup below depends on the exact child paths under OrderWindows; if a child is
        // renamed, FindChild returns null and the GetComponent call throws.
        SceneImage = OrderWindows.FindChild("Product/SceneImage").GetComponent<Image>();
        ProductList = OrderWindows.FindChild("Product/ProductPanel/Viewport/List").GetComponent<RectTransform>();
        ProductScrollRect = OrderWindows.FindChild("Product/ProductPanel").GetComponent<ScrollRect>();

        OtherExpenses = OrderWindows.FindChild("Other/Expenses/ExpensesInputField").GetComponent<InputField>();
        Total = OrderWindows.FindChild("Other/Total/TotalText").GetComponent<Text>();

        NameInput = OrderWindows.FindChild("Other/Address/AddressEditor/NameInputField").GetComponent<InputField>();
        PhoneInput = OrderWindows.FindChild("Other/Address/AddressEditor/PhoneInputField").GetComponent<InputField>();
        AddressInput = OrderWindows.FindChild("Other/Address/AddressEditor/AddressInputField").GetComponent<InputField>();
        NoteInput = OrderWindows.FindChild("Other/NoteInputField").GetComponent<InputField>();

        AddressText = OrderWindows.FindChild("Other/Address/AddressInformation/AddressText").GetComponent<Text>();
        AddressEdit = OrderWindows.FindChild("Other/Address/AddressEditor").gameObject;
        AddressInformation = OrderWindows.FindChild("Other/Address/AddressInformation").gameObject;

        Size = OrderWindows.FindChild("Product/SizeText").GetComponent<Text>();
        JSQWidth = OrderWindows.FindChild("JSQ/WidthInputField").GetComponent<InputField>();
        JSQHeight = OrderWindows.FindChild("JSQ/HeightInputField").GetComponent<InputField>();
        JSQTotal = OrderWindows.FindChild("JSQ/Total").GetComponent<Text>();

    }

    /// <summary>
    /// 关闭订单界面
    /// </summary>
    public void CloseOrderWindows()
    {
        // Returns the form to its starting state; numeric boxes get "0" rather than empty text so
        // that float.Parse in CalculateTotal and JSQEnd can still read them.
        SceneImage.sprite = null;
        ClearList(ProductList);
        OtherExpenses.text = "0";
        Total.text = string.Empty;

        NameInput.text = string.Empty;
        PhoneInput.text = string.Empty;
        AddressInput.text = string.Empty;
        NoteInput.text = string.Empty;

        CustomerName = CustomerPhone = CustomerAddress =  string.Empty;
        OrderTotal = 0;

        Size.text = string.Empty;
        JSQWidth.text = "0";
        JSQHeight.text = "0";
        JSQTotal.text = string.Empty;


        // EditAddress clears the customer fields again and shows the editor, so the next order
        // starts without a confirmed address and Sumbit refuses until one is set.
        EditAddress();


        OrderWindows.gameObject.SetActive(false);
        OrderUI.gameObject.SetActive(false);
        UIWindows.gameObject.SetActive(true);
    }

    private void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so childCount stays fixed while this
        // loop runs and every child is visited; DetachChildren then empties the list at once, so
        // code in the same frame sees zero rows.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();

        // Releases textures and sprites that lost their last reference when the rows went away.
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 杂费输入框结束输入事件
    /// </summary>
    public void OtherExpensesEndEdit()
    {
        float Value;
        // Empty text, or text that is not a number such as a lone "." or "-", becomes "0".
        if(!float.TryParse(OtherExpenses.text, out Value))
        {
            OtherExpenses.text = "0";
        }
        CalculateTotal();
    }

    /// <summary>
    /// 杂费输入框Value Change事件
    /// </summary>
    public void OtherExpensesEdit()
    {
        // Keeps at most two digits after the decimal point: for "12.345" the point is at index 2,
        // which is below 6 - 2 = 4, so the text becomes its first 5 characters, "12.34".
        if(OtherExpenses.text.Contains(".") && (OtherExpenses.text.IndexOf(".") < (OtherExpenses.text.Length - 2)))
        {
            OtherExpenses.text = OtherExpenses.text.Substring(0, (OtherExpenses.text.IndexOf(".") + 3));
        }

        // Drops one leading zero unless it begins a decimal: "05" becomes "5" while "0.5" stays; a
        // lone "0" is left alone because the length check needs two characters.
        if(OtherExpenses.text.Length > 1)
        {
            if (OtherExpenses.text.Substring(0, 1) == "0" && OtherExpenses.text.Substring(1, 1) != ".")
            {
                OtherExpenses.text = OtherExpenses.text.Remove(0, 1);
            }
        }
    }

    /// <summary>
    /// The row's product number is matched against the product titles, for rows from the plan and
    /// rows added by cid alike.
    /// </summary>
    private void ShowProduct(Button Btn)
    {
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["title"].Value == Btn.transform.parent.GetComponent<OrderProduct>().ProductNumber)
            {
                //获取产品的编号和尺寸
                string Numbar = node.Attributes["title"].Value;
                string Size = node.Attributes["size"].Value;
                string Msg = string.Empty;

                // Number and size are each added to the message only when non-empty, and the large
                // image is the file named by the bigthumb attribute in the product folder; the
                // break means only the first product with that title is shown.
                if (!string.IsNullOrEmpty(Numbar))
                {
                    Msg = "产品编号：" + Numbar + "        ";
                }
                if (!string.IsNullOrEmpty(Size))
                {
                    Msg = Msg + "产品尺寸：" + Size;
                }

                string ImageURL = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["bigthumb"].Value);
                uguiShowProduct.Show(ImageURL, Msg);

                break;
            }
        }
    }

    public void ShowSceneImage()
    {
        // Opens the same scene image file that CreatOrder loads, labelled with the SceneNumber
        // field.
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(PlanPath + "/SceneImage.jpg"), "场景编号：" + SceneNumber);
    }

    /// <summary>
    /// 创建订单
    /// </summary>
    /// <param name="_PlanName"></param>
    /// <param name="_PlanPath"></param>
    public void SetOrderInformation(string _PlanName, string _PlanPath)
    {
        // PlanPath is stored before the coroutine starts because ShowSceneImage, ShowPaving,
        // SaveToPicture and SumbitNetWork read the field rather than an argument.
        PlanPath = _PlanPath;

        StartCoroutine(CreatOrder(_PlanPath));
    }

    /// <summary>
    /// Runs over several frames: the scene image first, then one row per paving entry, each waiting
    /// for its thumbnail, then the total, and finally the panels.
    /// </summary>
    private IEnumerator CreatOrder(string planPath)
    {
        //打开提交加载窗口
        UguiWaitingBox.Show("信息采集中...");
        // Yielding one frame lets the waiting box appear before the file loads begin.
        yield return null;

        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath+ "/SceneImage.jpg"));

        yield return LoadTexture;

        // On a failed load the previous sprite stays; on success the image is scaled to 200 wide
        // with its aspect ratio kept, e.g. 800 x 600 gives floor(600 * 200 / 800) = 150 high.
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            //创建图片
            int height = Mathf.FloorToInt(LoadTexture.texture.height * 200f / LoadTexture.texture.width);
            SceneImage.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, height );
        }
        Size.text = "尺寸：" + GlobeClass.OpenSceneSize;


        // The list is cleared before it is rebuilt, so opening a plan a second time does not
        // duplicate rows.
        ClearList(ProductList);


        // The price table is loaded lazily the first time an order is built; GetPrice below relies
        // on it being present.
        if(GlobeClass.SceneModePrice == null)
        {
            GlobeClass.GetSceneModePrice();
        }

        XmlDocument XDT = new XmlDocument();
        XDT.Load(planPath + "/paving.xml");
        // paving.xml needs a root element named "note" whose children each carry productnumber,
        // scenenumber and modetype attributes; if that root is absent, SelectSingleNode returns
        // null and this line throws.
        XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
        foreach (XmlNode node in nodes)
        {
            string ProductNumber = node.Attributes["productnumber"].Value;
            string ModeNumber = node.Attributes["scenenumber"].Value;
            // Each entry creates one row for the first product whose title equals its
            // productnumber; entries with no matching product add nothing.
            foreach (XmlNode pnode in GlobeClass.ProductNodes)
            {
                if(pnode.Attributes["title"].Value == ProductNumber)
                {
                    GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                    go.name = ProductNumber;
                    //设置变量
                    go.GetComponent<OrderProduct>().ProductNumber = ProductNumber;
                    go.GetComponent<OrderProduct>().SceneNumber = ModeNumber;
                    // ModeType is normalised through BJQType, while the price lookup just below
                    // uses the raw modetype attribute joined to the scene number and uppercased,
                    // with the product's price attribute naming which attribute of the price node
                    // to read.
                    go.GetComponent<OrderProduct>().ModeType = BJQType.GetTypeString(BJQType.StringToBMType(node.Attributes["modetype"].Value));
                    //添加到列表
                    go.transform.SetParent(ProductList, false);

                    //设置信息
                    go.transform.FindChild("PriceInputField").GetComponent<InputField>().text = GetPrice((ModeNumber + node.Attributes["modetype"].Value).ToUpper(), pnode.Attributes["price"].Value);
                    go.transform.FindChild("ModeType").GetComponent<Text>().text = ModeNumber + "\n" + go.GetComponent<OrderProduct>().ModeType;
                    go.transform.FindChild("ProductText").GetComponent<Text>().text = "编号："+pnode.Attributes["title"].Value +"\n规格："+pnode.Attributes["size"].Value;

                    // Each row waits for its own thumbnail, so rows appear one at a time; the 60 x
                    // 60 sprite is set only when the load succeeds.
                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + pnode.Attributes["src"].Value));
                    yield return LoadTexture;

                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }

                    //添加事件
                    go.GetComponent<OrderProduct>().PriceChange += CalculateTotal;
                    // Both buttons pass themselves to the handler; ShowProduct and DeleteProduct
                    // reach the row through the button's parents, so these child paths and this
                    // nesting must stay as they are.
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += DeleteProduct;
                    break;
                }
            }

        }

        yield return null;

        //计算总价
        CalculateTotal();

        //设置面板可见
        UguiWaitingBox.Close();
        // The panels are shown only after every row has finished loading.
        OrderUI.gameObject.SetActive(true);
        OrderWindows.gameObject.SetActive(true);
    }

    public string GetPrice(string Type,string ProductType)
    {
        // Type is the scene-mode key and ProductType names an attribute on that key's node; a
        // missing key and a missing attribute both give "0", so an unpriced row starts at zero
        // instead of failing.
        if (GlobeClass.SceneModePrice.Contains(Type))
        {
            XmlNode node =  GlobeClass.SceneModePrice[Type] as XmlNode;
            if (node.Attributes[ProductType] != null)
            {
                return node.Attributes[ProductType].Value;
            }
            else
            {
                return "0";
            }
        }
        else
        {
            return "0";
        }
    }

    /// <summary>
    /// 计算总价
    /// </summary>
    public void CalculateTotal()
    {
        float TTotal = 0;
        // Every child of the list must carry an OrderProduct, since a null from GetComponent would
        // throw here.
        for (int i = 0; i < ProductList.childCount; i++)
        {
            TTotal += ProductList.GetChild(i).GetComponent<OrderProduct>().Price;
        }
        // The total is the sum of every listed product's Price plus the extra fees. float.Parse
        // throws on text it cannot read, so the fee box is expected to hold a number; the end-edit
        // handler writes "0" when it is left empty or unreadable.
        TTotal += float.Parse(OtherExpenses.text);
        Total.text = TTotal.ToString();
        OrderTotal = TTotal;
    }



    /// <summary>
    /// 记时器输入框结束编辑事件
    /// </summary>
    public void JSQEnd(InputField IField)
    {
        float Value;
        // Empty text, or text that is not a number such as a lone "." or "-", becomes "0".
        if(!float.TryParse(IField.text, out Value))
        {
            IField.text = "0";
        }
        // Strips one leading "0" from multi-character text, so "05" becomes "5"; unlike the fee
        // box, "0.5" is shortened too, to ".5", which float.Parse still reads.
        if (IField.text.Length > 1)
        {
            if (IField.text.Substring(0, 1) == "0")
            {
                IField.text = IField.text.Remove(0, 1);
            }
        }

        // The calculator total is shown only when width, height and order total are all non-zero,
        // and it uses the products alone: an order total of 150 with 20 in fees passes 130 to
        // JSTotal along with the scene size, width and height.
        if (JSQWidth.text != "0" && JSQHeight.text != "0" && OrderTotal != 0)
        {
            JSQTotal.text = GlobeClass.JSTotal(GlobeClass.OpenSceneSize, OrderTotal - float.Parse(OtherExpenses.text), float.Parse(JSQWidth.text), float.Parse(JSQHeight.text)).ToString("0.00");
        }
        else
        {
            JSQTotal.text = string.Empty;
        }
    }

    /// <summary>
    /// 改变运送方式
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeWay(Toggle Tog)
    {
        // A toggle that is switched on is made non-interactable, so clicking it again cannot
        // switch it off; it becomes clickable again once it is turned off elsewhere.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Way = Tog.name;
        }else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 编辑商品列表开关
    /// </summary>
    /// <param name="Tog"></param>
    public void SwitchDeleteProduct(Toggle Tog)
    {
        // Shows or hides the delete panel on the rows present now; rows added later are not
        // touched by this call.
        if (Tog.isOn)
        {
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(false);
            }
        }
    }

    private void DeleteProduct(Button Btn)
    {
        UguiMessageBox.Show("提示", "您确定要从列表中删除该产品吗？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.Ok)
                {
                    // Btn sits under DeletePanel inside the row, so parent.parent is the row.
                    // Detaching it first removes it from ProductList at once, because Destroy is
                    // deferred to the end of the frame and CalculateTotal would otherwise still
                    // count its price.
                    Btn.transform.parent.parent.parent = null;
                    Destroy(Btn.transform.parent.parent.gameObject);
                    CalculateTotal();
                }
            });
    }

    /// <summary>
    /// 添加收货信息到客户列表
    /// </summary>
    public void AddCustomer()
    {
        // Name, phone and address are checked in that order, and only the first empty one is
        // reported.
        if (NameInput.text != string.Empty)
        {
            //联系人不空
            if (PhoneInput.text != string.Empty)
            {
                //电话不空
                if (AddressInput.text != string.Empty)
                {
                    //地址不空
                    UguiMessageBox.Show("提示", "是否将信息添加到客户列表？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                        {
                            // These lines run for Ok and Cancel alike, so the entered details are
                            // confirmed for this order either way; only Ok also sends them to the
                            // server's customer list.
                            CustomerName = NameInput.text;
                            CustomerPhone = PhoneInput.text;
                            CustomerAddress = AddressInput.text;

                            AddressText.text = "姓名：" + NameInput.text + "    联系电话：" + PhoneInput.text + "\n地址：" + AddressInput.text;
                            AddressEdit.SetActive(false);
                            AddressInformation.SetActive(true);

                            if (Ubtn == UguiMessageButton.Ok)
                            {
                                StartCoroutine(AddCustomer(CustomerName, CustomerPhone, CustomerAddress));
                            }
                        });
                }
                else
                {
                    //地址为空
                    UguiMessageBox.Show("提示", "请输入地址");
                }
            }
            else
            {
                //电话为空
                UguiMessageBox.Show("提示", "请输入联系电话");
            }
        }
        else
        {
            //联系人为空
            UguiMessageBox.Show("提示", "请输入姓名");
        }
    }

    /// <summary>
    /// Posts action "addcustomer" with the logged-in user name and the three customer values to the
    /// same endpoint that receives orders.
    /// </summary>
    private IEnumerator AddCustomer(string cName, string cPhone, string cAddress)
    {
        UguiWaitingBox.Show("添加客户中...");
        yield return null;

        WWWForm message = new WWWForm();
        message.AddField("a", "addcustomer");

        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("customername", cName);
        message.AddField("customerphone", cPhone);
        message.AddField("customeraddress", cAddress);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // Replies are '*'-separated: "1" means success, "-1" carries a message in the second
            // part, and anything else is reported as a system fault.
            string[] Relust = NetworkObject.text.Split('*');

            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("提示", "客户添加成功");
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
            // On a transport error the user can retry, which restarts this coroutine with the same
            // values.
            UguiMessageBox.Show("提示", "添加失败，是否重试？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                {
                    if (Ubtn == UguiMessageButton.Ok)
                    {
                        StartCoroutine(AddCustomer(cName, cPhone, cAddress));
                    }
                });
        }

    }


    /// <summary>
    /// 编辑收货地址信息
    /// </summary>
    public void EditAddress()
    {
        // Clearing these fields and showing the editor is what blocks Sumbit until an address is
        // confirmed again.
        CustomerName = string.Empty;
        CustomerPhone = string.Empty;
        CustomerAddress = string.Empty;

        AddressInformation.SetActive(false);
        AddressEdit.SetActive(true);
    }

    /// <summary>
    /// Fills the confirmed customer block directly, without the dialog or the server call that
    /// AddCustomer uses.
    /// </summary>
    public void SetAddress(string cName, string cPhone, string cAddress)
    {
        CustomerName = cName;
        CustomerPhone = cPhone;
        CustomerAddress = cAddress;

        AddressText.text = "姓名：" + cName + "    联系电话：" + cPhone + "\n地址：" + cAddress;
        AddressEdit.SetActive(false);
        AddressInformation.SetActive(true);
    }

    public void Sumbit()
    {
        // The test for a confirmed address is the visible summary panel, not the customer fields.
        if (AddressInformation.activeSelf)
        {
            //有产品
            if (ProductList.childCount != 0)
            {
                // A zero total needs explicit confirmation; any other total is submitted at once,
                // with the coroutine started by name.
                if(OrderTotal ==0)
                {
                    UguiMessageBox.Show("提示", "该订单合计为‘0’，确定要提交吗？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            StartCoroutine("SumbitNetWork");
                        }
                    });
                }
                else
                {
                    StartCoroutine("SumbitNetWork");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请至少选择一个产品");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请确定收货信息");
        }
    }

    /// <summary>
    /// Builds and posts the whole order as one multipart form.
    /// </summary>
    private IEnumerator SumbitNetWork()
    {
        UguiWaitingBox.Show("提交订单中...");
        yield return null;

        string ProductText = string.Empty;

        // Each row is encoded as number*scene*mode type*price*note, and rows are joined with "$"
        // and no trailing separator, e.g. two rows give "P1*S1*T1*10*a$P2*S2*T2*5*b".
        for (int i = 0; i < ProductList.childCount; i++)
        {

            OrderProduct OP = ProductList.GetChild(i).GetComponent<OrderProduct>();
            string Price = OP.Price.ToString();
            string SceneNumber = OP.SceneNumber;
            string ModeType = OP.ModeType;
            string Note = OP.Note;
            string ProductNumber = OP.ProductNumber;
            ProductText += ProductNumber + "*" + SceneNumber + "*" + ModeType + "*" + Price + "*" +Note;

            if (i != ProductList.childCount - 1)
            {
                ProductText += "$";
            }
        }

        // Both plan files are read whole into memory; File.ReadAllBytes throws if either one is
        // missing.
        byte[] ImageByte = File.ReadAllBytes(PlanPath + "/SceneImage.jpg");
        byte[] pavingByte = File.ReadAllBytes(PlanPath + "/paving.xml");

        WWWForm message = new WWWForm();
        message.AddField("a", "orderadd");

        // The scene image goes up as field "post", and paving.xml as "paving" with its file name
        // attached.
        message.AddBinaryData("post", ImageByte);
        message.AddBinaryData("paving", pavingByte, "paving.xml");

        message.AddField("pro", ProductText);

        message.AddField("shipping", Way);

        message.AddField("other", OtherExpenses.text);

        message.AddField("remaks", NoteInput.text);

        message.AddField("sname", CustomerName);
        message.AddField("saddress", CustomerAddress);
        message.AddField("stel", CustomerPhone);

        message.AddField("jswidth", JSQWidth.text);
        message.AddField("jsheight", JSQHeight.text);
        message.AddField("jstotal", JSQTotal.text);

        // OrderTotal already includes the extra fees that are also sent separately as "other".
        message.AddField("total", OrderTotal.ToString());

        message.AddField("username", UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply uses the same format as customer adding; on success the second part is the
            // order number, and the form is then reset and closed.
            string[] Relust = NetworkObject.text.Split('*');

            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("提示", "订单提交成功。\n订单编号是：" + Relust[1]);

                    CloseOrderWindows();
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
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }

    public void ShowAddProduct()
    {
        // The keys tell AddProductController which products are already listed; each value is
        // null, and rows with the same name give a single key.
        Hashtable SProduct = new Hashtable();
        for (int i = 0; i < ProductList.childCount; i++)
        {
            // Row names are the product identifiers: titles for rows from the plan, cid values for
            // rows added later. Two rows may share a name (one product on two surfaces).
            SProduct[ProductList.GetChild(i).name] = null;
        }

        AddProductController.Init.Show(SProduct);
    }

    /// <summary>
    /// 往列表中添加产品
    /// </summary>
    /// <param name="SelectProducts"></param>
    public void AddProductInList(ArrayList SelectProducts)
    {
        StartCoroutine(CreatProduct(SelectProducts));
    }

    /// <summary>
    /// Adds rows for the products chosen in the add-product view, one frame per thumbnail load, and
    /// then scrolls so the new rows are visible.
    /// </summary>
    private IEnumerator CreatProduct(ArrayList SelectProducts)
    {
        UguiWaitingBox.Show("添加中...");
        yield return null;

        for (int i = 0; i < SelectProducts.Count; i++)
        {
            // Each selected id is matched on cid, skipping products whose parentid equals
            // GlobeClass.UserProductPid; only the first match is added, and ids without a match
            // add nothing.
            string ProductId = SelectProducts[i].ToString();
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                if (node.Attributes["cid"].Value == ProductId && node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                {
                    GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                    go.name = ProductId;
                    // Only ProductNumber is set on these rows; scene number, mode type and price
                    // text are left as the prefab and OrderProduct provide them.
                    go.GetComponent<OrderProduct>().ProductNumber = node.Attributes["title"].Value;
                    //添加到列表
                    go.transform.SetParent(ProductList, false);

                    go.transform.FindChild("ProductText").GetComponent<Text>().text = "编号：" + node.Attributes["title"].Value + "\n规格：" + node.Attributes["size"].Value;

                    WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));

                    yield return LoadTexture;

                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }

                    //添加事件
                    go.GetComponent<OrderProduct>().PriceChange += CalculateTotal;
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += DeleteProduct;
                    break;
                }
            }
        }

        UguiWaitingBox.Close();

        // A normalized position of 0 scrolls to the bottom, where the new rows were appended.
        ProductScrollRect.verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// 显示平铺分析
    /// </summary>
    public void ShowPaving()
    {
        // Hands the stored plan folder to the paving view.
        PavingInit.LoadPaving(PlanPath);
    }


    /// <summary>
    /// 保存图片到相册
    /// </summary>
    public void SaveToPicture()
    {
        // Each call adds a new ImagePicker component to this object.
        ImagePicker ImagePickerObject = base.gameObject.AddComponent<ImagePicker>();
        string[] PathParts = PlanPath.Split('/');
        // The saved name is the plan folder's last path segment plus "SceneImage", e.g. a PlanPath
        // ending in "/Plan7" gives "Plan7SceneImage".
        string Name = PathParts[PathParts.Length - 1] + "SceneImage";

        if (ImagePickerObject.SaveImage(PlanPath + "/SceneImage.jpg", Name))
        {
            //保存成功
            UguiMessageBox.Show("提醒", "您的方案效果图已经保存到相册");
        }
        else
        {
            UguiMessageBox.Show("提示", "保存失败，请重试");
        }
    }
}

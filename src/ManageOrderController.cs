/*
 * Builds and submits an order for one saved plan. SetOrderInformation records the plan's path,
 * scene number and size, then starts CreatOrder. CreatOrder loads the plan's scene image, reads
 * paving.xml and adds one product row per entry that matches GlobeClass.ProductNodes, hooking each
 * row's price, image and delete events back into this controller. CalculateTotal keeps the Total
 * text and OrderTotal in step; JSQEnd and Sumbit read OrderTotal. Customer details come from
 * AddCustomer or SetAddress. Sumbit checks the form and starts SumbitNetWork, which posts
 * everything and, on success, resets through CloseOrderWindows.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml;
using System.Collections.Generic;

public class ManageOrderController : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the first instance only, so later instances leave it unchanged; other code
    /// reaches this controller through it.
    /// </summary>
    public static ManageOrderController Init;

    public RectTransform PlanWindows;
    public RectTransform OrderWindows;

    Image SceneImage;
    RectTransform ProductList;
    ScrollRect ProductScrollRect;
    Toggle DeleteProductSwitch;

    InputField OtherExpenses;
    Text Total;
    InputField NameInput;
    InputField PhoneInput;
    InputField AddressInput;
    InputField NoteInput;

    Text AddressText;
    GameObject AddressEdit, AddressInformation;

    Text Size;
    InputField JSQWidth;
    InputField JSQHeight;
    Text JSQTotal;

    /// <summary>
    /// These three are set by SetOrderInformation and read later by the image viewer, the
    /// calculator, the picker's scene number, submit and SaveToPicture.
    /// </summary>
    private string PlanPath = string.Empty;
    private string SceneNumber = string.Empty;
    private string SceneSize = string.Empty;

    /// <summary>
    /// Holds the name of the way toggle that is currently on (see ChangeWay) and is posted as the
    /// shipping field.
    /// </summary>
    public string Way = "0";
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    /// <summary>
    /// Always written together with Total.text by CalculateTotal. A value of 0 makes Sumbit ask for
    /// confirmation and makes JSQEnd show no result.
    /// </summary>
    public float OrderTotal;


    void Awake()
    {
        if (Init == null) Init = this;
    }
    /// <summary>
    /// Every control is found by path under OrderWindows, so these paths must match the window's
    /// hierarchy. All other methods use these fields and depend on Start having run first.
    /// </summary>
    void Start()
    {
        SceneImage = OrderWindows.FindChild("Product/SceneImage").GetComponent<Image>();
        ProductList = OrderWindows.FindChild("Product/ProductPanel/Viewport/List").GetComponent<RectTransform>();
        ProductScrollRect = OrderWindows.FindChild("Product/ProductPanel").GetComponent<ScrollRect>();
        DeleteProductSwitch = OrderWindows.FindChild("Product/DeleteProductSwitch").GetComponent<Toggle>();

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
    /// Numeric inputs are reset to "0" rather than emptied, because CalculateTotal and JSQEnd pass
    /// their text to float.Parse. EditAddress switches back to the address editor before the plan
    /// window is shown again.
    /// </summary>
    public void CloseOrderWindows()
    {
        SceneImage.sprite = null;
        ClearList(ProductList);
        OtherExpenses.text = "0";
        Total.text = string.Empty;
        NameInput.text = string.Empty;
        PhoneInput.text = string.Empty;
        AddressInput.text = string.Empty;
        NoteInput.text = string.Empty;
        CustomerName = CustomerPhone = CustomerAddress = string.Empty;
        OrderTotal = 0;

        Size.text = string.Empty;
        JSQWidth.text = "0";
        JSQHeight.text = "0";
        JSQTotal.text = string.Empty;

        EditAddress();
        OrderWindows.gameObject.SetActive(false);
        PlanWindows.gameObject.SetActive(true);
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount does not drop inside the loop and
    /// every child is reached. DetachChildren then empties List at once, so CalculateTotal and
    /// child counts do not see rows still waiting to be destroyed.
    /// </summary>
    void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Refills an empty field with "0" so that float.Parse in CalculateTotal does not get an empty
    /// string.
    /// </summary>
    public void OtherExpensesEndEdit()
    {
        if (OtherExpenses.text == string.Empty)
        {
            OtherExpenses.text = "0";
        }
        CalculateTotal();
    }
    /// <summary>
    /// Cuts the text to two decimals, so "12.345" becomes "12.34" (the dot is at index 2, which is
    /// less than 6 - 2, and Substring keeps 5 characters). A leading zero is removed unless a dot
    /// follows it: "05" becomes "5", while "0.5" is kept. Only one zero is removed per call.
    /// </summary>
    public void OtherExpensesEdit()
    {
        if (OtherExpenses.text.Contains(".") && OtherExpenses.text.IndexOf(".") < OtherExpenses.text.Length - 2)
        {
            OtherExpenses.text = OtherExpenses.text.Substring(0, OtherExpenses.text.IndexOf(".") + 3);
        }
        if (OtherExpenses.text.Length > 1 && OtherExpenses.text.Substring(0, 1) == "0" && OtherExpenses.text.Substring(1, 1) != ".")
        {
            OtherExpenses.text = OtherExpenses.text.Remove(0, 1);
        }
    }
    /// <summary>
    /// The button's row holds its product number, the product title, which is how the matching
    /// product node is found. Only the first match is shown.
    /// </summary>
    void ShowProduct(Button Btn)
    {
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["title"].Value == Btn.transform.parent.GetComponent<OrderProduct>().ProductNumber)
            {
                string title = node.Attributes["title"].Value;
                string size = node.Attributes["size"].Value;
                string info = string.Empty;
                if (!string.IsNullOrEmpty(title)) info = "产品编号：" + title + "        ";
                if (!string.IsNullOrEmpty(size)) info += "产品尺寸：" + size;
                // The viewer gets the product's puthumb file, while the rows themselves use the
                // src file.
                string url = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                uguiShowProduct.Show(url, info);
                break;
            }
        }
    }
    public void ShowSceneImage()
    {
        // Reads PlanPath and SceneNumber, so it shows the right plan only after
        // SetOrderInformation has run.
        uguiShowProduct.Show("file://"+GlobeClass.EscapeURL(PlanPath + "/SceneImage.jpg"), "场景编号："+SceneNumber);
    }
    public void SetOrderInformation(string _PlanName, string _Size, string _SceneNumber, string _PlanPath)
    {
        PlanPath = _PlanPath;
        SceneNumber = _SceneNumber;
        Size.text = "尺寸："+_Size;
        SceneSize = _Size;
        // The row building runs as a coroutine, so this method returns before the window is filled
        // or shown.
        StartCoroutine(CreatOrder(_PlanName, _PlanPath));
    }
    IEnumerator CreatOrder(string planName,string planPath)
    {
        UguiWaitingBox.Show("信息采集中...");
        // Yields one frame so the waiting box can appear before file loading starts.
        yield return null; 
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/SceneImage.jpg"));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // Scales the image to a width of 200 and keeps its aspect ratio: a 1000×600 image
            // gives a height of 120. If loading fails, the sprite is left as it was.
            int height = Mathf.FloorToInt(LoadTexture.texture.height * 200f / LoadTexture.texture.width);
            SceneImage.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, height);
        }
        // Old rows are removed before rebuilding, so calling this twice does not stack rows.
        ClearList(ProductList);

        // The price table is loaded only once, on first use; GetPrice below reads it for every
        // row.
        if (GlobeClass.SceneModePrice == null) GlobeClass.GetSceneModePrice();

        string xmlpath = planPath + "/paving.xml";
        XmlDocument XDT = new XmlDocument();
        XmlNodeList nodes;
        // A paving.xml that is missing or can't be parsed gives no order.
        try
        {
            XDT.Load(xmlpath);
            // The entries are the children of the root element "note". If that element is missing,
            // the exception is caught by the same catch.
            nodes = XDT.SelectSingleNode("note").ChildNodes;
        }
        catch
        {
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "缺少数据，暂无法打开");
            yield break;
        }
        // An entry becomes a row only if some product node's title equals its productnumber, and
        // only the first such node is used. Entries with no match are skipped, and repeated
        // entries give repeated rows.
        foreach (XmlNode node in nodes)
        {
            string ProductNumber = node.Attributes["productnumber"].Value;
            foreach (XmlNode pnode in GlobeClass.ProductNodes)
            {
                if (pnode.Attributes["title"].Value == ProductNumber)
                {
                    GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                    go.name = ProductNumber;
                    go.GetComponent<OrderProduct>().ProductNumber = ProductNumber;
                    go.GetComponent<OrderProduct>().SceneNumber = node.Attributes["scenenumber"].Value;
                    // ModeType stores the converted type text, while the price key on the next
                    // line uses the raw modetype attribute.
                    go.GetComponent<OrderProduct>().ModeType = BJQType.GetTypeString(BJQType.StringToBMType(node.Attributes["modetype"].Value));
                    go.transform.SetParent(ProductList, false);
                    // The lookup key is the scene number plus the raw mode type, upper-cased: "a1"
                    // and "b" give "A1B". The product's price attribute names which attribute of
                    // that price node to read.
                    go.transform.FindChild("PriceInputField").GetComponent<InputField>().text = GetPrice((go.GetComponent<OrderProduct>().SceneNumber + node.Attributes["modetype"].Value).ToUpper(), pnode.Attributes["price"].Value);
                    go.transform.FindChild("ModeType").GetComponent<Text>().text = go.GetComponent<OrderProduct>().SceneNumber + "\n" + go.GetComponent<OrderProduct>().ModeType;
                    go.transform.FindChild("ProductText").GetComponent<Text>().text = "编号：" + pnode.Attributes["title"].Value + "\n规格：" + pnode.Attributes["size"].Value;

                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + pnode.Attributes["src"].Value));
                    // Waits for each image before moving to the next entry, so rows are filled one
                    // at a time.
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }

                    // Hooks the row to this controller: price edits re-total, an image click opens
                    // the viewer, and the delete button asks for confirmation.
                    go.GetComponent<OrderProduct>().PriceChange += new OrderProduct.PriceChangeEventHandler(CalculateTotal);
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteProduct);

                    break;
                }
            }
        }
        yield return null;
        CalculateTotal();
        UguiWaitingBox.Close();

        // The order window is shown only after every row is built and totalled.
        OrderWindows.gameObject.SetActive(true);
    }
    /// <summary>
    /// Type is the key into GlobeClass.SceneModePrice and ProductType names an attribute on the
    /// node found there. It returns "0" when either the key or the attribute is missing.
    /// </summary>
    public string GetPrice(string Type, string ProductType)
    {
        if (GlobeClass.SceneModePrice.Contains(Type))
        {
            XmlNode node = GlobeClass.SceneModePrice[Type] as XmlNode;
            if (node.Attributes[ProductType] != null)
            {
                return node.Attributes[ProductType].Value;
            }
            else return "0";
        }
        return "0";
    }
    /// <summary>
    /// Adds each row's Price to the expense text: rows at 12.5 and 30 with "5" give 47.5. The text
    /// shows the float's default formatting.
    /// </summary>
    public void CalculateTotal()
    {
        float sum = 0f;
        for (int i = 0; i < ProductList.childCount; i++)
        {
            float price = ProductList.GetChild(i).GetComponent<OrderProduct>().Price;
            sum = sum + price;
        }
        sum = sum + float.Parse(OtherExpenses.text);
        Total.text = sum.ToString();
        OrderTotal = sum;
    }
    /// <summary>
    /// Bound to both calculator inputs. Like the expense field, an empty value becomes "0", but one
    /// leading zero is removed even before a dot, so "0.5" becomes ".5".
    /// </summary>
    public void JSQEnd(InputField IField)
    {
        if (IField.text == string.Empty)
        {
            IField.text = "0";
        }
        if (IField.text.Length > 1 && IField.text.Substring(0, 1) == "0")
        {
            IField.text = IField.text.Remove(0, 1);
        }
        if (JSQWidth.text != "0" && JSQHeight.text != "0" && OrderTotal != 0)
        {
            // Passes the product sum without other expenses, together with the plan size and both
            // dimensions, to GlobeClass.JSTotal and shows the result with two decimals.
            JSQTotal.text = GlobeClass.JSTotal(SceneSize, OrderTotal - float.Parse(OtherExpenses.text), float.Parse(JSQWidth.text), float.Parse(JSQHeight.text)).ToString("0.00");
        }
        else JSQTotal.text = string.Empty;

    }
    public void ChangeWay(Toggle Tog)
    {
        // Only a toggle turning on writes Way, so the off event from the other toggle cannot
        // overwrite the choice.
        if (Tog.isOn) Way = Tog.name;
    }
    public void SwitchDeleteProduct(Toggle Tog)
    {
        // Shows or hides the delete panel on the rows that exist now; the white or black colour
        // marks which mode is active.
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(true);
            }

        }
        else
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.black;
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(false);
            }
        }
    }
    void DeleteProduct(Button Btn)
    {
        UguiMessageBox.Show("提示", "您确定要从列表中删除该产品吗？", UguiMessageButtonStyle.OkAndCanel, Ubtn =>{
            if (Ubtn == UguiMessageButton.Ok)
            {
                // DeleteBtn sits inside DeletePanel, so parent.parent is the row. Detaching it
                // first takes it out of ProductList at once, so the CalculateTotal that follows no
                // longer counts it, even though Destroy is deferred.
                Btn.transform.parent.parent.parent = null;
                Destroy(Btn.transform.parent.parent.gameObject);

                CalculateTotal();
            }
        });
    }
    public void AddCustomer()
    {
        // Checks name, then phone, then address, and reports only the first one that is empty.
        if (NameInput.text != string.Empty)
        {
            if (PhoneInput.text != string.Empty)
            {
                if (AddressInput.text != string.Empty)
                {
                    // The callback shows the entered details and marks them confirmed whichever
                    // button is pressed; only Ok also saves the customer on the server.
                    UguiMessageBox.Show("提示", "是否将信息添加到客户列表？", UguiMessageButtonStyle.OkAndCanel, Ubtn => {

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
                    UguiMessageBox.Show("提示", "请输入地址");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入联系电话");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入姓名");
        }
    }
    IEnumerator AddCustomer(string cName, string cPhone, string cAddress)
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
            // The reply is split on '*'. "1" means success; "-1" carries its message in the second
            // part; any other first part shows a generic failure.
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
            // A network error offers a retry, which restarts this coroutine with the same values.
            UguiMessageBox.Show("提示", "添加失败，是否重试？", UguiMessageButtonStyle.OkAndCanel, Ubtn =>{
                if (Ubtn == UguiMessageButton.Ok)
                {
                    StartCoroutine(AddCustomer(cName, cPhone, cAddress));
                }
            });
        }
    }
    /// <summary>
    /// Clears the stored customer and brings back the editor. Sumbit treats a visible
    /// AddressInformation as a confirmed address.
    /// </summary>
    public void EditAddress()
    {
        CustomerName = string.Empty;
        CustomerPhone = string.Empty;
        CustomerAddress = string.Empty;
        AddressInformation.SetActive(false);
        AddressEdit.SetActive(true);
    }
    /// <summary>
    /// Fills the customer from elsewhere without a server call and marks the address as confirmed.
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
        // The checks run in order: address confirmed, at least one row, then a confirmation if the
        // total is 0.
        if (AddressInformation.activeSelf)
        {
            if (ProductList.childCount != 0)
            {
                if (OrderTotal == 0)
                {
                    UguiMessageBox.Show("提示", "该订单合计为‘0’，确定要提交吗？", UguiMessageButtonStyle.OkAndCanel, Ubtn =>{
                    if (Ubtn == UguiMessageButton.Ok)
                    {
                        // The coroutine is started by its name as a string, so this text must
                        // match the method name.
                        StartCoroutine("SumbitNetWork");
                    }
                    });
                }
                else StartCoroutine("SumbitNetWork");
            }
            else UguiMessageBox.Show("提示", "请至少选择一个产品");
        }
        else UguiMessageBox.Show("提示", "请确定收货信息");
    }
    IEnumerator SumbitNetWork()
    {
        UguiWaitingBox.Show("提交订单中...");
        yield return null;

        string ProductText = string.Empty;
        for (int i = 0; i < ProductList.childCount; i++)
        {
            OrderProduct OP = ProductList.GetChild(i).GetComponent<OrderProduct>();
            string Price = OP.Price.ToString();
            string SceneNumber = OP.SceneNumber;
            string ModeType = OP.ModeType;
            string Note = OP.Note;
            string ProductNumber = OP.ProductNumber;
            // Fields within a row are joined by '*' and rows by '$', with no separator after the
            // last row, for example "P1*S1*M*12.5*n$P2*S1*M*0*".
            ProductText = ProductText + ProductNumber + "*" + SceneNumber + "*" + ModeType + "*" + Price + "*" + Note;
            if (i != ProductList.childCount - 1) ProductText = ProductText + "$";
        }
        // The scene image and paving.xml from the plan folder are sent as binary parts of the same
        // form.
        byte[] ImageByte = System.IO.File.ReadAllBytes(PlanPath + "/SceneImage.jpg");
        byte[] pavingByte = System.IO.File.ReadAllBytes(PlanPath + "/paving.xml");
        WWWForm message = new WWWForm();
        message.AddField("a", "orderadd");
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
        // The posted total is OrderTotal, which includes other expenses; jstotal is the calculator
        // text and may be empty.
        message.AddField("total", OrderTotal.ToString());
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1":
                    // On success the second part of the reply is the order number.
                    // CloseOrderWindows then resets the form and returns to the plan window.
                    UguiMessageBox.Show("提示", "订单提交成功。\n订单编号是：" +Relust[1]);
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
            UguiMessageBox.Show("提示","网络连接错误，请重试");
        }
    }
    /// <summary>
    /// Collects the row names so the picker can tell which products are already listed. A name
    /// can come twice (one product on two surfaces) and is kept once.
    /// </summary>
    public void ShowAddProduct()
    {
        // Delete mode is turned off before the picker opens.
        DeleteProductSwitch.isOn = false;
        Hashtable SelecetProduct = new Hashtable();
        for (int i = 0; i < ProductList.childCount; i++)
        {
            // Rows built from the plan are named by product title, while rows added by
            // CreatProduct are named by cid; both kinds of name go into this set.
            SelecetProduct[ProductList.GetChild(i).name] = null;
        }
        ManageAddProductController.Init.Show(SelecetProduct);
    }
    public void AddProductInList(ArrayList SelectProducts)
    {
        StartCoroutine(CreatProduct(SelectProducts));
    }
    /// <summary>
    /// Adds the picked products by cid, in the plan's scene and on no surface of it. Products whose
    /// parentid equals UserProductPid are never added. Each new row's price input is left empty.
    /// </summary>
    IEnumerator CreatProduct(ArrayList SelectProducts)
    {
        UguiWaitingBox.Show("添加中...");
        yield return null;
        for (int i = 0; i < SelectProducts.Count; i++)
        {
            string ProductId = SelectProducts[i].ToString();
            
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                // Each selected id uses the first product node with that cid; ids with no such
                // node add nothing.
                if (node.Attributes["cid"].Value == ProductId && node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                {
                    GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                    go.name = ProductId;
                    go.GetComponent<OrderProduct>().ProductNumber = node.Attributes["title"].Value;
                    // Added rows take the plan's scene number, so they appear under the same scene
                    // as the rows read from the plan.
                    go.GetComponent<OrderProduct>().SceneNumber = SceneNumber;
                    go.transform.SetParent(ProductList, false);
                    go.transform.FindChild("ProductText").GetComponent<Text>().text = "编号：" + node.Attributes["title"].Value + "\n规格：" + node.Attributes["size"].Value;

                    WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }
                    // Wiring the same three events lets added rows take part in totals, the viewer
                    // and deletion.
                    go.GetComponent<OrderProduct>().PriceChange += new OrderProduct.PriceChangeEventHandler(CalculateTotal);
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteProduct);
                  
                    break;
                }
            }
        }
        UguiWaitingBox.Close();
        // A vertical position of 0 scrolls to the bottom, where the new rows were added.
        // CalculateTotal is not called here.
        ProductScrollRect.verticalNormalizedPosition = 0;
    }
    public void SaveToPicture()
    {
        // The picker component is added the first time it is needed and reused after that.
        ElicitIce.ImagePicker Picker = gameObject.GetComponent<ElicitIce.ImagePicker>();
        if (Picker == null) Picker = gameObject.AddComponent<ElicitIce.ImagePicker>();
        // The name is the last segment of the path plus "SceneImage", so a path ending in "/Plan7"
        // gives "Plan7SceneImage".
        string PicName = PlanPath.Split('/')[PlanPath.Split('/').Length - 1] + "SceneImage";
        // SaveImage's return value decides which message is shown.
        if (Picker.SaveImage(PlanPath + "/SceneImage.jpg", PicName))
        {
            UguiMessageBox.Show("提醒", "您的方案效果图已经保存到相册");
		}
		else
		{
			UguiMessageBox.Show("提示", "保存失败，请重试");
		}
    }
}

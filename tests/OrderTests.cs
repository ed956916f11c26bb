/*
 * UI tests of orders: creating one from a saved plan, picking products and customers for it, and
 * listing, searching, opening and deleting orders held by the BackendServer stub. SignIn seeds the
 * catalogue with a price key per product, a scene price table that gives each key's price by scene
 * and title, the scene A-101, and plan B1 saved through ManageTests.SavePlan, then opens the
 * manage window; each test stops the server in its finally block. OpenOrder and OpenOrders walk
 * the menus to the new-order and order-management pages, and Reply waits for the waiting box to
 * close before it checks and closes a message. List checks reuse ManageTests.Shows and Slots.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OrderTests : PlayerTest
{
    const string M = "Canvas/UIWindow/Manage/";
    const string Plan = M + "ContentPanel/Plan/";
    const string O = Plan + "OrderPanel/";
    /// <summary>
    /// Order rows from the plan are named by product number, and rows added from the picker by
    /// product id.
    /// </summary>
    const string Rows = O + "Product/ProductPanel/Viewport/List/";
    const string Box = "UguiMessageBox/Window/";
    BackendServer server;

    /// <summary>Behind the check with the catalogue, its scene prices and scene row, and plan B1 saved in that scene.</summary>
    void SignIn()
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0");
        // The last field of each product picks a column of sceneprice.xml: P2 uses b, and every
        // other product uses a.
        Content.Catalogue(new[] { "10|6|瓷砖", "11|10|抛光砖" }, "P1|11|PG-601|抛光砖|600X600|a", "P2|11|PG-802|抛光砖|800X800|b",
            "P3|11|PG-303|抛光砖|300X300|a", "P4|11|PG-404|抛光砖|400X400|a", "P5|11|PG-505|抛光砖|500X500|a", "P6|11|PG-606|抛光砖|600X600|a", "P7|11|PG-707|抛光砖|700X700|a");
        // Scene A-101 has one price row per title; a surface's price is its product's column in
        // the row whose title matches the surface's modetype.
        Content.Xml("sceneprice.xml", "<xml scene_number=\"A-101\" title=\"DJX\" a=\"120.5\" b=\"60\"/><xml scene_number=\"A-101\" title=\"QT\" a=\"10\" b=\"79.5\"/>");
        Content.Scene(server, "1", "A-101", "1", "1", "0", "1", "1", "0");
        Player.LoginBehindCheck();
        // B1 has a floor with P1 under DJX and a wall with P2 under lower-case qt, which the order
        // is expected to match to the QT row.
        ManageTests.SavePlan("B1", "<xml objectname=\"Floor\" pavingname=\"常规铺贴\" pavingnum=\"c1\" productnames=\"P1\" productnumber=\"PG-601\" scenenumber=\"A-101\" modetype=\"DJX\"/>"
            + "<xml objectname=\"Wall\" pavingname=\"常规铺贴\" pavingnum=\"c2\" productnames=\"P2\" productnumber=\"PG-802\" scenenumber=\"A-101\" modetype=\"qt\"/>");
        Player.Click("Canvas/Menu/Manage");
        Engine.Advance(1);
    }

    /// <summary>The plan list, then the new order from plan B1.</summary>
    static void OpenOrder()
    {
        Player.Click(M + "Menu/Xilie1/UserManage");
        Engine.Advance(1);
        Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
        ManageTests.Shows(Plan + "PlanPanel/Mask/List", "1*B1");
        Player.Click(Plan + "PlanPanel/Mask/List/1*B1/Order");
        // The order page counts as open once it is active and the waiting box has closed.
        Player.Until(() => Active(O) && !Active("UguiWaitingBox"), "the new order");
    }

    static bool Active(string path) { return Player.Find(path) != null; }
    static string TextAt(string path) { return Player.Get<Text>(path).text; }
    static string InputAt(string path) { return Player.Get<InputField>(path).text; }
    static void Ok() { Player.Click(Box + "Ok"); }
    static void Reply(string message)
    {
        // Waits for both the message and the end of the waiting box, so Ok is not pressed while
        // the request still shows as running.
        Player.Until(() => Player.Message() != null && !Active("UguiWaitingBox"), message);
        Assert.Equal(message, Player.Message());
        Ok();
    }

    [Fact]
    public void NewOrderFromASavedPlanPricesItsRowsTakesEditsAndProductsAndIsSent()
    {
        SignIn();
        try
        {
            OpenOrder();
            ManageTests.Shows(Rows, "PG-601", "PG-802");
            Assert.Equal("A-101\nQT", TextAt(Rows + "PG-802/ModeType"));
            Assert.Equal("编号：PG-601\n规格：600X600", TextAt(Rows + "PG-601/ProductText"));
            // P1's column a in the DJX row is 120.5 and P2's column b in the QT row is 79.5; the
            // total of 200 is their sum.
            Assert.Equal("120.5", InputAt(Rows + "PG-601/PriceInputField"));
            Assert.Equal("79.5", InputAt(Rows + "PG-802/PriceInputField"));
            Assert.Equal("尺寸：5000X2800mm", TextAt(O + "Product/SizeText"));
            Assert.Equal("200", TextAt(O + "Other/Total/TotalText"));

            // The price input cuts to two decimals without rounding, so 100.456 becomes 100.45.
            Player.Type(Rows + "PG-802/PriceInputField", "100.456");
            Assert.Equal("100.45", InputAt(Rows + "PG-802/PriceInputField"));
            // Starting from a count of 1, two Adds and one Minus leave 2.
            Player.Click(Rows + "PG-601/Add");
            Player.Click(Rows + "PG-601/Add");
            Player.Click(Rows + "PG-601/Minus");
            Assert.Equal("2", InputAt(Rows + "PG-601/SumInputField"));
            // The order later carries Other as 30, without the leading zero typed. The total
            // 250.95 is 120.5 + 100.45 + 30, so the count of 2 does not enter it.
            Player.Type(O + "Other/Expenses/ExpensesInputField", "030");
            Assert.Equal("250.95", TextAt(O + "Other/Total/TotalText"));
            // The calculator's size and result go with the order as JsWidth, JsHeight and JsTotal.
            Player.Type(O + "JSQ/WidthInputField", "1000");
            Player.Type(O + "JSQ/HeightInputField", "2800");
            Assert.Equal("44.19", TextAt(O + "JSQ/Total"));

            // The picker: paging keeps the selection; what was added is not offered again.
            const string A = Plan + "AddProductPanel/";
            Player.Click(O + "Product/AddProduct");
            ManageTests.Shows(A + "Products/List", "P1", "P2", "P3", "P4", "P5");
            // The tick survives paging: P3 is still on when page one is shown again.
            Player.Click(A + "Products/List/P3");
            Player.Click(A + "NextPage");
            Engine.Advance(1);
            ManageTests.Shows(A + "Products/List", "P6", "P7");
            Player.Click(A + "Products/List/P6");
            Player.Click(A + "ProPage");
            Engine.Advance(1);
            ManageTests.Shows(A + "Products/List", "P1", "P2", "P3", "P4", "P5");
            Assert.True(Player.Get<Toggle>(A + "Products/List/P3").isOn);
            Player.Click(A + "Add");
            // The picked products come in the selection's (a Hashtable's) order.
            Player.Until(() => ManageTests.Slots(Rows).OrderBy(n => n).SequenceEqual(new[] { "P3", "P6", "PG-601", "PG-802" }), "the added rows");
            // The picker closes after adding; opened again, it leaves out P3 and P6, which are
            // already rows.
            Assert.False(Active(A));
            // An added row shows the product's number and size in the same way as a plan row.
            Assert.Equal("编号：PG-606\n规格：600X600", TextAt(Rows + "P6/ProductText"));
            Player.Click(Rows + "P6/ProductImage");
            Assert.Equal("产品编号：PG-606        产品尺寸：600X600", TextAt("uguiShowProduct/Window/Caption"));
            Player.Click("uguiShowProduct/Window/Close");
            Player.Click(O + "Product/AddProduct");
            ManageTests.Shows(A + "Products/List", "P1", "P2", "P4", "P5", "P7");
            Player.Click(A + "Close");

            // The delete switch shows a DeletePanel on each row; deleting P3 after confirmation
            // keeps the other three rows in order.
            Player.Click(O + "Product/DeleteProductSwitch");
            Player.Click(Rows + "P3/DeletePanel/DeleteBtn");
            Assert.Equal("您确定要从列表中删除该产品吗？", Player.Message());
            Ok();
            ManageTests.Shows(Rows, "PG-601", "PG-802", "P6");
            // With P3 gone, P6's price of 5 is added to the earlier 250.95, giving 255.95.
            Player.Type(Rows + "P6/PriceInputField", "5");
            Assert.Equal("255.95", TextAt(O + "Other/Total/TotalText"));
            Player.Click(O + "Product/DeleteProductSwitch");
            Assert.False(Active(Rows + "P6/DeletePanel"));

            // Submitting without a delivery address is refused.
            Player.Click(O + "Sumbit");
            Assert.Equal("请确定收货信息", Player.Message());
            Ok();
            const string E = O + "Other/Address/AddressEditor/";
            Player.Type(E + "NameInputField", "李四");
            Player.Type(E + "PhoneInputField", "13900000000");
            Player.Type(E + "AddressInputField", "上海市");
            // Adding the address asks whether to store it as a customer; Canel keeps the address
            // on the order but adds nothing to the server's customers.
            Player.Click(E + "Add");
            Assert.Equal("是否将信息添加到客户列表？", Player.Message());
            Player.Click(Box + "Canel");
            Assert.Equal("姓名：李四    联系电话：13900000000\n地址：上海市", TextAt(O + "Other/Address/AddressInformation/AddressText"));
            Assert.Empty(server.Customers);
            // Way 1 is sent as Shipping "1".
            Player.Click(O + "Other/Way/1");
            Player.Type(O + "Other/NoteInputField", "周末送货");

            string album = Player.Data + "-album";
            // ALBUM_FOLDER points the saved picture to a folder beside the player data; finally
            // clears the variable again.
            System.Environment.SetEnvironmentVariable("ALBUM_FOLDER", album);
            Player.Click(O + "Product/SaveToPicture");
            Assert.Equal("您的方案效果图已经保存到相册", Player.Message());
            Ok();
            // The saved picture is named with the plan name followed by the screenshot's file
            // name.
            Assert.True(File.Exists(album + "/B1SceneImage.jpg"));

            Player.Click(O + "Sumbit");
            Player.Until(() => Player.Message() != null, "the order number");
            // The one order is read back from the stub, and its number appears in the success
            // message.
            BackendServer.Order order = server.Orders.Single();
            Assert.Equal("订单提交成功。\n订单编号是：" + order.Number, Player.Message());
            // A new order has state 0 and carries the user, shipping, other fees, note, total,
            // address fields and calculator values as entered.
            Assert.Equal(new[] { "tester", "0", "1", "30", "周末送货", "255.95", "李四", "13900000000", "上海市", "1000", "2800", "44.19" },
                new[] { order.User, order.State, order.Shipping, order.Other, order.Note, order.Total, order.Name, order.Phone, order.Address, order.JsWidth, order.JsHeight, order.JsTotal });
            // Products join rows with $ and fields with *: number, scene, title, price and an
            // empty note; the picked P6 has no title, so that field is empty.
            Assert.Equal("PG-601*A-101*DJX*120.5*$PG-802*A-101*QT*100.45*$PG-606*A-101**5*", order.Products);
            // The plan's paving.xml is sent byte for byte.
            Assert.Equal(File.ReadAllBytes(GlobeClass.GetUserPlan_Path() + "/B1/paving.xml"), order.Paving);
            Ok();
            // After Ok, the order page closes and its rows are removed; they are counted through
            // Transform.Find because the page is hidden.
            Assert.False(Active(O));
            Assert.Equal(0, Player.Find(Plan).transform.Find("OrderPanel/Product/ProductPanel/Viewport/List").childCount);
        }
        finally { System.Environment.SetEnvironmentVariable("ALBUM_FOLDER", null); server.Stop(); }
    }

    [Fact]
    public void ProductPickerAddsOnlyTickedProductsAndReopensAtTheFirstSeriesRow()
    {
        SignIn();
        try
        {
            // 瓷砖 holds 抛光砖 (the products) and 仿古砖, which holds 哑光.
            Content.Xml("products_menu.xml", "<xml tid=\"10\" parentid=\"6\" title=\"瓷砖\"/><xml tid=\"11\" parentid=\"10\" title=\"抛光砖\"/>"
                + "<xml tid=\"12\" parentid=\"10\" title=\"仿古砖\"/><xml tid=\"13\" parentid=\"12\" title=\"哑光\"/>");
            // ProductMenuNodes is set to null after products_menu.xml is rewritten and before the
            // picker first opens; the series rows checked below come from this file.
            GlobeClass.ProductMenuNodes = null;
            // One product on two surfaces gives two rows of the same name.
            File.WriteAllText(GlobeClass.GetUserPlan_Path() + "/B1/paving.xml", "<note><xml objectname=\"Floor\" pavingname=\"常规铺贴\" pavingnum=\"c1\" productnames=\"P1\" productnumber=\"PG-601\" scenenumber=\"A-101\" modetype=\"DJX\"/>"
                + "<xml objectname=\"Wall\" pavingname=\"常规铺贴\" pavingnum=\"c2\" productnames=\"P1\" productnumber=\"PG-601\" scenenumber=\"A-101\" modetype=\"qt\"/></note>");
            OpenOrder();
            // Both rows carry the product number PG-601.
            ManageTests.Shows(Rows, "PG-601", "PG-601");
            const string A = Plan + "AddProductPanel/";
            Player.Click(O + "Product/AddProduct");
            ManageTests.Shows(A + "Products/List", "P1", "P2", "P3", "P4", "P5");
            Player.Click(A + "Products/List/P3");
            Player.Click(A + "NextPage");
            Engine.Advance(1);
            // Paging away and back keeps P3 ticked; clicking it again unticks it, so Add has
            // nothing to add.
            Player.Click(A + "ProPage");
            Engine.Advance(1);
            ManageTests.Shows(A + "Products/List", "P1", "P2", "P3", "P4", "P5");
            Player.Click(A + "Products/List/P3");
            Player.Click(A + "Add");
            Assert.Equal("请选择要添加的产品", Player.Message());
            Ok();

            // Choosing series 10 lists its children in XiLie2; choosing 12 there lists its child
            // 13.
            Player.Click(A + "XiLie1/ScrollView/List/10");
            Player.Click(A + "XiLie2/ScrollView/List/12");
            ManageTests.Shows(A + "XiLie2/ScrollView/List", "13");
            Player.Click(A + "Close");
            // Reopening the picker starts again at the first series level, with XiLie2 hidden.
            Player.Click(O + "Product/AddProduct");
            Assert.True(Active(A + "XiLie1/ScrollView/List/10"));
            Assert.False(Active(A + "XiLie2"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OrderFromAPlanWhosePavingListCantBeReadIsNotOpened()
    {
        SignIn();
        try
        {
            // An empty paving.xml, which the plan's paving view shows as an empty list, stops the
            // order from opening.
            File.WriteAllText(GlobeClass.GetUserPlan_Path() + "/B1/paving.xml", "");
            Player.Click(M + "Menu/Xilie1/UserManage");
            Engine.Advance(1);
            Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
            ManageTests.Shows(Plan + "PlanPanel/Mask/List", "1*B1");
            Player.Click(Plan + "PlanPanel/Mask/List/1*B1/Order");
            Reply("缺少数据，暂无法打开");
            Assert.False(Active(O));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CustomersAreAddedPickedEditedBySwipeDeletedAndSearched()
    {
        SignIn();
        try
        {
            // Six customers belong to tester, with even ids under one address and odd ids under
            // another; one customer belongs to another user and must never be listed. New
            // customers take the id after LastCustomerId.
            for (int i = 1; i <= 6; i++) server.Customers.Add(new[] { i.ToString(), "tester", "张" + i, "1380000000" + i, i % 2 == 0 ? "北京市" : "上海市" });
            server.Customers.Add(new[] { "9", "other", "王五", "13600000000", "北京市" });
            server.LastCustomerId = 9;
            OpenOrder();
            const string E = O + "Other/Address/AddressEditor/";
            Player.Type(E + "PhoneInputField", "13900000000");
            // Add is refused while the name is empty.
            Player.Click(E + "Add");
            Assert.Equal("请输入姓名", Player.Message());
            Ok();
            Player.Type(E + "NameInputField", "李四");
            Player.Type(E + "AddressInputField", "上海市");
            // This time Ok accepts the question, so the customer is stored on the server with id
            // 10.
            Player.Click(E + "Add");
            Ok();
            Reply("客户添加成功");
            Assert.Equal(new[] { "10", "tester", "李四", "13900000000", "上海市" }, server.Customers.Last());
            // Edit reopens the address editor, whose Customer button opens the customer list.
            Player.Click(O + "Other/Address/AddressInformation/Edit");

            const string C = Plan + "CustomerPanel/";
            const string L = C + "Mask/List/";
            Player.Click(E + "Customer");
            // The list shows five per page and only tester's customers, so page two holds 6 and
            // 10.
            ManageTests.Shows(L, "1", "2", "3", "4", "5");
            Player.Click(C + "NextPage");
            Engine.Advance(1);
            ManageTests.Shows(L, "6", "10");

            // Edit on the second page: a swipe opens the row's buttons.
            ConsoleDriver.Swipe(Player.Find(L + "10"), -100);
            Engine.Advance(1);
            Player.Click(L + "10/ButtonPanel/Edit");
            Assert.Equal("13900000000", InputAt(L + "10/CustomerEdit/PhoneInputField"));
            Player.Type(L + "10/CustomerEdit/PhoneInputField", "13711112222");
            // Save keeps the edit on the row and on the server, and closes the edit form.
            Player.Click(L + "10/CustomerEdit/Save");
            Reply("保存成功");
            Assert.Equal("13711112222", TextAt(L + "10/CustomerInformation/PhoneText"));
            Assert.False(Active(L + "10/CustomerEdit"));
            Assert.Equal("13711112222", server.Customers.Last()[3]);
            Player.Click(C + "ProPage");
            Engine.Advance(1);
            ManageTests.Shows(L, "1", "2", "3", "4", "5");

            ConsoleDriver.Swipe(Player.Find(L + "2"), -100);
            Engine.Advance(1);
            // Deleting customer 2 removes it on the server and moves customer 6 up into page one.
            Player.Click(L + "2/ButtonPanel/Delete");
            Reply("删除客户成功");
            ManageTests.Shows(L, "1", "3", "4", "5", "6");
            Assert.DoesNotContain(server.Customers, c => c[0] == "2");

            // The search box matches against phone and address text; an empty search lists
            // everyone again.
            Player.Type(C + "Select", "1371111");
            ManageTests.Shows(L, "10");
            Player.Type(C + "Select", "北京");
            ManageTests.Shows(L, "4", "6");
            Player.Type(C + "Select", "");
            ManageTests.Shows(L, "1", "3", "4", "5", "6");

            Player.Click(C + "Sumbit");
            Assert.Equal("请选择一个客户", Player.Message());
            Ok();
            // Select marks a row; Sumbit then closes the list and fills the order's address from
            // that customer.
            Player.Click(L + "3/CustomerInformation/Select");
            Player.Click(C + "Sumbit");
            Assert.False(Active(C));
            Assert.Equal("姓名：张3    联系电话：13800000003\n地址：上海市", TextAt(O + "Other/Address/AddressInformation/AddressText"));
        }
        finally { server.Stop(); }
    }

    internal const string L = M + "ContentPanel/OrderManage/OrderPanel/";
    const string D = M + "ContentPanel/OrderManage/OrderInformation/";

    /// <summary>An order of a user on the server, as a new order leaves it there, in a state.</summary>
    void ServerOrder(string user, string state, string shipping, string name)
    {
        // Ids count up from LastOrderId, and the id ends the number, time and phone, so a phone
        // search finds a single order. The products include X-9, which has no catalogue product,
        // and a note on the first row.
        string id = (++server.LastOrderId).ToString();
        server.Orders.Add(new BackendServer.Order
        {
            Id = id, Number = "2024050100" + id, Time = "2024-05-01 10:0" + id, User = user, State = state, Shipping = shipping, Name = name, Phone = "1390000000" + id, Address = "上海市",
            Products = "PG-601*A-101*DJX*120.5*边角$X-9*A-101*QT*3*$PG-802*A-101*QT*79.5*", Other = "30", Note = "周末送货", Total = "233", JsWidth = "1000", JsHeight = "2800", JsTotal = "44.19",
            Image = Content.Jpg(10, 20, 30), Paving = System.Text.Encoding.UTF8.GetBytes("<note><xml objectname=\"Floor\" pavingname=\"常规铺贴\" pavingnum=\"c1\" productnames=\"P1$P2\"/></note>")
        });
    }

    /// <summary>Order management from the menu: all orders, then the state's page.</summary>
    internal static void OpenOrders(string state)
    {
        Player.Click(M + "Menu/Xilie1/OrderManage");
        Engine.Advance(1);
        if (state != "all") Player.Click(M + "Menu/Xilie2/OrderManage/List/" + state + "Order");
        Player.Until(() => Active(L) && !Active("UguiWaitingBox") && !Active(L + "MessageText"), "the orders");
    }

    [Fact]
    public void OrdersAreListedByStateAndSearchInPagesAndOnlySomeStatesCanBeDeleted()
    {
        SignIn();
        try
        {
            // States 0, 1, 2, 7 and 8 become orders 1 to 5, and only the state-2 order has
            // shipping 1; the other user's order must not appear.
            foreach (string state in new[] { "0", "1", "2", "7", "8" }) ServerOrder("tester", state, state == "2" ? "1" : "0", "张" + state);
            ServerOrder("other", "0", "0", "王五");
            OpenOrders("all");
            Assert.Equal("当前分类：全部订单", TextAt(L + "TypeText"));
            // Three orders per page, newest first.
            ManageTests.Shows(L + "Mask/List", "5", "4", "3");
            Assert.Equal("20240501005", TextAt(L + "Mask/List/5/OrderNumber"));
            Assert.Equal("订单状态：异常订单", TextAt(L + "Mask/List/5/Information/StateText"));
            Assert.Equal("提货方式：自提", TextAt(L + "Mask/List/3/Information/WayText"));
            Assert.Equal("姓名：张7", TextAt(L + "Mask/List/4/Information/CustomerNameText"));
            Assert.NotNull(Player.Get<Image>(L + "Mask/List/5/OrderImage").sprite);
            // Only order 4, in state 7, has a delete button; orders 5 (state 8) and 3 (state 2)
            // have none.
            Assert.False(Active(L + "Mask/List/5/Edit/DeleteBtn"));
            Assert.False(Active(L + "Mask/List/3/Edit/DeleteBtn"));
            Assert.True(Active(L + "Mask/List/4/Edit/DeleteBtn"));
            Player.Click(L + "NextPage");
            Engine.Advance(1);
            ManageTests.Shows(L + "Mask/List", "2", "1");

            // Searching by phone narrows the list to order 4; after that order is deleted the list
            // is empty.
            Player.Type(L + "Select", "13900000004");
            ManageTests.Shows(L + "Mask/List", "4");
            Player.Click(L + "Mask/List/4/Edit/DeleteBtn");
            Assert.Equal("您确定要删除该订单吗？", Player.Message());
            Ok();
            Reply("删除成功");
            ManageTests.Shows(L + "Mask/List");
            // The hidden first slot keeps no state text from the deleted order.
            Assert.Equal("", Player.Find(L + "Mask/List").transform.GetChild(0).Find("Information/StateText").GetComponent<Text>().text);
            // Only order 4 is removed on the server.
            Assert.Equal(new[] { "1", "2", "3", "5", "6" }, server.Orders.Select(o => o.Id));

            // The state page 1Order lists only orders in state 1, here order 2.
            Player.Click(M + "Menu/Xilie2/OrderManage/List/1Order");
            Player.Until(() => TextAt(L + "TypeText") == "当前分类：未付款", "the state's page");
            ManageTests.Shows(L + "Mask/List", "2");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OrderDetailShowsItsProductsFeesNoteWayBigImageAndPavingList()
    {
        SignIn();
        try
        {
            // Only c1's image is written; the order's paving names c1.
            File.WriteAllBytes(GlobeClass.GetConventionImage_Path() + "/c1.jpg", Content.Jpg(9, 9, 9));
            ServerOrder("tester", "0", "0", "张三");
            OpenOrders("0");
            ManageTests.Shows(L + "Mask/List", "1");
            Player.Click(L + "Mask/List/1/Edit/InformationBtn");
            Player.Until(() => !Active("UguiWaitingBox"), "the order's products");
            Assert.False(Active(L));
            const string R = D + "OrderPanel/Product/ScrollView/ProductList/";
            // X-9 has no catalogue product and gets no row; the fifth field of PG-601's entry
            // becomes its note.
            ManageTests.Shows(R, "PG-601", "PG-802");
            Assert.Equal("A-101\nDJX", TextAt(R + "PG-601/ModeType"));
            Assert.Equal("120.5", TextAt(R + "PG-601/PeiceText"));
            Assert.Equal("边角", TextAt(R + "PG-601/NoteText"));
            // Each detail text joins a label to the order's field; shipping 0 reads as logistics,
            // and state 0 reads as being confirmed.
            Assert.Equal(new[] { "订单编号：20240501001", "提货方式：物流", "其他费用：30", "合计：233", "订单状态：订单确认中", "姓名：张三       联系电话：13900000001", "备注：周末送货", "实际尺寸：1000X2800mm", "实际预估价格（不包含其他费用）：44.19" },
                new[] { "NumberText", "WayText", "OtherExpensesText", "TotalText", "StateText", "NameAndPhoneText", "NoteText", "SizeText", "JSTotalText" }.Select(t => TextAt(D + "OrderPanel/Other/" + t)));
            Assert.NotNull(Player.Get<Image>(D + "OrderPanel/Product/SceneImage").sprite);

            // The scene image opens in the large view once it has loaded.
            Player.Click(D + "OrderPanel/Product/SceneImage");
            Player.Until(() => Player.Get<Image>("uguiShowProduct/Window/Image").sprite != null, "the big image");
            Assert.Equal(8, Player.Get<Image>("uguiShowProduct/Window/Image").sprite.texture.width);
            Player.Click("uguiShowProduct/Window/Close");

            // The paving view reads the order's Paving bytes and hides the detail; Back returns to
            // the detail.
            Player.Click(D + "Paving");
            const string P = M + "ContentPanel/OrderManage/PackagePanel/";
            Player.Until(() => Active(P) && !Active("UguiWaitingBox"), "the paving list");
            Assert.False(Active(D));
            Assert.Equal("常规铺贴\nC1", TextAt(P + "ScrollView/PavingList/c1/PavingText"));
            ManageTests.Shows(P + "ScrollView/PavingList/c1/ProductList", "PG-601", "PG-802");
            Player.Click(P + "Back");
            Assert.True(Active(D));
            // Emptied Paving bytes give an empty paving list rather than a message.
            server.Orders[0].Paving = new byte[0];
            Player.Click(D + "Paving");
            Player.Until(() => Active(P) && !Active("UguiWaitingBox"), "the empty paving list");
            Assert.Equal(0, Player.Find(P + "ScrollView/PavingList").transform.childCount);
            Player.Click(P + "Back");
            // Closing the detail shows the order list again and clears the detail's product rows.
            Player.Click(D + "Close");
            Assert.True(Active(L));
            Assert.Equal(0, Player.Find(M + "ContentPanel/OrderManage").transform.Find("OrderInformation/OrderPanel/Product/ScrollView/ProductList").childCount);

            // A reply that is not the order's detail.
            LoginController.NetworkApi = server.WebPath;
            Player.Click(L + "Mask/List/1/Edit/InformationBtn");
            // Reply waits for the failure notice to appear and then closes it.
            Reply("服务器故障，请重试");
        }
        finally { server.Stop(); }
    }
}

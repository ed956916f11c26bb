/*
 * These are end-to-end tests that drive the showroom app through the Player harness. They cover
 * saving a paved room as a plan, reopening it from management, editing and submitting an order
 * from the room, and pushing the room to a VR user. Most tests start with PavedRoom, which enters
 * the test room with a BackendServer and keeps it in the server field; each test stops that server
 * in its finally block. Save leaves the order form open and returns the plan folder, and the later
 * steps read that folder or the backend's recorded data. Tests in the assembly never run in
 * parallel because they share the static player state.
 */
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plans from the room and back into it, an order from the room, the room pushed to a VR user.</summary>
public class PlanTests : PlayerTest
{
    /// <summary>
    /// Rows under the order panel's product list are named by product number, so Rows +
    /// "P6001/PriceInputField" addresses the price field of the wall's product.
    /// </summary>
    const string UI = RoomTests.UI, O = "Room/DIYCanvas/OrderUI/OrderPanel/", Rows = O + "Product/ProductPanel/Viewport/List/";
    /// <summary>
    /// Every message box the tests dismiss is closed through Box + "Ok".
    /// </summary>
    const string Box = "UguiMessageBox/Window/";
    /// <summary>The test room with typed surfaces (wall QT, floor DJX) and no bare models, not a style room.</summary>
    internal static readonly string Room = System.Text.RegularExpressions.Regex.Replace(Content.Room, "<GameObject name='BJK00.*", "").Replace("IsPSB='true'", "IsPSB='false'")
        .Replace("<BoxCollider size='1 1 0'/>", "<BoxCollider size='1 1 0'/><BJQType Type='QT'/>").Replace("<BoxCollider size='1 0 1'/>", "<BoxCollider size='1 0 1'/><BJQType Type='DJX'/>");
    /// <summary>
    /// This is set by PavedRoom or by a test that enters the room itself, and it is stopped in each
    /// test's finally block.
    /// </summary>
    BackendServer server;

    /// <summary>In room A-101 with its scene prices, the wall paved with P6001 and the floor with P8001.</summary>
    void PavedRoom()
    {
        RoomTests room = new RoomTests();
        room.InRoom(Room);
        server = room.server;
        // Prices are keyed by scene number and surface type: QT (wall) costs 80.5 and DJX (floor)
        // costs 40. These are the values the order form later pre-fills.
        Content.Xml("sceneprice.xml", "<xml scene_number=\"A-101\" title=\"QT\" a=\"80.5\"/><xml scene_number=\"A-101\" title=\"DJX\" a=\"40\"/>");
        // Product P6001 from category 501 goes on the wall, then P8001 from category 502 on the
        // floor.
        RoomTests.Choose("501", "P6001");
        RoomTests.Do("tap " + RoomTests.Wall);
        RoomTests.Choose("502", "P8001");
        RoomTests.Do("tap " + RoomTests.Floor);
        // Paving finishes later than the tap, so the wait ends only once both renderers carry a
        // texture; a save before that would miss a surface.
        Player.Until(() => Player.Get<MeshRenderer>("Room/Floor").material.mainTexture != null && Player.Get<MeshRenderer>("Room/Wall").material.mainTexture != null, "the paved room");
    }

    /// <summary>The room saved as a plan: the order form opens on it. Returns the plan folder.</summary>
    internal static string Save()
    {
        Player.Click(UI + "Left/SavePlan");
        // The form counts as open only after the waiting box is gone, so the plan files are
        // written by the time the caller reads them.
        Player.Until(() => Player.Find(O) != null && Player.Find("UguiWaitingBox") == null, "the order form");
        // Single throws unless the user plan folder holds exactly one folder. Save therefore works
        // only once per test, on a folder with no other plans.
        return Directory.GetDirectories(GlobeClass.GetUserPlan_Path()).Single();
    }

    [Fact]
    public void SavedPlanHoldsTheRoomAndOpensTheOrderForm()
    {
        PavedRoom();
        try
        {
            string dir = Save();
            // The plan folder's name begins with the scene number.
            Assert.StartsWith("A-101", Path.GetFileName(dir));
            // Each of the three images must decode as a real image, not just exist.
            foreach (string f in new[] { "SceneImage.jpg", "Wall.jpg", "Floor.jpg" }) Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(dir + "/" + f)), f);
            XmlDocument plan = new XmlDocument();
            plan.Load(dir + "/plan.xml");
            Assert.Equal("4.0", plan.SelectSingleNode("note/version/@content").Value);
            // The floor's productname joins the paving name, the count and the product with '@'.
            Assert.Equal("常规铺贴@1@P8001", plan.SelectSingleNode("note/xml[@modename='Floor']/@productname").Value);
            Vector2 tiling = GlobeClass.StringToVector2(plan.SelectSingleNode("note/xml[@modename='Wall']/@tiling").Value);
            // The tiling is compared with the live material within 1e-3, so a saved value rounded
            // coarsely would fail.
            Assert.True((tiling - Player.Get<MeshRenderer>("Room/Wall").material.mainTextureScale).magnitude < 1e-3, "the wall's fine tiling " + tiling);
            XmlDocument paving = new XmlDocument();
            paving.Load(dir + "/paving.xml");
            string[] names = { "scenenumber", "modetype", "productnumber", "pavingname", "pavingnum", "productnames" };
            // The attributes are read in the order of names, so both arrays line up field by
            // field.
            Assert.Equal(new[] { "A-101", "DJX", "P8001", "常规铺贴", "1", "502" }, names.Select(a => paving.SelectSingleNode("note/xml[@objectname='Floor']").Attributes[a].Value));
            // The wall's paving name and count are empty, unlike the floor's.
            Assert.Equal(new[] { "A-101", "QT", "P6001", "", "", "501" }, names.Select(a => paving.SelectSingleNode("note/xml[@objectname='Wall']").Attributes[a].Value));
            // The userplan table's first row names the same folder that Save returned.
            Assert.Equal(Path.GetFileName(dir), UserDataHelper.GetPlan().Rows[0]["plan_name"]);
            // ParseExact with HH accepts only a 24-hour hour, so a time saved as 03:00 for 15:00
            // would miss the two-minute window below.
            System.DateTime saved = System.DateTime.ParseExact((string)UserDataHelper.GetPlan().Rows[0]["plan_time"], "yyyy-MM-dd HH:mm", null);
            Assert.True(System.Math.Abs((System.DateTime.Now - saved).TotalMinutes) < 2, "the plan's time on the 24-hour clock");
            // While the order form is open, the room's left panel is hidden.
            Assert.Null(Player.Find(UI + "Left"));
            // Both price fields come pre-filled from sceneprice.xml.
            Assert.Equal("80.5", Player.Get<InputField>(Rows + "P6001/PriceInputField").text);
            Assert.Equal("40", Player.Get<InputField>(Rows + "P8001/PriceInputField").text);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PlanOfARoomWithOnlyTheWallPavedListsTheWall()
    {
        RoomTests room = new RoomTests();
        room.InRoom(Room);
        server = room.server;
        try
        {
            // Only the wall gets a price, and only the wall is paved.
            Content.Xml("sceneprice.xml", "<xml scene_number=\"A-101\" title=\"QT\" a=\"80.5\"/>");
            RoomTests.Choose("501", "P6001");
            RoomTests.Do("tap " + RoomTests.Wall);
            Player.Until(() => Player.Get<MeshRenderer>("Room/Wall").material.mainTexture != null, "the paved wall");
            XmlDocument paving = new XmlDocument();
            paving.Load(Save() + "/paving.xml");
            // The unpaved floor gets no entry at all in paving.xml.
            Assert.Equal(new[] { "Wall" }, paving.SelectNodes("note/xml/@objectname").Cast<XmlNode>().Select(n => n.Value));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Each row in the management plan list is named "number*plan name".
    /// </summary>
    const string Plans = "Canvas/UIWindow/Manage/ContentPanel/Plan/PlanPanel/Mask/List/";

    /// <summary>Back in the library, management opened from its menu.</summary>
    static void Manage()
    {
        Player.Click(UI + "Left/Back");
        Player.Click("Canvas/Menu/Manage");
        // The engine advances once before the next click, so the management window is in place.
        Engine.Advance(1);
    }

    /// <summary>Management's plan list with the plans of the userplan table.</summary>
    static void PlanList(params string[] rows)
    {
        Manage();
        Player.Click("Canvas/UIWindow/Manage/Menu/Xilie1/UserManage");
        Engine.Advance(1);
        Player.Click("Canvas/UIWindow/Manage/Menu/Xilie2/UserManage/List/Plan");
        // The rows must appear in the order given; callers pass them with the highest number
        // first.
        ManageTests.Shows(Plans.TrimEnd('/'), rows);
    }

    [Fact]
    public void OpenedPlanRestoresItsRoomOrSaysWhyNot()
    {
        PavedRoom();
        try
        {
            RoomTests.OpenPinhua();
            RoomTests.Choose("501", "P6001");
            // One frame passes so the choice lands before Apply is pressed.
            Engine.Frames(1);
            Player.Click(UI + "PinhuaWindows/Apply");
            // The ph01 pattern bundle must be in the asset bundle folder before ChangeModel places
            // the product on the wall.
            Content.Patterns(GlobeClass.GetAssetBunlde_Path() + "/ph01", RoomTests.Ph01);
            Player.Click(UI + "Left/ChangeModel");
            RoomTests.Do("tap " + RoomTests.Wall);
            Player.Find("Room/Product0").transform.localPosition = new Vector3(0.5f, 1.5f, 2.9f);
            // Both the moved product and texture index 3 are checked again after the restore
            // below.
            TextureController.UserTexture.Index = 3;
            string plan = Path.GetFileName(Save());
            // The pattern entry lists its categories joined by '$'.
            Assert.Contains("objectname='ph01' pavingname='拼花' pavingnum='ph01' productnames='501$502'", File.ReadAllText(GlobeClass.GetUserPlan_Path() + "/" + plan + "/paving.xml"));
            Player.Click(O + "Close");
            // Three more table rows give three failure paths. B2 belongs to a scene that was never
            // downloaded. B3 gets a plan.xml with version 3.0. B4 gets no folder at all.
            UserDataHelper.InsertPlan("B2", "B-202", "2024-05-01 10:00");
            UserDataHelper.InsertPlan("B3", "A-101", "2024-05-01 10:00");
            UserDataHelper.InsertPlan("B4", "A-101", "2024-05-01 10:00");
            Directory.CreateDirectory(GlobeClass.GetUserPlan_Path() + "/B3");
            // A version of 3.0 against the saved 4.0 is what makes B3 refused below.
            File.WriteAllText(GlobeClass.GetUserPlan_Path() + "/B3/plan.xml", "<note><scenenumber>A-101</scenenumber><version content='3.0'/></note>");
            PlanList("4*B4", "3*B3", "2*B2", "1*" + plan);
            Player.Click(Plans + "2*B2/Open");
            Assert.Equal("您尚未下载该方案所需的场景，请去下载", Player.Message());
            Player.Click(Box + "Ok");

            string sceneFile = GlobeClass.GetApp_FilePath() + "/scene/A-101.unity3d";
            byte[] current = File.ReadAllBytes(sceneFile);
            // The scene file is swapped for a bundle of the same room marked "0", so the app sees
            // the scene as changed and refuses the plan.
            File.WriteAllBytes(sceneFile, PressData.StructToByte(new MySceneFile(Content.Bundle("A-101", Room), "0")));
            Player.Click(Plans + "1*" + plan + "/Open");
            Player.Until(() => Player.Message() != null, "the message");
            Assert.Equal("该场景文件已经更新，无法还原方案！", Player.Message());
            // The refusal must also clear the waiting box, not leave it on screen.
            Assert.Null(Player.Find("UguiWaitingBox"));
            Player.Click(Box + "Ok");
            // The original bytes go back so the next open can restore the plan.
            File.WriteAllBytes(sceneFile, current);

            Player.Click(Plans + "1*" + plan + "/Open");
            // The restored room is ready once the moved product exists and the waiting box is
            // gone.
            Player.Until(() => Player.Find("Room/Product0") != null && Player.Find("UguiWaitingBox") == null, "the restored room");
            Assert.Equal("A-101", Player.ActiveScene);
            Assert.Equal("P6001", Player.Get<MeshRenderer>("Room/Wall").material.mainTexture.name);
            // The floor's texture carries the same combined name that plan.xml holds.
            Assert.Equal("常规铺贴@1@P8001", Player.Get<MeshRenderer>("Room/Floor").material.mainTexture.name);
            Assert.Equal(new Vector3(0.5f, 1.5f, 2.9f), Player.Find("Room/Product0").transform.localPosition);
            Assert.Equal("P6001", Player.Find("Room/Product0/Zhuan").GetComponent<MeshRenderer>().material.mainTexture.name);
            Assert.Equal(3, TextureController.UserTexture.Index);
            PinhuaChildPosition pinhua = PinhuaController.UserController.PinhuaMode.GetComponent<PinhuaChildPosition>();
            Assert.Equal(new Vector3(0, 0, 1.5f), pinhua.transform.position);
            // The pattern cells match the applied pattern: floor product in the upper cells and
            // the wall product in the center.
            Assert.Equal(new[] { "P8001", "P8001", "P6001" }, new[] { "leftup", "centenup", "centen" }.Select(p => pinhua.transform.Find(p).GetComponent<MeshRenderer>().material.mainTexture.name));
            Material grout = pinhua.transform.Find("centenzf").GetComponent<MeshRenderer>().material;
            // The grout must be the very texture object at index 2 of the shared list, not a copy,
            // and its color must be entry 1.
            Assert.Same(RejectController.Init.ZhuanfengList[2], grout.mainTexture);
            Assert.Equal(RejectController.Init.ZhuanfengColor[1], grout.color);

            // Each failure case is opened from the library after going Back from the room.
            Player.Click(UI + "Left/Back");
            Player.Click(Plans + "3*B3/Open");
            Player.Until(() => Player.Message() != null, "the message");
            Assert.Equal("由于系统功能更新，您当前的方案已经不可用！", Player.Message());
            Player.Click(Box + "Ok");

            Player.Click(UI + "Left/Back");
            Player.Click(Plans + "4*B4/Open");
            Player.Until(() => Player.Message() != null, "the message of a plan without its plan.xml");
            // A plan with no folder only has to produce some message without leaving the waiting
            // box behind.
            Assert.Null(Player.Find("UguiWaitingBox"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PlanOnADeviceWithDecimalCommasRestoresItsModel()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // Under de-DE, float text uses a decimal comma. A plan written and read with the current
        // culture would not round-trip the product's position unless both sides agree.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        PavedRoom();
        try
        {
            Content.Patterns(GlobeClass.GetAssetBunlde_Path() + "/ph01", RoomTests.Ph01);
            Player.Click(UI + "Left/ChangeModel");
            RoomTests.Do("tap " + RoomTests.Wall);
            Player.Find("Room/Product0").transform.localPosition = new Vector3(0.5f, 1.5f, 2.9f);
            string plan = Path.GetFileName(Save());
            Player.Click(O + "Close");
            PlanList("1*" + plan);
            Player.Click(Plans + "1*" + plan + "/Open");
            Player.Until(() => Player.Find("Room/Product0") != null && Player.Find("UguiWaitingBox") == null, "the restored room");
            // The exact position proves that 0.5, 1.5 and 2.9 came back unchanged through the
            // saved text.
            Assert.Equal(new Vector3(0.5f, 1.5f, 2.9f), Player.Find("Room/Product0").transform.localPosition);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; server.Stop(); }
    }

    [Fact]
    public void PlanRefusedForAnUpdatedSceneIsNotRestoredIntoTheSceneOpenedNext()
    {
        PavedRoom();
        try
        {
            string plan = Path.GetFileName(Save());
            Player.Click(O + "Close");
            PlanList("1*" + plan);
            string sceneFile = GlobeClass.GetApp_FilePath() + "/scene/A-101.unity3d";
            byte[] current = File.ReadAllBytes(sceneFile);
            // The plan is refused because the scene looks updated, and the original file is put
            // back right after.
            File.WriteAllBytes(sceneFile, PressData.StructToByte(new MySceneFile(Content.Bundle("A-101", Room), "0")));
            Player.Click(Plans + "1*" + plan + "/Open");
            Player.Until(() => Player.Message() != null, "the message");
            Player.Click(Box + "Ok");
            File.WriteAllBytes(sceneFile, current);

            Player.Click("Canvas/Menu/PeiZhuan");
            Player.Until(() => Player.Find("Canvas/UIWindow/PeiZhuan/SceneList/List/1") != null, "the scene tile");
            // A few frames let any leftover restore run before the assertion checks for it.
            Engine.Frames(3);
            Player.Click("Canvas/UIWindow/PeiZhuan/SceneList/List/1");
            Player.Until(() => Player.Find(UI + "Left") != null && Player.Find("UguiWaitingBox") == null, "the room");
            Engine.Frames(3);
            // An empty wall shows that the refused plan did not carry over into the freshly opened
            // scene.
            Assert.Null(Player.Get<MeshRenderer>("Room/Wall").material.mainTexture);
        }
        finally { server.Stop(); }
    }

    static string TextAt(string path) { return Player.Get<Text>(path).text; }
    /// <summary>
    /// This waits for a message with no waiting box, checks its text and dismisses it. The expected
    /// message doubles as the timeout description.
    /// </summary>
    static void Reply(string message)
    {
        Player.Until(() => Player.Message() != null && Player.Find("UguiWaitingBox") == null, message);
        Assert.Equal(message, Player.Message());
        Player.Click(Box + "Ok");
    }

    [Fact]
    public void OrderFromTheRoomIsEditedAndSent()
    {
        PavedRoom();
        string album = Player.Data + "-album";
        // Saved pictures go to a folder next to the data folder; the variable is cleared in
        // finally.
        System.Environment.SetEnvironmentVariable("ALBUM_FOLDER", album);
        try
        {
            string plan = Path.GetFileName(Save());
            // The order rows list the floor product first, then the wall's.
            ManageTests.Shows(Rows, "P8001", "P6001");
            Assert.Equal("A-101\nQT", TextAt(Rows + "P6001/ModeType"));
            Assert.Equal("尺寸：5000X2800mm", TextAt(O + "Product/SizeText"));
            Player.Click(Rows + "P8001/Add");
            // A lone "." in expenses and a "-" in the width field are rejected; the width reads
            // "0".
            Player.Type(O + "Other/Expenses/ExpensesInputField", ".");
            Player.Type(O + "JSQ/WidthInputField", "-");
            Assert.Equal("0", Player.Get<InputField>(O + "JSQ/WidthInputField").text);
            Player.Type(O + "Other/Expenses/ExpensesInputField", "10");
            // With expenses at 10, the asserted total 130.5 equals 80.5 for the wall plus 40 for
            // the floor plus 10.
            Assert.Equal("130.5", TextAt(O + "Other/Total/TotalText"));
            Player.Type(O + "JSQ/WidthInputField", "5000");
            Player.Type(O + "JSQ/HeightInputField", "2800");
            Assert.Equal("120.50", TextAt(O + "JSQ/Total"));
            // Choosing delivery way 1 is what the submitted order's Shipping field reports.
            Player.Click(O + "Other/Way/1");

            const string A = "Room/DIYCanvas/OrderUI/AddProductPanel/";
            Player.Click(O + "Product/AddProduct");
            // Only 503 is offered, because categories 501 and 502 are already in the order. The
            // two-surface test below shows the same rule.
            ManageTests.Shows(A + "Products/List", "503");
            Player.Click(A + "Products/List/503");
            Player.Click(A + "Add");
            ManageTests.Shows(Rows, "P8001", "P6001", "503");
            Player.Click(O + "Product/DeleteProductSwitch");
            Player.Click(Rows + "P6001/DeletePanel/DeleteBtn");
            // Deleting a row asks for confirmation first.
            Player.Click(Box + "Ok");
            ManageTests.Shows(Rows, "P8001", "503");
            Player.Click(Rows + "503/ProductImage");
            Player.Until(() => Player.Find("uguiShowProduct") != null, "the product's preview");
            Assert.Equal("产品编号：P3001        产品尺寸：300X300mm", TextAt("uguiShowProduct/Window/Caption"));
            Player.Click("uguiShowProduct/Window/Close");
            Player.Type(Rows + "503/PriceInputField", ".");
            // A price of "." becomes "0". The quantity ignores "-" and "-3" and stays at "1".
            Assert.Equal("0", Player.Get<InputField>(Rows + "503/PriceInputField").text);
            Player.Type(Rows + "503/SumInputField", "-");
            Player.Type(Rows + "503/SumInputField", "-3");
            Assert.Equal("1", Player.Get<InputField>(Rows + "503/SumInputField").text);
            // The note contains '$' and '*', which separate products and fields in the submitted
            // Products string. The order shows the note with both characters removed.
            Player.Type(Rows + "503/NoteInputField", "边角$*料");

            const string E = O + "Other/Address/AddressEditor/";
            Player.Type(E + "NameInputField", "李四");
            Player.Type(E + "PhoneInputField", "13900000000");
            Player.Click(E + "Add");
            // Adding a customer without an address is refused before anything is sent.
            Assert.Equal("请输入地址", Player.Message());
            Player.Click(Box + "Ok");
            Player.Type(E + "AddressInputField", "上海市");
            Player.Click(E + "Add");
            // The first Ok dismisses a box that appears before the success message Reply waits
            // for.
            Player.Click(Box + "Ok");
            Reply("客户添加成功");
            // The server stored the new customer with id 1 under the signed-in account.
            Assert.Equal(new[] { "1", "tester", "李四", "13900000000", "上海市" }, server.Customers.Single());

            Player.Click(O + "Product/SaveToPicture");
            Reply("您的方案效果图已经保存到相册");
            // The picture's file name is the plan name followed directly by SceneImage.jpg, with
            // no separator.
            Assert.True(File.Exists(album + "/" + plan + "SceneImage.jpg"));

            // An image named 1.jpg is put into the convention image folder before the paving list
            // opens.
            File.WriteAllBytes(GlobeClass.GetConventionImage_Path() + "/1.jpg", Content.Jpg(9, 9, 9));
            Player.Click(O + "Product/Paving");
            const string P = "Room/DIYCanvas/OrderUI/PackagePanel/ScrollView/PavingList/";
            Player.Until(() => Player.Find(P + "1") != null && Player.Find("UguiWaitingBox") == null, "the paving list");
            Assert.Equal("常规铺贴\n1", TextAt(P + "1/PavingText"));
            // The list under the paving entry holds only the floor product, the one paved with
            // that pattern.
            ManageTests.Shows(P + "1/ProductList", "P8001");
            Player.Click("Room/DIYCanvas/OrderUI/PackagePanel/Back");

            Player.Click(O + "Sumbit");
            Player.Until(() => Player.Message() != null, "the order number");
            BackendServer.Order order = server.Orders.Single();
            Assert.Equal("订单提交成功。\n订单编号是：" + order.Number, Player.Message());
            // The total of 50 is the floor's 40 plus the 10 in expenses, since the wall row was
            // deleted and 503 has a price of 0.
            Assert.Equal(new[] { "tester", "1", "10", "50", "李四", "5000", "2800", "120.50" }, new[] { order.User, order.Shipping, order.Other, order.Total, order.Name, order.JsWidth, order.JsHeight, order.JsTotal });
            // Fields are joined with '*' and products with '$'. The added 503 row appears as P3001
            // with empty scene and type fields and a price of 0.
            Assert.Equal("P8001*A-101*DJX*40*$P3001***0*边角料", order.Products);
            Player.Click(Box + "Ok");
            // Dismissing the confirmation closes the order form and brings back the room's left
            // panel.
            Assert.Null(Player.Find(O));
            Assert.NotNull(Player.Find(UI + "Left"));
            Manage();
            OrderTests.OpenOrders("all");
            ManageTests.Shows(OrderTests.L + "Mask/List", order.Id);
            // The submitted order appears in management's order list under its id, showing the
            // same order number.
            Assert.Equal(order.Number, TextAt(OrderTests.L + "Mask/List/" + order.Id + "/OrderNumber"));
        }
        finally { System.Environment.SetEnvironmentVariable("ALBUM_FOLDER", null); server.Stop(); }
    }

    [Fact]
    public void OrderOfAProductOnTwoSurfacesStillOffersMoreProducts()
    {
        PavedRoom();
        try
        {
            RoomTests.Choose("502", "P8001");
            RoomTests.Do("tap " + RoomTests.Wall);
            Player.Until(() => Player.Get<MeshRenderer>("Room/Wall").material.mainTexture.name == "P8001", "the wall paved like the floor");
            Save();
            // Each surface gets its own P8001 row even though the product is the same.
            ManageTests.Shows(Rows, "P8001", "P8001");
            Player.Click(O + "Product/AddProduct");
            // Category 502 is the only one excluded; 501 and 503 are still offered.
            ManageTests.Shows("Room/DIYCanvas/OrderUI/AddProductPanel/Products/List", "501", "503");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void RoomOrderCustomerIsPickedFromTheServerListAfterSearchEditAndDelete()
    {
        PavedRoom();
        try
        {
            server.Customers.Add(new[] { "1", "tester", "张一", "13800000001", "上海市" });
            server.Customers.Add(new[] { "2", "tester", "张二", "13800000002", "北京市" });
            // New customers will get ids after the two rows added here.
            server.LastCustomerId = 2;
            Save();
            const string C = "Room/DIYCanvas/OrderUI/CustomerPanel/", L = C + "Mask/List/";
            Player.Click(O + "Other/Address/AddressEditor/Customer");
            ManageTests.Shows(L, "1", "2");
            Player.Click(C + "Sumbit");
            // Submitting with no customer picked is refused with a message.
            Assert.Equal("请选择一个客户", Player.Message());
            Player.Click(Box + "Ok");
            // A left swipe of 100 reveals the row's button panel, and Advance lets it open before
            // the click.
            ConsoleDriver.Swipe(Player.Find(L + "1"), -100);
            Engine.Advance(1);
            Player.Click(L + "1/ButtonPanel/Edit");
            Player.Type(L + "1/CustomerEdit/AddressInputField", "杭州市");
            Player.Click(L + "1/CustomerEdit/Save");
            Reply("保存成功");
            // The edit reaches the server: field 4 of the first customer holds the new address.
            Assert.Equal("杭州市", server.Customers[0][4]);
            ConsoleDriver.Swipe(Player.Find(L + "2"), -100);
            Engine.Advance(1);
            Player.Click(L + "2/ButtonPanel/Delete");
            Reply("删除客户成功");
            ManageTests.Shows(L, "1");
            Player.Type(C + "Select", "杭州");
            // Searching by the new address still finds customer 1, so the search looks at the
            // edited data.
            ManageTests.Shows(L, "1");
            Player.Click(L + "1/CustomerInformation/Select");
            Player.Click(C + "Sumbit");
            // The picked customer's name, phone and address fill the order's address text.
            Assert.Equal("姓名：张一    联系电话：13800000001\n地址：杭州市", TextAt(O + "Other/Address/AddressInformation/AddressText"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void RoomIsPushedToAnInvitedVRUserWhoseStateIsRefreshed()
    {
        PavedRoom();
        try
        {
            // The VR user row holds the id, owner account, name, phone, invite code and a state
            // "0" shown as offline.
            server.VRUsers.Add(new[] { "1", "tester", "王五", "+8613600000000", "111111", "0" });
            const string B = UI + "Bottom/BottomList/SaveVRButton", V = UI + "VRGameObject/VRPanel/", L = V + "UserList/List/";
            Player.Click(B);
            Engine.Advance(1);
            ManageTests.Shows(L.TrimEnd('/'), "1");
            Assert.Equal(new[] { "姓名：王五", "邀请码：111111", "离线" }, new[] { "NameText", "Password", "StateText" }.Select(t => TextAt(L + "1/" + t)));
            server.VRUsers[0][5] = "1";
            // The server changes the state with no user action, so after advancing 31 the list
            // must fetch it again to show online.
            Engine.Advance(31);
            Player.Until(() => TextAt(L + "1/StateText") == "在线", "the online state");

            Player.Type(V + "AddUser/PhonenumberInputField", "85212345");
            Player.Click(V + "AddUser/Add");
            // A phone number alone is refused until a name is typed.
            Assert.Equal("请输入姓名", Player.Message());
            Player.Click(Box + "Ok");
            Player.Type(V + "AddUser/NameInputField", "赵六");
            Player.Click(V + "AddUser/CoutryCode");
            Player.Click("CoutryCodeCanvas/Window/Mask/List/HK");
            Player.Click(V + "AddUser/Add");
            ManageTests.Shows(L.TrimEnd('/'), "1", "2");
            // With the HK country code picked, "+852" is prefixed to "85212345", giving
            // "+85285212345".
            Assert.Equal("+85285212345", server.VRUsers[1][3]);
            // The SMS sent for the new user carries that user's invite code.
            Assert.Equal(server.VRUsers[1][4], server.Sms.Sent.Last()[1]);

            Player.Click(L + "2/Select");
            Player.Click(V + "Resend");
            Reply("邀请码发送成功");
            // Resending to the selected user sends one more SMS, for two in total.
            Assert.Equal(2, server.Sms.Sent.Count);
            Player.Click(V + "Push");
            Reply("提交成功！");
            // The push is stored under the selected user's id "2" along with the scene number.
            Assert.Equal("A-101", server.VRPlanScenes["2"]);
            XmlDocument paving = new XmlDocument();
            paving.LoadXml(System.Text.Encoding.UTF8.GetString(server.VRPlans["2"]["paving.xml"]));
            // The pushed paving.xml names the floor texture as a file, and that file is pushed
            // with it, as the check below shows.
            Assert.Equal("cg1P8001.jpg", paving.SelectSingleNode("note/xml[@modename='Floor']/@texturename").Value);
            Vector2 tiling = GlobeClass.StringToVector2(paving.SelectSingleNode("note/xml[@modename='Wall']/@tiling").Value);
            Assert.True((tiling - Player.Get<MeshRenderer>("Room/Wall").material.mainTextureScale).magnitude < 1e-3, "the wall's fine tiling " + tiling);
            Assert.True(new Texture2D(2, 2).LoadImage(server.VRPlans["2"]["cg1P8001.jpg"]));

            Player.Click(V + "Close");
            Engine.Advance(1);
            Assert.Null(Player.Find(UI + "VRGameObject"));
            // Closing the VR panel removes the whole VR object along with its user rows.
            Assert.Null(Player.Find(L + "1"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PushToVRWithoutThePermissionOffersIt()
    {
        RoomTests room = new RoomTests();
        room.InRoom();
        try
        {
            // The permissions are "1110" here, where LoginBehindCheck defaults to "1111".
            UserDataHelper.Permissions = "1110";
            Player.Click(UI + "Bottom/BottomList/SaveVRButton");
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            Player.Click(Box + "Ok");
            // Accepting the offer opens the app's update URL.
            Assert.Equal(GlobeClass.UpdateUrl, Application.OpenedUrls.Last());
            // The VR toggle falls back to off after the refusal.
            Assert.False(Player.Get<Toggle>(UI + "Bottom/BottomList/SaveVRButton").isOn);
        }
        finally { room.server.Stop(); }
    }
}

/*
 * UI tests that drive the management window through Player clicks and typing, then check the scene
 * tree, local user data and a BackendServer stub. Each test starts with OpenManage, which resets
 * the player, starts the server, seeds a small catalogue and the user's name and phone, signs in
 * with a permission string and a login way, and clicks the menu's manage toggle; every test stops
 * that server in its finally block. Paths are built from the M, Box, Plans, J, U and D prefixes,
 * and a path counts as shown when Player.Find returns an object for it. Waits are either fixed
 * engine seconds or frames, or Player.Until polling a condition with a description. SavePlan,
 * Slots and Shows are internal and are reused by OrderTests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ManageTests : PlayerTest
{
    /// <summary>
    /// Root of the manage window; every UI path in this class hangs under it or under the message
    /// box root Box.
    /// </summary>
    const string M = "Canvas/UIWindow/Manage/";
    const string Box = "UguiMessageBox/Window/";
    /// <summary>
    /// Set by OpenManage for the running test so that the test's finally block can stop it.
    /// </summary>
    BackendServer server;

    /// <summary>Signed in behind the check with a small catalogue, then the menu's "管理" toggle.</summary>
    void OpenManage(string permissions = "1111", string loginway = "1")
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0");
        // A two-level series and three products whose numbers, type and sizes the paving list
        // tests read back by product id.
        Content.Catalogue(new[] { "10|6|瓷砖", "11|10|抛光砖" }, "P1|11|PG-601|抛光砖|600X600", "P2|11|PG-802|抛光砖|800X800", "P3|11|PG-303|抛光砖|300X300");
        // Name and phone are set before login; the user information page is expected to show them.
        UserDataHelper.PeopleName = "老王";
        UserDataHelper.PhoneNumber = "13800000000";
        // permissions is a four-character flag string and loginway picks the login kind; the tests
        // below use "0" for the offline login, and "0101" denies the plan and pattern pages.
        Player.LoginBehindCheck("tester", permissions, loginway);
        Player.Click("Canvas/Menu/Manage");
        // The window gets one second of engine time after the click before any page is checked.
        Engine.Advance(1);
    }

    /// <summary>
    /// Hidden objects are expected to give null here, so some checks below reach hidden objects
    /// through Transform.Find instead.
    /// </summary>
    static bool Active(string path) { return Player.Find(path) != null; }
    /// <summary>
    /// Name of the last child of ContentPanel, the most recent page put there, or null when no page
    /// was opened, as after an offline login.
    /// </summary>
    static string Page() { Transform c = Player.Find(M + "ContentPanel").transform; return c.childCount == 0 ? null : c.GetChild(c.childCount - 1).name; }
    static void Ok() { Player.Click(Box + "Ok"); }

    [Fact]
    public void MenuOpensUserInformationThenWalksBothLevelsAndBack()
    {
        OpenManage();
        try
        {
            // An online login opens on the user information page without any menu click.
            Assert.Equal("UserInformation", Page());
            // Choosing a first-level entry hides Xilie1 and shows Xilie2 captioned with the
            // parent's name.
            Player.Click(M + "Menu/Xilie1/UserManage");
            Assert.False(Active(M + "Menu/Xilie1"));
            Assert.Equal("用户中心 ▶", Player.Get<Text>(M + "Menu/Xilie2/Parent").text);
            Engine.Advance(1);
            // After a second, the second-level toggle that matches the page already shown is on.
            Assert.True(Player.Get<Toggle>(M + "Menu/Xilie2/UserManage/List/UserInformation").isOn);
            Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
            Engine.Frames(2);
            Assert.Equal("Plan", Page());
            // Exactly one child is in ContentPanel after switching, so a new page replaces the old
            // one rather than stacking on it.
            Assert.Single(Enumerable.Range(0, Player.Find(M + "ContentPanel").transform.childCount));

            // Back returns to the first level and clears the UserManage toggle.
            Player.Click(M + "Menu/Xilie2/Back");
            Assert.True(Active(M + "Menu/Xilie1"));
            Assert.False(Active(M + "Menu/Xilie2"));
            Assert.False(Player.Get<Toggle>(M + "Menu/Xilie1/UserManage").isOn);
            // Xilie2 is hidden by now, so the Plan toggle is reached with Transform.Find from the
            // window root; it is left interactable for the next visit.
            Assert.True(Player.Find("Canvas/UIWindow/Manage").transform.Find("Menu/Xilie2/UserManage/List/Plan").GetComponent<Toggle>().interactable);

            Player.Click(M + "Menu/Xilie1/JSQManage");
            Engine.Frames(2);
            Assert.Equal("JSQPanel", Page());
            // The chosen first-level toggle turns non-interactable, so clicking it again does
            // nothing.
            Assert.False(Player.Get<Toggle>(M + "Menu/Xilie1/JSQManage").interactable);

            Player.Click(M + "Menu/Xilie1/DemandManage");
            Engine.Frames(2);
            // DemandManage only shows a not-yet-available notice; Ok closes the box before the
            // next step.
            Assert.Equal("功能正在开发中...", Player.Message());
            Ok();

            // The help viewer pages through the images in ManageHelp; with the one image written
            // here it reads 1/1.
            Directory.CreateDirectory(GlobeClass.GetHelp_Path() + "/ManageHelp");
            File.WriteAllBytes(GlobeClass.GetHelp_Path() + "/ManageHelp/1.jpg", Content.Jpg(1, 1, 1));
            Player.Click(M + "Help");
            Assert.Equal("1/1", Player.Get<Text>("HelpCanvas/Window/Page").text);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OfflineLoginHasNoUserInformationOrDemandManagement()
    {
        // With the offline login no page opens, DemandManage is absent and the second level has no
        // UserInformation, so Plan becomes the default page.
        OpenManage("1111", "0");
        try
        {
            Assert.Null(Page());
            Assert.False(Active(M + "Menu/Xilie1/DemandManage"));
            Player.Click(M + "Menu/Xilie1/UserManage");
            Engine.Advance(1);
            Assert.Null(Player.Find(M + "Menu/Xilie2/UserManage/List/UserInformation"));
            Assert.Equal("Plan", Page());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PlansAndPatternsWithoutTheirPermissionAskToGetIt()
    {
        // "0101" leaves plans and patterns without permission; both ask whether to get it, and the
        // page stays on UserInformation whatever the answer.
        OpenManage("0101");
        try
        {
            Player.Click(M + "Menu/Xilie1/UserManage");
            Engine.Advance(1);
            Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
            Engine.Frames(2);
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            // The cancel button is named Canel; cancelling opens no URL.
            Player.Click(Box + "Canel");
            Assert.Empty(Application.OpenedUrls);
            Assert.Equal("UserInformation", Page());

            Player.Click(M + "Menu/Xilie2/UserManage/List/DIYMode");
            Engine.Frames(2);
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            Ok();
            // Ok opens GlobeClass.UpdateUrl, and the next check shows that, read after login, that
            // URL ends with the signed-in user name.
            Assert.Equal(GlobeClass.UpdateUrl, Application.OpenedUrls.Single());
            Assert.EndsWith("&username=tester", Application.OpenedUrls.Single());
            Assert.Equal("UserInformation", Page());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void VersionCheckOffersTheUpdateOrShowsTheContent()
    {
        OpenManage();
        try
        {
            // server.Version is the reply triple: a flag, the message and the download URL. Flag
            // "1" offers the update by adding a question to the message, and Ok opens the URL and
            // sets Application.Quitting.
            server.Version = new[] { "1", "发现新版本2.0", "http://app.example/app" };
            Player.Click(M + "UpdateVersion");
            Player.Until(() => Player.Message() != null, "the version answer");
            Assert.Equal("发现新版本2.0 是否更新", Player.Message());
            Ok();
            Assert.Equal("http://app.example/app", Application.OpenedUrls.Single());
            Assert.True(Application.Quitting);
            // Quitting is reset so the second check does not see the earlier quit request; finally
            // resets it again if an assertion fails.
            Application.Quitting = false;

            // Flag "2" shows the message as a plain notice with no cancel button.
            server.Version = new[] { "2", "当前已是最新版本", "" };
            Player.Click(M + "UpdateVersion");
            Player.Until(() => Player.Message() != null, "the version answer");
            Assert.Equal("当前已是最新版本", Player.Message());
            Assert.False(Active(Box + "Canel"));
        }
        finally { Application.Quitting = false; server.Stop(); }
    }

    [Fact]
    public void ClearCacheRemovesTheTempFolder()
    {
        OpenManage();
        try
        {
            // A file is put into the temp folder so there is something to clear; the check is that
            // the Files/Temp folder under persistentDataPath is gone as a whole, not just emptied.
            File.WriteAllBytes(GlobeClass.GetApp_Temp() + "/1.jpg", Content.Jpg(1, 1, 1));
            Player.Click(M + "ClearCache");
            Assert.Equal("清理完毕", Player.Message());
            Assert.False(Directory.Exists(Application.persistentDataPath + "/Files/Temp"));
        }
        finally { server.Stop(); }
    }

    const string Plans = M + "ContentPanel/Plan/PlanPanel/";

    /// <summary>A saved plan: its userplan row, and its folder with the screenshot and paving.xml.</summary>
    internal static string SavePlan(string name, string paving)
    {
        // The userplan row supplies the scene number and time shown in the list. The folder under
        // GetUserPlan_Path is named after the plan and holds the screenshot, used for the list
        // image and for sharing, and paving.xml with the given rows wrapped in a note root. The
        // folder is returned so tests can check its removal.
        UserDataHelper.InsertPlan(name, "A-101", "2024-05-01 10:00");
        string dir = GlobeClass.GetUserPlan_Path() + "/" + name;
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(dir + "/SceneImage.jpg", Content.Jpg(50, 60, 70));
        File.WriteAllText(dir + "/paving.xml", "<note>" + paving + "</note>");
        return dir;
    }
    /// <summary>
    /// Walks both menu levels to one entry under UserManage and gives the page three frames to
    /// build.
    /// </summary>
    static void OpenChild(string name)
    {
        Player.Click(M + "Menu/Xilie1/UserManage");
        Engine.Advance(1);
        Player.Click(M + "Menu/Xilie2/UserManage/List/" + name);
        Engine.Frames(3);
    }
    /// <summary>
    /// Names of the active children of list, in order; inactive children are skipped, so hidden
    /// slots do not count.
    /// </summary>
    internal static string[] Slots(string list)
    {
        Transform t = Player.Find(list).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }
    internal static void Shows(string list, params string[] names)
    {
        // Polls until the active slots equal names in exactly this order, then waits three more
        // frames; with no names it waits for an empty list.
        Player.Until(() => Slots(list).SequenceEqual(names), list + ": " + string.Join(",", names));
        Engine.Frames(3);
    }

    [Fact]
    public void PlansAreListedInPagesAndCanBeDeletedAndShared()
    {
        OpenManage();
        try
        {
            // Six plans A1 to A6, so dirs[i] is the folder of the plan numbered i + 1.
            string[] dirs = Enumerable.Range(1, 6).Select(i => SavePlan("A" + i, "")).ToArray();
            OpenChild("Plan");
            // Each row is named with a number, a star and the plan name; the newest rows come
            // first at five per page, which leaves A1 alone on page two.
            Shows(Plans + "Mask/List", "6*A6", "5*A5", "4*A4", "3*A3", "2*A2");
            // PlanNumber counts from 1 on the page, even though the first row's name starts with
            // 6.
            Assert.Equal("方案：1", Player.Get<Text>(Plans + "Mask/List/6*A6/PlanNumber").text);
            Assert.Equal("A-101", Player.Get<Text>(Plans + "Mask/List/6*A6/SceneNumber").text);
            Assert.Equal("2024-05-01 10:00", Player.Get<Text>(Plans + "Mask/List/6*A6/PlanTime").text);
            Assert.NotNull(Player.Get<Image>(Plans + "Mask/List/6*A6/PlanImage").sprite);
            Player.Click(Plans + "NextPage");
            Engine.Advance(1);
            Shows(Plans + "Mask/List", "1*A1");
            Player.Click(Plans + "ProPage");
            Engine.Advance(1);
            Shows(Plans + "Mask/List", "6*A6", "5*A5", "4*A4", "3*A3", "2*A2");

            // Deleting A5 after Ok removes its folder and its userplan row, keeps A4's folder, and
            // refills page one with A1.
            Player.Click(Plans + "Mask/List/5*A5/Delete");
            Assert.Equal("您确定要删除该方案吗", Player.Message());
            Ok();
            Shows(Plans + "Mask/List", "6*A6", "4*A4", "3*A3", "2*A2", "1*A1");
            Assert.False(Directory.Exists(dirs[4]));
            Assert.False(UserDataHelper.SelectPlanByName("A5"));
            Assert.True(Directory.Exists(dirs[3]));

            // Share hands the plan's screenshot path to the share sheet.
            Player.Click(Plans + "Mask/List/4*A4/Share");
            Assert.Equal(dirs[3] + "/SceneImage.jpg", ShareSheet.Shared.Last());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PlanWhoseSceneHasNoRowInTheSceneTableIsNotOpened()
    {
        OpenManage();
        try
        {
            // Plan B1 refers to scene A-101. The scene tables are created and a bundle file for
            // A-101 is written, but no scene row is added, so opening ends with the missing-data
            // message and the waiting box closed.
            SavePlan("B1", "");
            DataHelper.CreateAllSceneDataBase();
            File.WriteAllBytes(GlobeClass.GetScene_Path() + "/A-101.unity3d", PressData.StructToByte(new MySceneFile(Content.Bundle("A-101"), "1")));
            OpenChild("Plan");
            Shows(Plans + "Mask/List", "1*B1");
            Player.Click(Plans + "Mask/List/1*B1/Open");
            Player.Until(() => Player.Message() != null, "the message");
            Assert.Equal("缺少数据，暂无法打开", Player.Message());
            Assert.False(Active("UguiWaitingBox"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PlanPavingListShowsEachSurfaceWithItsTilesFromTheCatalogue()
    {
        OpenManage();
        try
        {
            // Images are written only for c1 and p1, which match the pavingnum of the two surfaces
            // below.
            File.WriteAllBytes(GlobeClass.GetConventionImage_Path() + "/c1.jpg", Content.Jpg(9, 9, 9));
            File.WriteAllBytes(GlobeClass.GetPinhuaImage_Path() + "/p1.jpg", Content.Jpg(8, 8, 8));
            // productnames is split on $; the lower-case p2 still shows as PG-802, and X9, with no
            // catalogue product, gives its surface a message instead of rows.
            SavePlan("B1", "<xml objectname=\"Floor\" pavingname=\"常规铺贴\" pavingnum=\"c1\" productnames=\"P1$p2\"/>"
                + "<xml objectname=\"Wall\" pavingname=\"拼花\" pavingnum=\"p1\" productnames=\"X9\"/>");
            OpenChild("Plan");
            Shows(Plans + "Mask/List", "1*B1");
            Player.Click(Plans + "Mask/List/1*B1/Paving");
            const string P = M + "ContentPanel/Plan/PackagePanel/ScrollView/PavingList/";
            // Each surface becomes a child named after its pavingnum; waiting for p1 and for the
            // waiting box to close covers the load.
            Player.Until(() => Active(P + "p1") && !Active("UguiWaitingBox"), "the paving list");
            Assert.False(Active(Plans));
            // The caption joins pavingname and the upper-cased pavingnum with a line break.
            Assert.Equal("常规铺贴\nC1", Player.Get<Text>(P + "c1/PavingText").text);
            Assert.NotNull(Player.Get<RawImage>(P + "c1/PavingImage").texture);
            Shows(P + "c1/ProductList", "PG-601", "PG-802");
            Assert.Equal("600X600", Player.Get<Text>(P + "c1/ProductList/PG-601/ProductSize").text);
            Assert.Equal("抛光砖", Player.Get<Text>(P + "c1/ProductList/PG-601/ProductType").text);
            // Num shows the row's 1-based position, so PG-802, the second row, reads 2; the first
            // row has its Line and the last has none.
            Assert.Equal("2", Player.Get<Text>(P + "c1/ProductList/PG-802/Num/Text").text);
            Assert.True(Active(P + "c1/ProductList/PG-601/Line"));
            Assert.False(Active(P + "c1/ProductList/PG-802/Line"));
            Assert.Equal("该产品已经下架", Player.Get<Text>(P + "p1/Message").text);

            // Clicking a product image opens the large view captioned with number and size; the
            // image itself arrives later, hence the wait.
            Player.Click(P + "c1/ProductList/PG-802/ProductImage");
            Assert.Equal("产品编号：PG-802        产品尺寸：800X800", Player.Get<Text>("uguiShowProduct/Window/Caption").text);
            Player.Until(() => Player.Get<Image>("uguiShowProduct/Window/Image").sprite != null, "the big image");
            Player.Click("uguiShowProduct/Window/Close");

            // Back shows the plan list again and leaves the paving list with no children; the list
            // is hidden now, so its child count is read through Transform.Find.
            Player.Click(M + "ContentPanel/Plan/PackagePanel/Back");
            Assert.True(Active(Plans));
            Assert.Equal(0, Player.Find("Canvas/UIWindow/Manage").transform.Find("ContentPanel/Plan/PackagePanel/ScrollView/PavingList").childCount);

            // A paving.xml that is empty: the list opens empty, as for one that can't be read.
            File.WriteAllText(GlobeClass.GetUserPlan_Path() + "/B1/paving.xml", "");
            Player.Click(Plans + "Mask/List/1*B1/Paving");
            Player.Until(() => Active(M + "ContentPanel/Plan/PackagePanel") && !Active("UguiWaitingBox"), "the empty paving list");
            // P without its trailing slash names the PavingList object itself.
            Assert.Equal(0, Player.Find(P.TrimEnd('/')).transform.childCount);
        }
        finally { server.Stop(); }
    }

    const string J = M + "ContentPanel/JSQPanel/";
    static string TextAt(string path) { return Player.Get<Text>(path).text; }
    static string InputAt(string path) { return Player.Get<InputField>(path).text; }

    [Fact]
    public void CalculatorCountsFloorTilesFromTheSizesTheComboAndThePrice()
    {
        OpenManage();
        try
        {
            // The calculator opens on the wall form; FloorBtn swaps it for the floor form.
            Player.Click(M + "Menu/Xilie1/JSQManage");
            Player.Click(J + "Type/FloorBtn");
            Assert.False(Active(J + "Wall"));
            // Length keeps only the digits typed, so "4m" becomes 4.
            Player.Type(J + "Floor/Length", "4m");
            Assert.Equal("4", InputAt(J + "Floor/Length"));
            Player.Type(J + "Floor/Width", "3");
            // With room sizes but no tile size, submit asks for the tile length first.
            Player.Click(J + "Floor/Sumbit");
            Assert.Equal("请输入地砖长度", Player.Message());
            Ok();

            Player.Click(J + "Floor/Combox");
            // Picking a size from the combo fills both tile inputs with its sides; the item list
            // is closed after a second.
            Player.Click(J + "Floor/Combox/ItemList/600*600");
            Assert.Equal("600*600", TextAt(J + "Floor/Combox/Text"));
            Assert.Equal("600", InputAt(J + "Floor/ZhuanLength"));
            Assert.Equal("600", InputAt(J + "Floor/ZhuanWidth"));
            Engine.Advance(1);
            Assert.False(Active(J + "Floor/Combox/ItemList"));
            Player.Type(J + "Floor/Price", "25.5");
            Player.Click(J + "Floor/Sumbit");
            // A 4 × 3 m room is 12 m², and a 600 × 600 tile is 0.36 m², giving 33.3 tiles, which
            // the expected 34 rounds up; 34 × 25.5 gives the total 867.0, shown with one decimal.
            Assert.Equal("34", TextAt(J + "Floor/Sum"));
            Assert.Equal("867.0", TextAt(J + "Floor/Total"));

            // Add raises a tile side by 100, from 600 to 700.
            Player.Click(J + "Floor/ZhuanWidth/Add");
            Assert.Equal("700", InputAt(J + "Floor/ZhuanWidth"));
            // The tile inputs keep digits only, so the point in 598.5 is dropped and 5985 remains.
            Player.Type(J + "Floor/ZhuanLength", "598.5");
            Engine.Frames(2);
            Assert.Equal("5985", InputAt(J + "Floor/ZhuanLength"));
            // From 9950, Add stops at the cap of 10000 instead of 10050, then disables itself.
            Player.Type(J + "Floor/ZhuanLength", "9950");
            Player.Click(J + "Floor/ZhuanLength/Add");
            Assert.Equal("10000", InputAt(J + "Floor/ZhuanLength"));
            Assert.False(Player.Get<Button>(J + "Floor/ZhuanLength/Add").interactable);
            // A lone minus sign stays as typed.
            Player.Type(J + "Floor/ZhuanLength", "-");
            Engine.Frames(2);
            Assert.Equal("-", InputAt(J + "Floor/ZhuanLength"));
            // An over-long number is clamped to the same cap of 10000.
            Player.Type(J + "Floor/ZhuanLength", "99999999999");
            Engine.Frames(2);
            Assert.Equal("10000", InputAt(J + "Floor/ZhuanLength"));
            // The input cap of 10000 is still above the 1500 that submit accepts, so submit
            // refuses with the range message.
            Player.Click(J + "Floor/Sumbit");
            Assert.Equal("砖的长和宽范围在0-1500之间", Player.Message());
            Ok();

            // Rigest clears every floor input, the combo caption and both results.
            Player.Click(J + "Floor/Rigest");
            Assert.Equal("", InputAt(J + "Floor/Length"));
            Assert.Equal("", InputAt(J + "Floor/ZhuanLength"));
            Assert.Equal("", TextAt(J + "Floor/Combox/Text"));
            Assert.Equal("", TextAt(J + "Floor/Sum"));
            Assert.Equal("", TextAt(J + "Floor/Total"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CalculatorCountsWallTilesLessDoorsAndWindows()
    {
        OpenManage();
        try
        {
            Player.Click(M + "Menu/Xilie1/JSQManage");
            // The walls of a 4 × 3 m room 2.8 m high cover 2 × (4 + 3) × 2.8 = 39.2 m², less one
            // 0.9 × 2 m door, 37.4 m². A 300 × 600 tile is 0.18 m², giving 207.8 tiles, expected
            // as 208; 208 × 3 gives 624.0.
            Player.Type(J + "Wall/Long", "4");
            Player.Type(J + "Wall/Width", "3");
            Player.Type(J + "Wall/Height", "2.8");
            Player.Type(J + "Wall/DoorWidth", "0.9");
            Player.Type(J + "Wall/DoorHeight", "2");
            Player.Type(J + "Wall/DoorSum", "1");
            Player.Click(J + "Wall/Combox");
            Player.Click(J + "Wall/Combox/ItemList/300*600");
            Player.Type(J + "Wall/Price", "3");
            Player.Click(J + "Wall/Sumbit");
            Assert.Equal("208", TextAt(J + "Wall/Sum"));
            Assert.Equal("624.0", TextAt(J + "Wall/Total"));

            // A 10 × 10 m window, 100 m², exceeds the 37.4 m² of wall, so submit refuses.
            Player.Type(J + "Wall/WindowWidth", "10");
            Player.Type(J + "Wall/WindowHeight", "10");
            Player.Type(J + "Wall/WindowSum", "1");
            Player.Click(J + "Wall/Sumbit");
            Assert.Equal("门窗的总面积大于墙砖总面积", Player.Message());
            Ok();

            // Switching to the floor form and back clears the wall inputs and result, so submit
            // then asks for the room length.
            Player.Click(J + "Type/FloorBtn");
            Player.Click(J + "Type/WallBtn");
            Assert.Equal("", InputAt(J + "Wall/Long"));
            Assert.Equal("", TextAt(J + "Wall/Sum"));
            Player.Click(J + "Wall/Sumbit");
            Assert.Equal("请输入房间长度", Player.Message());
        }
        finally { server.Stop(); }
    }

    const string U = M + "ContentPanel/UserInformation/Information/";

    [Fact]
    public void UserInformationEditsNicknameAndSexAndTheAvatarFollows()
    {
        OpenManage();
        try
        {
            // The page shows the name and phone that were set before login.
            Assert.Equal("老王", TextAt(U + "ShowInformation/PeopleName/PeopleNameText"));
            Assert.Equal("13800000000", TextAt(U + "ShowInformation/PhoneNumber/PhoneNumberText"));
            Player.Click(U + "ShowInformation/Modify");
            Assert.Equal("老王", InputAt(U + "ModifyInformation/PeopleName/InputField"));
            // Sex toggle 1 is on at first; choosing 0 and submitting sends the change to the
            // server.
            Assert.True(Player.Get<Toggle>(U + "ModifyInformation/Sex/1").isOn);
            Player.Type(U + "ModifyInformation/PeopleName/InputField", "小王");
            Player.Click(U + "ModifyInformation/Sex/0");
            Player.Click(U + "ModifyInformation/Sumbit");
            Player.Until(() => Player.Message() != null, "the reply");
            Assert.Equal("信息修改成功", Player.Message());
            // The server profile holds name, sex text and phone; the phone stays empty here
            // because only name and sex were sent.
            Assert.Equal(new[] { "小王", "女", "" }, server.Profiles["tester"]);
            Ok();
            // After Ok, the local user name, the shown texts and the menu avatar all follow the
            // change; for the sex chosen the avatar is expected to be IconList[1].
            Assert.Equal("小王", UserDataHelper.PeopleName);
            Assert.Equal("女", TextAt(U + "ShowInformation/Sex/SexText"));
            Assert.Equal("小王", TextAt(U + "ShowInformation/PeopleName/PeopleNameText"));
            MainMenuController menu = Player.Get<MainMenuController>("Canvas");
            Assert.Same(menu.IconList[1], menu.IconImage.sprite);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PhoneNumberChangesOnlyWithTheCodeTheServerSent()
    {
        OpenManage();
        try
        {
            const string F = U + "ModifyPhoneNumber/";
            Player.Click(U + "ShowInformation/ModifyPhone");
            // The country code picker lists regions by key; choosing HK closes it and puts its
            // caption on the button.
            Player.Click(F + "CoutryCode/Button");
            Assert.Equal("中国香港 +852", TextAt("CoutryCodeCanvas/Window/Mask/List/HK/Text"));
            Player.Click("CoutryCodeCanvas/Window/Mask/List/HK");
            Assert.False(Active("CoutryCodeCanvas"));
            Assert.Equal("中国香港 +852", TextAt(F + "CoutryCode/Button/Text"));

            // Asking for a code while the phone number is empty is refused.
            Player.Click(F + "Verification/GetCode");
            Assert.Equal("请填写手机号码", Player.Message());
            Ok();
            Player.Type(F + "PhoneNumber/InputField", "91234567");
            Player.Click(F + "Verification/GetCode");
            // The SMS stub records each send as a number and a code; the number goes out with the
            // chosen country prefix.
            Player.Until(() => server.Sms.Sent.Count == 1 && !Active("UguiWaitingBox"), "the code");
            Assert.Equal("+85291234567", server.Sms.Sent[0][0]);
            string code = server.Sms.Sent[0][1];
            // The button stays disabled while the 60-second countdown runs.
            Assert.Equal("60秒后可以重新获取", TextAt(F + "Verification/GetCode/Text"));
            Assert.False(Player.Get<Button>(F + "Verification/GetCode").interactable);

            // Any code other than the one sent must fail; picking between two values makes sure
            // the typed code differs from whatever the stub sent.
            Player.Type(F + "Verification/InputField", code == "123456" ? "654321" : "123456");
            Player.Click(F + "Sumbit");
            Player.Until(() => Player.Message() != null, "the refusal");
            Assert.Equal("手机号修改失败", Player.Message());
            Ok();
            // With the sent code the change goes through, and it reaches local data, the phone
            // field of the server profile, and the page.
            Player.Type(F + "Verification/InputField", code);
            Player.Click(F + "Sumbit");
            Player.Until(() => Player.Message() != null, "the reply");
            Assert.Equal("手机号码修改成功", Player.Message());
            Ok();
            Assert.Equal("91234567", UserDataHelper.PhoneNumber);
            Assert.Equal("91234567", server.Profiles["tester"][2]);
            Assert.Equal("91234567", TextAt(U + "ShowInformation/PhoneNumber/PhoneNumberText"));

            // Seventy seconds outlast the countdown; reopening the form shows the button reset and
            // the phone input empty.
            Engine.Advance(70);
            Player.Click(U + "ShowInformation/ModifyPhone");
            Assert.Equal("点击获取验证码", TextAt(F + "Verification/GetCode/Text"));
            Assert.True(Player.Get<Button>(F + "Verification/GetCode").interactable);
            Assert.Equal("", InputAt(F + "PhoneNumber/InputField"));
        }
        finally { server.Stop(); }
    }

    const string D = M + "ContentPanel/DIYMode/";

    /// <summary>The pattern images of each type, then the pattern library page.</summary>
    void OpenPatterns()
    {
        OpenManage();
        // Writes the images of each pattern type into its own folder: three huapian, one zjbdx,
        // twelve convention, which is more than a page of 8, one irregular and one pinhua. Then it
        // opens the pattern page.
        foreach (string h in new[] { "h1", "h2", "h3" }) File.WriteAllBytes(GlobeClass.GetHuapianImage_Path() + "/" + h + ".jpg", Content.Jpg(1, 2, 3));
        File.WriteAllBytes(GlobeClass.GetZjbdxImage_Path() + "/z1.jpg", Content.Jpg(1, 2, 3));
        for (int i = 1; i <= 12; i++) File.WriteAllBytes(GlobeClass.GetConventionImage_Path() + "/c" + i + ".jpg", Content.Jpg(1, 2, 3));
        File.WriteAllBytes(GlobeClass.GetIrregularImage_Path() + "/i1.jpg", Content.Jpg(1, 2, 3));
        File.WriteAllBytes(GlobeClass.GetPinhuaImage_Path() + "/p1.jpg", Content.Jpg(1, 2, 3));
        OpenChild("DIYMode");
    }
    /// <summary>Every pattern on the page has its image loaded.</summary>
    static bool Loaded(string list) { return Slots(list).All(n => Player.Get<RawImage>(list + "/" + n + "/Image").texture != null); }
    /// <summary>The page shows these patterns, in any order, with their images.</summary>
    static void ShowsAny(string list, params string[] names)
    {
        // Slot names are sorted before comparing, so names must be passed in sorted order; the
        // wait also needs every image loaded.
        Player.Until(() => Slots(list).OrderBy(n => n).SequenceEqual(names) && Loaded(list), list + ": " + string.Join(",", names));
    }

    [Fact]
    public void PatternLibraryShowsEachTypeAndKeepsMyList()
    {
        OpenPatterns();
        try
        {
            // The library view lists every image of the type, without delete buttons.
            ShowsAny(D + "Square/List", "h1", "h2", "h3");
            Assert.False(Active(D + "Square/List/h1/DeleteBtn"));
            // Adding h2 puts it in the user's list under Combination-huapian and drops it from the
            // library view.
            Player.Click(D + "Square/List/h2/AddBtn");
            ShowsAny(D + "Square/List", "h1", "h3");
            Assert.Equal(1, UserDataHelper.GetModeSumByType("Combination-huapian"));

            // zjbdx patterns use the Rectangle list and hide the Square one.
            Player.Click(D + "CombinationMenu/zjbdx");
            Assert.False(Active(D + "Square"));
            ShowsAny(D + "Rectangle/List", "z1");
            // Convention has no combination submenu; its 12 images fill a page of 8 and a second
            // page of 4.
            Player.Click(D + "ModeType/Convention");
            Assert.False(Active(D + "CombinationMenu"));
            Player.Until(() => Slots(D + "Square/List").Length == 8 && Loaded(D + "Square/List"), "a page of 8");
            Player.Click(D + "Square/NextPage");
            Engine.Advance(1);
            Player.Until(() => Slots(D + "Square/List").Length == 4 && Loaded(D + "Square/List"), "the second page");
            Player.Click(D + "ModeType/Irregular");
            ShowsAny(D + "Square/List", "i1");

            // Two pinhua rows go into the user's list, but only p1 has an image.
            UserDataHelper.InsertMode("p1", "Pinhua");
            UserDataHelper.InsertMode("p9", "Pinhua");
            // IsSelect switches to the user's list, which is empty for irregular patterns.
            Player.Click(D + "Set/IsSelect");
            ShowsAny(D + "Square/List");
            Player.Click(D + "ModeType/Pinhua");
            // The user's pinhua list shows only p1, and the row for p9, which has no image, is
            // deleted from the data.
            ShowsAny(D + "Square/List", "p1");
            Assert.False(UserDataHelper.ExistsModeByName("p9"));
            Player.Click(D + "ModeType/Combination");
            Player.Click(D + "CombinationMenu/huapian");
            // In the user's list h2 has a delete button and no add button.
            ShowsAny(D + "Square/List", "h2");
            Assert.True(Active(D + "Square/List/h2/DeleteBtn"));
            Assert.False(Active(D + "Square/List/h2/AddBtn"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PatternsAreRemovedOnlyAboveTenAndAddedOnlyBelowFifty()
    {
        OpenPatterns();
        try
        {
            // Eleven conventions, c1 to c11, go into the user's list; its first page shows eight.
            for (int i = 1; i <= 11; i++) UserDataHelper.InsertMode("c" + i, "Convention");
            Player.Click(D + "ModeType/Convention");
            Player.Click(D + "Set/IsSelect");
            Player.Until(() => Slots(D + "Square/List").Length == 8 && Loaded(D + "Square/List"), "my conventions");
            // Deleting one of eleven is allowed after confirmation, leaving ten and still a full
            // page of eight.
            Player.Click(D + "Square/List/c1/DeleteBtn");
            Assert.Equal("您确定要删除该模型吗", Player.Message());
            Ok();
            Assert.False(UserDataHelper.ExistsModeByName("c1"));
            Assert.Equal(10, UserDataHelper.GetModeSumByType("Convention"));
            Player.Until(() => Slots(D + "Square/List").Length == 8 && !Slots(D + "Square/List").Contains("c1"), "the row removed");
            // With ten left, delete is refused, since a type needs more than ten before any can be
            // removed.
            Player.Click(D + "Square/List/c2/DeleteBtn");
            Assert.Equal("每个类型最少需要10个以上才可以删除", Player.Message());
            Ok();
            Assert.Equal(10, UserDataHelper.GetModeSumByType("Convention"));

            // Fifty irregular rows fill that type's list; none of these names has an image.
            for (int i = 0; i < 50; i++) UserDataHelper.InsertMode("x" + i, "Irregular");
            Player.Click(D + "Set/All");
            // The library view lists only conventions that are not in the user's list: c1, deleted
            // above, and c12, never added.
            ShowsAny(D + "Square/List", "c1", "c12");
            Player.Click(D + "ModeType/Irregular");
            ShowsAny(D + "Square/List", "i1");
            // Adding to a type that already holds fifty is refused, and nothing is written.
            Player.Click(D + "Square/List/i1/AddBtn");
            Assert.Equal("每个类型最多可以添加50个模型，请删除不需要的再添加", Player.Message());
            Assert.False(UserDataHelper.ExistsModeByName("i1"));
        }
        finally { server.Stop(); }
    }
}

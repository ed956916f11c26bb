using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ManageTests : PlayerTest
{
    const string M = "Canvas/UIWindow/Manage/";
    const string Box = "UguiMessageBox/Window/";
    BackendServer server;

    /// <summary>Signed in behind the check with a small catalogue, then the menu's "管理" toggle.</summary>
    void OpenManage(string permissions = "1111", string loginway = "1")
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0");
        Content.Catalogue(new[] { "10|6|瓷砖", "11|10|抛光砖" }, "P1|11|PG-601|抛光砖|600X600", "P2|11|PG-802|抛光砖|800X800", "P3|11|PG-303|抛光砖|300X300");
        UserDataHelper.PeopleName = "老王";
        UserDataHelper.PhoneNumber = "13800000000";
        LoginController.LoginSuccess("tester", "3", permissions, System.DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), "1", loginway);
        Engine.Frames(3);
        Player.Click("Canvas/Menu/Manage");
        Engine.Advance(1);
    }

    static bool Active(string path) { return Player.Find(path) != null; }
    static string Page() { Transform c = Player.Find(M + "ContentPanel").transform; return c.childCount == 0 ? null : c.GetChild(c.childCount - 1).name; }
    static void Ok() { Player.Click(Box + "Ok"); }

    [Fact]
    public void MenuOpensUserInformationThenWalksBothLevelsAndBack()
    {
        OpenManage();
        try
        {
            Assert.Equal("UserInformation", Page());
            Player.Click(M + "Menu/Xilie1/UserManage");
            Assert.False(Active(M + "Menu/Xilie1"));
            Assert.Equal("用户中心 ▶", Player.Get<Text>(M + "Menu/Xilie2/Parent").text);
            Engine.Advance(1);
            Assert.True(Player.Get<Toggle>(M + "Menu/Xilie2/UserManage/List/UserInformation").isOn);
            Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
            Engine.Frames(2);
            Assert.Equal("Plan", Page());
            Assert.Single(Enumerable.Range(0, Player.Find(M + "ContentPanel").transform.childCount));

            Player.Click(M + "Menu/Xilie2/Back");
            Assert.True(Active(M + "Menu/Xilie1"));
            Assert.False(Active(M + "Menu/Xilie2"));
            Assert.False(Player.Get<Toggle>(M + "Menu/Xilie1/UserManage").isOn);
            Assert.True(Player.Find("Canvas/UIWindow/Manage").transform.Find("Menu/Xilie2/UserManage/List/Plan").GetComponent<Toggle>().interactable);

            Player.Click(M + "Menu/Xilie1/JSQManage");
            Engine.Frames(2);
            Assert.Equal("JSQPanel", Page());
            Assert.False(Player.Get<Toggle>(M + "Menu/Xilie1/JSQManage").interactable);

            Player.Click(M + "Menu/Xilie1/DemandManage");
            Engine.Frames(2);
            Assert.Equal("功能正在开发中...", Player.Message());
            Ok();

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
        OpenManage("0101");
        try
        {
            Player.Click(M + "Menu/Xilie1/UserManage");
            Engine.Advance(1);
            Player.Click(M + "Menu/Xilie2/UserManage/List/Plan");
            Engine.Frames(2);
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            Player.Click(Box + "Canel");
            Assert.Empty(Application.OpenedUrls);
            Assert.Equal("UserInformation", Page());

            Player.Click(M + "Menu/Xilie2/UserManage/List/DIYMode");
            Engine.Frames(2);
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            Ok();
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
            server.Version = new[] { "1", "发现新版本2.0", "http://app.example/app" };
            Player.Click(M + "UpdateVersion");
            Player.Until(() => Player.Message() != null, "the version answer");
            Assert.Equal("发现新版本2.0 是否更新", Player.Message());
            Ok();
            Assert.Equal("http://app.example/app", Application.OpenedUrls.Single());
            Assert.True(Application.Quitting);
            Application.Quitting = false;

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
            File.WriteAllBytes(GlobeClass.GetApp_Temp() + "/1.jpg", Content.Jpg(1, 1, 1));
            Player.Click(M + "ClearCache");
            Assert.Equal("清理完毕", Player.Message());
            Assert.False(Directory.Exists(Application.persistentDataPath + "/Files/Temp"));
        }
        finally { server.Stop(); }
    }
}

/*
 * Drives the Login scene and the signed-in session: a refused sign-in, offline sign-in with no
 * cached account and then an expired one, LoginSuccess called directly, and the expiry watchdog.
 * OpenLogin loads Login, waits two frames, types the name and password and clicks LoginBtn. Tests
 * that start a server stop it in finally, except the offline test, which stops it at once so that
 * sign-in cannot reach it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : PlayerTest
{
    void OpenLogin(string user, string password)
    {
        SceneManager.LoadScene("Login");
        // Unity's LoadScene finishes on a later frame, so the fields are looked up only after
        // these frames.
        Engine.Frames(2);
        Player.Type("Canvas/Login/UserName", user);
        Player.Type("Canvas/Login/PassWord", password);
        Player.Click("Canvas/Login/LoginBtn");
    }

    [Fact]
    public void RefusedSignInShowsTheServerMessageAndStaysOnLogin()
    {
        Player.Fresh();
        BackendServer server = Player.Server();
        try
        {
            OpenLogin("alice", "secret");
            Player.Until(() => Player.Message() != null, "the message box");
            Assert.Equal("用户名或密码错误", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Engine.Frames(2);
            Assert.Null(Player.Message());
            Assert.Equal("Login", Player.ActiveScene);
            Assert.NotNull(Player.Find("Canvas/Login/LoginBtn"));
            // A refused sign-in leaves the user name as it was and does not set it to "alice".
            Assert.Equal("demouser001", UserDataHelper.User_Name);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OfflineSignInRefusesWithoutACachedAccountAndAnExpiredOne()
    {
        Player.Fresh();
        BackendServer server = Player.Server();
        // With the server down and no cached account, sign-in ends with the network error.
        server.Stop();
        OpenLogin("alice", "secret");
        Player.Until(() => Player.Message() != null, "the message box");
        Assert.Equal("网络连接错误，请检查网络连接", Player.Message());
        Assert.Equal("Login", Player.ActiveScene);

        // An expired cached account is refused too.
        DataHelper.SetBrandAndIsInvitecode("alice", "3", "1111", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), "1");
        // Retrying after the cached row for alice was given yesterday's expiry time gives the
        // expiry message instead, and the app stays on Login.
        Player.Click("UguiMessageBox/Window/Ok");
        Player.Click("Canvas/Login/LoginBtn");
        Player.Until(() => Player.Message() != null, "the message box");
        Assert.Equal("账号已过期，请连接网络后重新登录", Player.Message());
        Assert.Equal("Login", Player.ActiveScene);
    }

    [Fact]
    public void SuccessPathSetsTheUserCachesItAndOpensPeiZhuan()
    {
        Player.Fresh();
        Content.TypeClass("all|全部|0");
        Content.Xml("pads.xml", "");
        File.WriteAllBytes(GlobeClass.GetApp_FilePath() + "/a.jpg", Content.Jpg(1, 2, 3));
        DataHelper.CreateAllSceneDataBase();
        DataHelper scenes = new DataHelper();
        scenes.InsertScene("7", "A-7", "a.jpg", "1", "5000X2800mm", "all", "", "", "http://x/a", "a.scene", "0", "12", "20", "0");
        Assert.True(scenes.InsertScene("7", "A-7", "a.jpg", "1", "5000X2800mm", "all", "", "", "http://x/a", "a.scene", "0", "12", "20", "0")); // a known scene again: its look-up closed its reader
        string exptime = DateTime.Now.AddDays(10).ToString("yyyy-MM-dd HH:mm:ss");
        // Called directly, without a server; the checks below show that brand "3" and the expiry
        // time are stored for bob and the login way is set to "1".
        LoginController.LoginSuccess("bob", "3", "1101", exptime, "1", "1");
        Engine.Frames(2);
        Assert.Equal("PeiZhuan", Player.ActiveScene);
        Assert.Equal("bob", UserDataHelper.User_Name);
        Assert.Equal("1", UserDataHelper.Loginway);
        Assert.Equal(DateTime.Parse(exptime), UserDataHelper.ExpirationTime);
        Assert.Equal("3", DataHelper.GetBrand("bob"));
        Assert.Equal(exptime, DataHelper.GetExptime("bob"));
        // Signing in creates a database for the user under User/bob/Data.
        Assert.True(File.Exists(Application.persistentDataPath + "/User/bob/Data/Data.db"));
        Assert.NotNull(UserDataHelper.GetPlan());
        // The click counts in memory are read from the local scene rows: scene 7 was stored with
        // clicks "12".
        Assert.Equal("12", GlobeClass.SceneClicks["7"]);
        // The slip: these follow the signed-in user.
        Assert.Equal("ubob", GlobeClass.UserProductPid);
        Assert.EndsWith("username=bob", GlobeClass.UpdateUrl);
    }

    [Fact]
    public void ExpiryWatchdogPollsSceneUseThenSendsAnExpiredUserToLogin()
    {
        Player.Fresh();
        BackendServer server = Player.Server();
        try
        {
            Content.TypeClass("all|全部|0");
            File.WriteAllBytes(GlobeClass.GetApp_FilePath() + "/a.jpg", Content.Jpg(1, 2, 3));
            DataHelper.CreateAllSceneDataBase();
            new DataHelper().InsertScene("1", "A-1", "a.jpg", "1", "5000X2800mm", "all", "", "", "http://x/a", "a.scene", "0", "3", "20", "0");
            // Scene 1 is stored locally with 3 uses and the server reports 9; scene 2 exists only
            // on the server.
            server.SceneUse["1"] = 9;
            server.SceneUse["2"] = 4; // a scene the app does not know yet
            Player.LoginBehindCheck();
            Assert.NotNull(ApplicationController.Init);
            // Advancing the engine by 61 lets the watchdog poll the server's scene use.
            Engine.Advance(61);
            Player.Until(() => (string)GlobeClass.SceneClicks["1"] == "9", "the sceneuse poll");
            // Counts for a scene with no local row still reach SceneClicks.
            Assert.Equal("4", GlobeClass.SceneClicks["2"]);
            // The poll also writes the new count of scene 1 into the local row, from 3 to 9.
            Player.Until(() => DataHelper.GetSceneClick().Rows[0]["scene_clicksum"].ToString() == "9", "the local count");
            Assert.Equal("PeiZhuan", Player.ActiveScene);

            // An expiry one second in the past makes the next watchdog round send the user to
            // Login and remove ApplicationController.Init.
            UserDataHelper.ExpirationTime = DateTime.Now.AddSeconds(-1);
            Engine.Advance(61);
            Assert.Equal("Login", Player.ActiveScene);
            Assert.True(ApplicationController.Init == null);
        }
        finally { server.Stop(); }
    }
}

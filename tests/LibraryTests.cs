/*
 * Drives the signed-in scene library through clicks and typed text, and checks the tiles, filters,
 * sorting, search, favourites, download queue, big image, help, feedback and logout. Most tests
 * begin with SignedInWithScenes, which sets the shared server field, fills the local catalogue and
 * the server's packages, signs in and waits for the home tiles. Tiles reads the names of the
 * active tiles, which are scene ids. Shows waits until those names match an expected order, so
 * most checks compare id sequences. Every test stops the server in a finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : PlayerTest
{
    /// <summary>
    /// Path prefix of the library view under UIWindow; most tile, filter and toolbar paths in these
    /// tests are joined onto it.
    /// </summary>
    const string Lib = "Canvas/UIWindow/PeiZhuan/";
    /// <summary>
    /// Set by SignedInWithScenes or at the start of a test; the test body reads its Url,
    /// ContentDir, Feedbacks and SceneUse, and the finally block stops it.
    /// </summary>
    BackendServer server;

    /// <summary>Signed in behind the check, with a scene catalogue of three home scenes and one show flat.</summary>
    void SignedInWithScenes()
    {
        Player.Fresh();
        server = Player.Server();
        // Entries are id|name|parentid; "all", "kt" and "ws" become the filter buttons used under
        // Left/FunctionList.
        Content.TypeClass("all|全部|0", "kt|客厅|0", "ws|卧室|0", "xd|现代|1");
        // Arguments after the server are id, number, version, space, istour, area, free and
        // clicks; scene 1 is the only one with istour "1" and is stored at version "2", which the
        // download test reads back from the fetched file.
        Content.Scene(server, "1", "A-101", "2", "kt", "1", "30", "0", "5");
        Content.Scene(server, "2", "A-102", "1", "ws", "0", "50", "0", "9");
        Content.Scene(server, "3", "B-201", "1", "kt", "0", "10", "0", "1");
        // Scene 4 is seeded with free "1"; the tests expect it only under the Free view, which is
        // why the home page waits for three tiles, not four.
        Content.Scene(server, "4", "F-1", "1", "kt", "0", "20", "1", "0");
        Player.LoginBehindCheck();
        Player.Until(() => Tiles().Length == 3, "the scene tiles");
    }

    /// <summary>
    /// Gives an empty array until SceneList/List exists, so a wait can poll before the page is
    /// built; inactive children and the SceneBase template are left out, so only filled tiles
    /// count.
    /// </summary>
    static string[] Tiles()
    {
        GameObject list = Player.Find(Lib + "SceneList/List");
        if (list == null) return new string[0];
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf && g.name != "SceneBase").Select(g => g.name).ToArray();
    }
    /// <summary>
    /// SequenceEqual makes order part of the check, so a wrong sort fails as surely as a missing
    /// tile.
    /// </summary>
    static void Shows(string what, params string[] ids)
    {
        Player.Until(() => Tiles().SequenceEqual(ids), what + ": " + string.Join(",", ids));
        Engine.Frames(3); // the page fills one tile a frame and takes clicks once done
    }
    static bool Active(string path) { return Player.Find(path) != null; }

    [Fact]
    public void MenuTogglesOpenTheirViewUnderUIWindow()
    {
        SignedInWithScenes();
        try
        {
            Player.Click("Canvas/Menu/Free");
            Engine.Frames(3);
            Transform window = Player.Find("Canvas/UIWindow").transform;
            Assert.Equal(1, window.childCount);
            Assert.Equal("Free", window.GetChild(0).name);
            Assert.Equal("1", PeiZhuanController.SceneType);
            // Tile 4 is the free show flat, so it can only appear under the Free view.
            Player.Until(() => Player.Find("Canvas/UIWindow/Free/SceneList/List/4") != null, "the show flat");
            Assert.False(Player.Get<Toggle>("Canvas/Menu/Free").interactable);

            Player.Click("Canvas/Menu/PeiZhuan");
            Engine.Frames(3);
            Assert.Equal(1, window.childCount);
            Assert.Equal("PeiZhuan", window.GetChild(0).name);
            Assert.Equal("0", PeiZhuanController.SceneType);
            Assert.True(Player.Get<Toggle>("Canvas/Menu/Free").interactable);
            // Back on the home view, scenes 1 to 3 return newest first and the show flat is gone
            // again.
            Shows("home scenes", "3", "2", "1");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LogoutAsksThenUnloadsAndReturnsToLogin()
    {
        Player.Fresh();
        server = Player.Server();
        try
        {
            Content.TypeClass("all|全部|0");
            UserDataHelper.Sex = "女";
            Player.LoginBehindCheck();
            MainMenuController menu = Player.Get<MainMenuController>("Canvas");
            // With the user's Sex set to "女", the menu shows the second icon of IconList.
            Assert.Same(menu.IconList[1], menu.IconImage.sprite);
            // Read before logging out, so the null check at the end follows logout and not a state
            // that was never filled.
            GlobeClass.GetSceneType();
            Player.Click("Canvas/Menu/Logout");
            Assert.Equal("您确定要退出该账号吗", Player.Message());
            // Cancelling the question keeps the user on PeiZhuan; only Ok leads to Login.
            Player.Click("UguiMessageBox/Window/Canel");
            Assert.Equal("PeiZhuan", Player.ActiveScene);
            Player.Click("Canvas/Menu/Logout");
            Player.Click("UguiMessageBox/Window/Ok");
            Assert.Equal("Login", Player.ActiveScene);
            Assert.Null(GlobeClass.SceneTypeNodes);
            Assert.NotNull(Player.Find("Canvas/Login/LoginBtn"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void FeedbackIsSentAndEmptyFieldsAreRefused()
    {
        SignedInWithScenes();
        try
        {
            Player.Click("Canvas/Menu/FeedBack");
            const string F = "FeedbackCanvas(Clone)/Window/";
            Player.Type(F + "Content", "地砖颜色太少");
            // The title is still empty, so the panel refuses with the title prompt before it looks
            // at the content.
            Player.Click(F + "Sumbit");
            Assert.Equal("请输入主题", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Player.Type(F + "Title", "建议");
            Player.Type(F + "Content", "");
            // With a title but the content cleared, the content prompt appears; the empty
            // Feedbacks check then shows that neither refusal reached the server.
            Player.Click(F + "Sumbit");
            Assert.Equal("请输入内容", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Assert.Empty(server.Feedbacks);

            Player.Type(F + "Content", "地砖颜色太少");
            Player.Click(F + "Sumbit");
            Player.Until(() => Player.Message() != null, "the reply");
            Assert.Equal("信息提交成功", Player.Message());
            // The server records title, content and the signed-in user name, in that order.
            Assert.Equal(new[] { "建议", "地砖颜色太少", "tester" }, server.Feedbacks.Single());
            Player.Click("UguiMessageBox/Window/Ok");
            // A successful send clears the form, seen here through the empty title field.
            Assert.Equal("", Player.Get<InputField>(F + "Title").text);

            // A second click opens a second panel beside the first; closing one of them removes
            // only that one.
            Player.Click("Canvas/Menu/FeedBack");
            FeedbackController[] panels = Object.FindObjectsOfType<FeedbackController>();
            Assert.Equal(2, panels.Length);
            ConsoleDriver.Click(panels[1].transform.Find("Window/Close").gameObject);
            Engine.Frames(2);
            Assert.Equal(new[] { panels[0] }, Object.FindObjectsOfType<FeedbackController>());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LibraryFiltersSortsSearchesAndKeepsFavourites()
    {
        SignedInWithScenes();
        try
        {
            Shows("all, newest first", "3", "2", "1");
            Assert.Equal("编号：B-201", Player.Get<Text>(Lib + "SceneList/List/3/SceneNumber").text);
            Assert.Equal("9", Player.Get<Text>(Lib + "SceneList/List/2/ClickCount/Text").text);
            // Only scene 1 was seeded with istour "1", so only its tile shows the 360 label.
            Assert.True(Active(Lib + "SceneList/List/1/360Label"));
            Assert.False(Active(Lib + "SceneList/List/2/360Label"));

            Player.Click(Lib + "Left/FunctionList/kt");
            // The kt filter keeps scenes 1 and 3; scene 4 is also kt but is free, so it is left
            // out.
            Shows("living rooms", "3", "1");
            Player.Click(Lib + "Top/Sort/Area");
            // Area sort puts 1 (area 30) before 3 (area 10), largest first.
            Shows("by area", "1", "3");
            Player.Click(Lib + "Left/FunctionList/all");
            Player.Click(Lib + "Top/Sort/Popularity");
            // Popularity sort follows the clicks column: 2 (9), 1 (5), 3 (1).
            Shows("by popularity", "2", "1", "3");
            Player.Click(Lib + "Top/720");
            // The 720 toggle keeps only the istour scene; the second click turns it off again.
            Shows("720 only", "1");
            Player.Click(Lib + "Top/720");
            Player.Type(Lib + "Top/Search", "B-2");
            // The search text "B-2" matches only number B-201, which is scene 3.
            Shows("search", "3");
            Player.Type(Lib + "Top/Search", "");
            Shows("search cleared", "2", "1", "3");
            Player.Type(Lib + "Top/Search", "B-2");
            Player.Click(Lib + "Top/Sort/New");
            // Changing the sort clears the search text, so all three scenes show again, newest
            // first.
            Shows("sort change clears the search", "3", "2", "1");
            Player.Type(Lib + "Top/Search", "B-2");
            Shows("the same search again", "3");
            Player.Click(Lib + "Top/Sort/Popularity");
            Shows("by popularity again", "2", "1", "3");

            Player.Click(Lib + "SceneList/List/1/Collection");
            // A favourite is stored at once in the user's SceneCollection.xml as an id attribute.
            Assert.Contains("id=\"1\"", File.ReadAllText(Application.persistentDataPath + "/User/tester/SceneCollection.xml"));
            Player.Click(Lib + "Top/Collection");
            Shows("favourites", "1");
            Player.Click(Lib + "SceneList/List/1/Collection");
            // With the favourites filter on, removing the only favourite empties the list straight
            // away.
            Shows("favourite removed", new string[0]);
            Assert.DoesNotContain("id=\"1\"", File.ReadAllText(Application.persistentDataPath + "/User/tester/SceneCollection.xml"));
            Player.Click(Lib + "Top/Collection");

            // A 4-byte file under the scene's number is enough for the DownLoad filter to treat
            // scene 2 as downloaded.
            File.WriteAllBytes(GlobeClass.GetApp_FilePath() + "/scene/A-102.unity3d", new byte[4]);
            Player.Click(Lib + "Top/LoadClass/DownLoad");
            Shows("downloaded", "2");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void FavouritesTakeAToggleWhileThePageFillsAndKeepEachTilesDownloadState()
    {
        Player.Fresh();
        server = Player.Server();
        try
        {
            Content.TypeClass("all|全部|0", "kt|客厅|0");
            for (int i = 10; i < 24; i++) Content.Scene(server, i.ToString(), "C-" + i, "1", "kt", "0", "40", "0", "0");
            // Only C-21 has a local file, so in the checks below tile 21 offers Delete and the
            // other tiles offer DownLoad.
            File.WriteAllBytes(Downloaded("C-21"), new byte[4]);
            string favourites = Application.persistentDataPath + "/User/tester/SceneCollection.xml";
            Directory.CreateDirectory(Path.GetDirectoryName(favourites));
            File.WriteAllText(favourites, "<note>" + string.Concat(Enumerable.Range(10, 14).Select(i => "<xml id=\"" + i + "\"/>")) + "</note>");
            Player.LoginBehindCheck();
            // Waits only for the first tile, so the toggle below arrives while later tiles are
            // still being built.
            Player.Until(() => Active(Lib + "SceneList/List/23"), "the first tile");
            Player.Click(Lib + "SceneList/List/23/Collection"); // while the page still fills
            Shows("all", "23", "22", "21", "20", "19", "18", "17", "16", "15", "14", "13", "12");
            // The early toggle still removed 23 from the favourites file.
            Assert.DoesNotContain("id=\"23\"", File.ReadAllText(favourites));

            Player.Click(Lib + "Top/Collection");
            // Thirteen favourites are left; a page holds twelve, so 11 is the last tile and 10 is
            // not shown.
            Shows("favourites", "22", "21", "20", "19", "18", "17", "16", "15", "14", "13", "12", "11");
            // Removing 22 refills the page with 21 down to 10, which brings tile 10 into view for
            // the checks below.
            Player.Click(Lib + "SceneList/List/22/Collection");
            Assert.True(Active(Lib + "SceneList/List/21/Delete"));
            Assert.True(Active(Lib + "SceneList/List/20/DownLoad"));
            Assert.True(Active(Lib + "SceneList/List/10/DownLoad"));
            // Clicking a tile that has no local file starts its download.
            Player.Click(Lib + "SceneList/List/10");
            Player.Until(() => File.Exists(Downloaded("C-10")), "the download");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void BigImageIsFetchedOnceThenCached()
    {
        SignedInWithScenes();
        try
        {
            // The server holds a big image only for scene 1; scene 2 has none.
            Directory.CreateDirectory(server.ContentDir + "/sceneimage");
            File.WriteAllBytes(server.ContentDir + "/sceneimage/1.jpg", Content.Jpg(1, 2, 3));
            Player.Click(Lib + "SceneList/List/1/BigImage");
            Player.Until(() => Active("uguiShowProduct(Clone)/Window/Caption") || Active("uguiShowProduct/Window/Caption"), "the big image");
            Assert.Equal("编号：A-101", Player.Get<Text>("uguiShowProduct/Window/Caption").text);
            Player.Until(() => Player.Get<Image>("uguiShowProduct/Window/Image").sprite != null, "the image");
            // The fetched image is kept in App_Temp under the scene id.
            Assert.True(File.Exists(GlobeClass.GetApp_Temp() + "/1.jpg"));
            Player.Click("uguiShowProduct/Window/Close");

            Player.Click(Lib + "SceneList/List/2/BigImage");
            Player.Until(() => Player.Message() != null, "the reply");
            // Scene 2 has no image on the server, so the reply is a not-found message.
            Assert.Equal("没有找到文件", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");

            // The server is stopped first, so opening scene 1 again can only use the image kept in
            // App_Temp.
            server.Stop();
            Player.Click(Lib + "SceneList/List/1/BigImage");
            Player.Until(() => Active("uguiShowProduct/Window/Caption"), "the cached image");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void HelpShowsTheLibraryHelpPages()
    {
        SignedInWithScenes();
        try
        {
            Directory.CreateDirectory(GlobeClass.GetHelp_Path() + "/PeizhuanHelp");
            // Two images in PeizhuanHelp give the page counter a total of 2.
            File.WriteAllBytes(GlobeClass.GetHelp_Path() + "/PeizhuanHelp/1.jpg", Content.Jpg(1, 1, 1));
            File.WriteAllBytes(GlobeClass.GetHelp_Path() + "/PeizhuanHelp/2.jpg", Content.Jpg(2, 2, 2));
            Player.Click(Lib + "Top/Help");
            Assert.Equal("1/2", Player.Get<Text>("HelpCanvas/Window/Page").text);
            Player.Click("HelpCanvas/Window/Next");
            Assert.Equal("2/2", Player.Get<Text>("HelpCanvas/Window/Page").text);
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Local path of a downloaded package, keyed by scene number.
    /// </summary>
    static string Downloaded(string number) { return GlobeClass.GetApp_FilePath() + "/scene/" + number + ".unity3d"; }

    [Fact]
    public void DownloadQueueFetchesPackagesRequeuesFailuresAndDeletes()
    {
        SignedInWithScenes();
        try
        {
            // With the package of A-102 gone, the download of scene 2 fails and its tile shows
            // Waiting.
            File.Delete(server.ContentDir + "/A-102.pkg");
            Player.Click(Lib + "SceneList/List/2");
            Player.Until(() => DownSceneController.Init.ExiteId("2") == -1, "the failed download");
            Assert.True(Active(Lib + "SceneList/List/2/Waiting"));
            Player.Click(Lib + "SceneList/List/1");
            Assert.Equal(0, DownSceneController.Init.ExiteId("1"));
            // A queued scene is also written to DownList.xml.
            Assert.Contains("id=\"1\"", File.ReadAllText(GlobeClass.GetApp_FilePath() + "/DownList.xml"));

            Player.Click(Lib + "Top/DownList");
            const string L = "DownListCanvas(Clone)/UI/Window/";
            Assert.Equal("下载失败！", Player.Get<Text>(L + "ScrollView/Viewport/Content/2/State").text);
            Assert.Equal("等待中...", Player.Get<Text>(L + "ScrollView/Viewport/Content/1/State").text);
            Player.Click(L + "Bottom/StartBtn");
            // After Start, scene 1 finishes and leaves the queue (-2) while the failed scene 2
            // stays at -1.
            Player.Until(() => DownSceneController.Init.ExiteId("1") == -2 && DownSceneController.Init.ExiteId("2") == -1, "the download");
            // The saved file is a PressData structure carrying the row's version "2" and the
            // package bytes, so its AbByte length equals that of Content.Bundle("A-101").
            Assert.Equal("2", PressData.ByteToStruct(File.ReadAllBytes(Downloaded("A-101"))).Version);
            Assert.Equal(Content.Bundle("A-101").Length, PressData.ByteToStruct(File.ReadAllBytes(Downloaded("A-101"))).AbByte.Length);
            Assert.DoesNotContain("id=\"1\"", File.ReadAllText(GlobeClass.GetApp_FilePath() + "/DownList.xml"));
            Assert.True(Active(Lib + "SceneList/List/1/Delete"));
            Assert.Null(Player.Find(L + "ScrollView/Viewport/Content/1"));

            // Deleting the failed entry takes it out of the queue and out of DownList.xml, and its
            // tile offers DownLoad again.
            Player.Click(L + "ScrollView/Viewport/Content/2/Edit/DeleteBtn");
            Assert.Equal(-2, DownSceneController.Init.ExiteId("2"));
            Assert.DoesNotContain("id=\"2\"", File.ReadAllText(GlobeClass.GetApp_FilePath() + "/DownList.xml"));
            Assert.True(Active(Lib + "SceneList/List/2/DownLoad"));
            // A scene queued while the list is open is still downloaded, but no row for it is
            // added to that list.
            Player.Click(Lib + "SceneList/List/3"); // queued while the list is open
            Player.Until(() => File.Exists(Downloaded("B-201")), "the download queued from the open list");
            Assert.Null(Player.Find(L + "ScrollView/Viewport/Content/3"));
            Player.Click(L + "Title/Close");

            Player.Click(Lib + "SceneList/List/1/Delete");
            // Deleting a local file asks first; after Ok the file is gone and the tile goes back
            // to DownLoad.
            Assert.Equal("您确定要删除该场景文件吗", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Assert.False(File.Exists(Downloaded("A-101")));
            Assert.True(Active(Lib + "SceneList/List/1/DownLoad"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OpeningADownloadedSceneChecksItsVersionCountsTheUseAndLoadsTheRoom()
    {
        SignedInWithScenes();
        try
        {
            // A-101 is stored at version "2", the same as its row; B-201 is stored at "0" while
            // its row says "1".
            File.WriteAllBytes(Downloaded("A-101"), PressData.StructToByte(new MySceneFile(Content.Bundle("A-101"), "2")));
            File.WriteAllBytes(Downloaded("B-201"), PressData.StructToByte(new MySceneFile(Content.Bundle("B-201"), "0")));
            Player.Click(Lib + "Top/LoadClass/DownLoad");
            Shows("downloaded", "3", "1");

            Player.Click(Lib + "SceneList/List/3");
            Player.Until(() => Player.Message() != null, "the version question");
            // The stored version of B-201 differs from its row, so opening it asks whether to
            // update; Ok fetches the package again and the rewritten file carries version "1".
            Assert.Equal("该文件已经更新，是否需要更新？", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Player.Until(() => File.Exists(Downloaded("B-201")) && PressData.ByteToStruct(File.ReadAllBytes(Downloaded("B-201"))).Version == "1", "the new version");

            Player.Click(Lib + "SceneList/List/1");
            // Scene 1's file is current, so the room loads as a scene named after its number,
            // while PeiZhuan is kept as the hidden scene.
            Player.Until(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName("A-101").isLoaded, "the room scene");
            Assert.NotNull(Player.Find("Room/Floor"));
            Assert.Equal("PeiZhuan", GlobeClass.HideScene);
            Assert.Equal("A-101", GlobeClass.OpenSceneName);
            Assert.Equal("5000X2800mm", GlobeClass.OpenSceneSize);
            // The loaded package stays open in SceneTemp; "floor" is the texture that
            // Content.Bundle stores as floor.jpg.
            Assert.NotNull(PeiZhuanController.SceneTemp.LoadAsset<Texture2D>("floor"));
            // Opening a scene adds one use: its clicks go from 5 to 6 in memory and in the local
            // row, and the server counts one use of id "1".
            Player.Until(() => (string)GlobeClass.SceneClicks["1"] == "6", "the use count");
            Assert.Equal(1, server.SceneUse["1"]);
            Assert.Equal("6", DataHelper.SelectSceneBySceneId("1").Rows[0]["scene_clicksum"].ToString());
            Assert.Equal("1", SendMessageToServer.STS.OpenSceneId);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void StoppedDownloadWaitsUntilStartedAgain()
    {
        SignedInWithScenes();
        try
        {
            // A 64 MiB package (64 << 20 = 67,108,864 bytes) keeps the download running long
            // enough to be stopped part way.
            File.WriteAllBytes(server.ContentDir + "/A-102.pkg", new byte[64 << 20]);
            Player.Click(Lib + "SceneList/List/2");
            Assert.Equal(1, DownSceneController.Init.ExiteId("2"));
            Player.Click(Lib + "Top/DownList");
            const string L = "DownListCanvas(Clone)/UI/Window/";
            Assert.True(Active(L + "ScrollView/Viewport/Content/2/Slider"));
            Player.Click(L + "Bottom/StopBtn");
            // Stop puts the running item back to waiting (0) and offers Start again.
            Assert.Equal(0, DownSceneController.Init.ExiteId("2"));
            Assert.Equal("等待中...", Player.Get<Text>(L + "ScrollView/Viewport/Content/2/State").text);
            Assert.True(Active(L + "Bottom/StartBtn"));
            Engine.Frames(10);
            // Ten frames after Stop, no file has been written.
            Assert.False(File.Exists(Downloaded("A-102")));

            Player.Click(L + "Bottom/StartBtn");
            Player.Until(() => File.Exists(Downloaded("A-102")), "the download");
            Assert.Equal(-2, DownSceneController.Init.ExiteId("2"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LibraryPagesThroughMoreScenesThanATileGrid()
    {
        SignedInWithScenes();
        try
        {
            // These 14 kt scenes plus scenes 1 and 3 make 16 living rooms.
            for (int i = 10; i < 24; i++) Content.Scene(server, i.ToString(), "C-" + i, "1", "kt", "0", "40", "0", "0");
            Player.Click(Lib + "Left/FunctionList/kt");
            ScenePage page = Player.Get<ScenePage>(Lib + "SceneList");
            Assert.Equal(12, page.pageItems);
            // Twelve tiles to a page: page 1 holds C-23 to C-12 and page 2 holds the remaining
            // four, 11, 10, 3 and 1.
            Shows("page 1", "23", "22", "21", "20", "19", "18", "17", "16", "15", "14", "13", "12");
            Player.Click(Lib + "SceneList/NextPage");
            Engine.Advance(1);
            Shows("page 2", "11", "10", "3", "1");
            Player.Click(Lib + "SceneList/ProPage");
            Engine.Advance(1);
            Shows("page 1 again", "23", "22", "21", "20", "19", "18", "17", "16", "15", "14", "13", "12");
        }
        finally { server.Stop(); }
    }
}

// Test helpers: a fresh player (engine, data folder, app state) and a backend replacement per test.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Player
{
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "showroom-tests-" + Guid.NewGuid().ToString("N"));
    public static readonly string Content = Data + "-content";

    static Player()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
    }

    /// <summary>A player as at the start: no objects, an empty data folder, the app's statics as they start.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        foreach (string dir in new[] { Data, Content })
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }
        Debug.Logs.Clear();
        Application.OpenedUrls.Clear();
        GlobeClass.UnLoadData();
        GlobeClass.SceneClicks = new Hashtable();
        UserDataHelper.User_Name = "demouser001";
        UserDataHelper.Brand = "3";
        UserDataHelper.Sex = "男";
        UserDataHelper.ExpirationTime = new DateTime();
        PeiZhuanController.SceneType = "0";
        PeiZhuanController.SceneTemp = null;
        ProductConllection.ConllectionList.Clear();
    }

    public static BackendServer Server()
    {
        BackendServer s = BackendServer.Start(0, Content);
        LoginController.NetworkUrl = s.Url;
        LoginController.NetworkApi = s.Api;
        GlobeClass.WebPath = s.WebPath;
        return s;
    }

    /// <summary>Behind the sign-in check: the success path with the test's own account.</summary>
    public static void LoginBehindCheck(string user = "tester", string permissions = "1111", string loginway = "1")
    {
        // The brand's adverts are content a real server fills: none unless the test made them.
        if (!File.Exists(GlobeClass.GetXml_Path() + "/pads.xml")) File.WriteAllText(GlobeClass.GetXml_Path() + "/pads.xml", "<note/>");
        LoginController.LoginSuccess(user, "3", permissions, DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), "1", loginway);
        Engine.Frames(3);
    }

    public static GameObject Find(string path) { return ConsoleDriver.Find(path); }
    public static T Get<T>(string path) where T : Component
    {
        GameObject go = Find(path);
        Assert.True(go != null, "no active object at " + path);
        return go.GetComponent<T>();
    }
    public static void Click(string path)
    {
        GameObject go = Find(path);
        Assert.True(go != null, "no active object at " + path);
        ConsoleDriver.Click(go);
        Engine.Frames(2);
    }
    public static void Type(string path, string text) { Get<InputField>(path).Type(text); Engine.Frames(1); }
    public static void Until(Func<bool> condition, string what)
    {
        Assert.True(Engine.RunUntil(condition, 60), "timed out waiting for " + what + "\n" + ConsoleDriver.Tree());
    }
    public static string Message()
    {
        GameObject box = Find("UguiMessageBox/Window/Message");
        return box == null ? null : box.GetComponent<Text>().text;
    }
    public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }
}

/// <summary>
/// Each test ends with no exception logged by the engine (Unity logs a script's exception and goes on).
/// Thread.Abort (ApplicationController.OnDestroy) runs on Unity's Mono but not on .NET, which throws.
/// </summary>
public abstract class PlayerTest : IDisposable
{
    public void Dispose()
    {
        string[] bad = Debug.Logs.Where(l => (l.StartsWith("exception ") || l.StartsWith("error ")) && !l.Contains("PlatformNotSupportedException")).ToArray();
        Assert.True(bad.Length == 0, string.Join("\n", bad));
    }
}

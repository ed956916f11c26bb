/*
 * An end-to-end test of the VR gallery screen. It seeds three categories, nine entries under the
 * first and one under the second, and uploads image files for the first nine only. It then logs in
 * and drives paging, search, the empty-search and empty-category messages, a failed panorama, and
 * an opened panorama with camera drag. Each step relies on the category and search text left by
 * the steps before it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VRImageTests : PlayerTest
{
    const string V = "Canvas/UIWindow/VR/";

    /// <summary>
    /// Returns the names of the list's active children in child order, so hidden tiles are ignored.
    /// A missing list gives an empty array, which lets polling keep waiting instead of failing.
    /// </summary>
    static string[] Tiles()
    {
        GameObject list = Player.Find(V + "VRList/List");
        if (list == null) return new string[0];
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }
    /// <summary>
    /// Waits until the visible tile names match ids exactly and in order. The label passed to Until
    /// combines the step name with the expected ids.
    /// </summary>
    static void Shows(string what, params string[] ids)
    {
        Player.Until(() => Tiles().SequenceEqual(ids), what + ": " + string.Join(",", ids));
    }

    [Fact]
    public void GalleryPagesSearchesAndOpensAPanoramaOnTheSphere()
    {
        Player.Fresh();
        Content.TypeClass("all|全部|0");
        // Builds ids 1 to 9 under category k. The test expects 1 to 8 on the first page and only 9
        // on the second.
        string items = string.Concat(Enumerable.Range(1, 9).Select(i => "<xml parentid=\"k\" id=\"" + i + "\" title=\"VR-" + i + "\" src=\"s" + i + ".jpg\" bigthumb=\"p" + i + ".jpg\"/>"));
        Content.Xml("vr.xml", "<menu id=\"k\" title=\"客厅\"/><menu id=\"w\" title=\"卧室\"/><menu id=\"c\" title=\"厨房\"/>" + items + "<xml parentid=\"w\" id=\"20\" title=\"br-1\" src=\"s20.jpg\" bigthumb=\"p20.jpg\"/>");
        Content.Uploads(Enumerable.Range(1, 9).SelectMany(i => new[] { "s" + i + ".jpg", "p" + i + ".jpg" }).ToArray());
        Player.LoginBehindCheck();
        Player.Click("Canvas/Menu/VR");
        Shows("the first category", "1", "2", "3", "4", "5", "6", "7", "8");
        Assert.Equal("客厅", Player.Get<Text>(V + "Left/XiLie1List/k/Label").text);
        Assert.False(Player.Get<Toggle>(V + "Left/XiLie1List/k").interactable);
        Assert.Equal("编号：VR-3", Player.Get<Text>(V + "VRList/List/3/VRName").text);
        Assert.NotNull(Player.Get<Image>(V + "VRList/List/3/VRImage").sprite);
        Player.Click(V + "VRList/NextPage");
        Engine.Advance(1);
        Shows("page 2", "9");

        Player.Type(V + "Top/Search", "BR");
        Shows("search", "20");
        Player.Click(V + "Left/XiLie1List/w");
        Player.Click(V + "Left/XiLie1List/k");
        Shows("another category", "1", "2", "3", "4", "5", "6", "7", "8");
        Player.Get<InputField>(V + "Top/Search").text = "B"; // a key taken back, then typed again
        Player.Type(V + "Top/Search", "BR");
        Shows("the same search again", "20");
        Player.Type(V + "Top/Search", "");
        Shows("the category again", "1", "2", "3", "4", "5", "6", "7", "8");
        Player.Type(V + "Top/Search", "nothing");
        // The frames give the message box time to appear before it is read.
        Engine.Frames(2);
        Assert.Equal("没有搜索到符合条件的内容", Player.Message());
        Player.Click("UguiMessageBox/Window/Ok");
        Player.Click(V + "Left/XiLie1List/c");
        Engine.Frames(2);
        Assert.Equal("该系列暂无内容", Player.Message());
        Player.Click("UguiMessageBox/Window/Ok");
        Player.Click(V + "Left/XiLie1List/k");
        Shows("the category", "1", "2", "3", "4", "5", "6", "7", "8");

        // Removes entry 3's bigthumb file, so opening that tile is expected to fail with a message
        // and leave no waiting box behind.
        File.Delete(GlobeClass.GetProduct_Path() + "/p3.jpg");
        Player.Click(V + "VRList/List/3");
        Player.Until(() => Player.Message() != null, "the failed panorama");
        Assert.Equal("加载失败", Player.Message());
        Assert.Null(Player.Find("UguiWaitingBox"));
        Player.Click("UguiMessageBox/Window/Ok");

        Transform camera = Player.Find("Main Camera").transform;
        Quaternion start = camera.localRotation;
        Player.Click(V + "VRList/List/2");
        Player.Until(() => Player.Find("VRImageCanvas(Clone)/Close") != null, "the panorama");
        Texture panorama = Player.Find("VRImageBase(Clone)").GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal(8, panorama.width);
        Assert.Null(Player.Find("Canvas/UIWindow"));
        Assert.Null(Player.Find("FloatingBall"));
        Assert.True(camera.GetComponent<CameraRotation>().enabled);
        // Pressing at x 100 and moving to x 300 across frames is expected to rotate the camera
        // while CameraRotation is enabled.
        Input.Press(0, new Vector2(100, 100));
        Engine.Frames(1);
        Input.mousePosition = new Vector3(300, 100, 0);
        Engine.Frames(1);
        Input.Release(0);
        Assert.True(camera.localRotation != start);

        Player.Click("VRImageCanvas(Clone)/Close");
        Engine.Frames(1);
        Assert.Null(Player.Find("VRImageCanvas(Clone)"));
        Assert.Null(Player.Find("VRImageBase(Clone)"));
        Assert.NotNull(Player.Find(V + "VRList/List/2"));
        Assert.NotNull(Player.Find("FloatingBall"));
        Assert.False(camera.GetComponent<CameraRotation>().enabled);
        // Closing the panorama only disables rotation. Switching to another menu is what is
        // expected to restore the starting camera rotation.
        Player.Click("Canvas/Menu/PeiZhuan");
        Engine.Frames(2);
        Assert.True(camera.localRotation == start);
    }
}

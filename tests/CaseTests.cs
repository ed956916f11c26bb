/*
 * Walks the case module through its two sources. Brand cases come from a served ncase.xml: its
 * menu elements become folders and its xml elements become cases, tied to a folder by parentid.
 * The user's own cases are folders and album images written to the local case folder and indexed
 * in LocationCase.xml. InCases signs in and opens the module with a chosen number of living-room
 * cases in folder m1 and one case, 99, in folder m2. Tiles, Shows and ViewerShows read the visible
 * tiles and the image viewer. The second test drives the add-folder and add-image windows through
 * their refusals and success, then deletes the image and the folder. It checks both the screen and
 * the index file at each step.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CaseTests : PlayerTest
{
    const string C = "Canvas/UIWindow/Case/";
    const string Viewer = "uguiShowImageList/Window/";

    /// <summary>Signed in behind the check with the brand's cases, in the case module.</summary>
    static void InCases(int livingRooms)
    {
        Player.Fresh();
        Content.TypeClass("all|全部|0");
        // For livingRooms 2 this gives two elements, id 1 with src c1.jpg and bigthumb b1.jpg,
        // then id 2 with c2.jpg and b2.jpg, both with parentid m1.
        string cases = string.Concat(Enumerable.Range(1, livingRooms).Select(i => "<xml id=\"" + i + "\" title=\"客厅" + i + "\" src=\"c" + i + ".jpg\" bigthumb=\"b" + i + ".jpg\" parentid=\"m1\"/>"));
        Content.Xml("ncase.xml", "<menu id=\"m1\" title=\"客厅\"/><menu id=\"m2\" title=\"卧室\"/>" + cases + "<xml id=\"99\" title=\"主卧\" src=\"c99.jpg\" bigthumb=\"b99.jpg\" parentid=\"m2\"/>");
        // Only c and b images for ids 1 to livingRooms are uploaded. Case 99's images are never
        // served, so opening it later brings up the load-failure message.
        Content.Uploads(Enumerable.Range(1, livingRooms).SelectMany(i => new[] { "c" + i + ".jpg", "b" + i + ".jpg" }).ToArray());
        Player.LoginBehindCheck();
        Player.Click("Canvas/Menu/Case");
        Engine.Frames(3);
    }

    static string[] Tiles(string panel)
    {
        GameObject list = Player.Find(C + panel + "/CasePanel/Page/List");
        // When the panel or its list is not there, the result is empty. Shows(panel) with no ids
        // therefore waits for the list to empty or disappear, as after the delete below.
        if (list == null) return new string[0];
        // Inactive children are left out, so only tiles that are shown count, in their child
        // order.
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }
    static void Shows(string panel, params string[] ids)
    {
        // The description names what was awaited, for example "Network cases 1,2", so a wait that
        // never succeeds says which list it was.
        Player.Until(() => Tiles(panel).SequenceEqual(ids), panel + " cases " + string.Join(",", ids));
    }
    static void ViewerShows(string caption)
    {
        Assert.Equal(caption, Player.Get<Text>(Viewer + "Caption").text);
        // The caption must be right at once, but the big image is loaded and may arrive later, so
        // only its sprite is waited for.
        Player.Until(() => Player.Get<Image>(Viewer + "Image").sprite != null, "the big image of " + caption);
    }

    [Fact]
    public void BrandCasesShowInPagesAndTheViewerGoesThroughTheMenusCases()
    {
        InCases(9);
        Assert.Equal("客厅", Player.Get<Text>(C + "Network/MenuPanel/MenuList/m1/Label").text);
        Assert.Equal("卧室", Player.Get<Text>(C + "Network/MenuPanel/MenuList/m2/Label").text);

        Player.Click(C + "Network/MenuPanel/MenuList/m1");
        Assert.Equal("客厅", Player.Get<Text>(C + "Network/CasePanel/MenuTitle").text);
        // Nine cases in m1 fill a first page of eight, ids 1 to 8; NextPage then shows only id 9.
        Shows("Network", "1", "2", "3", "4", "5", "6", "7", "8");
        Assert.Equal("客厅3", Player.Get<Text>(C + "Network/CasePanel/Page/List/3/CaseName").text);
        Player.Click(C + "Network/CasePanel/Page/NextPage");
        Engine.Advance(1);
        Shows("Network", "9");

        Player.Click(C + "Network/CasePanel/Page/List/9");
        ViewerShows("客厅9");
        Player.Click(Viewer + "Next");
        // Next on the last case of the folder leaves the caption on 9, so the viewer does not wrap
        // round to case 1.
        Assert.Equal("客厅9", Player.Get<Text>(Viewer + "Caption").text);
        Player.Click(Viewer + "Pro");
        ViewerShows("客厅8");
        Player.Click(Viewer + "Close");
        Engine.Frames(1);
        // After one frame the viewer's whole root is gone, not just hidden.
        Assert.Null(Player.Find("uguiShowImageList"));

        Player.Click(C + "Network/CasePanel/Back");
        // Back removes the case panel, so opening m2 builds it again with only that folder's case.
        Assert.Null(Player.Find(C + "Network/CasePanel"));
        Player.Click(C + "Network/MenuPanel/MenuList/m2");
        Shows("Network", "99");
        Player.Click(C + "Network/CasePanel/Page/List/99");
        // Case 99's big image was never uploaded, so the viewer reports the failure through the
        // message box instead of showing it.
        Player.Until(() => Player.Message() != null, "the missing image");
        Assert.Equal("图片加载失败", Player.Message());
    }

    /// <summary>
    /// User cases live in this folder, with LocationCase.xml as their index; Index rereads the file
    /// each time, so every check sees what was last written to disk.
    /// </summary>
    static string CaseFolder { get { return GlobeClass.GetLocationCasePath(); } }
    static XmlDocument Index()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(CaseFolder + "/LocationCase.xml");
        return doc;
    }

    [Fact]
    public void UserCasesAddFoldersAndAlbumImagesThenDeleteThem()
    {
        InCases(1);
        string album = Path.Combine(Player.Content, "album.jpg");
        File.WriteAllBytes(album, Content.Jpg(10, 200, 30));
        // ALBUM_IMAGE chooses the image that the add-image button picks. The finally block clears
        // it so that later tests do not pick up this album file.
        try
        {
            Player.Click(C + "Type/Location");
            Player.Click(C + "Location/MenuPanel/AddMenu");
            Player.Click(C + "AddMenuWindow/Window/Sumbit");
            // A folder with an empty name is refused with a message, and the window stays open for
            // a second try.
            Assert.Equal("文件夹名称不能为空", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Player.Type(C + "AddMenuWindow/Window/Name/InputField", "我的客厅");
            Player.Click(C + "AddMenuWindow/Window/Sumbit");
            Assert.Null(Player.Find(C + "AddMenuWindow"));
            // The first folder gets id 0, which becomes its name in the menu list.
            Assert.Equal("我的客厅", Player.Get<Text>(C + "Location/MenuPanel/MenuList/0/Label").text);
            Player.Click(C + "Location/MenuPanel/AddMenu");
            Player.Type(C + "AddMenuWindow/Window/Name/InputField", "我的客厅");
            Player.Click(C + "AddMenuWindow/Window/Sumbit");
            Assert.Equal("文件夹名称已存在，请更换名称", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Player.Click(C + "AddMenuWindow/Window/Close");
            // The duplicate name was refused, so the folder count in the index stays at 1.
            Assert.Equal("1", Index().SelectSingleNode("note/index").Attributes["menunumber"].Value);

            Player.Click(C + "Location/MenuPanel/MenuList/0");
            Assert.Equal("我的客厅", Player.Get<Text>(C + "Location/CasePanel/MenuTitle").text);
            // With no ALBUM_IMAGE set, nothing is picked and no add-image window opens.
            Environment.SetEnvironmentVariable("ALBUM_IMAGE", null);
            Player.Click(C + "Location/CasePanel/AddImage");
            Engine.Frames(3);
            Assert.Null(Player.Find(C + "AddImageWindow"));
            // A path that does not exist gives the failed-to-get-file message, and no window
            // opens.
            Environment.SetEnvironmentVariable("ALBUM_IMAGE", album + ".gone");
            Player.Click(C + "Location/CasePanel/AddImage");
            Assert.Equal("获取文件失败", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Assert.Null(Player.Find(C + "AddImageWindow"));

            Environment.SetEnvironmentVariable("ALBUM_IMAGE", album);
            Player.Click(C + "Location/CasePanel/AddImage");
            Player.Until(() => Player.Find(C + "AddImageWindow/Window/Image") != null, "the picked image");
            Assert.NotNull(Player.Get<Image>(C + "AddImageWindow/Window/Image").sprite);
            Player.Type(C + "AddImageWindow/Window/Name/InputField", "沙发");
            Player.Click(C + "AddImageWindow/Window/Sumbit");
            Assert.Null(Player.Find(C + "AddImageWindow"));
            XmlNode added = Index().SelectSingleNode("note/case/xml");
            // The new image gets id 0, and its parentid 0 ties it to the folder created above.
            Assert.Equal(new[] { "0", "沙发", "0" }, new[] { "id", "title", "parentid" }.Select(a => added.Attributes[a].Value));
            Assert.Equal("1", Index().SelectSingleNode("note/index").Attributes["casenumber"].Value);
            // The stored small and big copies are named min or Big followed by digits, so the
            // exact file names are matched by pattern.
            Assert.Matches("^min\\d+\\.jpg$", added.Attributes["src"].Value);
            Assert.Matches("^Big\\d+\\.jpg$", added.Attributes["bigthumb"].Value);
            Texture2D big = new Texture2D(2, 2);
            big.LoadImage(File.ReadAllBytes(CaseFolder + "/" + added.Attributes["bigthumb"].Value));
            // The big copy is stored 8 pixels wide.
            Assert.Equal(8, big.width);
            Assert.True(File.Exists(CaseFolder + "/" + added.Attributes["src"].Value));
            Shows("Location", "0");
            Assert.Equal("沙发", Player.Get<Text>(C + "Location/CasePanel/Page/List/0/CaseName").text);

            Player.Click(C + "Location/CasePanel/AddImage");
            Player.Until(() => Player.Find(C + "AddImageWindow/Window/Image") != null, "the picked image");
            Player.Type(C + "AddImageWindow/Window/Name/InputField", "沙发");
            Player.Click(C + "AddImageWindow/Window/Sumbit");
            // An image name already used is refused, and the count stays at 1.
            Assert.Equal("图片名称已存在，请更换名称", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Player.Click(C + "AddImageWindow/Window/Close");
            Assert.Null(Player.Find(C + "AddImageWindow"));
            Assert.Equal("1", Index().SelectSingleNode("note/index").Attributes["casenumber"].Value);

            Player.Click(C + "Location/CasePanel/Page/List/0");
            ViewerShows("沙发");
            Player.Click(Viewer + "Close");

            // DeleteCase comes before the tile's Close button. That button asks for confirmation,
            // and only Ok removes the image.
            Player.Click(C + "Location/CasePanel/DeleteCase");
            Player.Click(C + "Location/CasePanel/Page/List/0/Close");
            Assert.Equal("您确定要删除该图片吗？", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Shows("Location");
            // Deleting the image removes both of its jpg files from the case folder as well as its
            // entry in the index.
            Assert.Empty(Directory.GetFiles(CaseFolder, "*.jpg"));
            Assert.Null(Index().SelectSingleNode("note/case/xml"));

            Player.Click(C + "Location/CasePanel/Back");
            Player.Click(C + "Location/MenuPanel/DeleteMenu");
            Player.Click(C + "Location/MenuPanel/MenuList/0/Close");
            Assert.Equal("您确定要删除文件夹(包含文件夹下的全部图片)吗？", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Engine.Frames(1);
            Assert.Null(Player.Find(C + "Location/MenuPanel/MenuList/0"));
            Assert.Null(Index().SelectSingleNode("note/menu/xml"));
            // The folder count in the index stays at 1 after the folder is deleted.
            Assert.Equal("1", Index().SelectSingleNode("note/index").Attributes["menunumber"].Value);
        }
        finally { Environment.SetEnvironmentVariable("ALBUM_IMAGE", null); }
    }
}

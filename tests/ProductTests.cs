/*
 * UI tests for the product module, each run from a fresh player signed in against a local backend
 * with a generated catalogue. `SignedInWithCatalogue` writes the series, products and scenes into
 * the content XML and image folders, signs in and opens the module. The tests then drive the UI
 * only by object paths under `P`. `Tiles`, `Shows` and `Ok` poll the scene graph and the message
 * box until the expected state appears. The `server` field is set during setup and stopped in each
 * test's `finally`, so a test that fails still frees the backend for the next one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProductTests : PlayerTest
{
    /// <summary>
    /// Root path of the product window; every path in these tests is appended to it, so renaming
    /// the window only needs this constant changed.
    /// </summary>
    const string P = "Canvas/UIWindow/Product/";
    /// <summary>
    /// Assigned by the setup helpers and shared by every step of one test; the tests stop it in
    /// `finally`, and one test stops it early to simulate a lost connection.
    /// </summary>
    BackendServer server;

    /// <summary>
    /// Signed in behind the check, the module "Product" open. The catalogue: large panels (1079) with the
    /// sub-series 柔光 (13 products, paging), 亮光 (empty) and 哑光 (six sub-series of its own);
    /// special shapes (1080, two products); 马赛克 (1081, empty). Three home scenes.
    /// </summary>
    void SignedInWithCatalogue()
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0", "kt|客厅|0", "ws|卧室|0");
        Content.Scene(server, "1", "A-101", "1", "kt", "1", "50", "0", "1");
        Content.Scene(server, "2", "A-102", "1", "kt", "0", "30", "0", "9");
        Content.Scene(server, "3", "B-201", "1", "ws", "0", "10", "0", "5");
        Content.Catalogue("1079|6|大板 1080|6|异型 1081|6|马赛克 2001|1079|柔光 2002|1079|亮光 2003|1079|哑光 3001|2003|哑光一 3002|2003|哑光二 3003|2003|哑光三 3004|2003|哑光四 3005|2003|哑光五 3006|2003|哑光六".Split(' '),
            Enumerable.Range(101, 13).Select(i => i + "|2001|DB-" + (i - 100).ToString("000") + "||1200x2400").Concat(new[] { "201|1080|YX-01||1200x2400", "202|1080|YX-DB-00||1200x2400" }).ToArray());
        string content = GlobeClass.GetXml_Path() + "/products_content.xml";
        // Adds a big-thumbnail attribute to every product, pointing at b.jpg. Product 101 alone
        // gets two extra effect images and one accessory with its own number and size, which the
        // detail test switches between.
        File.WriteAllText(content, File.ReadAllText(content).Replace(" src=", " bigthumb=\"b.jpg\" src=")
            .Replace("cid=\"101\" ", "cid=\"101\" xiaoguo1=\"x1.jpg\" xiaoguo2=\"b.jpg\" peijian1=\"p1.jpg\" pn1=\"PJ-1\" ps1=\"60x60\" "));
        // Each image is filled with a different dominant channel (red, green, blue in that order),
        // so `Hue` can tell which one the detail view is showing.
        File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/b.jpg", Content.Jpg(200, 10, 10));
        File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/x1.jpg", Content.Jpg(10, 200, 10));
        File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/p1.jpg", Content.Jpg(10, 10, 200));
        Player.LoginBehindCheck();
        Player.Click("Canvas/Menu/Product");
        // Twelve tiles are expected because the first page holds twelve items; 113 is left for
        // page two.
        Shows(P + "ProductPanel", "柔光's first page", Enumerable.Range(101, 12).Select(i => i.ToString()).ToArray());
    }

    /// <summary>
    /// Returns the names of the active children of the page's List in scene order. If the list is
    /// missing, the result is empty, so an assertion for no ids also passes when the page is
    /// absent.
    /// </summary>
    static string[] Tiles(string page)
    {
        GameObject list = Player.Find(page + "/List");
        if (list == null) return new string[0];
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }
    /// <summary>
    /// Polls until the visible tiles match `ids` exactly and in order, then lets three more frames
    /// run so layout and images settle before the caller asserts details.
    /// </summary>
    static void Shows(string page, string what, params string[] ids)
    {
        // The failure text carries the expected ids, so a timeout shows what the grid should have
        // held.
        Player.Until(() => Tiles(page).SequenceEqual(ids), what + ": " + string.Join(",", ids));
        Engine.Frames(3);
    }
    static bool Active(string path) { return Player.Find(path) != null; }
    static string Text(string path) { return Player.Get<Text>(path).text; }
    /// <summary>
    /// Waits for a message box, checks its text and dismisses it with Ok. Confirmation dialogs use
    /// it too, where pressing Ok carries out the action.
    /// </summary>
    static void Ok(string message)
    {
        Player.Until(() => Player.Message() != null, message);
        Assert.Equal(message, Player.Message());
        Player.Click("UguiMessageBox/Window/Ok");
    }
    /// <summary>The strongest channel of the detail image: 0 red, 1 green, 2 blue.</summary>
    static int Hue()
    {
        Color c = Player.Get<Image>(P + "ProductContent/Image").sprite.texture.GetPixel(4, 4);
        // Ties fall through: when red equals green, the green-versus-blue branch decides. For the
        // red image (200,10,10) this gives 0.
        return c.r > c.g && c.r > c.b ? 0 : c.g > c.b ? 1 : 2;
    }

    [Fact]
    public void BrowsingSeriesFillsTheirGridsPagesAndGoesBack()
    {
        SignedInWithCatalogue();
        try
        {
            // The top-level series must appear in catalogue order, with the first one selected and
            // its sub-series and large-panel grid shown.
            Transform top = Player.Find(P + "XiLie1/XiLie1List").transform;
            Assert.Equal(new[] { "1079", "1080", "1081" }, Enumerable.Range(0, top.childCount).Select(i => top.GetChild(i).name).ToArray());
            Assert.True(Player.Get<Toggle>(P + "XiLie1/XiLie1List/1079").isOn);
            Assert.Equal("柔光 ▶", Text(P + "XiLie2/ScrollView/XiLie2List/2001/Label"));
            Assert.False(Active(P + "YXPanel"));
            Assert.Equal("编号：DB-001", Text(P + "ProductPanel/List/101/ProductName"));
            Assert.NotNull(Player.Get<Image>(P + "ProductPanel/List/101/ProductImage").sprite);
            Assert.Equal(12, Player.Get<ProductPage>(P + "ProductPanel").pageItems);
            // Paging forward leaves only item 113, the thirteenth product; `Advance(1)` lets the
            // page transition finish first.
            Player.Click(P + "ProductPanel/NextPage");
            Engine.Advance(1);
            Shows(P + "ProductPanel", "page 2", "113");

            // This sub-series has no products, so choosing it shows the empty-series message
            // instead of a grid.
            Player.Click(P + "XiLie2/ScrollView/XiLie2List/2002");
            Ok("该系列暂无产品");
            // This sub-series has six children of its own, so the list descends a level and shows
            // a Back button and a More button.
            Player.Click(P + "XiLie2/ScrollView/XiLie2List/2003");
            Player.Until(() => Active(P + "XiLie2/ScrollView/XiLie2List/3006") && Active(P + "XiLie2/More"), "哑光's sub-series and the more button");
            Assert.True(Active(P + "XiLie2/Back"));
            Player.Click(P + "XiLie2/More");
            Engine.Advance(1);
            // The expected x evaluates to -(900 + 50 - 750) = -200, the offset the list must
            // scroll to after More.
            Assert.Equal(-(6 * 150 + 5 * 10 - 750), Player.Get<RectTransform>(P + "XiLie2/ScrollView/XiLie2List").anchoredPosition.x);
            Player.Click(P + "XiLie2/Back");
            // Back returns to the parent level, where More is hidden again.
            Player.Until(() => Active(P + "XiLie2/ScrollView/XiLie2List/2001") && !Active(P + "XiLie2/More"), "大板's sub-series again");
            Assert.False(Active(P + "XiLie2/Back"));
            Player.Click(P + "XiLie2/ScrollView/XiLie2List/2003");
            Player.Until(() => Active(P + "XiLie2/Back"), "哑光's sub-series again");

            // The special-shapes series uses its own panel and hides both the large-panel grid and
            // the sub-series row. Switching back must restore the top level of the sub-series, not
            // the level left open before.
            Player.Click(P + "XiLie1/XiLie1List/1080");
            Shows(P + "YXPanel", "special shapes", "201", "202");
            Assert.False(Active(P + "ProductPanel"));
            Assert.False(Active(P + "XiLie2"));
            Player.Click(P + "XiLie1/XiLie1List/1079");
            Player.Until(() => Active(P + "XiLie2/ScrollView/XiLie2List/2001"), "大板's sub-series after another series");
            Assert.False(Active(P + "XiLie2/Back"));
            Player.Click(P + "XiLie1/XiLie1List/1080");
            Shows(P + "YXPanel", "special shapes again", "201", "202");
            Player.Click(P + "XiLie1/XiLie1List/1081");
            Ok("该系列暂无产品");

            // Replaces the menu with one that has no usable series and clears cached data. Leaving
            // and reopening the module forces a reload, which ends in the no-products message.
            Content.Xml("products_menu.xml", "<menu tid=\"9\" parentid=\"0\" title=\"x\"/>");
            GlobeClass.UnLoadData();
            Player.Click("Canvas/Menu/PeiZhuan");
            Player.Click("Canvas/Menu/Product");
            Ok("暂无产品");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void SearchStaysWithinTheSelectedSeries()
    {
        SignedInWithCatalogue();
        try
        {
            // The search matches case-insensitively within the selected series only. "db-00" hits
            // DB-001 to DB-009 (ids 101 to 109) but not DB-010, whose text is "DB-01…".
            Player.Type(P + "Top/Search", "db-00");
            Shows(P + "ProductPanel", "DB-00x in 大板", Enumerable.Range(101, 9).Select(i => i.ToString()).ToArray());
            // YX products exist only in the other series, so searching here finds nothing and
            // shows the no-results message.
            Player.Type(P + "Top/Search", "YX");
            Ok("没有搜索到符合条件的产品！");
            Player.Click(P + "XiLie1/XiLie1List/1080");
            Shows(P + "YXPanel", "special shapes", "201", "202");
            Player.Type(P + "Top/Search", "db-00");
            // In the special-shapes series the same query matches only YX-DB-00.
            Shows(P + "YXPanel", "DB-00 in 异型", "202");
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DetailShowsNamesImagesAndAQrCodeOfTheProductLink()
    {
        SignedInWithCatalogue();
        try
        {
            Player.Click(P + "ProductPanel/List/101");
            Player.Until(() => Active(P + "ProductContent/Image"), "the detail");
            Assert.False(Active(P + "ProductPanel"));
            // Opening a tile records its id in a static, which other screens read.
            Assert.Equal("101", global::Product.ProductId);
            Assert.Equal("柔光", Text(P + "ProductContent/ProductText/XilieName").Trim());
            Assert.Equal("DB-001", Text(P + "ProductContent/ProductText/ProducnName"));
            Assert.Equal("1200x2400", Text(P + "ProductContent/ProductText/ProductSize"));
            // The size label and the scene button depend on the series: large panels show the
            // scene button and a horizontal image strip, while special shapes hide the button and
            // the strip does not scroll horizontally.
            Assert.Equal("大板规格：", Text(P + "ProductContent/ProductText/TitleSize"));
            Assert.True(Active(P + "ProductContent/SceneBtn"));
            Assert.True(Player.Get<ScrollRect>(P + "ProductContent/ButtonList").horizontal);
            Assert.Equal(0, Hue());

            Texture2D qr = (Texture2D)Player.Get<RawImage>(P + "ProductContent/QrCodeImage").texture;
            // The texture's rows go from the bottom up: read top first, the code stands upright as ZXing draws it.
            Color[] rows = qr.GetPixels(0, 0, qr.width, qr.height);
            // Index i maps to column i % width and flipped row height-1 - i/width; the red channel
            // is scaled to a byte, giving a Gray8 buffer for ZXing.
            byte[] gray = Enumerable.Range(0, rows.Length).Select(i => (byte)(rows[(qr.height - 1 - i / qr.width) * qr.width + i % qr.width].r * 255)).ToArray();
            ZXing.Result link = new ZXing.BarcodeReaderGeneric().Decode(gray, qr.width, qr.height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
            Assert.Equal(server.Url + "/front/?a=product&id=101", link.Text);
            // Re-encodes the decoded link at the same size. Every dark pixel (below 128) must then
            // equal a set module, which fails if the rendered code is flipped.
            ZXing.Common.BitMatrix upright = new ZXing.QrCode.QRCodeWriter().encode(link.Text, ZXing.BarcodeFormat.QR_CODE, qr.width, qr.height,
                new System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object> { { ZXing.EncodeHintType.CHARACTER_SET, "UTF-8" } });
            Assert.True(Enumerable.Range(0, gray.Length).All(i => upright[i % qr.width, i / qr.width] == (gray[i] < 128)), "the QR code is upside down");

            Player.Click(P + "ProductContent/ButtonList/List/xiaoguo1");
            Assert.Equal(1, Hue());
            // The accessory image replaces the product number with its own and carries its own
            // size, which the full-size viewer caption combines.
            Player.Click(P + "ProductContent/ButtonList/List/peijian1");
            Assert.Equal(2, Hue());
            Assert.Equal("PJ-1", Text(P + "ProductContent/ProductText/ProducnName"));
            Player.Click(P + "ProductContent/Image");
            Assert.Equal("产品编号：PJ-1        大板规格：60x60", Text("uguiShowProduct/Window/Caption"));
            // The viewer reuses the detail's sprite instance rather than loading a new one.
            Assert.Same(Player.Get<Image>(P + "ProductContent/Image").sprite, Player.Get<Image>("uguiShowProduct/Window/Image").sprite);
            Player.Click("uguiShowProduct/Window/Close");
            Player.Click(P + "ProductContent/ButtonList/List/product");
            Assert.Equal("DB-001", Text(P + "ProductContent/ProductText/ProducnName"));

            Player.Click(P + "ProductContent/Back");
            Assert.True(Active(P + "ProductPanel"));
            Assert.False(Active(P + "ProductContent"));
            // Back removes the detail view, so its QR image no longer exists.
            Assert.Null(Player.Find(P + "ProductContent/QrCodeImage"));

            Player.Click(P + "XiLie1/XiLie1List/1080");
            Shows(P + "YXPanel", "special shapes", "201", "202");
            Player.Click(P + "YXPanel/List/201");
            Player.Until(() => Active(P + "ProductContent/Image"), "the detail");
            Assert.Equal("异型规格：", Text(P + "ProductContent/ProductText/TitleSize"));
            Assert.False(Active(P + "ProductContent/SceneBtn"));
            Assert.False(Player.Get<ScrollRect>(P + "ProductContent/ButtonList").horizontal);

            Player.Click(P + "ProductContent/Back");
            Player.Click(P + "XiLie1/XiLie1List/1079");
            // Coming back from special shapes must restore the large-panel grid and the series
            // name of a large-panel product.
            Shows(P + "ProductPanel", "柔光 after 异型", Enumerable.Range(101, 12).Select(i => i.ToString()).ToArray());
            Player.Click(P + "ProductPanel/List/101");
            Player.Until(() => Active(P + "ProductContent/Image"), "the detail");
            Assert.Equal("柔光", Text(P + "ProductContent/ProductText/XilieName"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void FavouritesAreAddedOnceListedFromTheServerAndNeedOnlineLogin()
    {
        SignedInWithCatalogue();
        try
        {
            // The first click adds the product remotely and to the local list. A second click is
            // refused locally. With the local list cleared, the server refuses the duplicate with
            // its own message and still holds a single entry.
            Player.Click(P + "ProductPanel/List/102/Collection");
            Player.Until(() => ProductConllection.ConllectionList.Contains("102"), "the favourite");
            Player.Click(P + "ProductPanel/List/102/Collection");
            Ok("已经收藏过了");
            ProductConllection.ConllectionList.Clear();
            Player.Click(P + "ProductPanel/List/102/Collection");
            Ok("该产品已经收藏过了");
            Assert.Equal(new[] { "1", "102" }, server.Favourites["tester|3"].Single());

            Player.Click(P + "Top/Conllection");
            Player.Until(() => Active("ProductConllection/Window/List/102"), "the favourites screen");
            Assert.Equal("编号：DB-002", Text("ProductConllection/Window/List/102/ProductName"));
            Assert.NotNull(Player.Get<Image>("ProductConllection/Window/List/102/ProductImage").sprite);
            // Listing favourites refills the local dictionary from the server, keyed by product
            // id.
            Assert.Equal("1", ProductConllection.ConllectionList["102"]);
            Player.Click("ProductConllection/Window/Close");
            Assert.False(Active("ProductConllection"));

            // With the backend stopped, listing and adding favourites each fail with their own
            // messages, and no local state changes are asserted.
            server.Stop();
            Player.Click(P + "Top/Conllection");
            Ok("获取失败，请重试");
            Player.Click(P + "ProductPanel/List/103/Collection");
            Ok("添加失败，请检查网络连接");

            // Switches to offline login; after reopening the module, favourite buttons are hidden
            // and the favourites screen is refused.
            UserDataHelper.Loginway = "0";
            Player.Click("Canvas/Menu/PeiZhuan");
            Player.Click("Canvas/Menu/Product");
            Shows(P + "ProductPanel", "柔光 offline", Enumerable.Range(101, 12).Select(i => i.ToString()).ToArray());
            Assert.False(Active(P + "ProductPanel/List/101/Collection"));
            Player.Click(P + "Top/Conllection");
            Ok("当前是离线登录状态，请打开网络并重新登录！");
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Path where a downloaded scene bundle is stored, keyed by the scene number rather than the
    /// scene id.
    /// </summary>
    static string Downloaded(string number) { return GlobeClass.GetApp_FilePath() + "/scene/" + number + ".unity3d"; }

    /// <summary>
    /// Opens the scene panel from product 101's detail. The panel replaces the detail and first
    /// lists all three scenes, newest first.
    /// </summary>
    void ScenePanelOfALargePanel()
    {
        SignedInWithCatalogue();
        Player.Click(P + "ProductPanel/List/101");
        Player.Click(P + "ProductContent/SceneBtn");
        Assert.False(Active(P + "ProductContent"));
        Shows(P + "ScenePanel/SceneList", "all scenes, newest first", "3", "2", "1");
    }

    [Fact]
    public void ProductScenesFilterSortDownloadAndShowTheBigImage()
    {
        ScenePanelOfALargePanel();
        try
        {
            const string S = P + "ScenePanel/";
            Assert.Equal("编号：A-101", Text(S + "SceneList/List/1/SceneNumber"));
            Assert.Equal("50m²", Text(S + "SceneList/List/1/Area/Text"));
            Assert.True(Active(S + "SceneList/List/1/360Label"));
            Player.Click(S + "Top/Sort/Area");
            // Sorting by area gives 1, 2, 3, matching the areas 50, 30 and 10 set up for those
            // scenes.
            Shows(S + "SceneList", "by area", "1", "2", "3");
            Player.Click(S + "Top/Sort/Popularity");
            Shows(S + "SceneList", "by popularity", "2", "3", "1");
            // The room-type filter keeps the two "kt" scenes, and the 720 toggle narrows them
            // further; toggling it again restores the filtered list.
            Player.Click(S + "Left/FunctionList/kt");
            Shows(S + "SceneList", "living rooms", "2", "1");
            Player.Click(S + "Top/720");
            Shows(S + "SceneList", "720 only", "1");
            Player.Click(S + "Top/720");
            Shows(S + "SceneList", "living rooms", "2", "1");

            // Tapping a scene that is not yet stored downloads it; once finished, its tile gains a
            // Delete button and the downloaded filter lists only it.
            Player.Click(S + "SceneList/List/2");
            Player.Until(() => File.Exists(Downloaded("A-102")) && Active(S + "SceneList/List/2/Delete"), "the download");
            Player.Click(S + "Top/LoadClass/DownLoad");
            Shows(S + "SceneList", "downloaded", "2");
            Player.Click(S + "Top/DownList");
            Assert.True(Active("DownListCanvas(Clone)/UI/Window"));
            Player.Click("DownListCanvas(Clone)/UI/Window/Title/Close");

            // Places the big image on the backend. Tapping BigImage fetches it, caches it in the
            // temp folder under the scene id and shows it with the scene number as caption.
            Directory.CreateDirectory(server.ContentDir + "/sceneimage");
            File.WriteAllBytes(server.ContentDir + "/sceneimage/2.jpg", Content.Jpg(1, 2, 3));
            Player.Click(S + "SceneList/List/2/BigImage");
            Player.Until(() => Active("uguiShowProduct/Window/Caption") && Player.Get<Image>("uguiShowProduct/Window/Image").sprite != null, "the big image");
            Assert.Equal("编号：A-102", Text("uguiShowProduct/Window/Caption"));
            Assert.True(File.Exists(GlobeClass.GetApp_Temp() + "/2.jpg"));
            Player.Click("uguiShowProduct/Window/Close");

            // Closing the scene panel returns to the product detail it was opened from.
            Player.Click(S + "Top/Close");
            Assert.False(Active(S.TrimEnd('/')));
            Assert.True(Active(P + "ProductContent"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ADownloadedProductSceneOpensAfterItsVersionCheckOrIsDeleted()
    {
        ScenePanelOfALargePanel();
        try
        {
            const string S = P + "ScenePanel/";
            // Packs three bundles as downloaded files. The second carries version "0", so opening
            // it prompts for an update, while the others open or delete directly.
            File.WriteAllBytes(Downloaded("A-101"), PressData.StructToByte(new MySceneFile(Content.Bundle("A-101"), "1")));
            File.WriteAllBytes(Downloaded("A-102"), PressData.StructToByte(new MySceneFile(Content.Bundle("A-102"), "0")));
            File.WriteAllBytes(Downloaded("B-201"), PressData.StructToByte(new MySceneFile(Content.Bundle("B-201"), "1")));
            Player.Click(S + "Top/LoadClass/DownLoad");
            Shows(S + "SceneList", "downloaded", "3", "2", "1");

            // Delete asks for confirmation; `Ok` confirms, which removes the file and the tile.
            Player.Click(S + "SceneList/List/3/Delete");
            Ok("您确定要删除该场景文件吗");
            Assert.False(File.Exists(Downloaded("B-201")));
            Shows(S + "SceneList", "one deleted", "2", "1");

            Player.Click(S + "SceneList/List/2");
            // Confirming the update downloads the scene again until the stored file reports
            // version "1".
            Ok("该文件已经更新，是否需要更新？");
            Player.Until(() => File.Exists(Downloaded("A-102")) && PressData.ByteToStruct(File.ReadAllBytes(Downloaded("A-102"))).Version == "1", "the new version");

            Player.Click(S + "SceneList/List/1");
            // Opening a current download loads the room scene additively, records the library
            // scene as hidden, keeps the bundle for later asset loads and reports a use to the
            // backend under the scene id.
            Player.Until(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName("A-101").isLoaded, "the room scene");
            Assert.NotNull(Player.Find("Room/Floor"));
            Assert.Equal("PeiZhuan", GlobeClass.HideScene);
            Assert.Equal("A-101", GlobeClass.OpenSceneName);
            Assert.NotNull(PeiZhuanController.SceneTemp.LoadAsset<Texture2D>("floor"));
            Player.Until(() => server.SceneUse.ContainsKey("1"), "the use count");
        }
        finally { server.Stop(); }
    }
}

/*
 * Tests for the room editor, each starting from `InRoom`. That helper prepares a catalogue, a
 * downloaded room bundle and a logo, signs in, and opens the room from the library. The tests
 * drive the design screen through UI paths under `UI` and through `ConsoleDriver` commands that
 * tap or drag at screen points. They read results from materials, transforms and static
 * controllers. `Choose` selects a product and `Do` runs a command and lets two frames pass. The
 * `server` field is shared with the other parts of the partial class and stopped in `finally`.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The room editor: a room opened from the scene library, with its design screen.</summary>
public partial class RoomTests : PlayerTest
{
    /// <summary>
    /// Root of the design screen inside the loaded room; internal so other parts of this partial
    /// class can build on it.
    /// </summary>
    internal const string UI = "Room/DIYCanvas/UIWindow/";
    /// <summary>
    /// Set by `InRoom` and stopped by each test's `finally`.
    /// </summary>
    internal BackendServer server;

    /// <summary>Signed in behind the check with a catalogue of two tiles, then the downloaded room A-101 opened from the library.</summary>
    internal void InRoom(string room = Content.Room)
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0", "kt|客厅|0");
        // Three square tiles of 600, 800 and 300 mm in one series; the sizes drive the tiling
        // scales asserted later.
        Content.Catalogue(new[] { "10|6|抛光砖" }, "501|10|P6001|抛光砖|600X600mm|a", "502|10|P8001|抛光砖|800X800mm|a", "503|10|P3001|抛光砖|300X300mm|a");
        string catalogue = GlobeClass.GetXml_Path() + "/products_content.xml";
        // Adds a big thumbnail pointing at the same file as each numeric `src`, so thumbnails and
        // big images both resolve to the written JPEGs.
        File.WriteAllText(catalogue, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(catalogue), "src=\"(\\d+).jpg\"", "bigthumb=\"$1.jpg\" src=\"$1.jpg\""));
        foreach (string cid in new[] { "501", "502", "503" }) File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/" + cid + ".jpg", Content.Jpg(200, 180, 160, 300));
        Content.Scene(server, "1", "A-101", "1", "kt", "1", "30", "0", "5");
        // The room is stored as already downloaded with version "1", so opening it needs no
        // download or update prompt.
        File.WriteAllBytes(GlobeClass.GetApp_FilePath() + "/scene/A-101.unity3d", PressData.StructToByte(new MySceneFile(Content.Bundle("A-101", room), "1")));
        File.WriteAllBytes(GlobeClass.GetBrand_FilePath() + "/DIYLogo.png", new Texture2D(22, 8).EncodeToPNG());
        Player.LoginBehindCheck();
        // The floating ball must be present in the library before entering, so the test below can
        // check that the room removes it.
        Player.Until(() => Player.Find("Canvas/UIWindow/PeiZhuan/SceneList/List/1") != null, "the scene tile");
        Engine.Frames(3);
        Assert.NotNull(Player.Find("FloatingBall"));
        Player.Click("Canvas/UIWindow/PeiZhuan/SceneList/List/1");
        // Waiting for the Left panel and then three frames lets the design screen finish building
        // before tests read its state.
        Player.Until(() => Player.Find(UI + "Left") != null, "the design screen");
        Engine.Frames(3);
    }

    static Material Mat(string path) { return Player.Find(path).GetComponent<MeshRenderer>().material; }

    [Fact]
    public void DesignScreenStartsOverTheHiddenLibrary()
    {
        InRoom();
        try
        {
            Assert.Null(Player.Find("UguiWaitingBox"));
            Assert.Null(Player.Find("FloatingBall"));
            Assert.Null(Player.Find("Canvas"));
            Assert.Equal("A-101", Player.ActiveScene);
            // The logo is drawn into a texture 110 pixels wide, not the 22-pixel PNG written in
            // setup.
            Assert.Equal(110, Player.Get<Image>(UI + "Left/Logo").sprite.texture.width);
            Assert.True(Player.Get<Toggle>(UI + "Left/Quanjing").isOn);
            Assert.True(ModeStaticClass.ModeClass.CameraOrbitController.IsMove);
            Assert.NotNull(Player.Find(UI + "ProductButtonPanel/Style"));
            Assert.False(Player.Get<Button>(UI + "Left/Chexiao").interactable);
            Assert.False(Player.Get<Button>(UI + "Left/Huanyuan").interactable);
            // The room bundle has no asset named "floor", unlike the library room opened in the
            // product tests.
            Assert.Null(PeiZhuanController.SceneTemp.LoadAsset("floor"));
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Grid of product tiles in the design screen; a product id appended gives its tile.
    /// </summary>
    internal const string Grid = UI + "ProductPanel/Product/ScrollView/GridList/";
    /// <summary>
    /// Screen points "x y" for console commands: the first hits the wall, the second the floor.
    /// </summary>
    internal const string Wall = "512 384", Floor = "512 10";

    /// <summary>
    /// Clicks a product tile once it exists and waits until the texture controller has selected
    /// that product's number.
    /// </summary>
    internal static void Choose(string cid, string title)
    {
        Player.Until(() => Player.Find(Grid + cid) != null, "the product " + cid);
        Player.Click(Grid + cid);
        Player.Until(() => TextureController.UserTexture.SelectTextureName == title, "the selected product");
    }
    /// <summary>
    /// A non-null result from the console fails the test; two frames let the tap or drag take
    /// effect.
    /// </summary>
    internal static void Do(string command) { Assert.Null(ConsoleDriver.Execute(command)); Engine.Frames(2); }

    [Fact]
    public void ChosenProductPavesTheTappedSurfaceWithTilingFromSizesAndUndoesOneStep()
    {
        InRoom();
        try
        {
            Player.Until(() => Player.Find(Grid + "502") != null, "the products of the series");
            Player.Until(() => Player.Get<ImageItem>(Grid + "501").Target.sprite != null, "the thumbnail");
            // Tapping a surface with no product selected leaves it untextured.
            Do("tap " + Wall);
            Assert.Null(Mat("Room/Wall").mainTexture);

            Choose("501", "P6001");
            // Selecting a product turns off the panorama toggle.
            Assert.False(Player.Get<Toggle>(UI + "Left/Quanjing").isOn);
            Assert.Equal("P6001", TextureController.UserTexture.SelectTexture.name);
            Do("tap " + Wall);
            Material wall = Mat("Room/Wall");
            // The texture name joins a laying mode, a count and the product number with "@".
            Assert.Equal("常规铺贴@1@P6001", wall.mainTexture.name);
            // Tiling scale is 1000 divided by the tile side in mm: 600 gives about 1.667 and 800
            // gives 1.25.
            Assert.Equal(new Vector2(1000 / 600f, 1000 / 600f), wall.mainTextureScale);
            Assert.True(Player.Get<Button>(UI + "Left/Chexiao").interactable);

            Choose("502", "P8001");
            Do("tap " + Floor);
            Material floor = Mat("Room/Floor");
            Assert.Equal("常规铺贴@1@P8001", floor.mainTexture.name);
            Assert.Equal(new Vector2(1.25f, 1.25f), floor.mainTextureScale);
            // The floor also turns on grout, using the grout texture at index 1 and the same scale
            // as the tile.
            Assert.Equal(1f, floor.GetFloat("_OpenZF"));
            Assert.Same(RejectController.Init.ZhuanfengList[1], floor.GetTexture("_ZhuanFeng"));
            Assert.Equal(new Vector2(1.25f, 1.25f), floor.GetTextureScale("_ZhuanFeng"));

            // One undo clears the last paving (the floor) and disables undo again. The other
            // button then restores both floor and wall.
            Player.Click(UI + "Left/Chexiao");
            Assert.Null(floor.mainTexture);
            Assert.False(Player.Get<Button>(UI + "Left/Chexiao").interactable);
            Player.Click(UI + "Left/Huanyuan");
            Assert.Equal("常规铺贴@1@P8001", floor.mainTexture.name);
            Assert.Equal("常规铺贴@1@P6001", wall.mainTexture.name);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DraggedProductPavesTheSurfaceItIsDroppedOn()
    {
        InRoom();
        try
        {
            Player.Until(() => Player.Find(Grid + "502") != null, "the products");
            // The first drag only selects the dropped product; the second drag, with the product
            // selected, paves the wall.
            Do("drag " + Grid + "502 " + Wall);
            Player.Until(() => TextureController.UserTexture.SelectTextureName == "P8001", "the dragged product");
            Do("drag " + Grid + "502 " + Wall);
            Material wall = Mat("Room/Wall");
            Assert.Equal("常规铺贴@1@P8001", wall.mainTexture.name);
            // After the drop the wall stays untinted and the drag icon is removed from the canvas.
            Assert.Equal(Color.white, wall.color);
            Assert.Null(Player.Find("Room/DIYCanvas/icon"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TextureMovesWithTheDragAndTurnsByEighthsOnTap()
    {
        InRoom();
        try
        {
            Choose("501", "P6001");
            Do("tap " + Wall);
            Do("tap " + Floor);
            Player.Click(UI + "Left/MoveButton");
            Assert.True(TextureController.UserTexture.IsMove);
            // With move on, dragging 88 px right shifts the wall texture left by more than one
            // tile and leaves y untouched.
            Do("drag 512 384 600 384");
            Material wall = Mat("Room/Wall"), floor = Mat("Room/Floor");
            Assert.True(wall.mainTextureOffset.x < -1 && wall.mainTextureOffset.y == 0, wall.mainTextureOffset.ToString());
            Vector2 moved = wall.mainTextureOffset;
            // A drag that starts on the wall and ends on the floor still moves only the wall, in
            // y, with x unchanged.
            Do("drag 512 384 512 10");
            Assert.True(wall.mainTextureOffset.x == moved.x && wall.mainTextureOffset.y > 1, "the wall dragged down onto the floor: " + wall.mainTextureOffset);
            Do("drag 512 10 512 30");
            Assert.True(floor.mainTextureOffset.y > 0.1f && Mathf.Abs(floor.mainTextureOffset.x) < 1e-4f, floor.mainTextureOffset.ToString());
            // Moving a floor texture moves its grout by the same offset.
            Assert.Equal(floor.mainTextureOffset, floor.GetTextureOffset("_ZhuanFeng"));

            // Choosing rotate clears move mode.
            Player.Click(UI + "Left/RotateButton");
            Assert.False(Player.Get<Toggle>(UI + "Left/MoveButton").isOn);
            Assert.False(TextureController.UserTexture.IsMove);
            Do("tap " + Floor);
            // Each tap turns the floor by an eighth of a turn: 0.7854 (π/4) rad, then 1.571 (π/2)
            // rad. The product texture stays in place.
            Assert.Equal(0.7854f, floor.GetFloat("_Angle"));
            Do("tap " + Floor);
            Assert.Equal(1.571f, floor.GetFloat("_Angle"));
            Assert.Equal("常规铺贴@1@P6001", floor.mainTexture.name);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CreateModePlacesATileWhoseSettingsOpenOnDoubleTap()
    {
        InRoom();
        try
        {
            Choose("501", "P6001");
            Player.Click(UI + "Left/ChangeModel");
            // In create mode a tap places a separate tile object instead of texturing the surface.
            Assert.Equal(ProductModel.Creat, TextureController.UserTexture.PM);
            Do("tap " + Wall);
            Assert.Null(Mat("Room/Wall").mainTexture);
            DragMode tile = Player.Get<DragMode>("Room/Product0");
            Assert.Equal(new Vector3(0.3f, 1, 0.3f), tile.transform.localScale);
            Assert.Equal(new Vector3(0, 0, -1), tile.transform.up);
            // The tile is scaled 0.3 on x and z, faces -z (toward the camera) and sits at (0, 1.5,
            // 3) on the wall.
            Assert.Equal(new Vector3(0, 1.5f, 3), tile.transform.position);

            // A third argument of 2 makes the tap a double tap, which opens the settings window
            // for that tile after half a second.
            Do("tap " + Wall + " 2");
            Engine.Advance(0.5f);
            const string Set = UI + "SetCreatWindows/ProductSet/";
            Assert.Same(tile, DragMode.ModeBase);
            Assert.True(Player.Get<Toggle>(Set + "IsZhuanFeng").isOn);
            Assert.Equal("0.3", Player.Get<InputField>(Set + "WidthInputField").text);
            Player.Get<Slider>(Set + "WidthSlider").value = 0.6f;
            Assert.Equal(new Vector3(0.6f, 1, 0.3f), tile.transform.localScale);
            Assert.Equal("0.6", Player.Get<InputField>(Set + "WidthInputField").text);
            // Typing 5 is clamped to the slider's maximum of 3, and the field is rewritten to
            // match.
            Player.Type(Set + "WidthInputField", "5");
            Assert.Equal(3f, Player.Get<Slider>(Set + "WidthSlider").value);
            Assert.Equal("3", Player.Get<InputField>(Set + "WidthInputField").text);

            Material zhuan = tile.transform.Find("Zhuan").GetComponent<MeshRenderer>().material;
            Assert.Equal(1f, zhuan.GetFloat("_OpenZF"));
            // Turning grout off zeroes the grout flag and shrinks the tile's width below 3.
            Player.Click(Set + "IsZhuanFeng");
            Assert.False(tile.IsZhuanFeng);
            Assert.Equal(0f, zhuan.GetFloat("_OpenZF"));
            Assert.True(tile.transform.localScale.x < 3);
            Player.Click(Set + "IsLockPosition");
            Assert.True(tile.IsLockPosition);

            // Cancel in the confirmation keeps the tile; Ok deletes it and closes the settings
            // window.
            Player.Click(Set + "Delete");
            Assert.Equal("是否要删除该产品？", Player.Message());
            Player.Click("UguiMessageBox/Window/Canel");
            Assert.NotNull(Player.Find("Room/Product0"));
            Player.Click(Set + "Delete");
            Player.Click("UguiMessageBox/Window/Ok");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find("Room/Product0"));
            Assert.Null(Player.Find(UI + "SetCreatWindows"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void GroutReflectionAndShadowApplyOrCancel()
    {
        InRoom();
        try
        {
            const string R = UI + "RejectWindows/";
            GameObject shadow = ModeStaticClass.ModeClass.ShadowGO;
            Material reflection = Mat("Room/Reflection");
            Assert.Equal(0.5f, reflection.color.a);
            Assert.True(shadow.activeSelf);
            Player.Click(UI + "Bottom/BottomList/RejectButton");
            Engine.Advance(0.5f);
            // After half a second the grout window has slid to its shown position.
            Assert.Equal(new Vector2(0, 20), Player.Get<RectTransform>(UI + "RejectWindows").anchoredPosition);
            // The grout size and colour selected before paving are applied to the floor and
            // recorded per surface name.
            Player.Click(R + "ZhuanfengSize/2");
            Player.Click(R + "ZhuanfengColor/1");
            Choose("501", "P6001");
            Do("tap " + Floor);
            Material floor = Mat("Room/Floor");
            Assert.Same(RejectController.Init.ZhuanfengList[2], floor.GetTexture("_ZhuanFeng"));
            Assert.Equal(RejectController.Init.ZhuanfengColor[1], floor.GetColor("_ZFColor"));
            Assert.Equal(new ZhuanFeng(2, 1), ModeStaticClass.ModeClass.HaveZhuanFeng["Floor"]);

            // Reflection strength and shadow change live; Cancel reverts them to the values held
            // when the window opened and unchecks the toggle.
            Player.Get<Scrollbar>(R + "Reflection").value = 0.8f;
            Assert.Equal(0.8f, reflection.color.a);
            Player.Click(R + "Shadow");
            Assert.False(shadow.activeSelf);
            Player.Click(R + "Cancel");
            Assert.Equal(0.5f, reflection.color.a);
            Assert.True(shadow.activeSelf);
            Assert.False(Player.Get<Toggle>(UI + "Bottom/BottomList/RejectButton").isOn);

            Player.Click(UI + "Bottom/BottomList/RejectButton");
            Player.Get<Scrollbar>(R + "Reflection").value = 0.8f;
            Player.Click(R + "Shadow");
            // Apply closes the window and keeps the changes, so a later Cancel reverts to 0.8 and
            // shadow off, not to the starting values.
            Player.Click(R + "Apply");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "RejectWindows"));
            Player.Click(UI + "Bottom/BottomList/RejectButton");
            Player.Click(R + "Cancel");
            Assert.Equal(0.8f, reflection.color.a);
            Assert.False(shadow.activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PanoramaOrbitsTheCameraAndPanelsCollapseAndExpand()
    {
        InRoom();
        try
        {
            Transform camera = Player.Find("Room/Camera").transform;
            // With panorama on, dragging turns the camera about a fixed eye point; with it off,
            // the same drag leaves the rotation unchanged.
            Do("drag 300 384 500 384");
            Quaternion turned = camera.rotation;
            Assert.NotEqual(Quaternion.identity, turned);
            Assert.Equal(new Vector3(0, 1.5f, 0), camera.position);
            Player.Click(UI + "Left/Quanjing");
            Assert.False(ModeStaticClass.ModeClass.CameraOrbitController.IsMove);
            Do("drag 300 384 500 384");
            Assert.Equal(turned, camera.rotation);

            RectTransform left = Player.Get<RectTransform>(UI + "Left"), bottom = Player.Get<RectTransform>(UI + "Bottom");
            Assert.Equal(new Vector2(800, 80), bottom.sizeDelta);
            // The collapse button shrinks the left panel to zero height and the bottom bar to zero
            // width, removing its middle part; a second press restores both.
            Player.Click(UI + "Left/ControllerButton");
            Engine.Advance(0.5f);
            Assert.Equal(new Vector2(120, 0), left.sizeDelta);
            Assert.Equal(new Vector2(0, 80), bottom.sizeDelta);
            Assert.Null(Player.Find(UI + "Bottom/BottomList/BottomMiddle"));
            Player.Click(UI + "Left/ControllerButton");
            Engine.Advance(0.5f);
            Assert.Equal(new Vector2(120, 600), left.sizeDelta);
            Assert.Equal(new Vector2(800, 80), bottom.sizeDelta);
            Assert.NotNull(Player.Find(UI + "Bottom/BottomList/BottomMiddle"));

            RectTransform panel = Player.Get<RectTransform>(UI + "ProductPanel"), buttons = Player.Get<RectTransform>(UI + "ProductButtonPanel");
            // The product-show button slides the product panel off screen and narrows the button
            // panel, then reverses on the next press.
            Player.Click(UI + "ProductButtonPanel/ProductShow");
            Engine.Advance(1);
            Assert.Equal(new Vector2(180, -768), panel.sizeDelta);
            Assert.Equal(new Vector2(0, 60), buttons.sizeDelta);
            Player.Click(UI + "ProductButtonPanel/ProductShow");
            Engine.Advance(1);
            Assert.Equal(new Vector2(180, 600), panel.sizeDelta);
            Assert.Equal(new Vector2(120, 60), buttons.sizeDelta);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void HelpCalculatorLocationMarkerAndSharedScreenshot()
    {
        InRoom();
        try
        {
            // One help image gives a page counter of "1/1".
            Directory.CreateDirectory(GlobeClass.GetHelp_Path() + "/DIYHelp");
            File.WriteAllBytes(GlobeClass.GetHelp_Path() + "/DIYHelp/1.jpg", Content.Jpg(1, 1, 1));
            Player.Click(UI + "Left/Help");
            Assert.Equal("1/1", Player.Get<Text>("HelpCanvas/Window/Page").text);
            Player.Click("HelpCanvas/Window/Close");

            Player.Click(UI + "Left/JSQ");
            Assert.NotNull(Player.Find(UI + "JsqUI/JSQPanel/Wall/Combox"));
            Player.Click(UI + "JsqUI/Close");
            Assert.Null(Player.Find(UI + "JsqUI"));

            Player.Click(UI + "Left/Location");
            Assert.NotNull(Player.Find("Room/Location"));
            // Sharing writes a 1024-pixel-wide screenshot to the user folder and hands its path to
            // the share sheet. The UI and the location marker are back afterwards.
            Player.Click(UI + "Left/Share");
            string image = GlobeClass.GetUser_FilePath() + "/SceneImage.jpg";
            Assert.Equal(image, ShareSheet.Shared.Last());
            Texture2D shot = new Texture2D(2, 2);
            Assert.True(shot.LoadImage(File.ReadAllBytes(image)));
            Assert.Equal(1024, shot.width);
            Assert.NotNull(Player.Find(UI + "Left"));
            Assert.NotNull(Player.Find("Room/Location"));
            Player.Click(UI + "Left/Location");
            Assert.Null(Player.Find("Room/Location"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void BackUnloadsTheRoomAndShowsTheLibrary()
    {
        InRoom();
        try
        {
            Player.Click(UI + "Left/Back");
            Assert.Null(Player.Find("Room"));
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("A-101").isLoaded);
            Assert.Equal("PeiZhuan", Player.ActiveScene);
            Assert.NotNull(Player.Find("Canvas/UIWindow/PeiZhuan/SceneList/List/1"));
            Assert.NotNull(Player.Find("FloatingBall"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void StyleMenusSwapTheRoomModelKeepingItsTexture()
    {
        InRoom();
        try
        {
            // Clearing the cached style data makes the editor reread the two XML files written
            // next.
            GlobeClass.PSBMenus = GlobeClass.PSBProducts = null;
            File.WriteAllText(GlobeClass.GetXml_Path() + "/psbmenu.xml", "<note><menu id=\"1\" title=\"背景框\"/><menu id=\"2\" title=\"护墙板\"/></note>");
            File.WriteAllText(GlobeClass.GetXml_Path() + "/psb.xml", "<note><scene name=\"A-101\"><menu ids=\"1\"/>" +
                "<model parentid=\"1\" number=\"bjk00\" type=\"bjk\" thumb=\"bjk.jpg\"/><model parentid=\"1\" number=\"bjk01\" type=\"bjk\" thumb=\"bjk.jpg\"/></scene></note>");
            File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/bjk.jpg", Content.Jpg(5, 5, 5));
            // The model is a zip named by number and type, holding an XML description of the
            // object.
            using (ZipArchive zip = ZipFile.Open(GlobeClass.GetProduct_Path() + "/bjk01_bjk", ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("bjk01_bjk.xml").Open()))
                w.Write("<GameObject name=\"bjk01_bjk\" active=\"false\"><MeshRenderer/><BJQType Type=\"BJK\"/></GameObject>");
            Texture2D paved = new Texture2D(2, 2) { name = "P6001" };
            // Gives the current model a named texture so the swap can be checked to carry it over.
            Mat("Room/BJK00_BJK").mainTexture = paved;

            const string Style = UI + "ProductPanel/Style/";
            Player.Click(UI + "ProductButtonPanel/Style");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "ProductPanel/Product"));
            Assert.Equal("背景框", Player.Get<Text>(Style + "MenuList/1/Label").text);
            Player.Until(() => Player.Find(Style + "View/Viewport/ProductList/bjk01_bjk/ProductImage") != null, "the models");
            // The model already in the room cannot be chosen again.
            Assert.False(Player.Get<Toggle>(Style + "View/Viewport/ProductList/bjk00_bjk").interactable);
            Assert.Equal("BJK01", Player.Get<Text>(Style + "View/Viewport/ProductList/bjk01_bjk/ProductName").text);

            Player.Click(Style + "View/Viewport/ProductList/bjk01_bjk");
            Player.Until(() => Player.Find("Room/BJK01_BJK") != null, "the new model");
            Engine.Frames(2);
            // The new model takes the same texture instance, and both the old model and its "QB"
            // companion are removed.
            Assert.Same(paved, Mat("Room/BJK01_BJK").mainTexture);
            Assert.Null(Player.Find("Room/BJK00_BJK"));
            Assert.Null(Player.Find("Room/BJK00_BJKQB"));
            Assert.Null(Player.Find("UguiWaitingBox"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void HeadsetViewOpensAndCloses()
    {
        InRoom();
        try
        {
            Player.Click("Room/VRButton");
            Assert.Null(Player.Find("Room/Camera"));
            Assert.Null(Player.Find(UI + "Left"));
            // The headset camera replaces the room camera at the same eye point and hides the
            // design screen.
            Assert.Equal(new Vector3(0, 1.5f, 0), Player.Find("VRCamera(Clone)").transform.position);
            const string Close = "VRCanvas(Clone)/UIWindow/CloseVRBtn";
            // After three seconds idle the close button is hidden; a tap brings it back so it can
            // be pressed.
            Engine.Advance(3);
            Assert.Null(Player.Find(Close));
            Do("tap 10 10");
            // Closing restores the room camera and design screen and destroys the headset camera
            // and canvas.
            Player.Click(Close);
            Assert.NotNull(Player.Find("Room/Camera"));
            Assert.NotNull(Player.Find(UI + "Left"));
            Assert.Null(Player.Find("VRCamera(Clone)"));
            Assert.Null(Player.Find("VRCanvas(Clone)"));
        }
        finally { server.Stop(); }
    }
}

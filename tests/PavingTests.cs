/*
 * Drives the room screen through its paving tools with xUnit facts, clicking UI paths built on the
 * shared UI prefix and checking materials, controller singletons and a local server. Each fact
 * enters the room, stages pattern images and asset-bundle prefabs through Content, picks a product
 * with Choose and then works a panel, advancing the engine by half a second wherever a window has
 * to finish sliding in or out. The pinhua prefabs and OpenPinhua are shared between facts; Ph01
 * and OpenPinhua are internal, so other classes in the assembly can reach them. Every fact stops
 * the server in a finally block, and facts that point the album or camera at files through
 * environment variables clear those variables there as well.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The room's paving patterns, crop, photo and camera import, QR scan.</summary>
public partial class RoomTests
{
    /// <summary>
    /// Root of the bottom bar's middle list, which holds the Convention, Irregular, Combination and
    /// Pinhua buttons and their panels.
    /// </summary>
    const string Middle = UI + "Bottom/BottomList/BottomMiddle/";

    [Fact]
    public void ConventionPatternOfMyListTilesTheTappedWallByThePatternsUnit()
    {
        InRoom();
        try
        {
            // Both images 1 and 2 exist on disk, but only mode 2 is inserted into the user's data,
            // so the list is expected to show 2 and leave out 1.
            Content.Images(GlobeClass.GetConventionImage_Path(), "1", "2");
            UserDataHelper.InsertMode("2", "Convention");
            Choose("501", "P6001");
            Player.Click(Middle + "Convention");
            const string List = Middle + "ConventionPanel/ConventionList/";
            Player.Until(() => Player.Find(List + "2") != null, "my pattern");
            // A pattern whose image exists but which is not in the user's modes gets no list
            // entry.
            Assert.Null(Player.Find(List + "1"));
            // The only entry is switched on without being clicked, and the second piece of its
            // preview mesh carries the product texture chosen above.
            Assert.True(Player.Get<Toggle>(List + "2").isOn);
            Assert.NotNull(Player.Get<RawImage>(List + "2/ConventionImage").texture);
            Assert.Same(TextureController.UserTexture.SelectTexture, ConventionController.UserConvention.CvMode.transform.Find("Zhuan2").GetComponent<MeshRenderer>().material.mainTexture);

            Do("tap " + Wall);
            Material wall = Mat("Room/Wall");
            Assert.Equal("常规铺贴@2@P6001", wall.mainTexture.name);
            // The expected scale is 1000 divided by each side of the repeat: a 600 by 1200 repeat
            // gives 1.667 across and 0.833 down.
            Assert.Equal(new Vector2(1000 / 600f, 1000 / 1200f), wall.mainTextureScale);
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// Stages two irregular patterns. yx01 has a single piece named Zhuan, while yx02 has two
    /// pieces and a root scale of 2 1 1, so its repeat comes out twice as wide as it is high.
    /// </summary>
    static void IrregularPatterns()
    {
        Content.Images(GlobeClass.GetIrregularImage_Path(), "yx01", "yx02");
        Content.Patterns(GlobeClass.GetAssetBunlde_Path() + "/Irregular/irregular",
            "<GameObject name='yx01'><GameObject name='Zhuan'><MeshRenderer/></GameObject></GameObject>",
            "<GameObject name='yx02'><Transform localScale='2 1 1'/><GameObject name='Zhuan1'><MeshRenderer/></GameObject><GameObject name='Zhuan2'><MeshRenderer/></GameObject></GameObject>");
    }

    [Fact]
    public void IrregularPatternOpensItsWindowCancelClearsItApplyLaysIt()
    {
        InRoom();
        try
        {
            IrregularPatterns();
            Choose("501", "P6001");
            Player.Click(Middle + "Irregular");
            const string List = Middle + "IrregularPanel/IrregularList/";
            Player.Until(() => Player.Find(List + "yx02") != null, "the local patterns");
            Player.Click(List + "yx01");
            // Half a second lets the irregular window slide in before its position is read.
            Engine.Advance(0.5f);
            Assert.Equal(new Vector2(0, 20), Player.Get<RectTransform>(UI + "IrregularWindows").anchoredPosition);
            Assert.Equal(PavingMethod.Irregular, TextureController.UserTexture.PavingType);
            Assert.NotNull(Player.Find("Room/DIYCanvas/PavingCameras/IrregularCamera/yx01"));
            // Cancel has to undo everything the click set up: the window, the preview object under
            // the irregular camera, and the paving type.
            Player.Click(UI + "IrregularWindows/Cancel");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "IrregularWindows"));
            Assert.Null(Player.Find("Room/DIYCanvas/PavingCameras/IrregularCamera/yx01"));
            Assert.Equal(PavingMethod.Conventional, TextureController.UserTexture.PavingType);

            Player.Click(List + "yx02");
            // Clicking another pattern builds its preview immediately, and its second piece takes
            // the texture of the product chosen earlier.
            Assert.Same(TextureController.UserTexture.SelectTexture, Mat("Room/DIYCanvas/PavingCameras/IrregularCamera/yx02/Zhuan2").mainTexture);
            Player.Click(UI + "IrregularWindows/Apply");
            Do("tap " + Wall);
            Material wall = Mat("Room/Wall");
            Assert.Equal("不规则铺贴@yx02@P6001", wall.mainTexture.name);
            // yx02's root scale of 2 swaps the repeat's proportions relative to the conventional
            // case: with P6001 the repeat is 1200 by 600, giving 0.833 across and 1.667 down.
            Assert.Equal(new Vector2(1000 / 1200f, 1000 / 600f), wall.mainTextureScale);
            // The applied pattern stays selected when the product changes. Only the product part
            // of the texture name changes, and the repeat grows to 1600 by 800, giving 0.625 and
            // 1.25.
            Choose("502", "P8001");
            Do("tap " + Wall);
            Assert.Equal("不规则铺贴@yx02@P8001", Mat("Room/Wall").mainTexture.name);
            Assert.Equal(new Vector2(1000 / 1600f, 1000 / 800f), Mat("Room/Wall").mainTextureScale);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CombinationTypesListTheirPatternsChoosingBuildsOneCancelClearsIt()
    {
        // Enters the plan's room, because this fact ends by saving and reading back the Floor
        // entry in paving.xml.
        InRoom(PlanTests.Room);
        try
        {
            Content.Images(GlobeClass.GetHuapianImage_Path(), "hp01");
            Content.Images(GlobeClass.GetZjbdxImage_Path(), "zj01");
            Content.Patterns(GlobeClass.GetAssetBunlde_Path() + "/Combination/combination",
                "<GameObject name='hp01'><Transform localScale='2 1 1'/><GameObject name='Zhuan'><MeshRenderer/></GameObject><GameObject name='Huapian'><MeshRenderer/></GameObject></GameObject>",
                "<GameObject name='zj01'><GameObject name='Zhuanjiao'><MeshRenderer/></GameObject><GameObject name='Bodaxian'><MeshRenderer/></GameObject></GameObject>");
            const string Panel = Middle + "CombinationPanel/", Cameras = "Room/DIYCanvas/PavingCameras/CombinationCamera/";
            Player.Click(Middle + "Combination");
            Player.Until(() => Player.Find(Panel + "CombinationUIList/hp01") != null, "the huapian patterns");
            Assert.Equal(new Vector2(40, 40), Player.Get<GridLayoutGroup>(Panel + "CombinationUIList").cellSize);
            Player.Click(Panel + "CombinationUIList/hp01");
            Engine.Advance(0.5f);
            Assert.Equal(new Vector2(0, 20), Player.Get<RectTransform>(UI + "CombinationWindows").anchoredPosition);
            Assert.NotNull(Player.Find(UI + "CombinationWindows/HuapianPanel"));
            Assert.NotNull(Player.Find(Cameras + "hp01"));
            // While IsChangeTexture is set, picking a product from the grid goes into the
            // combination instead of replacing the plain selection.
            Assert.True(CombinationClass.CmbObject.IsChangeTexture);
            Player.Click(Grid + "501");
            // The texture name joins the paving kind, the pattern and the products with @. The
            // grid click is asynchronous, so the fact waits on the name.
            Player.Until(() => TextureController.UserTexture.SelectTextureName == "组合铺贴@hp01@P6001", "the combination");
            // Selecting the Huapian piece routes the next product to that piece. Its product name
            // is appended after a $, as in P6001$P8001.
            Player.Click(UI + "CombinationWindows/HuapianPanel/Huapian");
            Player.Click(Grid + "502");
            Player.Until(() => TextureController.UserTexture.SelectTextureName == "组合铺贴@hp01@P6001$P8001", "the second piece");
            Do("tap " + Floor);
            Material floor = Mat("Room/Floor");
            Assert.Equal("组合铺贴@hp01@P6001$P8001", floor.mainTexture.name);
            Assert.Equal(new Vector2(1000 / 1600f, 1000 / 800f), floor.mainTextureScale);

            // With the combination window still open, OpenPinhua opens the pinhua window, and the
            // next product becomes the plain selection P3001 as well as the pinhua's centre art.
            OpenPinhua();
            Choose("503", "P3001");
            Engine.Frames(2);
            Assert.Equal("P3001", TextureController.UserTexture.SelectTextureName);
            Assert.Equal("P3001", Player.Get<PinhuaChildPosition>("Room/DIYCanvas/PavingCameras/PinhuaObject/ph01").Huapian.name);
            Player.Click(UI + "PinhuaWindows/Cancel");
            Player.Click(Middle + "Combination");
            // Switching to the zjbdx type replaces the whole combination: the huapian entries,
            // preview object and panel give way to zj01 and its ZjBdx panel, and the first entry
            // is switched on.
            Player.Click(Panel + "zjbdx");
            Player.Until(() => Player.Find(Cameras + "zj01") != null, "the first zjbdx pattern");
            Assert.Null(Player.Find(Panel + "CombinationUIList/hp01"));
            Assert.True(Player.Get<Toggle>(Panel + "CombinationUIList/zj01").isOn);
            Assert.Equal(new Vector2(200, 40), Player.Get<GridLayoutGroup>(Panel + "CombinationUIList").cellSize);
            Assert.Null(Player.Find(Cameras + "hp01"));
            Assert.Null(Player.Find(UI + "CombinationWindows/HuapianPanel"));
            Assert.NotNull(Player.Find(UI + "CombinationWindows/ZjBdxPanel"));

            Player.Click(UI + "CombinationWindows/Cancel");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(Cameras + "zj01"));
            Assert.Null(Player.Find(UI + "CombinationWindows"));
            // Cancel clears the combination flag. A wall tap after that lays the plain selection
            // P3001 rather than any combination.
            Assert.False(CombinationClass.CmbObject.IsChangeTexture);
            Do("tap " + Wall);
            Assert.Equal("P3001", Mat("Room/Wall").mainTexture.name);
            Content.Xml("sceneprice.xml", "");
            string dir = PlanTests.Save();
            // The saved file stores the floor's combination by kind and pattern, and lists its
            // pieces by product number (501$502) rather than by texture name (P6001$P8001).
            Assert.Contains("objectname='Floor' pavingname='组合铺贴' pavingnum='hp01' productnames='501$502'", File.ReadAllText(dir + "/paving.xml"));
        }
        finally { server.Stop(); }
    }

    /// <summary>A one-border pinhua 3 m square: corners 0.5 m, border strips, centre and its grout layer, blank art.</summary>
    internal static readonly string Ph01 = "<GameObject name='ph01'><BoxCollider/><PinhuaTypeObject/><PinhuaChildPosition w='3' h='3' Zhuanjiao='blank' Bodaxian='blank' Huapian='blank'/>"
        + string.Concat("leftup rightup leftbottom rightbottom centenup centenbottom centenleft centenright".Split(' ').Select(n => "<GameObject name='" + n + "'><Transform localScale='0.5 0.01 0.5'/><MeshRenderer/></GameObject>"))
        + "<GameObject name='centen'><MeshRenderer/></GameObject><GameObject name='centenzf'><MeshRenderer/></GameObject></GameObject>";

    /// <summary>A two-border pinhua 3 m by 2.1 m: corners, end and middle strips 0.5 m long, centre and its grout layer, blank art.</summary>
    static readonly string Ph02 = "<GameObject name='ph02'><BoxCollider/><PinhuaTypeObject/><Pinhua2ChildPosition w='3' h='2.1' Zhuanjiao='blank' Bodaxian='blank' Bodaxian2='blank' Huapian='blank'/>"
        + string.Concat("leftup rightup leftbottom rightbottom centenupleft centenupcenten centenupright centenbottomleft centenbottomcenten centenbottomright centenleftup centenleftcenten centenleftbottom centenrightup centenrightcenten centenrightbottom".Split(' ').Select(n => "<GameObject name='" + n + "'><Transform localScale='0.5 0.01 0.5'/><MeshRenderer/></GameObject>"))
        + "<GameObject name='centen'><MeshRenderer/></GameObject><GameObject name='centenzf'><MeshRenderer/></GameObject></GameObject>";

    /// <summary>Grout size 2 and colour 1 chosen, then the pinhua ph01 (or the one given) of the pinhua list opened in its window.</summary>
    internal static void OpenPinhua(string name = "ph01", string pattern = null)
    {
        // Image and prefab are staged under the same name, which the list entry is then found by.
        Content.Images(GlobeClass.GetPinhuaImage_Path(), name);
        Content.Patterns(GlobeClass.GetAssetBunlde_Path() + "/Combination/pinhua", pattern ?? Ph01);
        // The grout window is set first, to size 2 and colour 1. The facts later expect the pinhua
        // to carry these as ZFIndex 2 and ZFColorIndex 1.
        Player.Click(UI + "Bottom/BottomList/RejectButton");
        Player.Click(UI + "RejectWindows/ZhuanfengSize/2");
        Player.Click(UI + "RejectWindows/ZhuanfengColor/1");
        Player.Click(Middle + "Pinhua");
        Player.Until(() => Player.Find(Middle + "PinhuaPanel/PinhuaUIList/" + name) != null, "the pinhua list");
        Player.Click(Middle + "PinhuaPanel/PinhuaUIList/" + name);
        // The wait lets the pinhua window finish sliding in before callers inspect it.
        Engine.Advance(0.5f);
    }

    [Fact]
    public void TwoBorderPinhuaTilesItsMiddleStripsByTheirNewLengthAndKeepsItsGroutColour()
    {
        InRoom();
        try
        {
            Choose("501", "P6001");
            OpenPinhua("ph02", Ph02);
            Pinhua2ChildPosition preview = Player.Get<Pinhua2ChildPosition>("Room/DIYCanvas/PavingCameras/PinhuaObject/ph02");
            // 3 m wide: the middle strips take 3 - 1.6 = 1.4 m; 2.1 m deep: the side strips are thirds of 0.7 m.
            Assert.Equal(1.4f / 0.8f, preview.centenupcenten.GetComponent<MeshRenderer>().material.mainTextureScale.x, 4);
            Assert.Equal(1.4f / 0.8f, preview.centenbottomcenten.GetComponent<MeshRenderer>().material.mainTextureScale.x, 4);
            Assert.Equal(0.7f / 0.8f, preview.centenleftcenten.GetComponent<MeshRenderer>().material.mainTextureScale.x, 4);
            Assert.Equal(0.7f / 0.8f, preview.centenrightcenten.GetComponent<MeshRenderer>().material.mainTextureScale.x, 4);
            // A product chosen while the window is open becomes the preview's centre art one frame
            // later, and the grout indices picked in OpenPinhua stay unchanged.
            Choose("502", "P8001");
            Engine.Frames(1);
            Assert.Equal("P8001", preview.Huapian.name);
            Assert.Equal(new[] { 2, 1 }, new[] { preview.ZFIndex, preview.ZFColorIndex });
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PinhuaIsLaidInTheRoomEditedOnDoubleTapAndKeepsItsGroutSizeAndColour()
    {
        InRoom();
        try
        {
            Choose("501", "P6001");
            OpenPinhua();
            const string Window = UI + "PinhuaWindows/";
            Assert.Equal(new Vector2(0, 20), Player.Get<RectTransform>(UI + "PinhuaWindows").anchoredPosition);
            PinhuaChildPosition preview = Player.Get<PinhuaChildPosition>("Room/DIYCanvas/PavingCameras/PinhuaObject/ph01");
            Assert.Equal("P6001", preview.Huapian.name);
            Do("tap " + Floor);
            // A floor tap while the pinhua window is open lays nothing. The pinhua goes into the
            // room only through Apply.
            Assert.Null(Mat("Room/Floor").mainTexture);
            Player.Click(Window + "Apply");
            Engine.Advance(0.5f);
            // After Apply, the laid copy is a root object named ph01, separate from the preview
            // under the pinhua camera, and it keeps the grout choices from OpenPinhua.
            Assert.Equal(new Vector3(0, 0, 1.5f), Player.Find("ph01").transform.position);
            Assert.Equal(new[] { 2, 1 }, new[] { Player.Get<PinhuaChildPosition>("ph01").ZFIndex, Player.Get<PinhuaChildPosition>("ph01").ZFColorIndex });

            // The trailing 2 makes this a double tap on the laid pinhua, which reopens its window
            // for editing.
            Do("tap " + Floor + " 2");
            Engine.Advance(0.5f);
            Assert.NotNull(Player.Find(Window + "Apply"));
            Choose("502", "P8001");
            Engine.Frames(1);
            // Selecting the Zhuanjiao piece sends the next product to the corners, so the centre
            // keeps P8001 while the corners take P6001.
            Player.Click(Window + "Pieces/Zhuanjiao");
            Choose("501", "P6001");
            Engine.Frames(1);
            Assert.Equal("P8001", preview.Huapian.name);
            Assert.Equal("P6001", preview.Zhuanjiao.name);
            // Edits go to the preview only, and the laid pinhua keeps its old centre until Apply
            // copies them across.
            Assert.Equal("P6001", Player.Get<PinhuaChildPosition>("ph01").Huapian.name);
            Player.Click(Window + "Apply");
            PinhuaChildPosition laid = Player.Get<PinhuaChildPosition>("ph01");
            Assert.Equal("P8001", laid.Huapian.name);
            Material grout = laid.transform.Find("centenzf").GetComponent<MeshRenderer>().material;
            // Applying rebuilds the grout layer from the stored indices: texture 2 of
            // ZhuanfengList and colour 1 of ZhuanfengColor.
            Assert.Same(RejectController.Init.ZhuanfengList[2], grout.mainTexture);
            Assert.Equal(RejectController.Init.ZhuanfengColor[1], grout.color);
            Assert.Equal(1, laid.ZFColorIndex);

            Engine.Advance(0.5f);
            Do("tap " + Floor + " 2");
            Player.Click(Window + "Cancel");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "PinhuaWindows"));
            // Cancel drops the editing flag, so the product chosen next leaves the preview's
            // corners at P6001.
            Assert.False(PinhuaController.UserController.IsChangeTexture);
            Choose("502", "P8001");
            Assert.Equal("P6001", preview.Zhuanjiao.name);
            Do("tap " + Floor + " 2");
            // Delete removes the laid pinhua and clears the controller's reference to it.
            Player.Click(Window + "Delete");
            Assert.Null(Player.Find("ph01"));
            Assert.Null(PinhuaController.UserController.UIPinhua);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CropSizesTurnsZoomsKeepsTheFrameInsideAndAppliesTheCut()
    {
        InRoom();
        try
        {
            Texture2D image = new Texture2D(400, 200);
            // Pixels with x below 200 are black and the rest red, so the colour sampled after
            // cropping shows which half the crop frame covered.
            image.SetPixels(Enumerable.Range(0, 400 * 200).Select(i => i % 400 < 200 ? Color.black : Color.red).ToArray());
            File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/502.jpg", image.EncodeToJPG(100));
            IrregularPatterns();
            Choose("502", "P8001");
            Player.Click(Middle + "Irregular");
            Player.Until(() => Player.Find(Middle + "IrregularPanel/IrregularList/yx01") != null, "the patterns");
            Player.Click(Middle + "IrregularPanel/IrregularList/yx01");
            Player.Click(UI + "IrregularWindows/Apply");
            Engine.Advance(0.5f);

            const string Cut = UI + "CutWindows/";
            Player.Click(UI + "Bottom/BottomList/CutButton");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "IrregularWindows"));
            Text size = Player.Get<Text>(Cut + "ProductSize");
            RectTransform area = Player.Get<RectTransform>(Cut + "Product/Area");
            Assert.Equal("400x200(1)", size.text);
            // The 400 by 200 image is drawn at 0.75, and the crop frame starts at its full size:
            // 300 by 150.
            Assert.Equal(new Vector2(300, 150), area.sizeDelta);
            Player.Click(Cut + "WidthMinus");
            // Each minus takes 100 off its side. 300 by 100 scaled by 0.75 gives the 225 by 75
            // frame.
            Player.Click(Cut + "HeightMinus");
            Assert.Equal("300", Player.Get<InputField>(Cut + "Width").text);
            Assert.Equal(new Vector2(225, 75), area.sizeDelta);
            Player.Click(Cut + "WidthAdd");
            Player.Click(Cut + "WidthAdd");
            Assert.Equal("400", Player.Get<InputField>(Cut + "Width").text);
            // Width can grow only up to the image's width of 400, where its add button is
            // disabled.
            Assert.False(Player.Get<Button>(Cut + "WidthAdd").interactable);

            // The text reads width x height (zoom). A right turn swaps the sides to 200x400.
            Player.Click(Cut + "RightRotation");
            Assert.Equal("200x400(1)", size.text);
            Player.Click(Cut + "LeftRotation");
            Player.Click(Cut + "Enlarge");
            // Enlarge doubles both sides and the zoom factor, and Narrow halves them again.
            Assert.Equal("800x400(2)", size.text);
            Player.Click(Cut + "Narrow");
            Assert.Equal("400x200(1)", size.text);

            Player.Type(Cut + "Width", "200");
            Player.Type(Cut + "Height", "100");
            Assert.Equal(new Vector2(150, 75), area.sizeDelta);
            area.anchoredPosition = new Vector2(500, 500);
            Player.Get<ScrollRect>(Cut + "Product").normalizedPosition = Vector2.one;
            // The frame is 150 by 75 inside a 300 by 150 view, so it can move at most 75 and 37.5
            // from the centre. A position of 500, 500 is clamped to that corner.
            Assert.Equal(new Vector2(75, 37.5f), area.anchoredPosition);
            Player.Click(Cut + "Apply");
            Engine.Advance(0.5f);
            Texture2D cut = TextureController.UserTexture.SelectTexture;
            Assert.Equal("P8001", cut.name);
            Assert.Equal(new Vector2(200, 100), new Vector2(cut.width, cut.height));
            // The frame was pushed right, so the 200 by 100 cut comes from the red half and its
            // centre pixel is red.
            Assert.True(cut.GetPixel(100, 50).r > 0.9f && cut.GetPixel(100, 50).g < 0.1f);
            Assert.False(Player.Get<Toggle>(UI + "Bottom/BottomList/CutButton").isOn);
            Assert.NotNull(Player.Find(UI + "IrregularWindows/Apply"));
            Assert.Same(cut, Mat("Room/DIYCanvas/PavingCameras/IrregularCamera/yx01/Zhuan").mainTexture);

            Player.Click(UI + "Bottom/BottomList/CutButton");
            Player.Click(Cut + "Cancel");
            Engine.Advance(0.5f);
            Assert.Null(Player.Find(UI + "CutWindows"));
            // Cancel empties the crop tool's image and keeps the texture that was last cut.
            Assert.Null(CutController.UserCut.Product.GetComponent<RawImage>().texture);
            Assert.Same(cut, TextureController.UserTexture.SelectTexture);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void PhotoAppliedFromTheCropToolIsUploadedAsMyProductAndCameraShotsAreScaledDown()
    {
        InRoom();
        string photo = Player.Data + "/photo.jpg", shot = Player.Data + "/shot.jpg";
        File.WriteAllBytes(photo, new Texture2D(120, 80).EncodeToJPG());
        File.WriteAllBytes(shot, new Texture2D(1600, 400).EncodeToJPG());
        // The album and camera buttons read these variables for the file they return. The finally
        // block clears them.
        System.Environment.SetEnvironmentVariable("ALBUM_IMAGE", photo);
        System.Environment.SetEnvironmentVariable("CAMERA_IMAGE", shot);
        try
        {
            const string Size = UI + "CutWindows/ProductSize";
            Player.Click(UI + "Bottom/BottomList/Camera");
            // The 1600 by 400 camera shot is scaled down by 0.64 to 1024 by 256, and the zoom
            // stays 1.
            Player.Until(() => Player.Find(Size) != null && Player.Get<Text>(Size).text == "1024x256(1)", "the camera shot in the crop tool");
            Player.Click(UI + "CutWindows/Cancel");
            Engine.Advance(0.5f);

            Player.Click(UI + "Bottom/BottomList/Photo");
            Player.Until(() => Player.Find(Size) != null && Player.Get<Text>(Size).text == "120x80(1)", "the photo in the crop tool");
            Player.Click(UI + "CutWindows/Apply");
            // Applying a photo asks whether to upload it to the custom products. Ok uploads it as
            // the user's first product.
            Assert.Equal("是否需要上传到‘自定义产品’栏目中？", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            string mine = UI + "ProductPanel/Product/XilieList/utester";
            Player.Until(() => Player.Find(mine) != null, "my products' series");
            Assert.Equal("tester", server.UserProducts.Single().User);
            // The upload records the photo's pixel size as the product size, 120X80mm, for the
            // logged-in user.
            Assert.Equal("120X80mm", server.UserProducts.Single().Size);
            string folder = GlobeClass.GetApp_FilePath() + "/user/tester/";
            // The upload saves a full image and a _s image under the user's folder, numbered from
            // 1, and names the product ZDY0001 in the content XML.
            Assert.True(File.Exists(folder + "1.jpg") && File.Exists(folder + "1_s.jpg"));
            Assert.Contains("title='ZDY0001'", File.ReadAllText(folder + "products_content.xml"));
            Assert.Equal("1", TextureController.UserTexture.SelectTexture.name);
            Player.Click(mine);
            Player.Until(() => Player.Find(Grid + "1") != null, "my product");
            Assert.Equal("ZDY0001", Player.Get<Text>(Grid + "1/MainPanel/ProductName").text);

            // A photo cropped and applied again, whose upload is refused with the message.
            void Refused(string message)
            {
                // Each retry waits for the previous window to close, repeats the photo apply and
                // Ok, and then waits for the error box, since the upload answers asynchronously.
                Engine.Advance(0.5f);
                Player.Click(UI + "Bottom/BottomList/Photo");
                Player.Until(() => Player.Find(Size) != null, "the photo in the crop tool");
                Player.Click(UI + "CutWindows/Apply");
                Player.Click("UguiMessageBox/Window/Ok");
                Player.Until(() => Player.Message() == message, message);
                Player.Click("UguiMessageBox/Window/Ok");
            }
            // A quota of one is already used by the first upload, so the next one is refused and
            // the server still holds a single product.
            server.ProductQuota = 1;
            Refused("上传数量已超过上限，请删除一部分再重新上传！");
            Assert.Single(server.UserProducts);
            // Port 1 on the loopback address is not expected to accept a connection, so the upload
            // fails with the generic upload error. The server's address is put back afterwards.
            LoginController.NetworkApi = "http://127.0.0.1:1/front/?m=api";
            Refused("图片上传失败！");
            LoginController.NetworkApi = server.Api;

            // With this permission string the photo button shows the permission prompt instead of
            // the album, and Ok opens the update page.
            UserDataHelper.Permissions = "1011";
            Player.Click(UI + "Bottom/BottomList/Photo");
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", Player.Message());
            Player.Click("UguiMessageBox/Window/Ok");
            Assert.Equal(GlobeClass.UpdateUrl, Application.OpenedUrls.Last());
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("ALBUM_IMAGE", null);
            System.Environment.SetEnvironmentVariable("CAMERA_IMAGE", null);
            server.Stop();
        }
    }

    [Fact]
    public void QRScanReadsTheCodeTheCameraSeesAndCancelStopsTheCamera()
    {
        InRoom();
        string plain = Player.Data + "/wall.jpg", code = Player.Data + "/code.png";
        // One image without a code and one holding a QR code for P6001, so the scanner can be
        // checked for both an empty result and a read.
        File.WriteAllBytes(plain, Content.Jpg(200, 200, 200, 64));
        ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200 } };
        Texture2D qr = new Texture2D(200, 200);
        qr.SetPixels32(writer.Write("P6001"));
        File.WriteAllBytes(code, qr.EncodeToPNG());
        try
        {
            const string QR = UI + "Bottom/BottomList/QRButton";
            Player.Click(QR);
            // No camera file is set yet, so the device counts as having no camera. The QR toggle
            // is switched back off and no window opens.
            Assert.Equal("您的设备没有摄像头，无法开启二维码扫描功能", Player.Message());
            Assert.False(Player.Get<Toggle>(QR).isOn);
            Player.Click("UguiMessageBox/Window/Ok");

            System.Environment.SetEnvironmentVariable("CAMERA_IMAGE", plain);
            Player.Click(QR);
            Engine.Advance(1);
            WebCamTexture camera = (WebCamTexture)Player.Get<RawImage>(UI + "QRWindows/CameraImage").texture;
            Assert.True(camera.isPlaying);
            // A plain image leaves the result empty while the camera keeps playing.
            Assert.Equal(string.Empty, ScanQRcode.UserQR.ResultText);
            Player.Click(UI + "QRWindows/Cancel");
            Engine.Advance(0.5f);
            // Cancel stops the camera and switches the toggle back off.
            Assert.False(camera.isPlaying);
            Assert.False(Player.Get<Toggle>(QR).isOn);

            System.Environment.SetEnvironmentVariable("CAMERA_IMAGE", code);
            Player.Click(QR);
            Engine.Advance(1);
            Assert.Equal("P6001", ScanQRcode.UserQR.ResultText);
            // A successful read stops the camera on its own, without Cancel.
            Assert.False(((WebCamTexture)Player.Get<RawImage>(UI + "QRWindows/CameraImage").texture).isPlaying);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("CAMERA_IMAGE", null);
            server.Stop();
        }
    }
}

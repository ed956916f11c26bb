using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The room editor: a room opened from the scene library, with its design screen.</summary>
public class RoomTests : PlayerTest
{
    const string UI = "Room/DIYCanvas/UIWindow/";
    BackendServer server;

    /// <summary>Signed in behind the check with a catalogue of two tiles, then the downloaded room A-101 opened from the library.</summary>
    void InRoom()
    {
        Player.Fresh();
        server = Player.Server();
        Content.TypeClass("all|全部|0", "kt|客厅|0");
        Content.Catalogue("501|P6001|600X600mm", "502|P8001|800X800mm");
        Content.Scene(server, "1", "A-101", "1", "kt", "1", "30", "0", "5");
        File.WriteAllBytes(GlobeClass.GetApp_FilePath() + "/scene/A-101.scene", PressData.StructToByte(new MySceneFile(Content.Bundle("A-101", Content.Room), "1")));
        File.WriteAllBytes(GlobeClass.GetBrand_FilePath() + "/DIYLogo.png", new Texture2D(22, 8).EncodeToPNG());
        Player.LoginBehindCheck();
        Player.Until(() => Player.Find("Canvas/UIWindow/PeiZhuan/SceneList/List/1") != null, "the scene tile");
        Engine.Frames(3);
        Assert.NotNull(Player.Find("FloatingBall"));
        Player.Click("Canvas/UIWindow/PeiZhuan/SceneList/List/1");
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
            Assert.Equal(110, Player.Get<Image>(UI + "Left/Logo").sprite.texture.width);
            Assert.True(Player.Get<Toggle>(UI + "Left/Quanjing").isOn);
            Assert.True(ModeStaticClass.ModeClass.CameraOrbitController.IsMove);
            Assert.NotNull(Player.Find(UI + "ProductButtonPanel/Style"));
            Assert.False(Player.Get<Button>(UI + "Left/Chexiao").interactable);
            Assert.False(Player.Get<Button>(UI + "Left/Huanyuan").interactable);
            Assert.Null(PeiZhuanController.SceneTemp.LoadAsset("floor"));
        }
        finally { server.Stop(); }
    }
}

using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The room's paving patterns, crop, photo and camera import, QR scan.</summary>
public partial class RoomTests
{
    const string Middle = UI + "Bottom/BottomList/BottomMiddle/";

    [Fact]
    public void ConventionPatternOfMyListTilesTheTappedWallByThePatternsUnit()
    {
        InRoom();
        try
        {
            Content.Images(GlobeClass.GetConventionImage_Path(), "1", "2");
            UserDataHelper.InsertMode("2", "Convention");
            Choose("501", "P6001");
            Player.Click(Middle + "Convention");
            const string List = Middle + "ConventionPanel/ConventionList/";
            Player.Until(() => Player.Find(List + "2") != null, "my pattern");
            Assert.Null(Player.Find(List + "1"));
            Assert.True(Player.Get<Toggle>(List + "2").isOn);
            Assert.NotNull(Player.Get<RawImage>(List + "2/ConventionImage").texture);
            Assert.Same(TextureController.UserTexture.SelectTexture, ConventionController.UserConvention.CvMode.transform.Find("Zhuan2").GetComponent<MeshRenderer>().material.mainTexture);

            Do("tap " + Wall);
            Material wall = Mat("Room/Wall");
            Assert.Equal("常规铺贴@2@P6001", wall.mainTexture.name);
            Assert.Equal(new Vector2(1000 / 600f, 1000 / 1200f), wall.mainTextureScale);
        }
        finally { server.Stop(); }
    }
}

using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plans from the room and back into it, an order from the room, the room pushed to a VR user.</summary>
public class PlanTests : PlayerTest
{
    const string UI = RoomTests.UI, O = "Room/DIYCanvas/OrderUI/OrderPanel/", Rows = O + "Product/ProductPanel/Viewport/List/";
    const string Box = "UguiMessageBox/Window/";
    /// <summary>The test room with typed surfaces (wall QT, floor DJX) and no bare models, not a style room.</summary>
    static readonly string Room = System.Text.RegularExpressions.Regex.Replace(Content.Room, "<GameObject name='BJK00.*", "").Replace("IsPSB='true'", "IsPSB='false'")
        .Replace("<BoxCollider size='1 1 0'/>", "<BoxCollider size='1 1 0'/><BJQType Type='QT'/>").Replace("<BoxCollider size='1 0 1'/>", "<BoxCollider size='1 0 1'/><BJQType Type='DJX'/>");
    BackendServer server;

    /// <summary>In room A-101 with its scene prices, the wall paved with P6001 and the floor with P8001.</summary>
    void PavedRoom()
    {
        RoomTests room = new RoomTests();
        room.InRoom(Room);
        server = room.server;
        Content.Xml("sceneprice.xml", "<xml scene_number=\"A-101\" title=\"QT\" a=\"80.5\"/><xml scene_number=\"A-101\" title=\"DJX\" a=\"40\"/>");
        RoomTests.Choose("501", "P6001");
        RoomTests.Do("tap " + RoomTests.Wall);
        RoomTests.Choose("502", "P8001");
        RoomTests.Do("tap " + RoomTests.Floor);
    }

    /// <summary>The room saved as a plan: the order form opens on it. Returns the plan folder.</summary>
    static string Save()
    {
        Player.Click(UI + "Left/SavePlan");
        Player.Until(() => Player.Find(O) != null && Player.Find("UguiWaitingBox") == null, "the order form");
        return Directory.GetDirectories(GlobeClass.GetUserPlan_Path()).Single();
    }

    [Fact]
    public void SavedPlanHoldsTheRoomAndOpensTheOrderForm()
    {
        PavedRoom();
        try
        {
            string dir = Save();
            Assert.StartsWith("A-101", Path.GetFileName(dir));
            foreach (string f in new[] { "SceneImage.jpg", "Wall.jpg", "Floor.jpg" }) Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(dir + "/" + f)), f);
            XmlDocument plan = new XmlDocument();
            plan.Load(dir + "/plan.xml");
            Assert.Equal("4.0", plan.SelectSingleNode("note/version/@content").Value);
            Assert.Equal("常规铺贴@1@P8001", plan.SelectSingleNode("note/xml[@modename='Floor']/@productname").Value);
            XmlDocument paving = new XmlDocument();
            paving.Load(dir + "/paving.xml");
            string[] names = { "scenenumber", "modetype", "productnumber", "pavingname", "pavingnum", "productnames" };
            Assert.Equal(new[] { "A-101", "DJX", "P8001", "常规铺贴", "1", "502" }, names.Select(a => paving.SelectSingleNode("note/xml[@objectname='Floor']").Attributes[a].Value));
            Assert.Equal(new[] { "A-101", "QT", "P6001", "", "", "501" }, names.Select(a => paving.SelectSingleNode("note/xml[@objectname='Wall']").Attributes[a].Value));
            Assert.Equal(Path.GetFileName(dir), UserDataHelper.GetPlan().Rows[0]["plan_name"]);
            Assert.Null(Player.Find(UI + "Left"));
            Assert.Equal("80.5", Player.Get<InputField>(Rows + "P6001/PriceInputField").text);
            Assert.Equal("40", Player.Get<InputField>(Rows + "P8001/PriceInputField").text);
        }
        finally { server.Stop(); }
    }
}

/*
 * Exercises the advertising banner on the signed-in player's main window. SignedInWithAdverts
 * serves an advert list in which id 2 appears twice, the first time with an empty url. Children
 * reads child names in order, NumberOn finds the single Number toggle that is on, and Swipe plays
 * a begin, middle and end drag on the scroll flow. The first test checks one banner per id, the
 * selection following swipes, and which clicks open a url. The second narrows the screen's aspect
 * and checks that the banner goes and the panels below take its space.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AdvertisingTests : PlayerTest
{
    const string A = "Canvas/UIWindow/PeiZhuan/Advertising/";

    static void SignedInWithAdverts()
    {
        Player.Fresh();
        Content.TypeClass("all|全部|0");
        // Id 2 is listed first with url "" and then again with a url. The click on banner 2 at the
        // end opens nothing, which shows that the first entry for an id is the one kept.
        Content.Xml("pads.xml", "<xml id=\"1\" thumb=\"a1.jpg\" url=\"http://ad.example/1\"/><xml id=\"2\" thumb=\"a2.jpg\" url=\"\"/>"
            + "<xml id=\"2\" thumb=\"a2.jpg\" url=\"http://ad.example/again\"/><xml id=\"3\" thumb=\"a3.jpg\" url=\"http://ad.example/3\"/>");
        Content.Uploads("a1.jpg", "a2.jpg", "a3.jpg");
        Player.LoginBehindCheck();
    }

    static string[] Children(string path)
    {
        Transform t = Player.Find(path).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    }
    static string NumberOn()
    {
        return Children(A + "Number").Single(n => Player.Get<Toggle>(A + "Number/" + n).isOn);
    }
    static void Swipe(float dx)
    {
        UI_Control_ScrollFlow flow = Player.Get<UI_Control_ScrollFlow>(A + "List");
        // Each drag goes from x 500 through a midpoint at half of dx to 500 + dx, all at y 100, so
        // Swipe(-600) ends at x -100.
        flow.OnBeginDrag(new PointerEventData(EventSystem.current) { position = new Vector2(500, 100) });
        flow.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(500 + dx / 2, 100) });
        flow.OnEndDrag(new PointerEventData(EventSystem.current) { position = new Vector2(500 + dx, 100) });
    }

    [Fact]
    public void BannerPerIdFollowsTheSwipeAndOpensItsUrl()
    {
        SignedInWithAdverts();
        Assert.Equal(new[] { "1", "2", "3" }, Children(A + "List"));
        Assert.Equal(new[] { "1", "2", "3" }, Children(A + "Number"));
        Assert.Equal(8, Player.Get<Image>(A + "List/3").sprite.texture.width);
        Assert.Equal("1", NumberOn());

        Swipe(-600);
        Assert.Equal("2", NumberOn());
        // The selected banner is moved to x 0 once the swipe ends.
        Assert.Equal(0, Player.Find(A + "List/2").transform.localPosition.x);
        Swipe(-1500);
        Assert.Equal("3", NumberOn());
        // Banner 3 is the last one, so a longer leftward swipe leaves the selection on 3 rather
        // than wrapping to 1.
        Swipe(-3000);
        Assert.Equal("3", NumberOn());

        Player.Click(A + "List/3");
        Assert.Equal(new[] { "http://ad.example/3" }, Application.OpenedUrls);
        Player.Click(A + "List/2");
        // Banner 2 kept the entry with an empty url, so clicking it adds nothing to the opened
        // urls.
        Assert.Single(Application.OpenedUrls);
    }

    [Fact]
    public void WideScreenRemovesTheBannerAndThePanelsTakeItsHeight()
    {
        int width = Screen.width, height = Screen.height;
        Screen.width = 1280;
        Screen.height = 720;
        // The screen size is static state shared by every test, so the finally block puts the old
        // width and height back even when an assertion fails.
        try
        {
            SignedInWithAdverts();
            Assert.Null(Player.Find(A.TrimEnd('/')));
            Assert.Equal(0, Player.Get<RectTransform>("Canvas/UIWindow/PeiZhuan/SceneList").offsetMax.y);
            Assert.Equal(0, Player.Get<RectTransform>("Canvas/UIWindow/PeiZhuan/Left").offsetMax.y);
            // With the banner gone, the scene list holds 12 items per page.
            Assert.Equal(12, Player.Get<ScenePage>("Canvas/UIWindow/PeiZhuan/SceneList").pageItems);
        }
        finally { Screen.width = width; Screen.height = height; }
    }
}

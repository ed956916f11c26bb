// Brand content that a real server fills, made small by the tests: scene type catalogue, scene rows
// (through the project's own DataHelper), generated images and scene packages.
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

static class Content
{
    public static byte[] Jpg(byte r, byte g, byte b, int size = 8)
    {
        Texture2D t = new Texture2D(size, size);
        t.SetPixels(Enumerable.Repeat((Color)new Color32(r, g, b, 255), size * size).ToArray());
        return t.EncodeToJPG(90);
    }

    /// <summary>typeclass.xml: id|name|parentid entries.</summary>
    public static void TypeClass(params string[] entries)
    {
        string xml = "<note>" + string.Concat(entries.Select(e => e.Split('|')).Select(p => "<type id=\"" + p[0] + "\" name=\"" + p[1] + "\" parentid=\"" + p[2] + "\"/>")) + "</note>";
        File.WriteAllText(GlobeClass.GetXml_Path() + "/typeclass.xml", xml);
    }

    /// <summary>A catalogue file of the brand (ncase.xml, vr.xml, pads.xml) holding the entries.</summary>
    public static void Xml(string file, string entries)
    {
        File.WriteAllText(GlobeClass.GetXml_Path() + "/" + file, "<note>" + entries + "</note>");
    }

    /// <summary>Images of the brand's catalogues, under uploadfile/.</summary>
    public static void Uploads(params string[] names)
    {
        for (int i = 0; i < names.Length; i++) File.WriteAllBytes(GlobeClass.GetProduct_Path() + "/" + names[i], Jpg((byte)i, 100, 100));
    }

    /// <summary>Images NAME.jpg in the folder, e.g. the pattern images of assetbunldeimages/.</summary>
    public static void Images(string dir, params string[] names)
    {
        foreach (string name in names) File.WriteAllBytes(dir + "/" + name + ".jpg", Jpg(60, 60, 60));
    }

    /// <summary>A pattern bundle at path: a zip holding each view as NAME.xml, NAME its root's name.</summary>
    public static void Patterns(string path, params string[] views)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            foreach (string view in views)
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(System.Xml.Linq.XElement.Parse(view).Attribute("name").Value + ".xml").Open()))
                    w.Write(view);
    }

    /// <summary>A scene row, its cover image, and its package on the server (unless version is null there).</summary>
    public static void Scene(BackendServer server, string id, string number, string version, string space, string istour, string area, string free, string clicks)
    {
        DataHelper.CreateAllSceneDataBase();
        new DataHelper().InsertScene(id, number, "scene/" + id + ".jpg", version, "5000X2800mm", space, "", "", server.Url + "/content/" + number + ".pkg", "scene/" + number + ".unity3d", istour, clicks, area, free);
        File.WriteAllBytes(GlobeClass.GetScene_Path() + "/" + id + ".jpg", Jpg(90, 90, 90));
        File.WriteAllBytes(Path.Combine(server.ContentDir, number + ".pkg"), Bundle(number));
    }

    /// <summary>A scene package: a zip holding the room scene view scenes/NAME.xml and a texture.</summary>
    public static byte[] Bundle(string sceneName, string scene = "<Scene><GameObject name=\"Room\"><GameObject name=\"Floor\"/></GameObject></Scene>")
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("scenes/" + sceneName + ".xml").Open()))
                    w.Write(scene);
                using (Stream s = zip.CreateEntry("floor.jpg").Open()) { byte[] j = Jpg(200, 10, 10); s.Write(j, 0, j.Length); }
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// A room: its root with ModeStaticClass, a 4 m floor and a 4 x 3 m wall 3 m in front of the camera (House layer),
    /// the camera, the location marker, reflection and shadow, the headset button, and the design screen.
    /// </summary>
    public const string Room = @"<Scene><GameObject name='Room'>
  <GameObject name='Mode'><ModeStaticClass IsPanoramic='true' IsPSB='true' CameraOrbitController='Camera' LocationObject='Location' ReflectionGO='Reflection' ShadowGO='Shadow' ReflectionDepth='0.5' IsEnableShadow='true'/><SceneModeUVSize/></GameObject>
  <GameObject name='Camera' tag='MainCamera'><Transform localPosition='0 1.5 0'/><Camera/><CameraOrbitController/></GameObject>
  <GameObject name='Floor' layer='House' tag='floor'><Transform localPosition='0 0 1.5' localScale='4 1 4'/><MeshRenderer/><BoxCollider size='1 0 1'/></GameObject>
  <GameObject name='Wall' layer='House' tag='wall'><Transform localPosition='0 1.5 3' localScale='4 3 1'/><MeshRenderer/><BoxCollider size='1 1 0'/></GameObject>
  <GameObject name='Location' active='false'/>
  <GameObject name='Reflection'><MeshRenderer/></GameObject>
  <GameObject name='Shadow'/>
  <GameObject name='BJK00_BJK'><MeshRenderer/><BJQType Type='BJK'/></GameObject>
  <GameObject name='BJK00_BJKQB'><BJQType Type='BJKQB'/></GameObject>
  <GameObject name='VRButton'><Button onClick='VRButton:VRShowController.ShowVR(VRButton)'/><VRShowController MainCamera='Camera' UI='DIYCanvas/UIWindow'/></GameObject>
  <Prefab path='Prefabs/DIYCanvas'/>
</GameObject></Scene>";

    /// <summary>The product catalogue: series tid|parentid|title, products cid|parentid|title|ptitle|size[|price column] with an image cid.jpg.</summary>
    public static void Catalogue(string[] series, params string[] products)
    {
        Xml("products_menu.xml", string.Concat(series.Select(e => e.Split('|')).Select(p => "<xml tid=\"" + p[0] + "\" parentid=\"" + p[1] + "\" title=\"" + p[2] + "\"/>")));
        Xml("products_content.xml", string.Concat(products.Select(e => e.Split('|')).Select(p =>
            "<xml cid=\"" + p[0] + "\" parentid=\"" + p[1] + "\" title=\"" + p[2] + "\" ptitle=\"" + p[3] + "\" size=\"" + p[4] + "\" src=\"" + p[0] + ".jpg\" puthumb=\"" + p[0] + ".jpg\"" + (p.Length > 5 ? " price=\"" + p[5] + "\"" : "") + "/>")));
        Uploads(products.Select(p => p.Split('|')[0] + ".jpg").ToArray());
    }
}

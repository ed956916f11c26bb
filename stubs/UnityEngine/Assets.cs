// Stand-in for Unity's textures, sprites, materials and asset bundles. Textures hold real pixels
// (decoded and encoded with StbImageSharp / StbImageWriteSharp); nothing is rendered. An asset
// bundle is a zip: images become Texture2D, .xml views become GameObjects, scenes/<name>.xml scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Bilinear = 1, Trilinear }
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_Width, m_Height;
        public TextureFormat format;
        static Texture2D s_Blank;
        /// <summary>The placeholder for missing art.</summary>
        public static Texture2D Blank { get { return s_Blank ?? (s_Blank = new Texture2D(4, 4) { name = "blank" }); } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; Alloc(width, height); }
        void Alloc(int w, int h)
        {
            m_Width = Math.Max(w, 1); m_Height = Math.Max(h, 1);
            m_Pixels = Enumerable.Repeat(new Color32(205, 205, 205, 255), m_Width * m_Height).ToArray();
        }
        public override int width { get { return m_Width; } set { } }
        public override int height { get { return m_Height; } set { } }

        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge here, whatever wrapMode
        /// says; Unity clamps or repeats them according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            Color[] r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        /// <summary>
        /// This takes an array of any length and makes it the pixel store without checking it
        /// against width times height, where Unity throws on an array of the wrong size.
        /// </summary>
        public void SetPixels32(Color32[] colors) { m_Pixels = (Color32[])colors.Clone(); }
        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_Width - .5f, y = v * m_Height - .5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }
        /// <summary>
        /// Does nothing here, because pixels are kept only on the CPU side; in Unity, Apply uploads
        /// pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>Nothing is rendered here: a read of the screen gives blank pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult img;
            // If decoding fails, the texture becomes 8 by 8 plain gray pixels and the call returns
            // false, whereas Unity shows an 8 by 8 question-mark image in that case.
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch { Alloc(8, 8); return false; }
            m_Width = img.Width; m_Height = img.Height;
            // As Unity: a JPG loads as RGB24, a PNG as ARGB32.
            format = data[0] == 0xFF && data[1] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            m_Pixels = new Color32[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    int s = ((m_Height - 1 - y) * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }
        byte[] TopDown()
        {
            byte[] d = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    int o = ((m_Height - 1 - y) * m_Width + x) * 4;
                    d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; d[o + 3] = c.a;
                }
            return d;
        }
        public byte[] EncodeToPNG()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDown(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDown(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }
    }

    public struct WebCamDevice { public string name; }
    /// <summary>
    /// The device camera: none, unless setting CAMERA_IMAGE names an image file; then one camera whose
    /// frames hold that image's pixels.
    /// </summary>
    public class WebCamTexture : Texture
    {
        static string Image { get { string f = Environment.GetEnvironmentVariable("CAMERA_IMAGE"); return string.IsNullOrEmpty(f) || !File.Exists(f) ? null : f; } }
        public static WebCamDevice[] devices { get { return Image == null ? new WebCamDevice[0] : new[] { new WebCamDevice { name = "Camera" } }; } }
        public bool isPlaying { get; private set; }
        readonly Texture2D m_Frame = new Texture2D(640, 480);
        public WebCamTexture(string deviceName) { name = deviceName; }
        public override int width { get { return m_Frame.width; } set { } }
        public override int height { get { return m_Frame.height; } set { } }
        /// <summary>
        /// The image file is read once per Play, so every frame until the next Play shows the same
        /// pixels, unlike a real camera, whose frames change.
        /// </summary>
        public void Play() { isPlaying = true; if (Image != null) m_Frame.LoadImage(File.ReadAllBytes(Image)); }
        public void Stop() { isPlaying = false; }
        public Color32[] GetPixels32() { return m_Frame.GetPixels32(); }
    }

    public sealed class Sprite : Object
    {
        static Sprite s_Blank;
        /// <summary>The placeholder for missing art.</summary>
        public static Sprite Blank { get { return s_Blank ?? (s_Blank = Create(Texture2D.Blank, new Rect(0, 0, 4, 4), Vector2.zero)); } }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Returns exactly the value passed to Create, whereas Unity takes the pivot relative to
        /// the rect in Create but reports it in pixels here.
        /// </summary>
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name }; }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle; }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> m_Scenes = new List<string>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle b = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Length > 0 || !e.FullName.EndsWith("/")))
                        using (Stream s = e.Open()) using (MemoryStream ms = new MemoryStream()) { s.CopyTo(ms); b.m_Entries[e.FullName] = ms.ToArray(); }
            }
            catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            foreach (string scene in b.m_Entries.Keys.Where(k => k.StartsWith("scenes/", StringComparison.OrdinalIgnoreCase) && k.EndsWith(".xml")))
            {
                string n = Path.GetFileNameWithoutExtension(scene);
                b.m_Scenes.Add(n);
                SceneManager.BundleScenes[n] = XElement.Parse(System.Text.Encoding.UTF8.GetString(b.m_Entries[scene]).TrimStart('\uFEFF'));
            }
            return b;
        }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
        /// <summary>
        /// The bundle loads synchronously before the request is returned, whereas Unity loads it in
        /// the background and fills assetBundle only when the request is done.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }

        /// <summary>Asset paths in lower case; a view is listed as the prefab it stands for.</summary>
        public string[] GetAllAssetNames() { return m_Entries.Keys.Where(k => !k.StartsWith("scenes/", StringComparison.OrdinalIgnoreCase)).Select(k => Regex.Replace(k.ToLowerInvariant(), @"\.xml$", ".prefab")).ToArray(); }
        string Key(string name)
        {
            if (m_Entries.ContainsKey(name)) return name;
            return m_Entries.Keys.FirstOrDefault(k => !k.StartsWith("scenes/", StringComparison.OrdinalIgnoreCase)
                && (string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase)));
        }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            string key = Key(name);
            if (key == null) return null;
            Object o;
            if (!m_Loaded.TryGetValue(key, out o))
            {
                byte[] data = m_Entries[key];
                if (key.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    o = ViewLoader.Build(XElement.Parse(System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF')), false).First();
                else { Texture2D t = new Texture2D(2, 2); t.LoadImage(data); o = t; }
                o.name = Path.GetFileNameWithoutExtension(key);
                m_Loaded[key] = o;
            }
            if (type == typeof(Sprite) && o is Texture2D) return Sprite.Create((Texture2D)o, new Rect(0, 0, ((Texture2D)o).width, ((Texture2D)o).height), Vector2.zero);
            if (typeof(Component).IsAssignableFrom(type) && o is GameObject) return ((GameObject)o).GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            foreach (string s in m_Scenes) SceneManager.BundleScenes.Remove(s);
            m_Entries.Clear();
            if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) o.m_Destroyed = true;
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }
}

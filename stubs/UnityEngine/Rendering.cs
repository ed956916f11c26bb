// Stand-in for Unity's renderer, cameras and physics: materials keep their shader name and
// properties, nothing is drawn; rays from the camera are tested against collider boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        T Get<T>(string n, T def) { object v; return m_Props.TryGetValue(n, out v) ? (T)v : def; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetTexture(string n, Texture t) { m_Props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetColor(string n, Color c) { m_Props[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetFloat(string n, float f) { m_Props[n] = f; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
        public void SetTextureScale(string n, Vector2 v) { m_Props[n + "_ST_S"] = v; }
        public Vector2 GetTextureScale(string n) { return Get(n + "_ST_S", Vector2.one); }
        public void SetTextureOffset(string n, Vector2 v) { m_Props[n + "_ST_O"] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_O", Vector2.zero); }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = { new Material(Shader.Find("Standard")) };
        public bool enabled = true;
        public Material material { get { return m_Materials[0]; } set { m_Materials[0] = value; } }
        public Material[] materials { get { return m_Materials; } set { m_Materials = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class Mesh : Object { public Bounds bounds = new Bounds(Vector3.zero, Vector3.one); }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public enum RenderTextureFormat { ARGB32 }
    public class RenderTexture : Texture
    {
        public int depth, antiAliasing = 1;
        public RenderTextureFormat format;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>A pinhole camera over the whole screen.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float h = Mathf.Tan(fieldOfView * .5f * Mathf.Deg2Rad);
            Vector3 d = new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = Mathf.Tan(fieldOfView * .5f * Mathf.Deg2Rad);
            if (Mathf.Abs(l.z) < 1e-6f) return new Vector3(0, 0, l.z);
            return new Vector3((l.x / (l.z * h * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * h) + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public struct RaycastHit { public Collider collider; public Vector3 point; public float distance; }

    public static class Physics
    {
        /// <summary>The nearest active box collider that the ray meets within maxDistance (each box in its own axes).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 o = b.transform.InverseTransformPoint(ray.origin), d = b.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                o = o - b.center;
                float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Mathf.Abs(ds[i]) < 1e-9f) { if (Mathf.Abs(os[i]) > hs[i]) far = -1; continue; }
                    float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && near < hit.distance) hit = new RaycastHit { collider = b, point = ray.origin + ray.direction * near, distance = near };
            }
            return hit.collider != null;
        }
    }

    public class Collider2D : Component { }
    public struct RaycastHit2D { public Collider2D collider; }
    public static class Physics2D
    {
        /// <summary>No 2D colliders are laid out here, so nothing is hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
    }
}

// Stand-in for Unity's renderer, cameras and physics: materials keep their shader name and
// properties, nothing is drawn; rays from the camera are tested against collider boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader with that name here; Unity returns null when no shader of
        /// that name can be found.
        /// </summary>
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
        /// <summary>
        /// The box here is centred on the object's position and sized by its lossy scale, ignoring
        /// mesh and rotation; Unity gives the world-space box around the mesh actually rendered.
        /// </summary>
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
        /// <summary>The target that ReadPixels reads; nothing is drawn into it.</summary>
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>
    /// Only BoxCollider overrides Hit here, so colliders of any other kind are never hit by
    /// Physics.Raycast, unlike in Unity.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The distance along the ray to where it enters the collider, and the face's normal; false if it misses.</summary>
        internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.zero; return false; }
    }

    /// <summary>A box in the object's space (center and size), turned and scaled with its transform.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            Quaternion back = Quaternion.Inverse(transform.rotation);
            Vector3 half = Vector3.Scale(transform.lossyScale, size) * .5f;
            Vector3 o = back * (ray.origin - transform.TransformPoint(center)), d = back * ray.direction;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0; float sign = 1;
            distance = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(da[i]) < 1e-7f) { if (oa[i] < -ha[i] - 1e-5f || oa[i] > ha[i] + 1e-5f) return false; continue; }
                float t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; sign = da[i] > 0 ? -1 : 1; }
                far = Mathf.Min(far, t2);
            }
            if (near > far + 1e-5f || far < 0) return false;
            distance = Mathf.Max(near, 0);
            Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            normal = transform.rotation * (n * sign);
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest collider on the default raycast layers (all but Ignore Raycast).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, ~(1 << 2)); }
        /// <summary>The nearest enabled collider of an active object on the mask's layers within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float t; Vector3 n;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Hit(ray, out t, out n) || t > maxDistance || found && t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = t, normal = n, point = ray.origin + ray.direction * t };
                found = true;
            }
            return found;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;
        /// <summary>
        /// When no camera is tagged MainCamera, this falls back to any active camera; Unity returns
        /// null in that case.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>The renderer is a stand-in: nothing is drawn.</summary>
        public void Render() { }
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

    public class Collider2D : Component { }
    public struct RaycastHit2D { public Collider2D collider; }
    public static class Physics2D
    {
        /// <summary>No 2D colliders are laid out here, so nothing is hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
    }
}

// Stand-in for Unity's scenes, Resources and Instantiate: scenes and prefabs are plain XML views
// (Resources/*.xml, or scenes/<name>.xml inside an asset bundle) built by ViewLoader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps scenes as plain lists of root objects: a load is only queued until ProcessLoads builds
    /// it from XML, and Resources builds and caches one prefab per path.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal List<GameObject> m_Roots = new List<GameObject>();
        internal bool m_Loaded;
        public string name { get; internal set; }
        public bool isLoaded { get { return m_Loaded; } }
        public bool IsValid() { return m_Loaded; }
        public GameObject[] GetRootGameObjects() { return m_Roots.Where(g => !g.m_Destroyed).ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<Scene> s_Scenes = new List<Scene>();
        static Scene s_Active, s_DontDestroy;
        static readonly List<KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>> s_Loads = new List<KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>>();
        /// <summary>Scenes that loaded asset bundles hold: name to scene view.</summary>
        internal static readonly Dictionary<string, XElement> BundleScenes = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        internal static void Reset()
        {
            s_Scenes.Clear(); s_Loads.Clear(); BundleScenes.Clear();
            s_Active = null; s_DontDestroy = null;
        }
        static Scene Active
        {
            get
            {
                if (s_Active == null) { s_Active = new Scene { name = "Untitled", m_Loaded = true }; s_Scenes.Add(s_Active); }
                return s_Active;
            }
        }
        internal static IEnumerable<GameObject> AllRoots()
        {
            IEnumerable<Scene> all = s_DontDestroy == null ? s_Scenes : s_Scenes.Concat(new[] { s_DontDestroy });
            return all.SelectMany(s => s.m_Roots.ToArray()).Where(g => !g.m_Destroyed).ToList();
        }
        internal static void AddRoot(GameObject go) { AddRoot(go, null); }
        internal static void AddRoot(GameObject go, Scene scene)
        {
            if (scene == null || !scene.m_Loaded) scene = Active;
            go.m_Scene = scene;
            if (!scene.m_Roots.Contains(go)) scene.m_Roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go)
        {
            if (go.m_Scene != null) go.m_Scene.m_Roots.Remove(go);
            go.m_Scene = null;
        }
        internal static void MoveToDontDestroy(GameObject go)
        {
            if (s_DontDestroy == null) s_DontDestroy = new Scene { name = "DontDestroyOnLoad", m_Loaded = true };
            if (go.m_Scene != null) go.m_Scene.m_Roots.Remove(go);
            go.m_Scene = s_DontDestroy;
            s_DontDestroy.m_Roots.Add(go);
        }

        public static Scene GetActiveScene() { return Active; }
        public static bool SetActiveScene(Scene scene) { if (scene == null || !scene.m_Loaded) return false; s_Active = scene; return true; }
        public static Scene GetSceneByName(string name)
        {
            return s_Scenes.FirstOrDefault(s => s.name == name) ?? new Scene { name = name };
        }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { LoadSceneAsync(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (Source(name) == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no such scene"); return null; }
            AsyncOperation op = new AsyncOperation { m_Done = false };
            s_Loads.Add(new KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>(name, new KeyValuePair<LoadSceneMode, AsyncOperation>(mode, op)));
            return op;
        }
        public static bool UnloadScene(Scene scene)
        {
            if (scene == null || !scene.m_Loaded) return false;
            foreach (GameObject g in scene.m_Roots.ToArray()) Engine.DestroyNow(g);
            scene.m_Loaded = false;
            s_Scenes.Remove(scene);
            if (s_Active == scene) s_Active = s_Scenes.FirstOrDefault();
            return true;
        }

        static XElement Source(string name)
        {
            XElement x;
            if (BundleScenes.TryGetValue(name, out x)) return x;
            return Resources.LoadXml("Scenes/" + name);
        }

        /// <summary>Loads the queued scenes; runs at the end of a frame, as Unity does.</summary>
        internal static void ProcessLoads()
        {
            while (s_Loads.Count > 0)
            {
                var load = s_Loads[0];
                s_Loads.RemoveAt(0);
                LoadSceneMode mode = load.Value.Key;
                if (mode == LoadSceneMode.Single)
                    foreach (Scene s in s_Scenes.ToArray()) UnloadScene(s);
                Scene scene = new Scene { name = load.Key, m_Loaded = true };
                s_Scenes.Add(scene);
                if (mode == LoadSceneMode.Single) s_Active = scene;
                List<GameObject> roots = ViewLoader.Build(Source(load.Key), true);
                foreach (GameObject root in roots) AddRoot(root, scene);
                foreach (GameObject root in roots) Engine.Activate(root);
                load.Value.Value.m_Done = true;
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static string s_Root;
        internal static void Reset() { s_Prefabs.Clear(); }

        /// <summary>The views folder: setting RESOURCES_PATH, else the nearest Resources/ folder above the program or the working folder.</summary>
        public static string RootPath
        {
            get
            {
                if (s_Root != null) return s_Root;
                s_Root = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); s_Root == null && d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Scenes"))) s_Root = Path.Combine(d.FullName, "Resources");
                return s_Root ?? "Resources";
            }
        }
        internal static XElement LoadXml(string path)
        {
            string file = Path.Combine(RootPath, path + ".xml");
            return File.Exists(file) ? XElement.Load(file) : null;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(path, out prefab))
            {
                XElement x = LoadXml(path);
                prefab = x == null ? null : ViewLoader.Build(x, false).FirstOrDefault();
                if (prefab != null) prefab.name = Path.GetFileName(path);
                s_Prefabs[path] = prefab;
            }
            // Here a missing Sprite or Texture comes back as a shared blank object, whereas
            // Unity's Resources.Load returns null for any missing asset; other missing types give
            // null, as in Unity.
            if (prefab == null)
            {
                // Missing art is a blank placeholder.
                if (type == typeof(Sprite)) return Sprite.Blank;
                if (typeof(Texture).IsAssignableFrom(type)) return Texture2D.Blank;
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            return prefab;
        }
        /// <summary>
        /// Unloads nothing and only returns a new AsyncOperation, whereas Unity frees the assets
        /// that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Deep copy of a GameObject tree, with references inside the tree pointed at the copies.</summary>
    internal static class Instantiator
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            CopyAll(map);
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            else { SceneManager.AddRoot(copy); Engine.Activate(copy); }
            return map[original];
        }
        internal static void CopyAll(Dictionary<Object, Object> map)
        {
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopySerialized(pair.Key, pair.Value, map);
        }
        internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true, src.transform is RectTransform);
            go.m_Active = src.m_Active; go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }
        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = f.GetValue(src), n;
                if (TryCopyValue(v, f.FieldType, map, out n)) f.SetValue(dst, n);
            }
        }
        static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (v == null || v is string || type.IsValueType) return true;
            Object o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            if (v is UnityEventBase) { result = ((UnityEventBase)v).CloneWith(x => { Object m; return x != null && map.TryGetValue(x, out m) ? m : x; }); return true; }
            if (v is Array)
            {
                Array a = (Array)v, copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; TryCopyValue(a.GetValue(i), a.GetType().GetElementType(), map, out e); copy.SetValue(e, i); }
                result = copy; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) { object c; TryCopyValue(e, type.GetGenericArguments()[0], map, out c); list.Add(c); }
                result = list; return true;
            }
            // Unity copies a [Serializable] class whatever its namespace, but this stub copies one
            // only when its namespace is missing or starts with UnityEngine. A serializable class
            // in any other namespace returns false, so the copy's field keeps whatever its
            // constructor gave it.
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine") || type.Namespace == null && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopySerialized(v, copy, map);
                result = copy; return true;
            }
            return false;
        }
    }
}

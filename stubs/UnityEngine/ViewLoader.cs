// Stand-in for Unity's scene and prefab files: builds GameObject trees from the plain XML views
// described in README's "Views" section (GameObject elements, component elements, fields and events as attributes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class ViewLoader
    {
        static Dictionary<string, Type> s_Types;

        /// <summary>Builds the view's root objects; scene roots are later put into a scene, prefab roots stay assets.</summary>
        public static List<GameObject> Build(XElement view, bool scene)
        {
            List<KeyValuePair<Component, XElement>> pending = new List<KeyValuePair<Component, XElement>>();
            IEnumerable<XElement> rootElements = view.Name.LocalName == "Scene" ? view.Elements("GameObject") : new[] { view };
            List<GameObject> roots = rootElements.Select(e => BuildObject(e, pending)).ToList();
            foreach (var p in pending)
            {
                GameObject root = p.Key.transform.root.gameObject;
                foreach (XAttribute a in p.Value.Attributes())
                {
                    try { SetMember(p.Key, a.Name.LocalName, a.Value, root, roots); }
                    catch (Exception e) { throw new FormatException("View " + root.name + ": " + p.Value.Name + "." + a.Name + "=\"" + a.Value + "\": " + e.Message, e); }
                }
            }
            return roots;
        }

        static GameObject BuildObject(XElement e, List<KeyValuePair<Component, XElement>> pending)
        {
            GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject", true, true);
            go.m_Active = (string)e.Attribute("active") != "false";
            go.tag = (string)e.Attribute("tag") ?? "Untagged";
            string layer = (string)e.Attribute("layer");
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            foreach (XElement c in e.Elements())
            {
                if (c.Name.LocalName == "GameObject" || c.Name.LocalName == "Prefab")
                {
                    GameObject child = c.Name.LocalName == "GameObject" ? BuildObject(c, pending) : PrefabInstance(c);
                    child.transform.m_Parent = go.transform;
                    go.transform.m_Children.Add(child.transform);
                    continue;
                }
                Type t = FindType(c.Name.LocalName);
                if (t == null) throw new FormatException("Unknown component " + c.Name.LocalName + " on " + go.name);
                Component comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
                // Unity serializes a string field that the view leaves unset as "", not null.
                foreach (FieldInfo f in Instantiator.SerializedFields(t))
                    if (f.FieldType == typeof(string) && f.GetValue(comp) == null) f.SetValue(comp, "");
                pending.Add(new KeyValuePair<Component, XElement>(comp, c));
            }
            return go;
        }

        /// <summary>A prefab placed in a view, as Unity scenes hold prefab instances: &lt;Prefab path="Scene/PeiZhuan" name="PeiZhuan"/&gt;.</summary>
        static GameObject PrefabInstance(XElement e)
        {
            GameObject prefab = Resources.Load<GameObject>((string)e.Attribute("path"));
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Instantiator.CopyTree(prefab, map);
            Instantiator.CopyAll(map);
            copy.name = (string)e.Attribute("name") ?? prefab.name;
            return copy;
        }

        public static Type FindType(string name)
        {
            if (s_Types == null)
            {
                try { AppDomain.CurrentDomain.Load("Assembly-CSharp"); } catch { }
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                    foreach (Type t in types)
                        if (typeof(Component).IsAssignableFrom(t) && (!s_Types.ContainsKey(t.Name) || t.Namespace == null)) s_Types[t.Name] = t;
                }
            }
            Type r;
            return s_Types.TryGetValue(name, out r) ? r : null;
        }

        static void SetMember(Component comp, string name, string value, GameObject root, List<GameObject> roots)
        {
            Type t = comp.GetType();
            FieldInfo f = Instantiator.SerializedFields(t).FirstOrDefault(x => x.Name == name)
                ?? Instantiator.SerializedFields(t).FirstOrDefault(x => x.Name == "m_" + char.ToUpper(name[0]) + name.Substring(1));
            PropertyInfo p = f == null ? t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
            if (f == null && p == null) throw new FormatException("no field " + name + " on " + t.Name);
            Type mt = f != null ? f.FieldType : p.PropertyType;
            if (typeof(UnityEventBase).IsAssignableFrom(mt))
            {
                UnityEventBase ev = (UnityEventBase)(f != null ? f.GetValue(comp) : p.GetValue(comp));
                foreach (string call in value.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
                    ev.AddPersistent(ParseCall(call, root, roots));
                return;
            }
            object v = Parse(value, mt, root, roots);
            if (f != null) f.SetValue(comp, v); else p.SetValue(comp, v);
        }

        /// <summary>PATH:Component.Method or PATH:Component.Method(ARG).</summary>
        static PersistentCall ParseCall(string call, GameObject root, List<GameObject> roots)
        {
            int colon = call.IndexOf(':'), paren = call.IndexOf('(');
            string path = call.Substring(0, colon);
            string member = paren < 0 ? call.Substring(colon + 1) : call.Substring(colon + 1, paren - colon - 1);
            string arg = paren < 0 ? null : call.Substring(paren + 1, call.LastIndexOf(')') - paren - 1);
            int dot = member.LastIndexOf('.');
            Type ct = FindType(member.Substring(0, dot));
            GameObject target = FindPath(path, root, roots);
            if (ct == null || target == null) throw new FormatException("no target " + call);
            Component c = target.GetComponent(ct);
            if (c == null) throw new FormatException("no " + ct.Name + " on " + path);
            string method = member.Substring(dot + 1);
            MethodInfo m = Engine.FindMethod(ct, method, 1) ?? Engine.FindMethod(ct, method, 0);
            if (m == null) throw new FormatException("no method " + member);
            PersistentCall pc = new PersistentCall { Target = c, Method = m };
            if (m.GetParameters().Length == 1)
            {
                if (arg == null) pc.Dynamic = true;
                else pc.Argument = Parse(arg, m.GetParameters()[0].ParameterType, root, roots);
            }
            return pc;
        }

        internal static GameObject FindPath(string path, GameObject root, List<GameObject> roots)
        {
            if (path == "." || path.Length == 0) return root;
            if (path.StartsWith("./")) path = path.Substring(2);
            Transform t = root.transform.Find(path);
            if (t == null && roots != null)
            {
                string[] parts = path.Split(new[] { '/' }, 2);
                GameObject r = roots.FirstOrDefault(g => g.name == parts[0]);
                if (r != null) t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
            }
            return t == null ? null : t.gameObject;
        }

        static object Parse(string s, Type type, GameObject root, List<GameObject> roots)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return s;
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type.IsPrimitive) return Convert.ChangeType(s, type, inv);
            float[] n = (type.IsValueType || type == typeof(RectOffset)) && !s.StartsWith("#") ? Numbers(s) : null;
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
            // A Quaternion is read here as three Euler angles in degrees, so "0 90 0" gives a
            // quarter turn about y. Unity's own scene files store a rotation's four x, y, z, w
            // components.
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (type == typeof(RectOffset)) return new RectOffset((int)n[0], (int)n[1], (int)n[2], (int)n[3]);
            if (type == typeof(Color) || type == typeof(Color32))
            {
                Color c = s.StartsWith("#") ? FromHex(s) : new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                object[] items = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Parse(x, element, root, roots)).ToArray();
                if (type.IsArray) { Array a = Array.CreateInstance(element, items.Length); for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i); return a; }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object i in items) list.Add(i);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (s == "null") return null;
                if (s == "blank") return type == typeof(Sprite) ? (object)Sprite.Create(new Texture2D(4, 4) { name = "blank" }, new Rect(0, 0, 4, 4), Vector2.zero) : new Texture2D(4, 4) { name = "blank" };
                GameObject go = s.StartsWith("Resources:") ? Resources.Load<GameObject>(s.Substring(10)) : FindPath(s, root, roots);
                if (go == null) throw new FormatException("no object at " + s);
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                Component c = go.GetComponent(type);
                if (c == null) throw new FormatException("no " + type.Name + " at " + s);
                return c;
            }
            throw new FormatException("can't read a " + type.Name);
        }
        static float[] Numbers(string s)
        {
            return s.Replace("(", "").Replace(")", "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        }
        static Color FromHex(string s)
        {
            Func<int, float> b = i => Convert.ToInt32(s.Substring(1 + 2 * i, 2), 16) / 255f;
            return new Color(b(0), b(1), b(2), s.Length >= 9 ? b(3) : 1);
        }
    }

    public struct LayerMask
    {
        // The built-in layers, then the project's own, as its layer settings number them in every run.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "House", "Pinhua" };
        public static int NameToLayer(string name)
        {
            // An unknown name that parses as an integer gives that integer here, so "12" yields
            // 12. Unity's NameToLayer returns -1 for any name that is not a defined layer; other
            // unknown names give -1 in both.
            int i = Array.IndexOf(s_Names, name);
            int n;
            return i >= 0 ? i : int.TryParse(name, out n) ? n : -1;
        }
    }
}

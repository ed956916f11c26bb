// Stand-in for the Unity player loop: frames, MonoBehaviour messages, coroutines, the engine clock,
// Application/Screen/Input/Time/Debug, and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Anything a coroutine can wait on until it is done (WWW, async operations).</summary>
    public interface IEngineAwaitable { bool isDone { get; } }

    public class AsyncOperation : YieldInstruction, IEngineAwaitable
    {
        /// <summary>
        /// Starts out true, so an operation that nothing marks as unfinished counts as done at
        /// once. A Unity AsyncOperation reports done only when its real work has finished.
        /// </summary>
        internal bool m_Done = true;
        public bool isDone { get { return m_Done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntil;
        internal bool Done;
    }

    /// <summary>The engine loop that the start and the tests drive.</summary>
    public static class Engine
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        /// <summary>Per-frame work of other stand-ins (tweens), run after Update.</summary>
        public static readonly List<Action> FrameCallbacks = new List<Action>();
        public static readonly List<Action> ResetCallbacks = new List<Action>();
        /// <summary>Seconds of the engine clock; moves only when a frame is stepped.</summary>
        public static float Clock;

        /// <summary>Drops every object, scene and coroutine: a fresh player for the next run or test.</summary>
        public static void Reset()
        {
            foreach (GameObject root in SceneManager.AllRoots().ToArray()) DestroyNow(root);
            s_Behaviours.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear();
            SceneManager.Reset(); Resources.Reset();
            foreach (Action a in ResetCallbacks) a();
            Input.Reset();
        }

        /// <summary>One frame: Start, Update, coroutines, tweens, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Step(float deltaTime)
        {
            // The step length is used as given, however large, here. Unity caps Time.deltaTime at
            // Time.maximumDeltaTime.
            Time.deltaTime = deltaTime;
            Clock += deltaTime;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Live(b) && !b.m_Started) { b.m_Started = true; CallMessage(b, "Start", null); }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Live(b) && b.m_Started) CallMessage(b, "Update", null);
            RunCoroutines(false);
            foreach (Action a in FrameCallbacks.ToArray()) a();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Live(b) && b.m_Started) CallMessage(b, "LateUpdate", null);
            RunCoroutines(true);
            foreach (var d in s_DestroyQueue.ToArray())
                if (d.Value <= Clock) { s_DestroyQueue.Remove(d); DestroyNow(d.Key); }
            SceneManager.ProcessLoads();
            Input.EndFrame();
        }

        public static void Frames(int n, float deltaTime = 1f / 30f) { for (int i = 0; i < n; i++) Step(deltaTime); }
        /// <summary>Moves the engine clock on by seconds, in frames of deltaTime, without sleeping.</summary>
        public static void Advance(float seconds, float deltaTime = 0.1f)
        {
            float end = Clock + seconds;
            while (Clock < end - 1e-4f) Step(Math.Min(deltaTime, end - Clock));
        }
        /// <summary>Steps frames until the condition holds; network replies are waited for in real time, up to timeoutSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Step(1f / 30f);
                if (WWW.Pending > 0) System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        static bool Live(MonoBehaviour b) { return !b.m_Destroyed && b.isActiveAndEnabled && b.gameObject.InScene; }

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            string key = t.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
            s_Methods[key] = m;
            return m;
        }

        internal static void CallMessage(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name, value == null ? 0 : 1) ?? (value == null ? null : FindMethod(c.GetType(), name, 0));
            if (m == null) return;
            object r;
            try { r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
        }

        /// <summary>Awake (once) and OnEnable for a component that has become active in a scene.</summary>
        internal static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.m_Destroyed) return;
            if (!b.m_Awoken) { b.m_Awoken = true; s_Behaviours.Add(b); CallMessage(b, "Awake", null); }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed) CallMessage(b, "OnEnable", null);
        }
        internal static void Activate(GameObject go)
        {
            if (!go.InScene) return;
            foreach (GameObject g in GameObject.Walk(go).ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_Components.ToArray()) Awaken(c);
        }
        internal static void Deactivate(GameObject go)
        {
            if (!go.InScene) return;
            foreach (GameObject g in GameObject.Walk(go).ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && b.m_Awoken && b.enabled) { CallMessage(b, "OnDisable", null); StopCoroutines(b, x => true); }
                    }
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (ReferenceEquals(o, null)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, Clock + t));
        }
        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.InScene && go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in GameObject.Walk(go).Reverse().ToArray())
                {
                    foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
                    g.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else SceneManager.RemoveRoot(go);
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                // In this stub, destroying a Transform destroys its whole GameObject. Unity
                // refuses to destroy a Transform and logs an error instead.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null && b.m_Awoken && b.isActiveAndEnabled) CallMessage(b, "OnDisable", null);
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            o.m_Destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                StopCoroutines(b, x => true);
                if (b.m_Awoken) CallMessage(b, "OnDestroy", null);
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            co.Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co, false);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.Owner == (object)owner && match(c)).ToArray()) { c.Done = true; s_Coroutines.Remove(c); }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.m_Destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; s_Coroutines.Remove(co); continue; }
                if ((co.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(co)) Advance(co, endOfFrame);
            }
        }
        static bool Ready(Coroutine co)
        {
            object w = co.Waiting;
            if (w == null || w is WaitForEndOfFrame) return true;
            if (w is WaitForSeconds) return Clock >= co.WaitUntil - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).Done;
            if (w is IEngineAwaitable) return ((IEngineAwaitable)w).isDone;
            return true;
        }
        /// <summary>Runs the coroutine to its next yield that has to wait.</summary>
        static void Advance(Coroutine co, bool endOfFrame)
        {
            co.Waiting = null;
            while (co.Stack.Count > 0)
            {
                IEnumerator e = co.Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; co.Stack.Clear(); break; }
                if (!more) { co.Stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator && !(y is IEngineAwaitable)) { co.Stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) co.WaitUntil = Clock + ((WaitForSeconds)y).m_Seconds;
                co.Waiting = y ?? new object();
                if (y is Coroutine && ((Coroutine)y).Done) continue;
                if (y is IEngineAwaitable && ((IEngineAwaitable)y).isDone && !(y is AsyncOperation)) continue;
                return;
            }
            co.Done = true;
            s_Coroutines.Remove(co);
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.Clock; } }
        public static float deltaTime { get; internal set; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string s_DataPath;
        /// <summary>The data folder: setting PERSISTENT_DATA_PATH, else ./data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    s_DataPath = System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "data");
                    System.IO.Directory.CreateDirectory(s_DataPath);
                }
                return s_DataPath;
            }
        }
        /// <summary>
        /// Always reports iPhone here, whatever machine runs it. Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
        /// <summary>
        /// Always reports a local-network connection here. Unity reports the device's current
        /// reachability, including no connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>No browser here: the URL is printed and kept.</summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
        public static bool Quitting;
        /// <summary>
        /// Only raises the Quitting flag, which the console loop polls. Unity's Application.Quit
        /// shuts the player down, and it is ignored in the Editor.
        /// </summary>
        public static void Quit() { Quitting = true; }
    }

    public static class Screen
    {
        static int Setting(string name, int def) { int v; return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : def; }
        /// <summary>
        /// Screen size is read once from the environment, with fixed defaults, and can be assigned.
        /// In Unity, Screen.width and Screen.height are read-only and report the real display.
        /// </summary>
        public static int width = Setting("SCREEN_WIDTH", 1024);
        public static int height = Setting("SCREEN_HEIGHT", 768);
    }

    /// <summary>
    /// This Touch carries no data. Unity's Touch has a position, a phase, a finger id and more.
    /// </summary>
    public struct Touch { }

    /// <summary>Pointer state set by the console driver's tap and by tests; no device here.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool[] s_Down = new bool[3], s_Held = new bool[3], s_Up = new bool[3];
        public static List<Touch> Touches = new List<Touch>();
        public static int touchCount { get { return Touches.Count; } }
        public static bool GetMouseButtonDown(int b) { return s_Down[b]; }
        public static bool GetMouseButton(int b) { return s_Held[b]; }
        public static bool GetMouseButtonUp(int b) { return s_Up[b]; }
        /// <summary>A press is also one touch, until the frame after its release.</summary>
        public static void Press(int button, Vector2 pos) { mousePosition = pos; s_Down[button] = s_Held[button] = true; if (Touches.Count == 0) Touches.Add(new Touch()); }
        public static void Release(int button) { s_Held[button] = false; s_Up[button] = true; }
        internal static void EndFrame() { for (int i = 0; i < 3; i++) s_Down[i] = s_Up[i] = false; if (!s_Held[0]) Touches.Clear(); }
        internal static void Reset() { EndFrame(); for (int i = 0; i < 3; i++) s_Held[i] = false; Touches.Clear(); }
    }

    public class UnityException : Exception { }

    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();
        /// <summary>
        /// Unless ENGINE_LOG is 1, plain Log messages are only kept in Logs and never printed,
        /// while errors and exceptions always go to standard error. Unity writes every level to its
        /// console and log.
        /// </summary>
        public static bool Quiet = Environment.GetEnvironmentVariable("ENGINE_LOG") != "1";
        static void Write(string kind, object m)
        {
            string s = kind + (m == null ? "Null" : m.ToString());
            Logs.Add(s);
            if (!Quiet || kind != "") Console.Error.WriteLine("[" + (kind == "" ? "log" : kind.Trim()) + "] " + m);
        }
        public static void Log(object m) { Write("", m); }
        public static void LogError(object m) { Write("error ", m); }
        public static void LogException(Exception e) { Write("exception ", e); }
        /// <summary>
        /// Does nothing here. Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }
}

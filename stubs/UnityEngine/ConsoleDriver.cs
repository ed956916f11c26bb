// Stand-in for the screen and touch: a console that prints the active UI as an indented tree
// after each command and takes click/toggle/type/tap/drag/swipe/wait/quit commands.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsoleDriver
    {
        /// <summary>Runs the engine in real time, reading commands from input until quit or its end.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            BlockingCollection<string> commands = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) commands.Add(line);
                commands.Add("quit");
            }) { IsBackground = true };
            reader.Start();
            Settle(0.5f);
            output.WriteLine(Tree());
            output.Write("> "); output.Flush();
            DateTime last = DateTime.Now;
            while (!Application.Quitting)
            {
                string cmd;
                if (commands.TryTake(out cmd, 33))
                {
                    output.WriteLine(cmd);
                    if (cmd.Trim() == "quit") break;
                    string err = Execute(cmd);
                    if (err != null) output.WriteLine("! " + err);
                    Settle(0.5f);
                    output.WriteLine(Tree());
                    output.Write("> "); output.Flush();
                    last = DateTime.Now;
                }
                else { Engine.Step((float)(DateTime.Now - last).TotalSeconds); last = DateTime.Now; }
            }
        }

        /// <summary>Steps frames in real time for at least the given seconds and until no request is pending (up to 30 s).</summary>
        public static void Settle(float seconds)
        {
            DateTime start = DateTime.Now, last = start;
            while ((DateTime.Now - start).TotalSeconds < seconds || WWW.Pending > 0 && (DateTime.Now - start).TotalSeconds < 30)
            {
                Thread.Sleep(15);
                Engine.Step((float)(DateTime.Now - last).TotalSeconds);
                last = DateTime.Now;
            }
        }

        /// <summary>Carries out one command; returns an error message, or null.</summary>
        public static string Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            switch (parts[0])
            {
                case "wait":
                    float s;
                    if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return "wait SECONDS";
                    Settle(s);
                    return null;
                case "drag" when parts.Length == 3 && !parts[1].All(c => char.IsDigit(c) || c == '.' || c == '-'):
                    string[] at = parts[2].Split(' ');
                    float tx, ty;
                    GameObject item = Find(parts[1]);
                    if (item == null) return "no active object at " + parts[1];
                    if (at.Length != 2 || !float.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tx) || !float.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ty)) return "drag PATH X Y";
                    DragOut(item, new Vector2(tx, ty));
                    return null;
                case "tap":
                case "drag":
                    float[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(a => { float v; return float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : float.NaN; }).ToArray();
                    if (p.Any(float.IsNaN) || (parts[0] == "tap" ? p.Length < 2 || p.Length > 3 : p.Length != 4)) return "tap X Y [COUNT], drag X1 Y1 X2 Y2";
                    // Several taps come a frame apart, as a double tap does; a drag moves in ten frames.
                    for (int i = 0; i < (parts[0] == "tap" && p.Length == 3 ? (int)p[2] : 1); i++)
                    {
                        Input.Press(0, new Vector2(p[0], p[1]));
                        Engine.Step(1f / 30f);
                        for (int f = 1; parts[0] == "drag" && f <= 10; f++)
                        {
                            Input.mousePosition = new Vector2(p[0] + (p[2] - p[0]) * f / 10, p[1] + (p[3] - p[1]) * f / 10);
                            Engine.Step(1f / 30f);
                        }
                        Input.Release(0);
                        Engine.Step(1f / 30f);
                    }
                    return null;
                case "swipe":
                    float dx;
                    if (parts.Length != 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)) return "swipe PATH DX";
                    GameObject row = Find(parts[1]);
                    if (row == null) return "no active object at " + parts[1];
                    Swipe(row, dx);
                    return null;
                case "click":
                case "toggle":
                case "type":
                    if (parts.Length < 2) return parts[0] + " PATH";
                    GameObject go = Find(parts[1]);
                    if (go == null) return "no active object at " + parts[1];
                    if (parts[0] == "type")
                    {
                        InputField f = go.GetComponent<InputField>();
                        if (f == null) return parts[1] + " is no InputField";
                        f.Type(parts.Length > 2 ? parts[2] : string.Empty);
                        return null;
                    }
                    if (parts[0] == "toggle" && go.GetComponent<Toggle>() == null) return parts[1] + " is no Toggle";
                    Click(go);
                    return null;
                default:
                    return "commands: click PATH, toggle PATH, type PATH TEXT, tap X Y [COUNT], drag X1 Y1 X2 Y2, drag PATH X Y, swipe PATH DX, wait SECONDS, quit";
            }
        }

        /// <summary>A UI object pressed, dragged sideways out of its list and dropped at a screen point.</summary>
        public static void DragOut(GameObject go, Vector2 to)
        {
            PointerEventData e = new PointerEventData(EventSystem.current) { pointerPress = go, position = to, delta = new Vector2(1, 0) };
            EventSystem.PressedUI = go;
            Input.Press(0, new Vector2(-1, -1));
            Engine.Step(1f / 30f);
            EventSystem.PressedUI = null;
            Input.mousePosition = to;
            ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
            for (int f = 0; f < 10; f++)
            {
                Engine.Step(1f / 30f);
                ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
            Input.Release(0);
            Engine.Step(1f / 30f);
        }

        /// <summary>A finger moved sideways over the object by dx: begin drag, drag and end drag, as the event system sends them.</summary>
        public static void Swipe(GameObject go, float dx)
        {
            PointerEventData e = new PointerEventData(EventSystem.current) { pointerPress = go };
            ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
            e.position = new Vector2(dx, 0);
            ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
        }

        /// <summary>A touch on the object: pointer down, up and click, as the event system sends them.</summary>
        public static void Click(GameObject go)
        {
            PointerEventData e = new PointerEventData(EventSystem.current) { pointerPress = go };
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>An active object by names joined with '/', from a root object of any loaded scene.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in SceneManager.AllRoots())
            {
                if (root.name != parts[0] || !root.activeInHierarchy) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static string Tree()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in SceneManager.AllRoots())
                if (root.activeInHierarchy) Print(root, 0, sb);
            return sb.ToString().TrimEnd();
        }
        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                Selectable sel = c as Selectable;
                if (c is Text) sb.Append(" \"").Append(((Text)c).text.Replace("\n", "\\n")).Append('"');
                else if (c is InputField)
                {
                    InputField f = (InputField)c;
                    sb.Append(" [input \"").Append(f.contentType == InputField.ContentType.Password ? new string('*', f.text.Length) : f.text).Append("\"]");
                }
                else if (c is Toggle) sb.Append(((Toggle)c).isOn ? " [x]" : " [ ]");
                else if (c is Button) sb.Append(" [button]");
                else if (c is Slider) sb.Append(" [slider ").Append(((Slider)c).value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
                if (sel != null && !sel.interactable) sb.Append(" (disabled)");
            }
            sb.AppendLine();
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeSelf && !child.m_Destroyed) Print(child.gameObject, depth + 1, sb);
        }
    }
}

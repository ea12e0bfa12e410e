/*
 * Stand-in for the host's input and inspector (not Unity itself): the console through which a
 * person plays. One command a line: press, release, click, drag, type, key, wait, show, get,
 * scene, quit. NAME is an active object's name; NAME#k picks the k-th (from 0) of that name, and
 * A/B/C walks children by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static GameObject pressed;
        static TextWriter Out => Debug.output;

        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && Execute(line)) { }
        }

        /// <summary>Runs one console line; false once it says quit.</summary>
        public static bool Execute(string line)
        {
            string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            string arg = w.Length > 1 ? w[1].Trim() : "";
            switch (w[0])
            {
                case "quit": return false;
                case "press": Press(arg); break;
                case "release": Release(arg); break;
                case "click": Press(arg); Release(arg); break;
                case "drag":
                    var d = arg.Split(' ');
                    Drag(d[0], float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
                    break;
                case "type":
                    var t = arg.Split(' ', 2);
                    var field = Resolve(t[0])?.GetComponent<InputField>();
                    if (field == null) Out.WriteLine("No input field " + t[0]); else field.text = t.Length > 1 ? t[1] : "";
                    break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "show": Out.WriteLine(Show(arg)); break;
                case "get": Out.WriteLine(Get(arg)); break;
                case "scene": Out.WriteLine(SceneTree()); break;
                default: Out.WriteLine("Unknown command: " + w[0]); break;
            }
            return true;
        }

        public static GameObject Resolve(string name)
        {
            string[] path = name.Split('/');
            string first = path[0];
            int k = 0, hash = first.LastIndexOf('#');
            if (hash > 0 && int.TryParse(first.Substring(hash + 1), out k)) first = first.Substring(0, hash);
            var g = Engine.Objects.Where(o => o.name == first && o.activeInHierarchy).Skip(k).FirstOrDefault();
            foreach (string part in path.Skip(1))
                g = g?.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == part && c.activeInHierarchy);
            return g;
        }

        public static Vector2 ScreenPoint(GameObject g)
        {
            bool ui = AncestorHas<Canvas>(g.transform);
            return ui ? (Vector2)g.transform.position : (Vector2)Camera.main.WorldToScreenPoint(g.transform.position);
        }

        static bool AncestorHas<T>(Transform t) where T : Component => t != null && (t.GetComponent<T>() != null || AncestorHas<T>(t.parent));

        static GameObject Target(string name)
        {
            var g = Resolve(name);
            if (g == null) Out.WriteLine("No active object " + name);
            return g;
        }

        static void Fire(GameObject g, EventTriggerType type, Vector2 at)
        {
            if (g != null && !g.destroyed) g.GetComponent<EventTrigger>()?.Fire(type, new PointerEventData(null) { position = at });
        }

        static void EndFrame() { Engine.Frame(); Input.Clear(); }

        /// <summary>Mouse button 0 down or up at the object's screen point (moved by offset), and its trigger.</summary>
        static Vector2 Pointer(GameObject g, bool down, Vector2 offset = default)
        {
            Vector2 p = ScreenPoint(g) + offset;
            Input.mousePosition = p;
            if (down) Input.mouseDown = true; else Input.mouseUp = true;
            Fire(g, down ? EventTriggerType.PointerDown : EventTriggerType.PointerUp, p);
            return p;
        }

        public static void Press(string name)
        {
            var g = Target(name);
            if (g == null) return;
            Pointer(g, true);
            pressed = g;
            EndFrame();
        }

        public static void Release(string name)
        {
            var g = Target(name);
            if (g == null) return;
            Vector2 p = Pointer(g, false);
            if (pressed == g)
            {
                Fire(g, EventTriggerType.PointerClick, p);
                // Only the button's enabled flag gates onClick here, while Unity's Button also
                // needs to be active and interactable before a click invokes it.
                if (g.GetComponent<Button>() is Button b && b.enabled) b.onClick.Invoke();
            }
            Fire(g, EventTriggerType.PointerExit, p);
            pressed = null;
            EndFrame();
        }

        /// <summary>
        /// Unlike a drag through Unity's event system, which also sends BeginDrag, Drag and EndDrag
        /// to an EventTrigger, this raises only PointerDown, then PointerUp at the point moved by
        /// (dx, dy), then PointerExit, with a frame after the press and after the release.
        /// </summary>
        public static void Drag(string name, float dx, float dy)
        {
            var g = Target(name);
            if (g == null) return;
            Pointer(g, true);
            EndFrame();
            Fire(g, EventTriggerType.PointerExit, Pointer(g, false, new Vector2(dx, dy)));
            EndFrame();
        }

        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            EndFrame();
            Input.keysUp.Add(key);
            EndFrame();
        }

        public static string Format(object v)
        {
            switch (v)
            {
                case null: return "null";
                case Object o: return o == null ? "null" : o.name;
                case string s: return "\"" + s + "\"";
                case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                case double f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                case UnityEventBase e: return "[" + string.Join(", ", e.persistentCalls.Select(c => Format(c.target) + "." + c.method)) + "]";
                case IEnumerable list when !(v is string):
                    var items = list.Cast<object>().ToList();
                    return "[" + string.Join(", ", items.Take(40).Select(Format)) + (items.Count > 40 ? ", …" : "") + "]";
                case Delegate _: return "(function)";
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static string Fields(object o, BindingFlags flags) =>
            string.Join(", ", o is Type t0 ? t0.GetFields(flags).Select(f => f.Name + "=" + Format(f.GetValue(null)))
                : o.GetType().GetFields(flags).Where(f => !f.IsInitOnly || f.FieldType.IsValueType || f.FieldType == typeof(string)).Select(f => f.Name + "=" + Format(f.GetValue(o))));

        public static string Show(string name)
        {
            var g = Resolve(name) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
            if (g == null) return "No object " + name;
            var t = g.transform;
            var s = new System.Text.StringBuilder();
            s.AppendLine($"{g.name} active={g.activeInHierarchy} position={t.position} localPosition={t.localPosition} scale={t.localScale} rotation={t.eulerAngles} size={((RectTransform)t).sizeDelta}");
            foreach (var c in g.components.Where(c => !(c is Transform)))
                s.AppendLine($"  {c.GetType().Name}{(c is Behaviour b && !b.enabled ? " (disabled)" : "")} {{ {Fields(c, BindingFlags.Instance | BindingFlags.Public)} }}");
            s.Append("  children: " + string.Join(", ", t.children.Select(c => c.name)));
            return s.ToString();
        }

        public static string Get(string typeName)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(x => x != null);
            return type == null ? "No type " + typeName : typeName + " { " + Fields(type, BindingFlags.Static | BindingFlags.Public) + " }";
        }

        /// <summary>Active objects as a tree, with their texts; repeated leaves are counted once.</summary>
        public static string SceneTree()
        {
            var s = new System.Text.StringBuilder("scene " + Engine.activeScene);
            string Label(Transform t) => t.name + (t.GetComponent<Text>() is Text x && x.text != "" ? " \"" + x.text + "\"" : "");
            void Tree(List<Transform> level, int depth)
            {
                var shown = level.Where(t => t.gameObject.activeInHierarchy).ToList();
                for (int i = 0; i < shown.Count; i++)
                {
                    int n = 1;
                    while (shown[i].childCount == 0 && i + n < shown.Count && shown[i + n].childCount == 0 && Label(shown[i + n]) == Label(shown[i])) n++;
                    s.Append("\n" + new string(' ', depth * 2) + Label(shown[i]) + (n > 1 ? " x" + n : ""));
                    Tree(shown[i].children.ToList(), depth + 1);
                    i += n - 1;
                }
            }
            Tree(Engine.Objects.Where(o => o.transform.parent == null).Select(o => o.transform).ToList(), 0);
            return s.ToString();
        }
    }
}

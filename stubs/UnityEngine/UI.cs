/*
 * Stand-in for Unity's UI, events and event system (not Unity itself): plain records for the
 * graphics, a GraphicRaycaster that hit-tests active graphics by their rectangles, UnityEvent with
 * persistent calls (target + method name) that Instantiate can point at clones, and a Button and
 * an EventTrigger that only the host's input calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public List<(Object target, string method)> persistentCalls = new List<(Object, string)>();

        public void AddPersistentListener(Object target, string method) => persistentCalls.Add((target, method));

        internal UnityEventBase Remap(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistentCalls = persistentCalls.Select(c => (map(c.target), c.method)).ToList();
            return copy;
        }

        protected void InvokePersistent(object arg, bool hasArg)
        {
            foreach (var (target, method) in persistentCalls.ToList())
            {
                if (target == null) continue;
                var candidates = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == method && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (hasArg ? 1 : 0) ? 0 : 1);
                var mi = candidates.FirstOrDefault(m => m.GetParameters().Length == 0 || arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
                if (mi == null) { Debug.LogError("No method " + method + " on " + target.GetType().Name); continue; }
                try { mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg, true);
            foreach (var l in listeners.ToList()) l(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// Ignores the event system argument; Unity's BaseEventData keeps it for its module and
        /// selection properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Unity's EventTrigger has no Add or Fire and is driven by the EventSystem. Here a type's
        /// listeners join its first existing entry, and nothing fires until the host calls Fire.
        /// </summary>
        public void Add(EventTriggerType type, Object target, string method)
        {
            var entry = triggers.FirstOrDefault(e => e.eventID == type);
            if (entry == null) triggers.Add(entry = new Entry { eventID = type });
            entry.callback.AddPersistentListener(target, method);
        }

        public void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (var e in triggers.Where(e => e.eventID == type).ToList()) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.UI
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum HorizontalWrapMode { Wrap, Overflow }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>Active graphics whose rectangle holds the point, topmost (drawn last) first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = transform.Walk().Select(t => t.gameObject)
                .Where(g => g.activeInHierarchy && g.GetComponents<Graphic>().Any(x => x.enabled && x.raycastTarget) && Contains(g.transform, eventData.position))
                .Reverse();
            resultAppendList.AddRange(hits.Select(g => new RaycastResult { gameObject = g }));
        }

        static bool Contains(Transform t, Vector2 p)
        {
            var size = Vector3.Scale(((RectTransform)t).sizeDelta, t.lossyScale);
            Vector3 c = t.position;
            // Tests an axis-aligned box centred on the position, ignoring the pivot and rotation
            // that Unity's raycaster accounts for; points on an edge count as inside.
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y) / 2;
        }
    }
}

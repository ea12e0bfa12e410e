/*
 * Stand-in for the Unity runtime (not Unity itself): keeps the scene's objects, sends the script
 * messages found by reflection, runs coroutines and the frame loop on a fixed 1/60 s game time,
 * clones objects for Instantiate, destroys them at the end of a frame and loads the scenes that
 * the start registers by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Game time moves by exactly this much each frame, whatever the wall clock does, unlike
        /// Unity, where each frame's delta follows real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        static string pendingScene;
        internal static string activeScene = "";
        internal static double time;
        internal static long frame;

        /// <summary>Called once a frame after coroutines (the tween stand-in hooks in here).</summary>
        public static event Action LateFrame;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        public static void MakePrefab(GameObject go)
        {
            foreach (var t in go.transform.Walk())
            {
                t.gameObject.isPrefab = true;
                Unregister(t.gameObject);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static void Unregister(GameObject go)
        {
            objects.Remove(go);
            if (byName.TryGetValue(go.name ?? "", out var list)) list.Remove(go);
        }

        internal static void Rename(GameObject go, string oldName, string newName)
        {
            if (go.isPrefab) return;
            if (oldName != null && byName.TryGetValue(oldName, out var list)) list.Remove(go);
            if (!byName.TryGetValue(newName ?? "", out list)) byName[newName ?? ""] = list = new List<GameObject>();
            list.Add(go);
        }

        internal static GameObject Find(string name)
        {
            // Only an exact name is matched, while Unity's GameObject.Find also takes a path
            // containing '/' and walks the hierarchy.
            if (name == null || !byName.TryGetValue(name, out var list)) return null;
            return list.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy);
        }

        internal static GameObject RootOf(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).transform.root.gameObject;

        // ---- messages -------------------------------------------------------------------------

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (name == "OnLevelWasLoaded" ? 1 : 0));
            return messages[(type, name)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            var m = Message(c.GetType(), name);
            if (m == null) return;
            // The return value is dropped, so a Start written as an IEnumerator only builds its
            // iterator and never runs its body here, while Unity starts such a Start as a
            // coroutine.
            try { m.Invoke(c, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isEnabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (var t in go.transform.Walk().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList()) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && mb.isEnabled) Send(mb, "OnDisable");
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        // ---- lifetime -----------------------------------------------------------------------

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isEnabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            // A Transform falls through to here and destroys its whole game object, whereas Unity
            // refuses to destroy a Transform and logs an error.
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var t in go.transform.Walk().ToList())
            {
                foreach (var comp in t.gameObject.components)
                    if (comp is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                foreach (var comp in t.gameObject.components) comp.destroyed = true;
                t.gameObject.destroyed = true;
                Unregister(t.gameObject);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        // ---- coroutines ---------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines)
                if (co.owner == owner && (routine == null || co.routine == routine)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            co.waitFor = co.routine.Current;
            // WaitForSecondsRealtime is counted in the same game time as WaitForSeconds, unlike
            // Unity, where it uses unscaled real time; any other yielded value, WaitForEndOfFrame
            // included, resumes on the next frame rather than at the end of the same one.
            if (co.waitFor is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (co.waitFor is WaitForSecondsRealtime r) co.resumeAt = time + r.seconds;
            else co.resumeAt = 0;
        }

        static bool Ready(Coroutine co)
        {
            if (co.lastFrame == frame) return false;
            // Only a yielded Coroutine is waited on; a bare IEnumerator yielded from a routine is
            // never run and just costs one frame, whereas Unity runs it as a nested coroutine.
            if (co.waitFor is Coroutine inner) return inner.done;
            return time + 1e-6 >= co.resumeAt;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame loop -----------------------------------------------------------------

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        /// <summary>Runs one frame: Start, Update, coroutines, tweens, destroys, a scene load.</summary>
        public static void Frame()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                var toStart = LiveBehaviours().Where(m => !m.started && m.awoken && m.isEnabled).ToList();
                if (toStart.Count == 0) break;
                foreach (var m in toStart)
                    if (!m.destroyed && !m.started && m.gameObject.activeInHierarchy) { m.started = true; Send(m, "Start"); }
            }
            // Only Update is sent, while Unity also sends FixedUpdate and LateUpdate, which
            // scripts never receive from this loop.
            foreach (var m in LiveBehaviours().ToList())
                if (m.started && m.isEnabled && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "Update");
            RunCoroutines();
            LateFrame?.Invoke();
            EndOfFrame();
            frame++;
            time += FrameTime;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        internal static void RequestScene(string name) => pendingScene = name;

        internal static int SceneIndex(string name) => sceneOrder.IndexOf(name);

        /// <summary>Destroys all but the kept roots, builds the scene, then wakes it.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered"); return; }
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
            coroutines.RemoveAll(c => c.done);
            activeScene = name;
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.Skip(first).ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Wake(c);
            // The index is the scene's place in the order RegisterScene first saw it, where Unity
            // passes the scene's build settings index.
            int index = SceneIndex(name);
            foreach (var m in LiveBehaviours().ToList())
                if (!m.destroyed) Send(m, "OnLevelWasLoaded", index);
        }

        /// <summary>Clears every object, coroutine and tween (for tests that start over).</summary>
        public static void Reset()
        {
            building = true;
            foreach (var go in objects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            building = false;
            objects.Clear();
            byName.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            activeScene = "";
            ResetHook?.Invoke();
        }

        public static event Action ResetHook;

        // ---- Instantiate --------------------------------------------------------------------

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
            }
            finally { building = wasBuilding; }
            if (!building && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { active = src.active };
            map[src] = go;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale;
            dt.localEulerAngles = st.localEulerAngles; dt.sizeDelta = st.sizeDelta;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).isEnabled = b.isEnabled;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>As Unity's serializer does for a scene's scripts: empty arrays, lists and strings, not null.</summary>
        internal static void SerializedDefaults(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null || typeof(Delegate).IsAssignableFrom(t.IsArray ? t.GetElementType() : t)) continue;
                // A field of a plain serializable class is left null here, while Unity's
                // serializer would fill it with a new instance.
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || typeof(UnityEventBase).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.Attributes.HasFlag(FieldAttributes.NotSerialized) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                if (CopyValue(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            switch (value)
            {
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case UnityEventBase e: result = e.Remap(x => x != null && map.TryGetValue(x, out var y) ? y : x); return true;
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), map, out var e2); arr.SetValue(e2, i); }
                    result = arr; return true;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) { CopyValue(item, map, out var e3); list.Add(e3); }
                    result = list; return true;
                case string _: return true;
            }
            // A reference to a plain class instance gives false, so the clone keeps its own field
            // initializer value, while Unity's Instantiate deep-copies a field of a [Serializable]
            // class.
            return value.GetType().IsValueType;
        }
    }
}

// Stand-in for the Unity player loop: the host's API (Player.Step, Player.Reset, Player.selected) and
// the engine's life cycle, messages, coroutines, destroys, tags and layers, Time, Debug, Screen and
// Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host: runs frames and clears the world between runs.</summary>
    public static class Player
    {
        /// <summary>The editor's selection: OnDrawGizmosSelected is sent to it and its children.</summary>
        public static GameObject selected;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void Reset()
        {
            List<GameObject> all = Engine.objects.ToList();
            List<Behaviour> behaviours = all.SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (Behaviour b in behaviours.Where(b => b.live)) { b.live = false; Engine.Send(b, "OnDisable"); }
            foreach (Behaviour b in behaviours.Where(b => b.awoken)) Engine.Send(b, "OnDestroy");
            foreach (GameObject g in Engine.objects.ToList())
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.pendingDestroy.Clear();
            Engine.hovered = Engine.pressed = null;
            selected = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
            Gizmos.drawn.Clear();
            Physics.touching.Clear();
            SceneManagement.SceneManager.Clear();
            Engine.Resetting?.Invoke();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static GameObject hovered, pressed;
        internal static int buildingScene;
        internal static Action Resetting;
        static long tick;
        static int suspend;

        internal static int CurrentSceneHandle => buildingScene != 0 ? buildingScene : SceneManagement.SceneManager.GetActiveScene().handle;

        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            SceneManagement.SceneManager.ProcessPending();
            FlushDestroys();
            for (List<Behaviour> fresh; (fresh = Live().Where(b => !b.started).ToList()).Count > 0;)
                foreach (Behaviour b in fresh)
                    if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            // This stub runs exactly one FixedUpdate per frame. Unity runs as many fixed steps as
            // the elapsed time requires, which can be none or several in one frame.
            Broadcast("FixedUpdate");
            Physics.Simulate();
            Resume(typeof(WaitForFixedUpdate));
            MouseMessages();
            Broadcast("Update");
            Resume(null);
            Broadcast("LateUpdate");
            Gizmos.drawn.Clear();
            Broadcast("OnDrawGizmos");
            if (Player.selected)
                foreach (Behaviour b in Player.selected.GetComponentsInChildren<Behaviour>()) Send(b, "OnDrawGizmosSelected");
            Resume(typeof(WaitForEndOfFrame));
            FlushDestroys();
            Input.EndFrame();
        }

        static IEnumerable<Behaviour> Live() =>
            objects.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>().Where(b => b.live);

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live().ToList())
                if (b.live && b.started) Send(b, message);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Sends a message by name, as Unity does: private methods too, the most derived first.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour mb) || target.destroyed) return;
            var key = (target.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                if (method.Invoke(target, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            // As Unity's serializer does, serialized fields of serializable classes, lists and arrays are never null.
            foreach (FieldInfo f in SerializedFields(type).Where(f => f.GetValue(c) == null))
            {
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && t.IsSerializable && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
            go.components.Add(c);
            return c;
        }

        /// <summary>Awake, OnEnable and OnDisable after a change of activation, parent or enabled.</summary>
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (suspend > 0 || !go) return;
            foreach (Component c in only != null ? new[] { only } : go.components.ToArray())
            {
                if (!(c is Behaviour b) || !b || b.gameObject != go) continue;
                if (go.activeInHierarchy && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
                bool live = go.activeInHierarchy && b.enabled && !b.destroyed;
                if (live && !b.live) { b.live = true; Send(b, "OnEnable"); }
                else if (!live && b.live) { b.live = false; Send(b, "OnDisable"); }
                if (!go.activeInHierarchy) StopCoroutines(b);
            }
            if (only == null)
                foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == b)) c.done = true;
        }

        internal static GameObject Clone(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            suspend++;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent == null || worldPositionStays)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
                copy.transform.localScale = source.transform.lossyScale;
            }
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            suspend--;
            Refresh(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = Attach(copy, c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Events.UnityEventBase e: return e.Copy();
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(Remap(item, map));
                    return l;
                default: return value;
            }
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                List<Object> list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyComponent(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c) DestroyComponent(c);
            o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                StopCoroutines(b);
            }
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
            if (c.done || !c.owner || !c.routine.MoveNext()) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.tick = tick;
            c.frame = Time.frameCount;
        }

        static void Resume(Type kind)
        {
            long start = ++tick;
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (c.tick >= start || c.wait?.GetType() != kind || (kind == null && c.frame >= Time.frameCount)) continue;
                Advance(c);
            }
        }

        static void MouseMessages()
        {
            Camera cam = Camera.main;
            GameObject over = null;
            if (cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
                over = hit.collider.gameObject;
            if (hovered != over)
            {
                if (hovered) SendAll(hovered, "OnMouseExit");
                hovered = over;
                if (over) SendAll(over, "OnMouseEnter");
            }
            if (over) SendAll(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0)) { pressed = over; if (over) SendAll(over, "OnMouseDown"); }
            // Only OnMouseEnter, OnMouseOver, OnMouseExit, OnMouseDown and OnMouseUpAsButton are
            // sent here. Unity also sends OnMouseDrag while the button is held, and OnMouseUp to
            // the pressed object wherever the button is released.
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed && pressed == over) SendAll(over, "OnMouseUpAsButton");
                pressed = null;
            }
        }

        internal static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToList()) Send(c, message, args);
        }
    }

    /// <summary>Tags and layers from ProjectSettings/TagManager.asset beside the built assemblies.</summary>
    internal static class Tags
    {
        internal static readonly HashSet<string> tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        internal static readonly string[] layers = new string[32];

        static Tags()
        {
            string section = null;
            int layer = 0;
            foreach (string raw in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
            {
                string line = raw.Trim();
                if (line.EndsWith(":")) { section = line; continue; }
                if (!line.StartsWith("-")) { section = null; continue; }
                string value = line.Substring(1).Trim();
                if (section == "tags:") tags.Add(value);
                else if (section == "layers:" && layer < 32) layers[layer++] = value;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This stub fixes deltaTime at 0.02 every frame, and fixedDeltaTime can only be read. In
        /// Unity, deltaTime is the measured duration of the last frame, and fixedDeltaTime defaults
        /// to 0.02 but can be set.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// These methods write to standard output with a text prefix. Unity writes log messages to
        /// its own console and log file instead.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Screen
    {
        /// <summary>
        /// The width and height are fixed at 1920 by 1080 here. Unity reports the actual size of
        /// the game window or screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }
}

// Stand-in for the Unity engine (headless): the player loop that the start program drives. It sends
// the messages, runs coroutines, steps the plain physics, destroys at the end of the frame and loads
// the scenes that the start program registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<GameObject> building;
        static string sceneToLoad;

        /// <summary>Errors thrown by scripts: logged and kept, as the engine goes on after them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Everything is destroyed and the clock, input and prefs start again (prefs in memory).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            foreach (var so in assets) so.destroyed = true;
            assets.Clear(); coroutines.Clear(); destroyQueue.Clear(); Errors.Clear();
            sceneToLoad = null; QuitRequested = false;
            Time.frame = 0;
            Input.Reset();
            Physics2D.gravity = new Vector2(0, -9.81f);
            Physics2D.touching.Clear();
            PlayerPrefs.Open(null);
            Application.OpenedUrls.Clear();
            AndroidJavaObject.Reset();
        }

        /// <summary>Destroys all but the objects kept on load, builds the scene, then wakes it in creation order.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in objects.Where(o => !o.transform.root.gameObject.keepOnLoad).ToArray()) DestroyNow(go);
            building = new List<GameObject>();
            try { scenes[name](); }
            finally
            {
                var built = building;
                building = null;
                foreach (var go in built) Wake(go);
            }
        }

        internal static void RequestScene(string name) { sceneToLoad = name; }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>One frame: input edges, Start, Update, coroutines, physics, destroys, scene load.</summary>
        public static void Frame()
        {
            Time.frame++;
            Input.NextFrame();
            foreach (var mb in Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (var mb in Behaviours().Where(b => b.started).ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var co in coroutines.ToList()) Step(co);
            coroutines.RemoveAll(c => c.finished);
            // Physics here steps once per frame, after Update and the coroutines, and no
            // FixedUpdate or LateUpdate message is ever sent. Unity runs physics and FixedUpdate
            // on its fixed timestep before Update, zero or more times a frame, and it sends
            // LateUpdate after the coroutines.
            Physics2D.Step();
            FlushDestroyed();
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>());

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var go in Hierarchy(child.gameObject)) yield return go;
        }

        /// <summary>Root objects in creation order and their children in sibling order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => objects.Where(o => o.transform.parent is null).ToList().SelectMany(Hierarchy);

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            return messageCache[(type, name)] = found;
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            var method = FindMessage(mb.GetType(), message);
            if (method == null) return null;
            try { return method.Invoke(mb, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- lifetime ----

        internal static void Created(GameObject go) { building?.Add(go); }

        internal static void Added(Component c)
        {
            if (building == null && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive || building != null) return;
            foreach (var o in Hierarchy(go).ToList())
            {
                if (!o.activeSelf) continue;
                if (wasActive)
                {
                    foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabledValue && mb.awoken) Send(mb, "OnDisable");
                    coroutines.RemoveAll(c => c.owner.go == o);
                }
                else Wake(o);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // While a scene or a clone is being built, Destroy removes the object at once in this
            // stub. Unity always waits until after the current frame's update loop.
            if (building != null) DestroyNow(obj);
            else destroyQueue.Add(obj);
        }

        static void FlushDestroyed()
        {
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var obj in queue) DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledValue && mb.go.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform)) c.go.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield; a nested IEnumerator runs at once and its parent goes on when it ends.</summary>
        static void Step(Coroutine co)
        {
            if (co.finished || co.steppedFrame == Time.frame) return;
            if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.finished = true; return; }
            if (co.waitUntil != null)
            {
                if (!co.waitUntil()) return;
                co.waitUntil = null;
            }
            co.steppedFrame = Time.frame;
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e) { Report(e); co.finished = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                var current = co.stack.Peek().Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine other) co.waitUntil = () => other.finished;
                else if (current is WaitForSeconds wait)
                {
                    float until = Time.time + wait.seconds;
                    co.waitUntil = () => Time.time >= until - 1e-4f;
                }
                else if (current is AsyncOperation op) co.waitUntil = () => op.isDone;
                return;
            }
            co.finished = true;
        }

        // ---- Instantiate ----

        /// <summary>Clones the whole hierarchy; references inside it point at the clones.</summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var created = new List<GameObject>();
            var savedBuilding = building;
            building = created;
            try { CloneObject(source, null, map, pairs); }
            finally { building = savedBuilding; }

            foreach (var (from, to) in pairs)
            {
                if (from is MonoBehaviour)
                {
                    ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
                    for (var t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (IsSerialized(f)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
                else
                {
                    for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.Name != nameof(Component.go)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }

            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (building != null) building.AddRange(created);
            else foreach (var go in created) Wake(go);
            return map[original];
        }

        static void CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { activeSelfValue = source.activeSelfValue };
            map[source] = go;
            var st = source.transform;
            Transform tr = go.transform;
            if (st.GetType() != typeof(Transform)) tr = (Transform)go.AddComponent(st.GetType());
            tr.localPosition = st.localPosition; tr.localRotation = st.localRotation; tr.localScale = st.localScale;
            map[st] = tr;
            if (parent != null) { tr.parentTransform = parent; parent.children.Add(tr); }
            foreach (var c in source.components.Skip(1))
            {
                var copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.CloneComponent();
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.children) CloneObject(child.gameObject, tr, map, pairs);
        }

        static bool IsSerialized(FieldInfo f) =>
            !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Events.UnityEventBase e: return e.CloneFor(target => target is Object t && map.TryGetValue(t, out var c) ? c : target);
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                default: return value;
            }
        }
    }
}

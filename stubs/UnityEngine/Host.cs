// Plain stand-in for the Unity player loop, scene loading, Resources and the serializer, written for
// this project's callers. EngineHost is the host's side (the editor and player that the real engine
// is): the example and the tests build prefabs and scenes through it and advance frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static bool loading;
        internal static string pendingScene, activeScene = "";
        internal static int frameCount;

        public static string PersistentDataPath = System.IO.Path.GetTempPath();
        public static bool QuitRequested;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static readonly List<(Vector3 from, Vector3 to)> GizmoLines = new List<(Vector3, Vector3)>();

        /// <summary>A root object outside every scene, as a prefab asset is: it gets no messages,
        /// is not found and is not destroyed by loads; what is parented under it is outside too.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray()) { prefab = true };
            foreach (var type in components.Where(t => t != typeof(RectTransform))) go.AddComponent(type);
            return go;
        }

        public static void AddResource(string path, Object prefab) => resources[path] = prefab;
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        /// <summary>Runs the build as a scene load does: the objects it makes get Awake and
        /// OnEnable once all of them exist, with the values the build gave them.</summary>
        public static void Build(Action build)
        {
            var outer = loading;
            loading = true;
            try { build(); }
            finally { loading = outer; }
            if (outer) return;
            var wake = pendingWake.ToList();
            pendingWake.Clear();
            foreach (var b in wake)
                if (!b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Unregister(GameObject go) => objects.Remove(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => o.InScene).ToList();

        internal static void Wake(MonoBehaviour b)
        {
            if (loading && !b.awoken)
            {
                pendingWake.Add(b);
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                b.SendMessageToSelf("Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) b.SendMessageToSelf("OnEnable");
        }

        internal static void WakeTree(GameObject go, bool subtree)
        {
            foreach (var t in subtree ? go.transform.Subtree() : new[] { go.transform })
                if (t.gameObject.InScene && t.gameObject.activeInHierarchy)
                    foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Wake(b);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null) destroys.Add((obj, Time.time + delay));
        }

        /// <summary>One frame of the player loop, advancing time by dt seconds (scaled by
        /// Time.timeScale for the game, unscaled for the rest).</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var b in Live())
                if (!b.started && !b.destroyed)
                {
                    b.started = true;
                    b.SendMessageToSelf("Start");
                }
            foreach (var b in Live()) if (b.started) b.SendMessageToSelf("Update");
            RunCoroutines(false);
            DG.Tweening.DOTween.Step(Time.deltaTime, dt);
            foreach (var b in Live()) if (b.started) b.SendMessageToSelf("LateUpdate");
            // Trigger messages are sent here, after LateUpdate; in Unity they come from the
            // physics step, which runs before Update.
            CheckTriggers();
            Render();
            RunCoroutines(true);
            // Timed destroys run here, after rendering and the end-of-frame coroutines; Unity
            // destroys objects after the Update loop of the frame but before rendering.
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                Object.DestroyImmediate(d.target);
            }
            if (pendingScene != null) LoadPending();
        }

        static List<MonoBehaviour> Live() => SceneObjects().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();

        static void LoadPending()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in SceneObjects().Where(o => o.transform.parent == null && !o.keptOnLoad)) go.DestroyNow();
            touching.Clear();
            activeScene = name;
            Build(() => SceneManager.RaiseLoaded(name));
        }

        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
            public int frame;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c)) coroutines.Add(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.RemoveAll(c => c.owner == (object)owner);

        /// <summary>Moves the routine to its next yield; false once it has ended.</summary>
        static bool Advance(Coroutine c)
        {
            if (!c.routine.MoveNext()) return false;
            c.frame = frameCount;
            // Any other yielded value, including an IEnumerator or a Coroutine, just waits one
            // frame here; Unity runs a yielded routine and waits for it to end.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                var waitsForEnd = c.routine.Current is WaitForEndOfFrame;
                if (waitsForEnd != endOfFrame) continue;
                if (!waitsForEnd && (c.frame == frameCount || Time.time < c.resumeAt)) continue;
                coroutines.Remove(c);
                if (Advance(c)) coroutines.Add(c);
            }
        }

        /// <summary>Sends OnTriggerEnter when a trigger and another collider, one of the two with a
        /// Rigidbody, start to overlap, and OnTriggerExit when they part.</summary>
        static void CheckTriggers()
        {
            var colliders = SceneObjects().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders.Where(c => c.isTrigger))
                foreach (var b in colliders)
                {
                    if (a == b || (b.isTrigger && b.GetHashCode() < a.GetHashCode())) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    // Overlap is tested on the axis-aligned bounds only, not on the collider
                    // shapes that Unity's physics uses.
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in touching.ToList())
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled &&
                    pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Notify("OnTriggerExit", pair.Item1, pair.Item2);
            foreach (var pair in now.ToList())
                if (!touching.Contains(pair) && pair.Item1.enabled && pair.Item2.enabled)
                    Notify("OnTriggerEnter", pair.Item1, pair.Item2);
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(string message, Collider a, Collider b)
        {
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) m.SendMessageToSelf(message, b);
            foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) m.SendMessageToSelf(message, a);
        }

        /// <summary>Each active renderer is rendered by each enabled camera: OnWillRenderObject
        /// runs with Camera.current set.</summary>
        static void Render()
        {
            var scene = SceneObjects().Where(o => o.activeInHierarchy).ToList();
            var cameras = scene.SelectMany(o => o.components.OfType<Camera>()).Where(c => c.enabled).ToList();
            // Each renderer gets OnWillRenderObject for each enabled camera, whether or not that
            // camera sees it; Unity sends it only for cameras the object is visible to.
            foreach (var r in scene.SelectMany(o => o.components.OfType<Renderer>()).ToList())
                foreach (var cam in cameras)
                {
                    Camera.current = cam;
                    foreach (var m in r.gameObject.components.OfType<MonoBehaviour>().ToList()) m.SendMessageToSelf("OnWillRenderObject");
                    Camera.current = null;
                }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) =>
            EngineHost.resources.TryGetValue(path, out var found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
    }

    /// <summary>What Unity's serializer does for the callers: fills the defaults of a new
    /// component's serialized fields and deep-copies them on Instantiate.</summary>
    static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Public or [SerializeField] fields; every field of the stand-in's own
        /// components, which keep their state in plain fields and properties.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static void FillDefaults(object obj, int depth)
        {
            // Nesting stops past depth 7 here; Unity's serializer stops at depth 10.
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                var t = f.FieldType;
                if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    FillDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject Copy(GameObject from, Transform parent)
            {
                var to = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { layer = from.layer };
                map[from] = to;
                if (!from.activeSelf) to.SetActive(false);
                if (parent != null) to.transform.SetParent(parent, false);
                foreach (var c in from.components)
                {
                    var copy = c is Transform ? to.transform : to.AddCopy(c.GetType());
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
                foreach (Transform child in from.transform) Copy(child.gameObject, to.transform);
                return to;
            }
            var root = Copy(source, null);
            foreach (var (from, to) in pairs)
            {
                if (from is Transform t)
                {
                    var tt = (Transform)to;
                    tt.localPosition = t.localPosition;
                    tt.localEulerAngles = t.localEulerAngles;
                    tt.localScale = t.localScale;
                    if (t is RectTransform r) ((RectTransform)tt).sizeDelta = r.sizeDelta;
                    continue;
                }
                foreach (var f in SerializedFields(from.GetType()))
                {
                    var value = f.GetValue(from);
                    var copy = CopyValue(value, map, 0);
                    if (copy != null || value == null) f.SetValue(to, copy);
                }
            }
            return root;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e: return e.CloneFor(target => map.TryGetValue(target, out var m) ? m : target);
                case Array a when a.Rank == 1:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return array;
                case IList l when IsList(l.GetType()):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, map, depth));
                    return list;
            }
            var type = value.GetType();
            if (!IsSerializableClass(type) || depth > 7) return type.IsValueType || value is string ? value : null;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Only Single is defined here; Unity's enum also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>Raised when a load has replaced the scene; the host builds the scene here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };

        /// <summary>Takes effect at the end of the frame, as Unity's does.</summary>
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}

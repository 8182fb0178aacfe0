// Plain stand-in for the Unity engine's object model, written for this project's callers:
// objects that compare equal to null once destroyed, game objects with components and a transform
// hierarchy, behaviours that get their messages by reflection, and Instantiate as the serializer's
// deep copy. The frame loop, scenes and the host's calls are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's objects, game objects, components and transforms in plain C#, with messages
    /// found by reflection and Instantiate copying through the project's serializer, and it departs
    /// from Unity at the points noted.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// ToString gives the bare name here, while Unity's gives the name followed by the type in
        /// parentheses, such as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Copies the original's whole hierarchy; the clone keeps the original's local
        /// values under the given parent and gets its messages (Awake, OnEnable) where active.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or Component can be copied here: any other Object, such as a
            // ScriptableObject, fails this cast with an InvalidCastException, while Unity's
            // Instantiate clones it.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Serializer.CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            EngineHost.WakeTree(clone, true);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);

        public static void DestroyImmediate(Object obj)
        {
            // A Transform falls through to the last branch and is only marked destroyed, so it
            // compares equal to null while its game object lives on; Unity refuses to destroy a
            // Transform and logs an error instead.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
            else if (obj != null) obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.transform.parent == null) go.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Objects of active game objects in the loaded scenes, in creation order.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab, keptOnLoad;
        bool active = true;
        public int layer;

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.owner = this;
            this.components.Add(transform);
            EngineHost.Register(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        /// <summary>In a scene: not destroyed and not under a prefab root.</summary>
        internal bool InScene => !destroyed && !transform.root.gameObject.prefab;

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = transform.Subtree().ToDictionary(t => t, t => t.gameObject.activeInHierarchy);
            active = value;
            foreach (var pair in before)
            {
                var go = pair.Key.gameObject;
                if (go.activeInHierarchy == pair.Value || !go.InScene) continue;
                if (value) EngineHost.WakeTree(go, false);
                else
                    foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (b.enabled && b.awoken) b.SendMessageToSelf("OnDisable");
                        EngineHost.StopCoroutines(b);
                    }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            Serializer.FillDefaults(component, 0);
            components.Add(component);
            if (component is MonoBehaviour b && InScene && activeInHierarchy) EngineHost.Wake(b);
            return component;
        }

        internal Component AddCopy(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);

        /// <summary>
        /// Inactive children are searched too here, unlike Unity's GetComponentInChildren without
        /// includeInactive, which skips components on inactive game objects.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            transform.Subtree().Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>Calls the method of that name on every behaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            // When no behaviour has the method, nothing happens here, while Unity's SendMessage by
            // default logs an error that the message had no receiver.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.SendMessageToSelf(methodName);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour b && InScene)
            {
                if (activeInHierarchy && b.enabled && b.awoken) b.SendMessageToSelf("OnDisable");
                if (b.awoken) b.SendMessageToSelf("OnDestroy");
                EngineHost.StopCoroutines(b);
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.Cast<Transform>().ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.Where(c => !(c is Transform)).ToList()) RemoveComponent(c);
            transform.SetParent(null, false);
            transform.destroyed = true;
            destroyed = true;
            EngineHost.Unregister(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.InScene && gameObject.activeInHierarchy)
                    b.SendMessageToSelf(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the named IEnumerator method at once up to its first yield; the frame
        /// loop resumes it.</summary>
        public void StartCoroutine(string methodName)
        {
            // Nothing is returned here, where Unity returns a Coroutine; and a name with no
            // zero-parameter method leaves method null, so the next line throws a
            // NullReferenceException where Unity logs that the coroutine could not be started.
            var method = Messages.Find(GetType(), methodName, 0);
            EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        internal void SendMessageToSelf(string name, params object[] args)
        {
            // As in Unity, a script's exception is logged and the frame goes on.
            try { Messages.Find(GetType(), name, args.Length)?.Invoke(this, args); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string, int), System.Reflection.MethodInfo> cache = new Dictionary<(Type, string, int), System.Reflection.MethodInfo>();

        /// <summary>A method of that name and parameter count, public or private, on the type or
        /// its bases.</summary>
        internal static System.Reflection.MethodInfo Find(Type type, string name, int parameters)
        {
            if (cache.TryGetValue((type, name, parameters), out var found)) return found;
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                                         System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return cache[(type, name, parameters)] = found;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Subtree() =>
            new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));

        public Quaternion localRotation
        {
            get => Quaternion.Euler(localEulerAngles);
            set => localEulerAngles = value.eulerAngles;
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => parentTransform == null ? localEulerAngles : rotation.eulerAngles;
            set
            {
                if (parentTransform == null) localEulerAngles = value;
                else rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var wasActive = gameObject.activeInHierarchy;
            var world = (position, rotation, lossyScale);
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent != null) gameObject.keptOnLoad = false;
            if (worldPositionStays)
            {
                position = world.position;
                rotation = world.rotation;
                var p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(world.lossyScale.x / p.x, world.lossyScale.y / p.y, world.lossyScale.z / p.z);
            }
            if (!wasActive && gameObject.activeInHierarchy && gameObject.InScene)
                EngineHost.WakeTree(gameObject, true);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

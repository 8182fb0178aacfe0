// Plain stand-in for the rest of the Unity engine that this project's scripts call: logging,
// application, JSON, random numbers, gizmos, input, attributes, and cameras, audio, particles,
// animations, lights and renderers as plain components (the renderer and the audio device are not
// rebuilt: a screenshot is a blank image and a played source only records that it plays).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always true here; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Always LinuxPlayer here, whatever the machine; Unity reports the platform the player
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        /// <summary>
        /// Only sets a flag for the host to read; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>JSON of the public and [SerializeField] fields, as Unity's serializer sees them.</summary>
    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Serialized(Type t) =>
            t.GetFields(Fields).Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))));

        public static string ToJson(object obj) => Write(obj).ToJsonString();

        static JsonNode Write(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case int or long or float or double: return JsonValue.Create(Convert.ToDouble(value));
                case IList list: return new JsonArray(list.Cast<object>().Select(Write).ToArray());
            }
            var node = new JsonObject();
            foreach (var f in Serialized(value.GetType())) node[f.Name] = Write(f.GetValue(value));
            return node;
        }

        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        static object Read(JsonNode node, Type type)
        {
            if (node == null) return null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, (int)node.GetValue<double>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node.AsArray().Select(n => Read(n, element)).ToList();
                var list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                    if (list is Array a) a.SetValue(items[i], i); else list.Add(items[i]);
                return list;
            }
            var obj = Activator.CreateInstance(type, true);
            foreach (var f in Serialized(type))
                if (node.AsObject().TryGetPropertyValue(f.Name, out var child)) f.SetValue(obj, Read(child, f.FieldType));
            return obj;
        }
    }

    /// <summary>xorshift128 generator; its state can be read and set back to replay a sequence.</summary>
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal uint s0, s1, s2, s3;
        }

        static State current = Seeded((uint)Environment.TickCount);

        static State Seeded(uint seed)
        {
            var s = new State { s0 = seed };
            s.s1 = s.s0 * 1812433253u + 1;
            s.s2 = s.s1 * 1812433253u + 1;
            s.s3 = s.s2 * 1812433253u + 1;
            return s;
        }

        public static State state { get => current; set => current = value; }
        public static void InitState(int seed) => current = Seeded((uint)seed);

        static uint Next()
        {
            uint t = current.s0 ^ (current.s0 << 11);
            current.s0 = current.s1;
            current.s1 = current.s2;
            current.s2 = current.s3;
            current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
            return current.s3;
        }

        /// <summary>From 0 to 1, both included.</summary>
        public static float value => Next() / (float)uint.MaxValue;

        /// <summary>The max is excluded; max not above min gives min.</summary>
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
        public static float Range(float min, float max) => min + value * (max - min);
    }

    /// <summary>Keeps the lines drawn in EngineHost.GizmoLines; spheres are not kept.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) => EngineHost.GizmoLines.Add((from, to));
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode { P }

    public static class Input
    {
        /// <summary>True in the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class ScreenCapture
    {
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Writes a blank PNG under the persistent data path: there is no renderer.</summary>
        public static void CaptureScreenshot(string filename) =>
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, filename), blankPng);
    }

    [Flags] public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public static Camera current { get; internal set; }
        /// <summary>
        /// Picks the first enabled camera found, with no tag check; Unity's Camera.main is the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled);
        public DepthTextureMode depthTextureMode { get; set; }
        public int pixelWidth => EngineHost.ScreenWidth;
        public int pixelHeight => EngineHost.ScreenHeight;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// With no clip or audio device, isPlaying stays true once set; in Unity it turns false
        /// when the clip ends or the source is stopped.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Animation : Behaviour
    {
        string playing;
        /// <summary>
        /// Any name plays and returns true; Unity's Play returns false when the clip is not in the
        /// component.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
    }

    public class Light : Behaviour { }

    /// <summary>
    /// Has no enabled flag, unlike Unity's Renderer, so the host's render step reaches every
    /// renderer on an active object.
    /// </summary>
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Keys joined by straight lines (no tangents), held flat past the ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class Material : Object { }
    public class Sprite : Object { }
}

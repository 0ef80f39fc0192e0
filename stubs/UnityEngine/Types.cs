// Stand-in for the Unity engine's value types, device and platform classes (Vector, Quaternion, Color,
// Random, Debug, Application, Screen, SystemInfo, PlayerPrefs, JsonUtility, Input) and its assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360.0, s = Math.Sin(half);
            double len = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len == 0) return identity;
            return new Quaternion((float)(axis.x / len * s), (float)(axis.y / len * s), (float)(axis.z / len * s), (float)Math.Cos(half));
        }
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));
        }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        /// <summary>The angle about z in degrees, 0 to 360 (the board's rotations are all about z).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double angle = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (y * y + z * z)) * 180.0 / Math.PI;
                return new Vector3(0f, 0f, (float)((angle % 360 + 360) % 360));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(html) || html[0] != '#') return false;
            string hex = html.Substring(1);
            // Only #RRGGBB and #RRGGBBAA are read here; Unity also accepts the short #RGB and
            // #RGBA forms and color names such as red, which this stub rejects with black and
            // false.
            if (hex.Length != 6 && hex.Length != 8) return false;
            try
            {
                float Channel(int i) { return Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f; }
                color = new Color(Channel(0), Channel(1), Channel(2), hex.Length == 8 ? Channel(3) : 1f);
                return true;
            }
            catch (FormatException) { return false; }
        }
        public static string ToHtmlStringRGB(Color c)
        {
            int Byte(float v) { return (int)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f); }
            return Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2");
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        /// <summary>Values that the next Range(int, int) calls return first (tests script the dice with it).</summary>
        public static readonly Queue<int> queued = new Queue<int>();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max)
        {
            if (queued.Count > 0) return queued.Dequeue();
            return max <= min ? min : generator.Next(min, max);
        }
        /// <summary>
        /// The result lies in [min, max) because NextDouble never reaches 1, whereas Unity's float
        /// Range can also return max itself.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
        /// <summary>
        /// Unity picks a point anywhere inside the sphere of radius 1; this stub fills a cube of
        /// half-side 0.57 instead, whose corners sit at 0.57 × √3 ≈ 0.99, so along an axis no point
        /// lies farther out than 0.57.
        /// </summary>
        public static Vector3 insideUnitSphere { get { return new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)) * 0.57f; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed to false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("WARNING: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Platform, version and isEditor are fixed values here, where Unity reports the running
        /// player and its build settings.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; }
        /// <summary>The device's network; reachable unless the setting GAME_OFFLINE=1 says not (the host's
        /// `network on|off` and tests switch it).</summary>
        public static NetworkReachability internetReachability
        {
            get { return reachability; }
            // Unity's internetReachability can only be read and has no change event; here setting
            // it raises NetworkChanged, with false only for NotReachable, and setting the value it
            // already holds raises nothing.
            set { if (reachability == value) return; reachability = value; NetworkChanged?.Invoke(value != NetworkReachability.NotReachable); }
        }
        static NetworkReachability reachability = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Raised when the device's network goes or comes back: connections drop with it.</summary>
        public static event Action<bool> NetworkChanged;
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>Set when the game asks to quit; the host then ends.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Console.Out.WriteLine("[device] quit"); }
        public static void OpenURL(string url) { openedUrls.Add(url); Console.Out.WriteLine("[device] open URL " + url); }
    }

    public static class Handheld
    {
        public static int vibrations;
        public static void Vibrate() { vibrations++; Console.Out.WriteLine("[device] vibrate"); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait size, where Unity reports the actual screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return "Android (stand-in)"; } }
        public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "stand-in-device-0001"; } }
    }

    /// <summary>Key/value store kept in a JSON file (setting GAME_PREFS, else playerprefs.json).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonNode> values;
        static string file = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json";
        public static string path { get { return file; } set { file = value; values = null; } }

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, JsonNode>();
                    if (File.Exists(file) && JsonNode.Parse(File.ReadAllText(file)) is JsonObject stored)
                        foreach (var pair in stored) values[pair.Key] = pair.Value?.DeepClone();
                }
                return values;
            }
        }
        /// <summary>
        /// Each set or delete writes the whole file at once, where Unity keeps changes in memory
        /// until Save is called or the player quits.
        /// </summary>
        static void Set(string key, JsonNode value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void Save()
        {
            JsonObject all = new JsonObject();
            foreach (var pair in Values) all[pair.Key] = pair.Value?.DeepClone();
            File.WriteAllText(file, all.ToJsonString());
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out int i) ? i : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out string s) ? s : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }
    }

    /// <summary>Public (and [SerializeField]) fields of [Serializable] types to and from JSON, as Unity does.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return obj == null ? "" : ToNode(obj).ToJsonString(); }
        public static T FromJson<T>(string json) { return (T)FromNode(JsonNode.Parse(json), typeof(T)); }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));
        }

        static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                // Every reference to an engine object is written with instanceID 0, where Unity
                // writes that object's own ID; FromNode reads such fields back as null.
                case Object o: return new JsonObject { ["instanceID"] = 0 };
                case IList list:
                    JsonArray array = new JsonArray();
                    foreach (object item in list) array.Add(ToNode(item));
                    return array;
            }
            if (value.GetType().IsPrimitive || value is decimal) return JsonValue.Create(Convert.ToDouble(value));
            JsonObject result = new JsonObject();
            foreach (FieldInfo f in Fields(value.GetType())) result[f.Name] = ToNode(f.GetValue(value));
            return result;
        }

        static object FromNode(JsonNode node, Type type)
        {
            if (type == typeof(string)) return node?.GetValue<object>()?.ToString();
            if (node == null || typeof(Object).IsAssignableFrom(type)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(FromNode(items[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray()) list.Add(FromNode(item, type.GetGenericArguments()[0]));
                return list;
            }
            object result = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
                if (node is JsonObject o && o.TryGetPropertyValue(f.Name, out JsonNode v)) f.SetValue(result, FromNode(v, f.FieldType));
            return result;
        }
    }

    public enum KeyCode { None, Escape, Return, Space }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        /// <summary>The host's `key` command: the key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { pressedKeys.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return pressedKeys.Contains(key); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
    }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute, isPlaying;
        public AudioClip clip;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty body; Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public bool enabled = true;
    }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
    public abstract class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public class Animation : Behaviour
    {
        public readonly List<string> clips = new List<string>();
        public string playing;
        /// <summary>
        /// Always returns true and records the name even when no clip of that name was added; Unity
        /// returns false when it has no clip to play.
        /// </summary>
        public bool Play(string clip) { playing = clip; return true; }
        public void Stop(string clip) { if (playing == clip) playing = null; }
        public void AddClip(AnimationClip clip, string name) { clips.Add(name); }
    }
    public class AnimationClip : Object
    {
        public bool legacy;
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    }
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A download. The device stand-in has no web access, so it ends at once with an error.</summary>
    public class WWW : CustomYieldInstruction
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public override bool keepWaiting { get { return false; } }
        public string error { get { return "no web access on the device stand-in: " + url; } }
        public Texture2D texture { get { return new Texture2D(); } }
    }
}

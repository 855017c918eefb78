// Stand-in for the engine's runtime services (time, log, application, saved preferences, input,
// JSON) and its animation, audio and physics components, which keep state and simulate nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Czech, Dutch, English, French, German, Italian, Japanese, Korean, Polish,
        Portuguese, Russian, Spanish, Turkish, Ukrainian, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(2) ?? "1.0";

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                // Uses the first word of the culture's English name, so it-IT gives Italian; a
                // language not in this enum, such as Swedish, gives Unknown, where Unity would
                // report it.
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Only logs the URL, and tests read that log back; Unity hands the URL to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    /// <summary>Kept in a plain file, as on a device. The file is PLAYERPREFS_FILE, or
    /// playerprefs.txt beside the program; a host may point it elsewhere.</summary>
    public static class PlayerPrefs
    {
        private static string file;
        private static Dictionary<string, string> values;

        public static string FilePath
        {
            get => file ?? (file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"));
            set { file = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                        values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Rewrites the whole file on every set, while Unity keeps changes in memory until Save
            // or quit.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static HashSet<KeyCode> released = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>The host releases a key; GetKeyUp reports it during the next frame.</summary>
        public static void Release(KeyCode key) => released.Add(key);

        internal static void BeginFrame() => (up, released) = (released, new HashSet<KeyCode>());
        internal static void EndFrame() => up.Clear();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public fields and public properties. Unity's JsonUtility takes
        /// public and [SerializeField] fields and skips properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>
        /// Ids count up from 1 in the order names are first seen. Unity hashes the name, so a name
        /// gets the same id in every run.
        /// </summary>
        public static int StringToHash(string name) =>
            hashes.TryGetValue(name, out var id) ? id : hashes[name] = hashes.Count + 1;

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => parameters[id] = true;

        /// <summary>Also reads a trigger: true once it has been set.</summary>
        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var v) && (bool)v;
    }

    public class AudioSource : Behaviour { }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        /// <summary>Mass is 1: the force's change of velocity over the frame's time.</summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public struct WheelHit
    {
        public Vector3 normal;
        public float forwardSlip;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }

        /// <summary>
        /// Always reports no ground contact; Unity returns true and fills the hit while the wheel
        /// touches ground.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            return false;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): application settings, screen, PlayerPrefs kept in a
// file, JsonUtility, Debug output and injected touch input. Settings come from environment
// variables (the host also takes them as options):
//   PERSISTENT_DATA_PATH  folder for saved data (default: ./save)
//   INTERNET_REACHABLE    "0" makes the device offline
//   SCREEN_WIDTH, SCREEN_HEIGHT  screen size in pixels (default 1920 x 1080)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath =>
            Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string p && p.Length > 0 ? p : "save");
        /// <summary>
        /// The version is fixed at "1.0" here; Unity returns the version set for the project.
        /// </summary>
        public static string version => "1.0";
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("INTERNET_REACHABLE") == "0" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Only logs the address; nothing is opened.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        static int Setting(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : fallback;
        public static int width => Setting("SCREEN_WIDTH", 1920);
        public static int height => Setting("SCREEN_HEIGHT", 1080);
    }

    /// <summary>Key/value store written through to persistentDataPath/playerprefs.json.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        /// <summary>
        /// Each Set writes the whole file at once, unlike Unity, which writes PlayerPrefs on Save
        /// or when the application quits.
        /// </summary>
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
    }

    /// <summary>Hands on to System.Text.Json, fields included.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and skips private fields marked
        /// SerializeField, unlike Unity's JsonUtility, which writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        /// <summary>Errors and exceptions logged so far (the host and tests read them).</summary>
        public static readonly List<string> errors = new List<string>();
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) { errors.Add(message?.ToString()); Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { errors.Add(e.ToString()); Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// Nothing is drawn in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded here and the operation is returned already done; Unity unloads
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>One finger, driven by the host: each queued event is seen in its own frame.</summary>
    public static class Input
    {
        static readonly Queue<(TouchPhase phase, Vector2 pos)> events = new Queue<(TouchPhase, Vector2)>();
        static Touch? current;

        static Input() => Engine.OnReset += () => { events.Clear(); current = null; };

        public static void TouchDown(Vector2 position) => events.Enqueue((TouchPhase.Began, position));
        public static void TouchMove(Vector2 position) => events.Enqueue((TouchPhase.Moved, position));
        public static void TouchUp() => events.Enqueue((TouchPhase.Ended, default));
        /// <summary>The system takes the touch away (a call, a system gesture) instead of it ending.</summary>
        public static void TouchCancel() => events.Enqueue((TouchPhase.Canceled, default));
        public static bool pending => events.Count > 0;

        internal static void BeginFrame()
        {
            if (events.Count == 0) return;
            var (phase, pos) = events.Dequeue();
            if (phase == TouchPhase.Began) current = new Touch { fingerId = 0, position = pos, phase = phase, tapCount = 1 };
            else if (current is Touch t)
            {
                if (phase >= TouchPhase.Ended) pos = t.position;
                current = new Touch { fingerId = 0, position = pos, deltaPosition = pos - t.position, phase = phase, tapCount = 1 };
            }
        }
        internal static void EndFrame()
        {
            if (current is Touch t)
                current = t.phase >= TouchPhase.Ended ? (Touch?)null : new Touch { fingerId = 0, position = t.position, phase = TouchPhase.Stationary, tapCount = 1 };
        }

        public static Touch[] touches => current is Touch t ? new[] { t } : new Touch[0];
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Touches come from the host's screen input, never over a UI element; taps on
    /// buttons arrive as the host's click command instead.</summary>
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// A single instance is made here, whatever the scene holds; in Unity this is the event
        /// system that is active in the scene, or null when there is none.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

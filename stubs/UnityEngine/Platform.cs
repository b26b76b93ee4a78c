// Stand-in for the game engine (UnityEngine): settings kept on the device, levels and assets, the
// log, downloads and the Android activity. The activity's ads and exit are not rebuilt: its calls
// are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { None, A, B, V, Escape, Space }
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android }

    /// <summary>Ints and strings kept in the JSON file named by PLAYER_PREFS (default player-prefs.json).</summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "player-prefs.json";

        internal static void Load()
        {
            lock (gate)
            {
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return;
                foreach (var p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
            }
        }

        public static bool HasKey(string key) { lock (gate) return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { lock (gate) values[key] = value; }
        public static void SetString(string key, string value) { lock (gate) values[key] = value; }
        public static void DeleteKey(string key) { lock (gate) values.Remove(key); }
        public static void DeleteAll() { lock (gate) values.Clear(); }
        public static void Save()
        {
            lock (gate) File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Always Android, whatever machine runs the program, where Unity reports the platform it
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static void OpenURL(string url) => Engine.Print("URL opened: " + url);
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under that name, else null.</summary>
        public static Object Load(string path) => Engine.Prefab(path);
        /// <summary>
        /// This frees nothing; in Unity it unloads assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// This prints exactly as Log does, with no error marking, unlike Unity, which logs it as
        /// an error.
        /// </summary>
        public static void LogError(object message) => Engine.Print(message?.ToString() ?? "Null");
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed 2048 MB, where Unity reports the device's memory.
        /// </summary>
        public static int systemMemorySize => 2048;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }

    /// <summary>Reads file: URLs and paths from disk and fetches http(s) URLs, on another thread.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone => done;
        /// <summary>
        /// This is a blank texture named after the URL; the bytes that were read are never decoded
        /// into it, as Unity would do.
        /// </summary>
        public Texture2D texture => done && error == null ? new Texture2D { name = url } : null;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    if (string.IsNullOrEmpty(url)) throw new ArgumentException("empty URL");
                    if (url.StartsWith("http://") || url.StartsWith("https://")) bytes = await http.GetByteArrayAsync(url);
                    else bytes = await File.ReadAllBytesAsync(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }
    }

    /// <summary>Stands for the Android activity; its calls are printed.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) =>
            Engine.Print("activity call: " + methodName + (args.Length > 0 ? "(" + string.Join(", ", args) + ")" : string.Empty));
        /// <summary>
        /// Any field name gives a new object of that name, where Unity reads the Java class's
        /// static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

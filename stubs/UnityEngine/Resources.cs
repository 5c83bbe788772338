// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): Resources, TextAsset, AssetBundle,
// AsyncOperation, PlayerPrefs (a JSON file), WWW/WWWForm (real HTTP), Application, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_Done;
        internal bool isDone => m_Done;
        internal static AsyncOperation Done() => new AsyncOperation { m_Done = true };
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text => Decode(m_Bytes);
        public override string ToString() => text;
        internal static string Decode(byte[] b)
        {
            if (b == null) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    /// <summary>A bundle made from bytes; its assets are looked up like Resources.Load.</summary>
    public class AssetBundle : Object
    {
        internal byte[] m_Bytes;
        internal AssetBundle(byte[] bytes) { m_Bytes = bytes; name = "AssetBundle"; }
        public Object mainAsset => new TextAsset(m_Bytes ?? new byte[0], "mainAsset");
        /// <summary>
        /// Ignores the bundle's bytes and looks the name up through Resources.Load, unlike Unity,
        /// which loads the asset from the bundle itself.
        /// </summary>
        public Object LoadAsset(string name, Type type) => Resources.Load(name, type);
        /// <summary>
        /// Only marks the bundle destroyed and ignores unloadAllLoadedObjects. In Unity, true also
        /// unloads the assets already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
        /// <summary>
        /// Finishes at once and never checks the bytes. Unity's request finishes later and gives a
        /// null bundle for data that is not a bundle.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) =>
            new AssetBundleCreateRequest { assetBundle = new AssetBundle(binary), m_Done = true };
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] s_TextExts = { ".txt", ".json", ".bytes", ".xml", ".csv" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// A prefab the host registered under the path; else a text file Resources/&lt;path&gt;.txt (.json, .bytes)
        /// beside the program as a TextAsset; else a blank placeholder of the asked type named after the path
        /// (an untyped load: AudioClip under Music/Sound/Audio folders, none under Prefab folders, else Texture2D).
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            if (EngineHost.s_Prefabs.TryGetValue(path, out var prefab) && Object.Alive(prefab))
            {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;

            string key = path + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
            Object result = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in s_TextExts)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) { result = new TextAsset(File.ReadAllBytes(file), LastPart(path)); break; }
                }
            }
            if (result == null)
            {
                Type make = type;
                if (type == typeof(Object))
                {
                    string p = path.ToLowerInvariant();
                    if (p.Contains("prefab")) return null;
                    make = p.Contains("music") || p.Contains("sound") || p.Contains("audio") ? typeof(AudioClip) : typeof(Texture2D);
                }
                // Unity's Resources.Load gives null whenever no asset is at the path. Here null
                // comes only for the cases above and this line; any other type gets a new empty
                // instance.
                if (make == typeof(TextAsset) || make.IsAbstract) return null;
                result = (Object)Activator.CreateInstance(make, true);
                result.name = LastPart(path);
            }
            s_Cache[key] = result;
            return result;
        }

        static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
        }
        /// <summary>
        /// Returns a finished operation and frees nothing. Unity's call runs over later frames and
        /// unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
        public static Object[] FindObjectsOfTypeAll(Type type) => EngineHost.FindObjects(type, true);
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; loaded on first use, written on each change.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_Store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Prefs
        {
            get
            {
                if (s_Store != null) return s_Store;
                try { s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_Json) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable file, starting empty: " + e.Message); }
                return s_Store ??= new Store();
            }
        }
        internal static void Unload() { s_Store = null; }
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, s_Json));
        static void Remove(string key) { Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Unity keeps changes in memory until Save or quit. Here every Set and DeleteAll writes
        /// the file at once.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; Write(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value ?? ""; Write(); }
        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
        public static void DeleteAll() { s_Store = new Store(); Write(); }
        public static void Save() => Write();
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string name, byte[] data, string file, string mime)> m_Files = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null) =>
            m_Files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        internal HttpContent Content()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            var mp = new MultipartFormDataContent();
            foreach (var f in m_Fields) mp.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in m_Files)
            {
                var bc = new ByteArrayContent(f.data);
                bc.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                mp.Add(bc, f.name, f.file);
            }
            return mp;
        }
    }

    /// <summary>
    /// Real HTTP GET/POST (or a file:// read) run on a task started by the constructor. Frames here take no
    /// real time, so asking isDone (or yielding on the WWW) waits for the task to end: it is done on first ask.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        volatile bool m_IsDone;
        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form?.Content()) { }
        WWW(string url, HttpContent post)
        {
            m_Task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || (!url.Contains("://") && File.Exists(url)))
                        m_Bytes = File.ReadAllBytes(url.Contains("://") ? new Uri(url).LocalPath : url);
                    else
                    {
                        using var resp = post == null ? await s_Http.GetAsync(url) : await s_Http.PostAsync(url, post);
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.Message; }
                finally { m_IsDone = true; }
            });
        }

        /// <summary>
        /// Blocks the calling thread until the request ends, whereas Unity's isDone and keepWaiting
        /// return at once without waiting.
        /// </summary>
        bool Wait() { if (!m_IsDone) m_Task.Wait(); return m_IsDone; }
        internal bool isDone => Wait();
        internal override bool keepWaiting => !Wait();
        public string error => Wait() ? m_Error : null;
        public string text => Wait() ? TextAsset.Decode(m_Bytes) : "";
        public AssetBundle assetBundle => m_Bundle ??= (Wait() && m_Error == null ? new AssetBundle(m_Bytes) : null);
        /// <summary>
        /// Does nothing, whereas Unity's Dispose stops a running download and frees the object.
        /// </summary>
        public void Dispose() { }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Emit(string condition, string stack, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type == LogType.Exception ? condition + "\n" + stack : type + ": " + condition);
            Application.Raise(condition, stack, type);
        }
        public static void Log(object message) => Emit(Str(message), "", LogType.Log);
        public static void LogWarning(object message) => Emit(Str(message), "", LogType.Warning);
        public static void LogError(object message) => Emit(Str(message), Environment.StackTrace, LogType.Error);
        internal static void LogException(Exception exception) => Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        /// <summary>GAME_DATA_PATH if set, else PersistentData beside the program; created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Settable here. In Unity this property is read-only and reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set once Quit has been called (after OnApplicationQuit ran on the live behaviours).</summary>
        internal static bool quitRequested { get; private set; }
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var b in EngineHost.s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken) EngineHost.SendTo(b, "OnApplicationQuit", null);
        }
        internal static void Reset() { quitRequested = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys every root object not kept by DontDestroyOnLoad and asks the host to build the scene (at the end of the frame when called in one).</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex, null);
        /// <summary>Like LoadScene, done at the end of the current (or next) frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            EngineHost.LoadScene(sceneBuildIndex, op);
            return op;
        }
    }
}

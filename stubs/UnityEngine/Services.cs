// Stand-in for the Unity engine's services: Debug (to standard output), Application, SystemInfo, Time,
// Input (fed by the host), Screen, PlayerPrefs (a file under persistentDataPath), JsonUtility,
// Resources (files under the output's Resources folder) and WWW (real GET of http(s) and file URLs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }

    public enum SystemLanguage { English }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None, A, D, LeftArrow, RightArrow }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas Unity gives true only in development builds and in the Editor.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object a_message) { Console.WriteLine(a_message); }
        /// <summary>
        /// The context object is dropped here, while Unity uses it to point at that object in the
        /// Editor's console.
        /// </summary>
        public static void Log(object a_message, Object a_context) { Log(a_message); }
        public static void LogWarning(object a_message) { Console.WriteLine("Warning: " + a_message); }
        public static void LogWarning(object a_message, Object a_context) { LogWarning(a_message); }
        public static void LogError(object a_message) { Console.WriteLine("Error: " + a_message); }
        public static void LogError(object a_message, Object a_context) { LogError(a_message); }
        /// <summary>The engine's log callback for exceptions, which an error reporter listens to.</summary>
        internal static event Action<Exception> ExceptionLogged;

        public static void LogException(Exception a_exception)
        {
            Console.WriteLine("Exception: " + a_exception);
            ExceptionLogged?.Invoke(a_exception);
        }

        public static void LogException(Exception a_exception, Object a_context) { LogException(a_exception); }
    }

    public static class Application
    {
        static string s_dataPath;

        public delegate void AdvertisingIdentifierCallback(string a_advertisingId, bool a_trackingEnabled, string a_errorMsg);

        /// <summary>The folder named by GAME_DATA_PATH, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    SetDataPath(null);
                }
                return s_dataPath;
            }
        }

        internal static void SetDataPath(string a_path)
        {
            s_dataPath = a_path ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BeanGame");
            Directory.CreateDirectory(s_dataPath);
        }

        /// <summary>
        /// These are fixed values whatever the machine. Unity instead reports the build's settings,
        /// the platform it runs on and the system's language.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.beangame"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>Prints the URL, as the device would hand it to another app.</summary>
        public static void OpenURL(string a_url)
        {
            // No app is opened here, unlike Unity, which hands the URL to the device's browser or
            // handler. The URL is only added to Engine.OpenedUrls and printed.
            Engine.OpenedUrls.Add(a_url);
            Console.WriteLine("[OpenURL] " + a_url);
        }

        /// <summary>No advertising identifier on this machine.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback a_callback) { return false; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class Time
    {
        /// <summary>
        /// These are public fields the host can set, unlike Unity's read-only Time.time and
        /// Time.deltaTime.
        /// </summary>
        public static float time;
        public static float deltaTime = Engine.FrameTime;
        /// <summary>
        /// Read-only here and equal to the frame time. In Unity, fixedDeltaTime can be set and
        /// defaults to 0.02 seconds, independent of the frame rate.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = Engine.FrameTime;
        }
    }

    /// <summary>Held keys, the mouse button and the pointer position are set by the host.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static bool s_mouseDown;

        /// <summary>
        /// Settable here, while Unity's Input.mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode a_key) { return s_keys.Contains(a_key); }

        /// <summary>
        /// Only the left button (0) is tracked here, so buttons 1 and 2 always give false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int a_button) { return a_button == 0 && s_mouseDown; }

        public static void SetKey(KeyCode a_key, bool a_held)
        {
            if (a_held)
            {
                s_keys.Add(a_key);
            }
            else
            {
                s_keys.Remove(a_key);
            }
        }

        public static void SetMouseButton(bool a_held, Vector3 a_position)
        {
            s_mouseDown = a_held;
            mousePosition = a_position;
        }

        internal static void Reset()
        {
            s_keys.Clear();
            s_mouseDown = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields here. Unity's Screen.width and Screen.height are read-only and
        /// report the real window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>Kept in memory and written to PlayerPrefs.json under persistentDataPath on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonNode> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, JsonNode>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var t_pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                        {
                            s_values[t_pair.Key] = t_pair.Value?.DeepClone();
                        }
                    }
                }
                return s_values;
            }
        }

        internal static void Reset() { s_values = null; }

        static double Number(JsonNode a_node) { return double.Parse(a_node.ToJsonString(), CultureInfo.InvariantCulture); }

        public static int GetInt(string a_key, int a_default = 0) { return Values.TryGetValue(a_key, out JsonNode t_node) && t_node.GetValueKind() == JsonValueKind.Number ? (int)Number(t_node) : a_default; }
        public static string GetString(string a_key, string a_default = "") { return Values.TryGetValue(a_key, out JsonNode t_node) && t_node.GetValueKind() == JsonValueKind.String ? t_node.GetValue<string>() : a_default; }
        public static void SetInt(string a_key, int a_value) { Values[a_key] = JsonValue.Create(a_value); }
        public static void SetString(string a_key, string a_value) { Values[a_key] = JsonValue.Create(a_value); }
        public static void DeleteKey(string a_key) { Values.Remove(a_key); }

        /// <summary>
        /// Nothing reaches the file until Save is called, whereas Unity also writes PlayerPrefs
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            var t_object = new JsonObject();
            foreach (var t_pair in Values)
            {
                t_object[t_pair.Key] = t_pair.Value?.DeepClone();
            }
            File.WriteAllText(FilePath, t_object.ToJsonString());
        }
    }

    /// <summary>Public and [SerializeField] fields of [Serializable] types, enums as numbers, as Unity writes them.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object a_object) { return ToNode(a_object).ToJsonString(); }

        public static string ToJson(object a_object, bool a_prettyPrint) { return ToNode(a_object).ToJsonString(new JsonSerializerOptions { WriteIndented = a_prettyPrint }); }

        public static T FromJson<T>(string a_json) { return (T)FromJson(a_json, typeof(T)); }

        public static object FromJson(string a_json, Type a_type)
        {
            object t_object = Activator.CreateInstance(a_type, true);
            FromJsonOverwrite(a_json, t_object);
            return t_object;
        }

        public static void FromJsonOverwrite(string a_json, object a_object)
        {
            Fill(JsonNode.Parse(a_json) as JsonObject, a_object);
        }

        static IEnumerable<FieldInfo> Fields(Type a_type)
        {
            for (Type t_at = a_type; t_at != null && t_at != typeof(object) && t_at != typeof(Object); t_at = t_at.BaseType)
            {
                foreach (FieldInfo t_field in t_at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The field's type is not checked for [Serializable], so nested objects of any
                    // class are written and read. Unity skips fields whose class lacks that
                    // attribute.
                    if (!t_field.IsNotSerialized && (t_field.IsPublic || t_field.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(t_field.FieldType))
                    {
                        yield return t_field;
                    }
                }
            }
        }

        static JsonNode ToNode(object a_value)
        {
            switch (a_value)
            {
                case null: return null;
                case Object _: return null;
                case string t_text: return JsonValue.Create(t_text);
                case bool t_bool: return JsonValue.Create(t_bool);
                case Enum t_enum: return JsonValue.Create(Convert.ToInt64(t_enum, CultureInfo.InvariantCulture));
                case IList t_list:
                    var t_array = new JsonArray();
                    foreach (object t_item in t_list)
                    {
                        t_array.Add(ToNode(t_item));
                    }
                    return t_array;
            }
            if (a_value.GetType().IsPrimitive)
            {
                return JsonValue.Create(Convert.ToDouble(a_value, CultureInfo.InvariantCulture));
            }
            var t_object = new JsonObject();
            foreach (FieldInfo t_field in Fields(a_value.GetType()))
            {
                t_object[t_field.Name] = ToNode(t_field.GetValue(a_value));
            }
            return t_object;
        }

        static void Fill(JsonObject a_node, object a_target)
        {
            if (a_node == null)
            {
                return;
            }
            foreach (FieldInfo t_field in Fields(a_target.GetType()))
            {
                if (a_node.TryGetPropertyValue(t_field.Name, out JsonNode t_value) && !typeof(Object).IsAssignableFrom(t_field.FieldType))
                {
                    t_field.SetValue(a_target, FromNode(t_value, t_field.FieldType, t_field.GetValue(a_target)));
                }
            }
        }

        static object FromNode(JsonNode a_node, Type a_type, object a_existing)
        {
            if (a_node == null)
            {
                return a_type.IsValueType ? Activator.CreateInstance(a_type) : null;
            }
            if (a_type == typeof(string))
            {
                return a_node.GetValueKind() == JsonValueKind.String ? a_node.GetValue<string>() : a_node.ToJsonString();
            }
            if (a_type == typeof(bool))
            {
                return a_node.GetValue<bool>();
            }
            if (a_type.IsEnum)
            {
                return Enum.ToObject(a_type, (long)a_node.GetValue<double>());
            }
            if (a_type.IsPrimitive)
            {
                return Convert.ChangeType(a_node.GetValue<double>(), a_type, CultureInfo.InvariantCulture);
            }
            if (a_type.IsArray)
            {
                JsonArray t_items = a_node.AsArray();
                Array t_array = Array.CreateInstance(a_type.GetElementType(), t_items.Count);
                for (int t_i = 0; t_i < t_items.Count; t_i++)
                {
                    t_array.SetValue(FromNode(t_items[t_i], a_type.GetElementType(), null), t_i);
                }
                return t_array;
            }
            if (typeof(IList).IsAssignableFrom(a_type))
            {
                var t_list = (IList)Activator.CreateInstance(a_type);
                foreach (JsonNode t_item in a_node.AsArray())
                {
                    t_list.Add(FromNode(t_item, a_type.GetGenericArguments()[0], null));
                }
                return t_list;
            }
            object t_target = a_existing ?? Activator.CreateInstance(a_type, true);
            Fill(a_node as JsonObject, t_target);
            return t_target;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string a_text) { text = a_text; }

        public string text { get; }
    }

    /// <summary>
    /// Loads `path.json`, `path.txt` or `path` from the Resources folder beside the program (or
    /// the folder named by RESOURCES_PATH): text as a TextAsset, JSON into a ScriptableObject.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        static string Folder { get { return Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset() { s_loaded.Clear(); }

        public static T Load<T>(string a_path) where T : Object
        {
            string t_key = typeof(T).FullName + ":" + a_path;
            if (s_loaded.TryGetValue(t_key, out Object t_cached))
            {
                return (T)t_cached;
            }
            foreach (string t_extension in new[] { ".json", ".txt", "" })
            {
                string t_file = Path.Combine(Folder, a_path + t_extension);
                if (!File.Exists(t_file))
                {
                    continue;
                }
                string t_text = File.ReadAllText(t_file);
                Object t_asset;
                if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
                {
                    ScriptableObject t_object = ScriptableObject.CreateInstance(typeof(T));
                    t_object.name = Path.GetFileName(a_path);
                    JsonUtility.FromJsonOverwrite(t_text, t_object);
                    t_asset = t_object;
                }
                else
                {
                    t_asset = new TextAsset(t_text) { name = Path.GetFileName(a_path) };
                }
                s_loaded[t_key] = t_asset;
                return (T)t_asset;
            }
            return null;
        }
    }

    /// <summary>A real GET of an http(s) or file URL, done in the background.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests give up after 20 seconds, with the timeout's message as the error, whereas
        /// Unity's WWW has no such timeout.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly CancellationTokenSource m_abort = new CancellationTokenSource();
        readonly Task m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string a_url)
        {
            url = a_url;
            m_task = Task.Run(async () =>
            {
                try
                {
                    if (a_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        m_bytes = File.ReadAllBytes(new Uri(a_url).LocalPath);
                        return;
                    }
                    using (HttpResponseMessage t_response = await s_client.GetAsync(a_url, m_abort.Token))
                    {
                        if (!t_response.IsSuccessStatusCode)
                        {
                            m_error = (int)t_response.StatusCode + " " + t_response.ReasonPhrase;
                            return;
                        }
                        m_bytes = await t_response.Content.ReadAsByteArrayAsync(m_abort.Token);
                    }
                }
                catch (Exception t_exception)
                {
                    m_error = t_exception.Message;
                }
            });
        }

        public string url { get; }
        /// <summary>A pending download holds the frame for up to a frame's real time, as a Unity frame lasts.</summary>
        public bool isDone { get { return m_task.Wait(TimeSpan.FromSeconds(Engine.FrameTime)); } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>The PNG header gives the size; other data gives an 8x8 texture, as Unity's placeholder.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] t_data = bytes;
                // Only a PNG header is read for the size, so JPEG data also gets the 8x8 texture
                // here. Unity decodes both JPEG and PNG data.
                if (t_data.Length >= 24 && t_data[1] == 'P' && t_data[2] == 'N' && t_data[3] == 'G')
                {
                    int t_width = t_data[16] << 24 | t_data[17] << 16 | t_data[18] << 8 | t_data[19];
                    int t_height = t_data[20] << 24 | t_data[21] << 16 | t_data[22] << 8 | t_data[23];
                    return new Texture2D(t_width, t_height) { name = url };
                }
                return new Texture2D(8, 8) { name = url };
            }
        }

        /// <summary>Aborts a download still running and lets go of its data.</summary>
        public void Dispose()
        {
            m_abort.Cancel();
            m_bytes = null;
        }
    }
}

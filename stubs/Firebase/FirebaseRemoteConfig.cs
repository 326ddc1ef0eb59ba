// Stand-in for Firebase Remote Config: keeps defaults; a fetch reads a flat JSON object from the
// file named by REMOTE_CONFIG_FILE (unset or missing: nothing fetched); activation makes it current.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string m_text;

        internal ConfigValue(string text) { m_text = text; }

        public string StringValue => m_text ?? "";
        public bool BooleanValue => m_text != null && (m_text.Equals("true", StringComparison.OrdinalIgnoreCase) || m_text == "1");
        public long LongValue => long.TryParse(m_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : (long)DoubleValue;
        public double DoubleValue => double.TryParse(m_text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> s_defaults = new();
        private static Dictionary<string, string> s_fetched;
        private static Dictionary<string, string> s_active = new();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            s_defaults.Clear();
            foreach (var t_pair in defaults)
            {
                s_defaults[t_pair.Key] = t_pair.Value is bool b ? (b ? "true" : "false") : Convert.ToString(t_pair.Value, CultureInfo.InvariantCulture);
            }
        }

        public static Task FetchAsync() => FetchAsync(TimeSpan.FromHours(12));

        /// <summary>
        /// cacheExpiration is ignored, so every call reads the file again; Firebase instead returns
        /// its cached values while they are younger than that span.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string t_path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            var t_values = new Dictionary<string, string>();
            try
            {
                if (!string.IsNullOrEmpty(t_path) && File.Exists(t_path))
                {
                    using JsonDocument t_doc = JsonDocument.Parse(File.ReadAllText(t_path));
                    foreach (JsonProperty t_prop in t_doc.RootElement.EnumerateObject())
                    {
                        t_values[t_prop.Name] = t_prop.Value.ValueKind == JsonValueKind.String ? t_prop.Value.GetString() : t_prop.Value.GetRawText();
                    }
                }
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
            s_fetched = t_values;
            return Task.CompletedTask;
        }

        /// <summary>Makes the last fetched values current; false when nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            if (s_fetched == null) return false;
            s_active = s_fetched;
            s_fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            if (s_active.TryGetValue(key, out string t_value) || s_defaults.TryGetValue(key, out t_value))
            {
                return new ConfigValue(t_value);
            }
            return new ConfigValue(null);
        }

        /// <summary>Clears defaults, fetched and active values (for tests).</summary>
        public static void Reset()
        {
            s_defaults.Clear();
            s_fetched = null;
            s_active = new Dictionary<string, string>();
        }
    }
}

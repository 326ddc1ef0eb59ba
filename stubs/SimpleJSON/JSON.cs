// Stand-in for SimpleJSON: JSON.Parse and JSONNode read through System.Text.Json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            var t_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            return new JSONNode(JsonNode.Parse(aJSON, null, t_options));
        }
    }

    /// <summary>A node; a missing key or index gives an empty node (Value "", AsInt 0, AsBool false).</summary>
    public class JSONNode
    {
        private readonly JsonNode m_node;

        internal JSONNode(JsonNode node) { m_node = node; }

        /// <summary>
        /// Indexing a node that is not an object gives an empty node here, whereas SimpleJSON's
        /// base indexer returns null.
        /// </summary>
        public JSONNode this[string aKey] => new JSONNode(m_node is JsonObject o && o.TryGetPropertyValue(aKey, out JsonNode n) ? n : null);

        public JSONNode this[int aIndex] => new JSONNode(m_node is JsonArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);

        public string Value => m_node is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : "";

        private double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        public int AsInt => (int)AsDouble;

        public bool AsBool => bool.TryParse(Value, out bool b) ? b : !string.IsNullOrEmpty(Value);
    }
}

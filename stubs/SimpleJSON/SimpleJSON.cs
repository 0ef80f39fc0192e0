// Replacement for the SimpleJSON library, written from its callers: parse JSON text into nodes, read them
// by index and key (a missing key reads as an empty node), convert leaves, build objects and write JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json) { return JSONNode.Parse(json); }
    }

    public class JSONNode
    {
        /// <summary>The node read for a key or index that is not there: empty text, 0 and false.</summary>
        static readonly JSONNode missing = new JSONNode();

        public virtual JSONNode this[int index] { get { return missing; } set { } }
        public virtual JSONNode this[string key] { get { return missing; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } set { } }
        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { Add(null, item); }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }
        public float AsFloat { get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; } }
        public bool AsBool { get { return bool.TryParse(Value, out bool b) ? b : !string.IsNullOrEmpty(Value) && Value != "0"; } }

        public override string ToString() { return "null"; }
        internal virtual void Write(System.Text.StringBuilder sb) { sb.Append(ToString()); }

        public static implicit operator JSONNode(string s) { return new JSONString(s); }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n.ToString(CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n.ToString(CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n.ToString(CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n.ToString(CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public static implicit operator int(JSONNode node) { return node.AsInt; }
        public static implicit operator bool(JSONNode node) { return node != null && node.AsBool; }

        public static JSONNode Parse(string json) { return From(JsonNode.Parse(json)); }

        static JSONNode From(JsonNode node)
        {
            switch (node)
            {
                case null: return new JSONNull();
                case JsonObject o:
                    JSONObject obj = new JSONObject();
                    foreach (var pair in o) obj.Add(pair.Key, From(pair.Value));
                    return obj;
                case JsonArray a:
                    JSONArray arr = new JSONArray();
                    foreach (JsonNode item in a) arr.Add(From(item));
                    return arr;
            }
            JsonElement e = node.GetValue<JsonElement>();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetRawText());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return new JSONNull();
            }
        }

        internal static string Quote(string s) { return JsonSerializer.Serialize(s ?? ""); }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get { foreach (var m in members) if (m.Key == key) return m.Value; return base[key]; }
            set { Add(key, value); }
        }
        /// <summary>
        /// An index outside the members gives the empty missing node, where SimpleJSON gives null,
        /// and a set by index is ignored, where SimpleJSON replaces the value stored at that
        /// position.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < members.Count ? members[index].Value : base[index]; }
            set { }
        }
        public override int Count { get { return members.Count; } }
        public override IEnumerable<JSONNode> Children { get { return members.Select(m => m.Value); } }
        public override void Add(string key, JSONNode item)
        {
            int at = members.FindIndex(m => m.Key == key);
            if (key != null && at >= 0) members[at] = new KeyValuePair<string, JSONNode>(key, item);
            else members.Add(new KeyValuePair<string, JSONNode>(key ?? Guid.NewGuid().ToString(), item));
        }
        public override string ToString()
        {
            return "{" + string.Join(",", members.Select(m => Quote(m.Key) + ":" + (m.Value == null ? "null" : m.Value.ToString()))) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : base[index]; }
            set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Children { get { return items; } }
        public override void Add(string key, JSONNode item) { items.Add(item); }
        public override string ToString() { return "[" + string.Join(",", items.Select(i => i == null ? "null" : i.ToString())) + "]"; }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string data) { this.data = data; }
        public override string Value { get { return data; } set { data = value; } }
        public override string ToString() { return Quote(data); }
    }

    public class JSONNumber : JSONNode
    {
        string data;
        public JSONNumber(string data) { this.data = data; }
        public override string Value { get { return data; } set { data = value; } }
        public override string ToString() { return data; }
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool data) { this.data = data; }
        public override string Value { get { return data ? "true" : "false"; } set { bool.TryParse(value, out data); } }
        public override string ToString() { return Value; }
    }

    public class JSONNull : JSONNode
    {
        public override string Value { get { return "null"; } set { } }
    }
}

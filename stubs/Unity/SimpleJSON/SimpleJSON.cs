// Stand-in for the SimpleJSON library: JSON text read into nodes that index, convert and write
// back, with System.Text.Json doing the reading and writing. A node wraps a JsonNode (null while
// missing) with its parent and key, so setting a value under a missing key creates it.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        // Text that is not JSON gives null.
        public static JSONNode Parse(string text)
        {
            try
            {
                return JSONNode.Wrap(JsonNode.Parse(text), null, null);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class JSONNode
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal JsonNode node;
        private JSONNode parent;
        private string key;

        internal static JSONNode Wrap(JsonNode node, JSONNode parent, string key)
        {
            JSONNode wrapper = node is JsonObject ? new JSONClass() : new JSONNode();
            wrapper.node = node;
            wrapper.parent = parent;
            wrapper.key = key;
            return wrapper;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                return Wrap(obj == null ? null : obj[aKey], this, aKey);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                JsonArray array = node as JsonArray;
                bool inside = array != null && aIndex >= 0 && aIndex < array.Count;
                return Wrap(inside ? array[aIndex] : null, this, null);
            }
        }

        // Children of an object or array, else 0.
        public int Count
        {
            get
            {
                JsonObject obj = node as JsonObject;
                JsonArray array = node as JsonArray;
                return obj != null ? obj.Count : array != null ? array.Count : 0;
            }
        }

        public int AsInt
        {
            get { return (int)Number; }
            set { Set(JsonValue.Create(value)); }
        }

        public float AsFloat
        {
            get { return (float)Number; }
            set { Set(JsonValue.Create(value)); }
        }

        // JSON true, or the string "true".
        public bool AsBool
        {
            get
            {
                bool result;
                return bool.TryParse(Value, out result) && result;
            }
        }

        public static implicit operator string(JSONNode n)
        {
            return n == null ? null : n.Value;
        }

        public override string ToString()
        {
            return node == null ? "null" : node.ToJsonString(Options);
        }

        private double Number
        {
            get
            {
                double result;
                double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                return result;
            }
        }

        // A string's raw text, else the JSON text; null when missing.
        private string Value
        {
            get
            {
                if (node == null)
                {
                    return null;
                }

                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : ToString();
            }
        }

        // Puts a value in this node's place, creating the missing parents on the way.
        private void Set(JsonNode value)
        {
            if (key != null)
            {
                ((JsonObject)parent.Ensure(new JsonObject()))[key] = value;
            }

            node = value;
        }

        // This node's object or array, put in place of anything else.
        private JsonNode Ensure(JsonNode empty)
        {
            if (node == null || node.GetType() != empty.GetType())
            {
                Set(empty);
            }

            return node;
        }
    }

    public class JSONClass : JSONNode
    {
        public IEnumerable<string> Keys
        {
            get { return new List<string>(((IDictionary<string, JsonNode>)node).Keys); }
        }
    }
}

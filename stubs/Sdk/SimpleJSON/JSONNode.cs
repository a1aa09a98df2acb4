/*
 * Stands in for SimpleJSON (JSON parser), only the members the game reads. Parsing is handed on to
 * System.Text.Json. A missing key, or empty input, gives an empty node: Count 0, no keys, Value "".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement m_element;

        private JSONNode(JsonElement element)
        {
            m_element = element;
        }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(string.IsNullOrWhiteSpace(aJSON) ? default(JsonElement) : JsonSerializer.Deserialize<JsonElement>(aJSON));
        }

        public int Count
        {
            get
            {
                switch (m_element.ValueKind)
                {
                    case JsonValueKind.Object:
                        return m_element.EnumerateObject().Count();
                    case JsonValueKind.Array:
                        return m_element.GetArrayLength();
                    default:
                        return 0;
                }
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                return m_element.ValueKind == JsonValueKind.Object
                    ? m_element.EnumerateObject().Select(p => p.Name).ToList()
                    : new List<string>();
            }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }

                return new JSONNode(default(JsonElement));
            }
        }

        /// <summary>
        /// A string as it is, a number or boolean as its JSON text, anything else "".
        /// </summary>
        public string Value
        {
            get
            {
                switch (m_element.ValueKind)
                {
                    case JsonValueKind.String:
                        return m_element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        // Numbers keep their JSON text as written ("1e3" stays "1e3"), where
                        // SimpleJSON reads them as a double and writes that back ("1000").
                        return m_element.GetRawText();
                    default:
                        // A JSON null gives "" here, where SimpleJSON's null node gives "null".
                        return string.Empty;
                }
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}

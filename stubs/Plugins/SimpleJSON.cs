// Stand-in for the SimpleJSON library, on System.Text.Json: parse, look up a key, read as a string.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;

        JSONNode(JsonElement element)
        {
            this.element = element;
        }

        // Null, empty or invalid text gives null.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    return new JSONNode(document.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // A missing key (or a node that is not an object) gives null.
        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? new JSONNode(value) : null;
            }
        }

        // A string gives its value, JSON null gives null, anything else its raw text.
        public static implicit operator string(JSONNode node)
        {
            if (node is null || node.element.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
        }
    }
}

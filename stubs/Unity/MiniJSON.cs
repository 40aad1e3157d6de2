// Stand-in for MiniJSON: jsonDecode to Hashtable, ArrayList, double, string, bool or null; jsonEncode back. System.Text.Json reads and writes.
using System.Collections;
using System.Text.Json;
using System.Text.Json.Nodes;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (string.IsNullOrEmpty(json)) return null;
        try { return Convert(JsonNode.Parse(json)); }
        catch (JsonException) { return null; }
    }

    static object Convert(JsonNode node)
    {
        switch (node)
        {
            case null: return null;
            case JsonObject o:
                Hashtable table = new Hashtable();
                foreach (var kv in o) table[kv.Key] = Convert(kv.Value);
                return table;
            case JsonArray a:
                ArrayList list = new ArrayList();
                foreach (JsonNode n in a) list.Add(Convert(n));
                return list;
            default:
                JsonElement e = node.GetValue<JsonElement>();
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.Number: return e.GetDouble();
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    default: return null;
                }
        }
    }

    public static string jsonEncode(object json) { return ToNode(json)?.ToJsonString() ?? "null"; }

    static JsonNode ToNode(object value)
    {
        switch (value)
        {
            case null: return null;
            case string s: return JsonValue.Create(s);
            case bool b: return JsonValue.Create(b);
            case IDictionary d:
                JsonObject o = new JsonObject();
                foreach (DictionaryEntry kv in d) o[kv.Key.ToString()] = ToNode(kv.Value);
                return o;
            case IList l:
                JsonArray a = new JsonArray();
                foreach (object item in l) a.Add(ToNode(item));
                return a;
            default: return JsonValue.Create(System.Convert.ToDouble(value));
        }
    }
}

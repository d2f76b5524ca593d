// Stand-in for the MiniJSON script: jsonDecode gives Hashtable for objects, ArrayList for arrays, string, double,
// bool or null; the reading is done by System.Text.Json.
using System.Collections;
using System.Text.Json;

/// <summary>
/// Only decoding is imitated: the MiniJSON script's jsonEncode and its last-error helpers are
/// absent here, so a failed decode shows only as a null result.
/// </summary>
public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null)
            return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return ToObject(doc.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = ToObject(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(ToObject(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}

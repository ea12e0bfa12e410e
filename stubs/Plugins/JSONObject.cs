/*
 * Stand-in for the JSONObject plugin, not the plugin itself: a small JSON tree, parsed with
 * System.Text.Json. ToString writes JSON back; a string value prints with its quotes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.OBJECT;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;

    public JSONObject() { }

    public JSONObject(string json)
    {
        try { Read(JsonDocument.Parse(json).RootElement); }
        catch (JsonException) { type = Type.NULL; }
    }

    JSONObject(JsonElement e) { Read(e); }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list.AddRange(e.EnumerateArray().Select(x => new JSONObject(x)));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            // Numbers and booleans keep only their raw JSON text in str, while the real plugin
            // also parses them into its numeric and bool fields, which this stub lacks.
            case JsonValueKind.Number: type = Type.NUMBER; str = e.GetRawText(); break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; str = e.GetRawText(); break;
            default: type = Type.NULL; break;
        }
    }

    public int Count => list.Count;
    public JSONObject this[int index] => index < list.Count ? list[index] : null;
    public JSONObject this[string key] => keys.IndexOf(key) is int i && i >= 0 ? list[i] : null;
    public bool HasField(string name) => keys.Contains(name);

    public void AddField(string name, string val)
    {
        keys.Add(name);
        list.Add(new JSONObject { type = Type.STRING, str = val });
    }

    public override string ToString()
    {
        switch (type)
        {
            case Type.STRING: return JsonSerializer.Serialize(str);
            case Type.NUMBER: case Type.BOOL: return str;
            case Type.ARRAY: return "[" + string.Join(",", list) + "]";
            case Type.OBJECT: return "{" + string.Join(",", keys.Select((k, i) => JsonSerializer.Serialize(k) + ":" + list[i])) + "}";
            default: return "null";
        }
    }
}

// Stand-in for the JSONObject JSON class the game's scripts use. Own code, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;   // elements (ARRAY) or field values (OBJECT)
    public List<string> keys;       // field names (OBJECT), parallel to list
    public string str;
    public float n;
    public bool b;

    public float f { get { return n; } set { n = value; } }

    // ---- construction ----

    public JSONObject() : this(Type.OBJECT) { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    public JSONObject(float value) { type = Type.NUMBER; n = value; }
    public JSONObject(int value) { type = Type.NUMBER; n = value; }
    public JSONObject(bool value) { type = Type.BOOL; b = value; }

    // Parses JSON text. Empty or malformed text gives a NULL object.
    public JSONObject(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        JsonDocumentOptions options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
            MaxDepth = 512
        };
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json, options))
                CopyFrom(FromElement(doc.RootElement));
        }
        catch (JsonException) { }
    }

    public static JSONObject StringObject(string value)
    {
        JSONObject o = new JSONObject(Type.STRING);
        o.str = value;
        return o;
    }

    public static JSONObject arr { get { return new JSONObject(Type.ARRAY); } }

    void CopyFrom(JSONObject o)
    {
        type = o.type; list = o.list; keys = o.keys; str = o.str; n = o.n; b = o.b;
    }

    static JSONObject FromElement(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                JSONObject o = new JSONObject(Type.OBJECT);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    o.keys.Add(p.Name);
                    o.list.Add(FromElement(p.Value));
                }
                return o;
            case JsonValueKind.Array:
                JSONObject a = new JSONObject(Type.ARRAY);
                foreach (JsonElement item in e.EnumerateArray()) a.list.Add(FromElement(item));
                return a;
            case JsonValueKind.String: return StringObject(e.GetString());
            case JsonValueKind.Number: return new JSONObject((float)e.GetDouble());
            case JsonValueKind.True: return new JSONObject(true);
            case JsonValueKind.False: return new JSONObject(false);
            default: return new JSONObject(Type.NULL);
        }
    }

    // ---- access ----

    public int Count { get { return list == null ? 0 : list.Count; } }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
        set { list[index] = value ?? new JSONObject(Type.NULL); }
    }

    public JSONObject this[string key]
    {
        get { return GetField(key); }
        set { SetField(key, value); }
    }

    int IndexOf(string key)
    {
        return type == Type.OBJECT && keys != null ? keys.IndexOf(key) : -1;
    }

    public bool HasField(string key) { return IndexOf(key) >= 0; }

    public JSONObject GetField(string key)
    {
        int i = IndexOf(key);
        return i >= 0 ? list[i] : null;
    }

    // ---- building ----

    public void AddField(string key, JSONObject value)
    {
        if (type == Type.NULL) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
        if (type != Type.OBJECT) throw new InvalidOperationException("AddField on a JSONObject of type " + type);
        keys.Add(key);
        list.Add(value ?? new JSONObject(Type.NULL));
    }
    public void AddField(string key, string value) { AddField(key, StringObject(value)); }
    public void AddField(string key, float value) { AddField(key, new JSONObject(value)); }
    public void AddField(string key, int value) { AddField(key, new JSONObject(value)); }
    public void AddField(string key, bool value) { AddField(key, new JSONObject(value)); }

    public void SetField(string key, JSONObject value)
    {
        int i = IndexOf(key);
        if (i >= 0) list[i] = value ?? new JSONObject(Type.NULL);
        else AddField(key, value);
    }
    public void SetField(string key, string value) { SetField(key, StringObject(value)); }
    public void SetField(string key, float value) { SetField(key, new JSONObject(value)); }
    public void SetField(string key, int value) { SetField(key, new JSONObject(value)); }
    public void SetField(string key, bool value) { SetField(key, new JSONObject(value)); }

    public void Add(JSONObject value)
    {
        if (type == Type.NULL) { type = Type.ARRAY; list = new List<JSONObject>(); }
        if (type != Type.ARRAY) throw new InvalidOperationException("Add on a JSONObject of type " + type);
        list.Add(value ?? new JSONObject(Type.NULL));
    }

    // True for any existing object (lets scripts write `if (json["x"])` / `if (!json)`).
    public static implicit operator bool(JSONObject o) { return !ReferenceEquals(o, null); }

    // ---- output ----

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER: sb.Append(NumberText(n)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Write(sb);
                }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteString(sb, keys[i]);
                    sb.Append(':');
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }

    static string NumberText(float v)
    {
        if (float.IsNaN(v) || float.IsInfinity(v)) return "null";
        if (v == Math.Floor(v) && Math.Abs(v) < 1e15f) return ((long)v).ToString(CultureInfo.InvariantCulture);
        return v.ToString("R", CultureInfo.InvariantCulture);
    }

    static void WriteString(StringBuilder sb, string s)
    {
        if (s == null) { sb.Append("null"); return; }
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}

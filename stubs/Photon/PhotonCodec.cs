// Stand-in for Photon's client library: its serialization of property and RPC values, here as JSON
// nodes that keep each value's type ({"i":1}, {"f":0.5}, {"v3":[x,y,z]}, typed arrays, tables).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using UnityEngine;

static class PhotonCodec
{
    static readonly Dictionary<string, Type> arrayTypes = new Dictionary<string, Type>
    {
        { "int", typeof(int) }, { "float", typeof(float) }, { "bool", typeof(bool) }, { "string", typeof(string) },
        { "byte", typeof(byte) }, { "Vector3", typeof(Vector3) }, { "object", typeof(object) }
    };

    public static JsonNode Encode(object value)
    {
        switch (value)
        {
            case null: return null;
            case bool b: return JsonValue.Create(b);
            case string s: return JsonValue.Create(s);
            case Enum e: return new JsonObject { ["i"] = Convert.ToInt32(e) };
            case int i: return new JsonObject { ["i"] = i };
            case byte b: return new JsonObject { ["b"] = b };
            case long l: return new JsonObject { ["l"] = l };
            case float f: return new JsonObject { ["f"] = f };
            case double d: return new JsonObject { ["dbl"] = d };
            case Vector3 v: return new JsonObject { ["v3"] = new JsonArray(v.x, v.y, v.z) };
            case Hashtable h: return new JsonObject { ["h"] = Table(h.Select(e => new KeyValuePair<string, object>(e.Key.ToString(), e.Value))) };
            case Dictionary<string, object> d: return new JsonObject { ["d"] = Table(d) };
            case Array a:
                string type = arrayTypes.FirstOrDefault(t => t.Value == a.GetType().GetElementType()).Key ?? "object";
                return new JsonObject { ["a"] = type, ["v"] = new JsonArray(a.Cast<object>().Select(Encode).ToArray()) };
        }
        throw new ArgumentException("Photon cannot serialize " + value.GetType());
    }

    static JsonObject Table(IEnumerable<KeyValuePair<string, object>> entries)
    {
        var table = new JsonObject();
        foreach (var entry in entries) table[entry.Key] = Encode(entry.Value);
        return table;
    }

    public static object Decode(JsonNode node)
    {
        if (node == null) return null;
        if (node is JsonValue value) return value.TryGetValue(out bool b) ? b : (object)(string)value;
        var o = node.AsObject();
        if (o["i"] != null) return (int)o["i"];
        if (o["b"] != null) return (byte)o["b"];
        if (o["l"] != null) return (long)o["l"];
        if (o["f"] != null) return (float)o["f"];
        if (o["dbl"] != null) return (double)o["dbl"];
        if (o["v3"] is JsonArray v) return new Vector3((float)v[0], (float)v[1], (float)v[2]);
        if (o["h"] is JsonObject h) return DecodeTable(h);
        if (o["d"] is JsonObject d) return d.ToDictionary(e => e.Key, e => Decode(e.Value));
        var items = o["v"].AsArray();
        var array = Array.CreateInstance(arrayTypes[(string)o["a"]], items.Count);
        for (int k = 0; k < items.Count; k++) array.SetValue(Decode(items[k]), k);
        return array;
    }

    public static Hashtable DecodeTable(JsonObject table)
    {
        var h = new Hashtable();
        foreach (var entry in table) h[entry.Key] = Decode(entry.Value);
        return h;
    }

    public static JsonObject EncodeTable(Hashtable table) => table == null ? new JsonObject() : (JsonObject)Encode(table)["h"].DeepClone();
}

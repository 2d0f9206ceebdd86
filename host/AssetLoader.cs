// Loads the game's data (src/Data, copied next to the assemblies) the way a Unity scene loads its assets:
// each asset is created with its type, its fields are filled from JSON, references to other assets are
// resolved by name, art gets blank placeholders named after their value, and then it gets Awake / OnEnable.
// A data file maps type names to lists of assets ({"TeamDefinition": [{"name": "GER", ...}]});
// GameProfile.json holds the fields of the scene's GameProfile.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static class AssetLoader
{
    public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "Data");

    // The loaded assets by name, for scene objects that point at one (e.g. MenuManager's rewards).
    public static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();

    static readonly Dictionary<(Type, string), object> placeholders = new Dictionary<(Type, string), object>();

    public static T Asset<T>(string name) where T : ScriptableObject => assets.TryGetValue(name, out var asset) ? asset as T : null;

    public static void LoadGameProfile(GameProfile profile)
    {
        LoadAssets();
        using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "GameProfile.json")));
        FillFields(profile, doc.RootElement);
    }

    public static void LoadAssets()
    {
        assets.Clear();
        placeholders.Clear();
        var pending = new List<(ScriptableObject asset, JsonElement json)>();
        var docs = new List<JsonDocument>();
        foreach (var file in Directory.GetFiles(DataFolder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
        {
            if (Path.GetFileName(file) == "GameProfile.json") continue;
            var doc = JsonDocument.Parse(File.ReadAllText(file));
            docs.Add(doc);
            foreach (var group in doc.RootElement.EnumerateObject())
            {
                var type = FindType(group.Name);
                foreach (var json in group.Value.EnumerateArray())
                {
                    var asset = (ScriptableObject)Activator.CreateInstance(type, true);
                    asset.name = json.GetProperty("name").GetString();
                    assets[asset.name] = asset;
                    pending.Add((asset, json));
                }
            }
        }
        foreach (var (asset, json) in pending) FillFields(asset, json);
        foreach (var (asset, _) in pending) asset.Wake();
        foreach (var doc in docs) doc.Dispose();
    }

    static Type FindType(string name) =>
        new[] { typeof(GameProfile).Assembly, typeof(GameObject).Assembly }.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
        ?? throw new InvalidDataException("unknown asset type " + name);

    static void FillFields(object target, JsonElement json)
    {
        foreach (var property in json.EnumerateObject())
        {
            if (property.Name == "name" && target is UnityEngine.Object) continue;
            var field = FindField(target.GetType(), property.Name) ?? throw new InvalidDataException(target.GetType().Name + " has no field " + property.Name);
            field.SetValue(target, Convert(property.Value, field.FieldType, field.GetValue(target)));
        }
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        return null;
    }

    static object Convert(JsonElement json, Type type, object current = null)
    {
        if (json.ValueKind == JsonValueKind.Null) return null;
        if (type == typeof(string)) return json.GetString();
        if (type == typeof(bool)) return json.GetBoolean();
        if (type == typeof(int)) return json.GetInt32();
        if (type == typeof(float)) return json.GetSingle();
        if (type == typeof(double)) return json.GetDouble();
        if (type.IsEnum) return Enum.Parse(type, json.GetString());
        if (type.IsArray)
        {
            var items = json.EnumerateArray().Select(j => Convert(j, type.GetElementType())).ToList();
            var array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var j in json.EnumerateArray()) list.Add(Convert(j, type.GetGenericArguments()[0]));
            return list;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Reference(json.GetString(), type);
        var value = current ?? Activator.CreateInstance(type, true);
        FillFields(value, json);
        return value;
    }

    // Another asset by name, or a blank placeholder for art and prefabs (one per name, as one file in Unity).
    static object Reference(string name, Type type)
    {
        if (typeof(ScriptableObject).IsAssignableFrom(type))
            return assets.TryGetValue(name, out var asset) && type.IsInstanceOfType(asset) ? asset
                : throw new InvalidDataException("no " + type.Name + " named " + name);
        if (!placeholders.TryGetValue((type, name), out var placeholder))
            placeholders[(type, name)] = placeholder = Placeholder(name, type);
        return placeholder;
    }

    static object Placeholder(string name, Type type)
    {
        if (type == typeof(Material)) return SceneBuilder.Blank(name);
        if (type == typeof(Sprite)) return GameEngineSpriteResource.Blank(name);
        if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
        if (type == typeof(AudioClip)) return new AudioClip { name = name };
        if (type == typeof(GameObject)) return Prefab(name, null);
        if (typeof(Component).IsAssignableFrom(type)) return Prefab(name, type);
        throw new InvalidDataException("no placeholder for " + type.Name);
    }

    // A prefab: an inactive template outside the scene, its own fields filled as the scene builder fills them.
    static object Prefab(string name, Type component)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(SceneBuilder.Prefabs(), false);
        if (component == null) return go;
        var c = component == typeof(Transform) || component == typeof(RectTransform) ? go.transform : go.AddComponent(component);
        if (component.Assembly != typeof(GameObject).Assembly) SceneBuilder.Fill(c);
        return c;
    }
}

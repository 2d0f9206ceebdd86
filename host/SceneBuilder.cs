// Builds the scenes' objects in code, as the Unity scenes held them, with their inspector references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    public static GameObject Create(string name, Transform parent = null, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Create(name, parent).AddComponent<T>();

    // The scene's shared objects while a scene builder fills its objects (Fill's default).
    public static Dictionary<Type, Component> shared;

    // Gives every still-null serialized field of a game component what the inspector would hold:
    // a child object with the asked component (itself filled), a blank asset, an empty string, array,
    // list or plain class (the game's own assets stay unset). A field whose type is already in `shared`
    // points at that object instead (the menus, the singletons); a menu not shared stays unset. Fields
    // named prefab* get an inactive template outside the scene. An image gets the sprite resource that
    // loads art into it by path; a control or scroll view its controller navigation.
    public static void Fill(Component component, Dictionary<Type, Component> shared = null, int depth = 0)
    {
        shared ??= SceneBuilder.shared;
        for (var type = component.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsInitOnly || field.IsNotSerialized || field.GetCustomAttribute<HideInInspector>() != null
                    || !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                var value = field.GetValue(component);
                if (value is UnityEngine.Object o ? o : value != null) continue;
                var filled = Blank(field.FieldType, field.Name, component.transform, shared, depth);
                if (filled != null) field.SetValue(component, filled);
            }
    }

    static object Blank(Type type, string name, Transform parent, Dictionary<Type, Component> shared, int depth)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (shared != null && shared.TryGetValue(type, out var known)) return known;
        if (type == typeof(GameObject)) return Create(name, parent);
        if (typeof(Component).IsAssignableFrom(type))
        {
            bool prefab = name.StartsWith("prefab", StringComparison.OrdinalIgnoreCase);
            if (type.IsAbstract || depth > 6 || typeof(GameEngineMenu).IsAssignableFrom(type) && !prefab) return null;
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(prefab ? Prefabs() : parent, false);
            var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            if (type == typeof(Image)) go.AddComponent<GameEngineSpriteResource>();
            if (typeof(Selectable).IsAssignableFrom(type) || typeof(GameEngineScrollView).IsAssignableFrom(type)) go.AddComponent<GameEngineFocusable>();
            if (type.Assembly != typeof(GameObject).Assembly) Fill(c, shared, depth + 1);
            return c;
        }
        // The game's own assets (teams, divisions, items...) are its data: a scene points at a loaded one or at none.
        if (typeof(ScriptableObject).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract)
        {
            var so = ScriptableObject.CreateInstance(type);
            so.name = name;
            return so;
        }
        if (type == typeof(Material)) return Blank(name);
        if (type == typeof(Sprite)) return GameEngineSpriteResource.Blank();
        if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
        if (type == typeof(AudioClip)) return new AudioClip { name = name };
        if (type.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
            && type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        return null;
    }

    // Templates that Instantiate clones: kept under an inactive holder, so they never run themselves.
    public static Transform Prefabs()
    {
        var holder = GameObject.FindObjectsOfType<Transform>(true).FirstOrDefault(t => t.name == "Prefabs" && t.parent == null);
        if (holder == null)
        {
            holder = new GameObject("Prefabs").transform;
            holder.gameObject.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(holder.gameObject);
        }
        return holder;
    }

    // A UI label with its text.
    public static Text Label(Transform parent, string name, string text)
    {
        var label = Create(name, parent, typeof(RectTransform)).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A button (with its image and controller navigation) whose click calls the target's method, with the
    // inspector's fixed argument where one is given, and its label.
    public static Button Button(Transform parent, string name, UnityEngine.Object target, string method, string label = null, object argument = null)
    {
        var button = Create(name, parent, typeof(RectTransform), typeof(Image), typeof(Button), typeof(GameEngineFocusable)).GetComponent<Button>();
        if (argument != null) button.onClick.AddPersistentListener(target, method, argument);
        else if (target != null) button.onClick.AddPersistentListener(target, method);
        if (label != null) Label(button.transform, "label", label);
        return button;
    }

    // A snap scroll view with its content, reached by controller navigation.
    public static GameEngineSnapScrollView SnapScrollView(Transform parent, string name)
    {
        var view = Create(name, parent, typeof(RectTransform), typeof(Selectable), typeof(GameEngineFocusable)).AddComponent<GameEngineSnapScrollView>();
        view.content = Create("content", view.transform, typeof(RectTransform)).transform;
        return view;
    }

    // A blank material (the art is not here), named as its asset would be.
    public static Material Blank(string name) => new Material(Shader.Find("Standard")) { name = name };

    // The stadium's own components: spectators and their flags, flash lights, waving flags, markers,
    // turning and self-hiding objects, sprite flash and shadow, water.
    public static void BuildStadium()
    {
        var stadium = Create("Stadium").transform;
        var materials = new[] { Blank("SpectatorsA"), Blank("SpectatorsB"), Blank("SpectatorsC") };
        for (int i = 0; i < 3; i++)
        {
            var row = Create("SpectatorsRow" + i, stadium);
            row.transform.localPosition = new Vector3(-40 + 40 * i, 2, 34);
            row.AddComponent<MeshRenderer>();
            row.AddComponent<SpectatorsInstance>().originals = materials;
            row.AddComponent<Spectators>();
            var flag = Create("SpectatorsFlag" + i, row.transform);
            flag.AddComponent<MeshRenderer>();
            flag.AddComponent<SpectatorsFlagInstance>().originals = materials;
        }
        var flashLights = Add<FlashLights>("FlashLights", stadium);
        flashLights.leftTop = new Vector3(-50, 5, 36);
        flashLights.bottomRight = new Vector3(50, 15, 36);
        for (int i = 0; i < 2; i++)
        {
            var wave = Add<FlagWave>("CornerFlag" + i, stadium);
            wave.transform.localPosition = new Vector3(i == 0 ? -54 : 54, 0, 30);
            wave.startAngle = 90 * i;
        }
        Add<Marker>("Marker", stadium).transform.localPosition = new Vector3(0, 1, 0);
        Add<RotateOverTime>("Clouds", stadium).transform.localPosition = new Vector3(0, 60, 0);
        Add<Test>("Spinner", stadium);
        Add<SetDeactiveOnAwake>("EditorOnlyHelper", stadium);
        Add<SetDeactiveOnStart>("LoadingHint", stadium);
        var mesh = Create("Collider", stadium);
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<SetMeshDeactiveOnAwake>();
        Add<ShowNormals>("Normals", stadium);
        var arrow = Create("Arrow", stadium);
        arrow.AddComponent<SpriteRenderer>();
        arrow.AddComponent<SpriteFlash>();
        var shadow = Create("ArrowShadow", stadium);
        arrow.AddComponent<SpriteShadow>().spriteShadow = shadow.transform;
        var water = Add<WaterLevelProperties>("Water", stadium);
        water.material = Blank("Water");
    }
}

// Builds the scenes' objects in code, as the Unity scenes held them, with their inspector references.
using System.Linq;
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

    static Material Blank(string name) => new Material(Shader.Find("Standard")) { name = name };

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

    // The visible state of the scene's objects, one line each.
    public static string Describe()
    {
        var lines = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t =>
        {
            string line = t.name + " at " + t.position + " turned " + t.eulerAngles;
            var sprite = t.GetComponent<SpriteRenderer>();
            if (sprite) line += " alpha " + sprite.color.a.ToString("F2");
            var renderer = t.GetComponent<MeshRenderer>();
            if (renderer) line += renderer.enabled ? " showing " + renderer.sharedMaterial?.name : " hidden";
            var text = t.GetComponent<Text>();
            if (text && text.text != "") line += " \"" + text.text + "\"";
            return line;
        });
        return string.Join("\n", lines);
    }
}

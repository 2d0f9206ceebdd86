// The start: builds the menu scene, runs the frame loop and takes typed commands, one per line:
// screen, click X, select X N, type X TEXT, wait S, press B S [P], stick X Y [P], controllers N, gui X, quit.
// `--data DIR` sets the data folder (GAME_DATA); `--offline` leaves the machine without network (the
// backend cannot be reached); `AutoPlay` stays on the command line for the game to read.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        if (data >= 0 && data + 1 < args.Length) Environment.SetEnvironmentVariable("GAME_DATA", System.IO.Path.GetFullPath(args[data + 1]));
        PlayFab.PlayFabClientAPI.offline = args.Contains("--offline");
        Start();
        string last = MenuScene.Describe();
        Console.WriteLine(last);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") return 0;
            string said = Run(words);
            if (said != null) Console.WriteLine(said);
            string screen = MenuScene.Describe();
            if (words[0] == "screen" || screen != last) Console.WriteLine(screen);
            last = screen;
        }
        return 0;
    }

    // Registers the scenes and builds the menu scene with its first frames run.
    public static void Start()
    {
        MenuScene.Register();
        LevelScene.Register();
        SceneManager.LoadScene("Menu");
        FrameLoop.Run(0.5f);
    }

    // Runs one command; returns what it has to say besides the screen, if anything.
    public static string Run(string[] words)
    {
        var input = GameEngineSingleton<GameEngineInput>.Instance;
        try
        {
            switch (words[0])
            {
                case "screen": return null;
                case "wait": FrameLoop.Run(Number(words[1])); return null;
                case "click": return Click(words[1]);
                case "select":
                    var view = OpenViews().FirstOrDefault(v => MenuScene.ViewName(v) == words[1]) ?? Find<GameEngineSnapScrollView>(words[1]);
                    if (view == null) return "no scroll view " + words[1];
                    view.ScrollTo(int.Parse(words[2]) - 1, false);
                    FrameLoop.Step();
                    return null;
                case "press":
                    int pressing = words.Length > 3 ? Player(words[3]) : 0;
                    input.SetButton(words[1], pressing, true);
                    FrameLoop.Run(words.Length > 2 ? Number(words[2]) : FrameLoop.frameTime);
                    input.SetButton(words[1], pressing, false);
                    FrameLoop.Step();
                    return null;
                case "stick":
                    int steering = words.Length > 3 ? Player(words[3]) : 0;
                    input.SetAxis("Move Horizontal", steering, Number(words[1]));
                    input.SetAxis("Move Vertical", steering, Number(words[2]));
                    FrameLoop.Step();
                    return null;
                case "gui":
                    // The debug overlay's button whose text is X or starts with "X (" (a switch shows its state).
                    string text = string.Join(" ", words.Skip(1));
                    var pressed = GUI.drawn.Where(d => d.StartsWith("[")).Select(d => d.Substring(1, d.Length - 2)).FirstOrDefault(d => d == text || d.StartsWith(text + " ("));
                    if (pressed == null) return "no gui button " + text;
                    GUILayout.press = pressed;
                    FrameLoop.Step();
                    return null;
                case "controllers": input.SetConnectedControllersCount(int.Parse(words[1])); FrameLoop.Step(); return null;
                case "type":
                    var field = Find<InputField>(words[1]);
                    if (field == null) return "no input field " + words[1];
                    field.text = string.Join(" ", words.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                    FrameLoop.Step();
                    return null;
                default: return "unknown command: " + words[0];
            }
        }
        catch (IndexOutOfRangeException) { return "missing argument: " + string.Join(" ", words); }
        catch (FormatException) { return "not a number: " + string.Join(" ", words); }
        catch (Exception e) { return "exception: " + (e is TargetInvocationException t ? t.InnerException : e); }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // The joypad of player P (1 or 2).
    static int Player(string word) => word == "1" || word == "2" ? int.Parse(word) - 1 : throw new FormatException();

    // Presses the active button named X (in the top menu first) or the button on the shown page of the
    // snap scroll view named X (a league logo of a league strip), then runs a frame.
    static string Click(string name)
    {
        var button = MenuScene.VisibleButtons().FirstOrDefault(b => MenuScene.Name(b.transform) == name);
        var view = button ? null : OpenViews().FirstOrDefault(v => MenuScene.ViewName(v) == name);
        if (view) button = view.selectedTransform?.GetComponentInChildren<Button>();
        if (button == null) return "no button " + name;
        if (!MenuScene.Interactable(button)) return name + " is locked";
        button.onClick.Invoke();
        FrameLoop.Step();
        return null;
    }

    // False inside a snap scroll view's page that is not the selected one (the screen does not show it).
    static bool Shown(Transform t)
    {
        for (; t.parent != null; t = t.parent)
        {
            var snap = t.parent.parent ? t.parent.parent.GetComponent<GameEngineSnapScrollView>() : null;
            if (snap && snap.content == t.parent && snap.selectedTransform != t) return false;
        }
        return true;
    }

    // The active snap scroll views of the open menus, from the top down.
    static System.Collections.Generic.IEnumerable<GameEngineSnapScrollView> OpenViews()
    {
        var manager = GameEngineMenuManager.menuManager;
        if (!manager || !manager.gameObject.activeInHierarchy) return Enumerable.Empty<GameEngineSnapScrollView>();
        return MenuScene.Pressable(manager).SelectMany(m => m.GetComponentsInChildren<GameEngineSnapScrollView>()).ToList();
    }

    // The active component named so that the screen shows, in the open menus that can be pressed from the top down, else
    // anywhere in the scene.
    static T Find<T>(string name) where T : Component
    {
        var manager = GameEngineMenuManager.menuManager;
        if (manager && manager.gameObject.activeInHierarchy)
            return MenuScene.Pressable(manager).SelectMany(m => m.GetComponentsInChildren<T>()).FirstOrDefault(c => MenuScene.Name(c.transform) == name && Shown(c.transform));
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy && Shown(c.transform));
    }
}

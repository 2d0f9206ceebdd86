// Stand-in for Unity's immediate-mode GUI: styles are kept; the frame loop calls OnGUI once a frame,
// the labels and buttons drawn in it are kept for the host to show, and a button named in
// GUILayout.press reads as clicked once.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = new GUISkin();

        // What the last OnGUI pass drew: labels and buttons.
        public static readonly List<string> drawn = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
    }

    public static class GUILayout
    {
        public static string press;

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            func(id);
            return screenRect;
        }

        public static bool Button(string text)
        {
            GUI.drawn.Add("[" + text + "]");
            if (press != text) return false;
            press = null;
            return true;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum TextAnchor { LowerCenter }
}

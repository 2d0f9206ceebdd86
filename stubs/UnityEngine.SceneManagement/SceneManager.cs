// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): LoadScene asks for the named scene;
// at the start of the next frame the frame loop destroys what is not kept with DontDestroyOnLoad and
// builds the scene with the builder that the host registered under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string requested, active = "";

        public static void LoadScene(string sceneName) => requested = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void LoadRequested()
        {
            if (requested == null) return;
            var name = requested;
            requested = null;
            FrameLoop.UnloadScene();
            active = name;
            FrameLoop.BuildScene(builders[name]);
        }
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }
}

// Stand-in for Unity's Application, Screen and Resources: the data folder comes from the environment
// variable GAME_DATA (else a folder under the user's local application data), the screen is a fixed
// 1920x1080, opened URLs are logged, and there are no assets to unload.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SoccerGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum NetworkReachability { ReachableViaLocalAreaNetwork }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }
}

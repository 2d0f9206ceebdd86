// Stand-in for Photon PUN (classic API): its helper that names the active scene.
using UnityEngine.SceneManagement;

public static class SceneManagerHelper
{
    public static string ActiveSceneName => SceneManager.GetActiveScene().name;
}

// Stand-in for the maker's framework: the singleton base. Instance is the scene's configured
// component of that type where the scene has one, else a new one on an object kept across scenes.
using UnityEngine;

public class GameEngineSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>(true);
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public static void Initialize()
    {
        var unused = Instance;
    }
}

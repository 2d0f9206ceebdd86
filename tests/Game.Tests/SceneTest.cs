using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene at normal speed.
public abstract class SceneTest
{
    protected SceneTest()
    {
        FrameLoop.UnloadScene();
        Time.timeScale = 1f;
        Debug.enabled = false;
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}

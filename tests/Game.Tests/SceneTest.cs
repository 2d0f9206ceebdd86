using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene at normal speed, with the same random numbers: what an earlier
// test kept across scenes is gone too.
public abstract class SceneTest
{
    protected SceneTest()
    {
        foreach (var game in UnityEngine.Object.FindObjectsOfType<Game>(true)) game.RemoveDelegates();
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            if (root && root.parent == null) UnityEngine.Object.DestroyImmediate(root.gameObject);
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(1);
        Debug.enabled = false;
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}

using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene at normal speed, with the same random numbers: what an earlier
// test kept across scenes is gone too.
public abstract class SceneTest
{
    protected SceneTest()
    {
        EndProgram();
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(1);
        Debug.enabled = false;
    }

    // Every object goes, as when the program ends; a start after it reads the data folder afresh.
    protected static void EndProgram()
    {
        foreach (var game in UnityEngine.Object.FindObjectsOfType<Game>(true)) game.RemoveDelegates();
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            if (root && root.parent == null) UnityEngine.Object.DestroyImmediate(root.gameObject);
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene at normal speed, with the same random numbers, the network on and a
// fresh temporary data folder: what an earlier test kept (across scenes too, or in files) is gone, for at its
// end the program ends and the folder goes.
public abstract class SceneTest : IDisposable
{
    readonly DirectoryInfo data = Directory.CreateTempSubdirectory("game-");

    protected SceneTest()
    {
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(1);
        Debug.enabled = false;
        PlayFab.PlayFabClientAPI.offline = false;
        Environment.SetEnvironmentVariable("GAME_DATA", data.FullName);
    }

    public virtual void Dispose()
    {
        EndProgram();
        data.Delete(true);
    }

    protected static MenuManager Manager => (MenuManager)GameEngineMenuManager.menuManager;

    protected static T Menu<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>(true);

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // Every object goes, as when the program ends.
    static void EndProgram()
    {
        foreach (var game in UnityEngine.Object.FindObjectsOfType<Game>(true)) game.RemoveDelegates();
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            if (root && root.parent == null) UnityEngine.Object.DestroyImmediate(root.gameObject);
    }

    // A start of the program as the host makes it, on the test's data folder: what an earlier start had goes
    // first, so the account logs in anew and the device's storage is read afresh.
    protected static void Start(bool offline = false)
    {
        EndProgram();
        PlayFab.PlayFabClientAPI.offline = offline;
        Program.Start();
    }

    // After a start, the match scene as the game loads it, its first frame run: a short quick game (the shortest
    // match time) that the AI plays for both sides in demo mode.
    // With autoplay, the bot plays it instead.
    protected static Game MatchScene(bool debug = false, bool autoplay = false)
    {
        Start();
        var pp = GameProfile.Instance;
        pp.selectedGameModeDefinition = pp.GetGameModeDefinition(GameMode.QuickGame);
        if (autoplay) Autoplay.Instance.EnableAutoplay();
        else pp.demo = true;
        pp.isDebugBuild = debug;
        pp.gameSettingMatchTime = 0;
        SceneManager.LoadScene(LevelScene.Name);
        FrameLoop.Step();
        return Global.global.game;
    }

    // Runs frames until the condition holds or the seconds of frame time pass; tells whether it held.
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += FrameLoop.frameTime)
        {
            if (condition()) return true;
            FrameLoop.Step();
        }
        return condition();
    }

    // A command as typed into the host; what it says besides the screen, if anything.
    protected static string Run(string line) => Program.Run(line.Split(' '));

    // Presses the button of the screen named so, as the host's click does.
    protected static void Click(string name) => Assert.Null(Run("click " + name));
}

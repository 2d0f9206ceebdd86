/*
 * The match scene's shared references, reachable as Global.global, and the pause of the match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Global : MonoBehaviour
{
    public static Global global;

    public Game game;
    public HUD hud;
    public GameSynchronizer gameSynchronizer;

    public Dictionary<int, int> animationHashes = new Dictionary<int, int>();

    void Awake()
    {
        global = this;
    }

    public void Pause()
    {
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        Time.timeScale = 1f;
    }
}

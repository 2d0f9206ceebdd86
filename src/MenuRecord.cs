/*
 * The HUD's replay menu: plays back the Recorder's last seconds, with or without its own controls.
 * While it plays back the match stands still (Game.OnPlayback); closing it puts the match back.
 * An alternate pass runs in slow motion.
 */
using UnityEngine;

public class MenuRecord : MonoBehaviour
{
    public GameObject panelControls;

    [HideInInspector] public bool autoplayBack;

    private float framesAgo;
    private bool slowMotion;

    public void PlaybackLastSeconds(float seconds, bool alternate)
    {
        if (!Game.playbackModeActive)
        {
            Global.global.game.OnPlayback(true);
        }
        framesAgo = Mathf.Min(seconds / FrameLoop.frameTime, Game.recorder.recordedFrames);
        slowMotion = alternate;
        autoplayBack = false;
        Game.recorder.Playback(Mathf.CeilToInt(framesAgo));
    }

    public void Play()
    {
        if (!Game.playbackModeActive || framesAgo < 1f)
        {
            PlaybackLastSeconds(Defs.replayTimeInSeconds, slowMotion);
        }
        autoplayBack = true;
    }

    void Update()
    {
        if (!autoplayBack || Game.IsPause())
        {
            return;
        }
        framesAgo -= slowMotion ? 0.5f : 1f;
        if (framesAgo < 1f)
        {
            framesAgo = 0f;
            autoplayBack = false;
            return;
        }
        Game.recorder.Playback(Mathf.CeilToInt(framesAgo));
    }

    public void OnCloseClicked()
    {
        autoplayBack = false;
        if (Game.playbackModeActive)
        {
            Global.global.game.OnPlayback(false);
        }
        gameObject.SetActive(false);
        Global.global.hud.UpdateGameControlBlocking();
    }
}

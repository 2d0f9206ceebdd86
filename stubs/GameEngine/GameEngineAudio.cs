// Stand-in for the maker's framework: the game's audio player (plain: nothing is heard).
using UnityEngine;

public class GameEngineAudio : GameEngineSingleton<GameEngineAudio>
{
    public AudioSource audioSourceBackground;

    public AudioListener audioListener { get; set; }

    public bool muteAllAudio { get; set; }

    void Awake()
    {
        if (audioSourceBackground == null) audioSourceBackground = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBackgroundMusic()
    {
        if (!muteAllAudio) audioSourceBackground.Play();
    }

    public void StopBackgroundMusic()
    {
        audioSourceBackground.Stop();
    }

    public void Click(bool force = false)
    {
    }

    public void PlayOneShot(AudioClip clip, bool force = false, float volume = 1f)
    {
    }
}

// Stand-in for the maker's framework: the game's audio player (plain: nothing is heard); the sound switch
// is kept in the device storage.
using UnityEngine;

public class GameEngineAudio : GameEngineSingleton<GameEngineAudio>
{
    public AudioSource audioSourceBackground;

    public AudioListener audioListener { get; set; }

    static GameEngineStorage Storage => GameEngineSingleton<GameEngineStorage>.Instance;

    public bool muteAllAudio
    {
        get => Storage.plist.getBool("MuteAllAudio");
        set
        {
            Storage.plist.setBool("MuteAllAudio", value);
            Storage.Save();
        }
    }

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

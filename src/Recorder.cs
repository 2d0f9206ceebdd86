/*
 * The replay recorder on the "Recorder" object. Each frame it asks the game to record; the last
 * kMaxFrames frames of every added transform, with the sounds played in them, are kept in a ring;
 * Playback puts them back into the pose of an earlier frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recorder : MonoBehaviour
{
    public const int kMaxFrames = 600;

    public class RecordedAudioClip
    {
        public int frame;
        public AudioClip clip;
        public float volume;
    }

    public Game game;

    private List<RecordObject> objects = new List<RecordObject>();
    private List<RecordedAudioClip> audioClips = new List<RecordedAudioClip>();
    private float[] times = new float[kMaxFrames];
    private float[] deltaTimes = new float[kMaxFrames];
    private int frame;

    void LateUpdate()
    {
        game.Recording();
    }

    public void AddObject(Transform transform, RecordObject.RecordFlags flags)
    {
        objects.Add(new RecordObject(transform, flags, kMaxFrames));
    }

    public void Record(float time, float deltaTime)
    {
        int slot = frame % kMaxFrames;
        times[slot] = time;
        deltaTimes[slot] = deltaTime;
        foreach (RecordObject recordObject in objects)
        {
            recordObject.Record(slot);
        }
    }

    public void RecordNextFrame()
    {
        frame++;
        audioClips.RemoveAll(a => frame - a.frame >= kMaxFrames);
    }

    public void RecordAudioClip(AudioClip clip, float volume, int frameOffset = 0)
    {
        audioClips.Add(new RecordedAudioClip { frame = frame + frameOffset, clip = clip, volume = volume });
    }

    public int recordedFrames
    {
        get { return Mathf.Min(frame, kMaxFrames); }
    }

    // Puts every recorded transform into its pose of framesAgo frames before now (1 is the newest)
    // and plays the sounds recorded in that frame.
    public void Playback(int framesAgo)
    {
        framesAgo = Mathf.Clamp(framesAgo, 1, Mathf.Max(1, recordedFrames));
        int slot = (frame - framesAgo) % kMaxFrames;
        foreach (RecordObject recordObject in objects)
        {
            recordObject.Apply(slot);
        }
        foreach (RecordedAudioClip audioClip in audioClips)
        {
            if (audioClip.frame == frame - framesAgo)
            {
                AudioSource.PlayClipAtPoint(audioClip.clip, Vector3.zero, audioClip.volume);
            }
        }
    }

    public void SaveObjects()
    {
        foreach (RecordObject recordObject in objects)
        {
            recordObject.Save();
        }
    }

    public void RestoreObjects()
    {
        foreach (RecordObject recordObject in objects)
        {
            recordObject.Restore();
        }
    }
}

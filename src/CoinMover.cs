using UnityEngine;

/// <summary>
/// The coins flying between two labels while money is paid or paid out. Nothing is drawn: it is busy
/// until stopped, or for its time when spawned on its own.
/// </summary>
public class CoinMover : MonoBehaviour
{
    public int count = 10;
    public float time = 1f;

    float activeUntil;

    public void Reset()
    {
        activeUntil = 0f;
    }

    public void Spawn()
    {
        activeUntil = Time.time + time;
    }

    public void Spawn(Transform from, Transform to)
    {
        activeUntil = float.MaxValue;
    }

    public void Stop()
    {
        activeUntil = 0f;
    }

    public bool IsActive()
    {
        return Time.time < activeUntil;
    }
}

/*
 * Pulses a white sprite's alpha between 0.2 and 1.0, about 1.6 times a second.
 */
using UnityEngine;

public class SpriteFlash : MonoBehaviour
{
    void Update()
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr)
        {
            sr.color = new Color(1f, 1f, 1f, 0.6f + Mathf.Sin(Time.timeSinceLevelLoad * 10) * 0.4f);
        }
    }
}

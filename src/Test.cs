/*
 * Spins its object 10 degrees about its own up axis every frame.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    float rot3dnow;

    void Start()
    {
    }

    void Update()
    {
        transform.rotation = Quaternion.AngleAxis(10.0f, transform.up) * transform.rotation;
    }
}

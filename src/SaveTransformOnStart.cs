/*
 * Keeps the pose its transform had at Start (rotation as Euler degrees) and can put it back.
 */
using UnityEngine;

public class SaveTransformOnStart : MonoBehaviour
{
    public Vector3 position;
    public Vector3 rotation;

    void Start()
    {
        position = transform.position;
        rotation = transform.eulerAngles;
    }

    public void Restore()
    {
        transform.position = position;
        transform.eulerAngles = rotation;
    }
}

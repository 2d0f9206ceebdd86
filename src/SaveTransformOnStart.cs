/*
 * Keeps the pose its transform had at Start (rotation as Euler degrees).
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
}

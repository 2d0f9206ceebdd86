/*
 * The broadcast camera on the main camera: follows a target from basePos with a shift, or blends
 * to the pose of another camera (TransformTo). Game calls LateUpdateCamera while it is enabled.
 */
using System;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public float lerpFactor = 0.5f;
    public Vector3 basePos;
    public Quaternion orgRotation = Quaternion.identity;
    public bool doLookat;

    [HideInInspector] public GameObject follow;
    [HideInInspector] public Vector3 followOffset;
    [HideInInspector] public Transform transformTo;

    public void Follow(GameObject target, float offsetX, float shiftX, float height, float distance, float offsetZ)
    {
        follow = target;
        followOffset = new Vector3(offsetX + shiftX, height, distance + offsetZ);
        transformTo = null;
    }

    public void TransformTo(Transform pose)
    {
        transformTo = pose;
    }

    public void LateUpdateCamera()
    {
        throw new NotImplementedException();
    }
}

/*
 * The broadcast camera on the main camera: follows a target from basePos with a shift, or blends
 * to the pose of another camera (TransformTo). Game calls LateUpdateCamera while it is enabled.
 */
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

    // Eases the camera each frame by lerpFactor (at 60 frames a second) toward its goal: the pose of
    // transformTo, or the followed object's x (and half its z) plus the offset, turned as orgRotation
    // or looking at the object.
    public void LateUpdateCamera()
    {
        float t = Mathf.Clamp01(lerpFactor * Time.deltaTime * 60f);
        if (transformTo != null)
        {
            transform.position = Vector3.Lerp(transform.position, transformTo.position, t);
            transform.rotation = Quaternion.Slerp(transform.rotation, transformTo.rotation, t);
            return;
        }
        if (follow == null)
        {
            return;
        }
        Vector3 target = follow.transform.position;
        Vector3 goal = new Vector3(target.x + followOffset.x, followOffset.y, target.z * 0.5f + followOffset.z);
        transform.position = Vector3.Lerp(transform.position, goal, t);
        Quaternion rotation = doLookat ? Quaternion.LookRotation(target - transform.position, Vector3.up) : orgRotation;
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, t);
    }
}

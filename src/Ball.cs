/*
 * The ball on the "Ball" object. x, y and z are its position in pitch coordinates (the transform's
 * world position); accX/accY/accZ its velocity; preview the predicted path, one entry per frame.
 * fixedPos pins it (at feet or hands) while not zero.
 */
using System;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public const int kPreviewFrames = 60;

    public Transform shadow1;

    public AudioClip audioClipBallKick;
    public AudioClip audioClipBallBounce;
    public AudioClip audioClipBallPole;
    public AudioClip audioClipBallFence;
    public AudioClip audioClipBallStop;
    public AudioClip audioClipBallNet;

    [HideInInspector] public float accX, accY, accZ;
    [HideInInspector] public Vector3 accPrev;
    [HideInInspector] public Vector3 dir;
    [HideInInspector] public float speed;
    [HideInInspector] public float flyTime;
    [HideInInspector] public bool bounce;
    [HideInInspector] public bool hitPole;
    [HideInInspector] public bool hideTrail;
    [HideInInspector] public Vector3 fixedPos;
    [HideInInspector] public float fixedHeight;
    [HideInInspector] public Vector3 posOverGoalLine;
    [HideInInspector] public Vector3 pos3dPrev;
    [HideInInspector] public Vector3[] preview = new Vector3[kPreviewFrames];

    public float x { get { return transform.position.x; } set { transform.SetX(value); } }
    public float y { get { return transform.position.y; } set { transform.SetY(value); } }
    public float z { get { return transform.position.z; } set { transform.SetZ(value); } }

    public void Reset(float x, float y, float z)
    {
        transform.position = new Vector3(x, y, z);
        SetAcceleration(0f, 0f, 0f);
        accPrev = Vector3.zero;
        speed = 0f;
        flyTime = 0f;
        bounce = false;
        pos3dPrev = transform.position;
        for (int i = 0; i < preview.Length; i++)
        {
            preview[i] = transform.position;
        }
    }

    public void SetAcceleration(float x, float y, float z)
    {
        accX = x;
        accY = y;
        accZ = z;
    }

    public void SetTexture(Texture texture)
    {
        GetComponentInChildren<MeshRenderer>().material.mainTexture = texture;
    }

    public void PassTo(float x, float z, float power, bool high, bool kick)
    {
        throw new NotImplementedException();
    }

    public void PassHigh(float x, float z, float power)
    {
        throw new NotImplementedException();
    }

    public void PassHeader(float x, float z, bool fallrueck)
    {
        throw new NotImplementedException();
    }

    public void ShotTo(float x, float z, float power, bool far, bool lob)
    {
        throw new NotImplementedException();
    }

    public void OnPlayback(bool playbackMode)
    {
        throw new NotImplementedException();
    }
}

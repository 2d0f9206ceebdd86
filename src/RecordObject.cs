/*
 * One transform that the Recorder records: its local pose per frame slot, and the pose saved
 * before a playback. Flags say what a playback and the restore change.
 */
using System;
using UnityEngine;

public class RecordObject
{
    [Flags]
    public enum RecordFlags
    {
        Position = 1,
        Rotation = 2,
        Scale = 4,
        RecordDefaults = Position | Rotation
    }

    public Transform transform;
    public RecordFlags flags;

    private Vector3[] positions;
    private Quaternion[] rotations;
    private Vector3[] scales;

    private Vector3 savedPosition;
    private Quaternion savedRotation;
    private Vector3 savedScale;

    public RecordObject(Transform transform, RecordFlags flags, int frames)
    {
        this.transform = transform;
        this.flags = flags;
        positions = new Vector3[frames];
        rotations = new Quaternion[frames];
        scales = new Vector3[frames];
    }

    public void Record(int frame)
    {
        positions[frame] = transform.localPosition;
        rotations[frame] = transform.localRotation;
        scales[frame] = transform.localScale;
    }

    public void Apply(int frame)
    {
        Set(positions[frame], rotations[frame], scales[frame]);
    }

    public void Save()
    {
        savedPosition = transform.localPosition;
        savedRotation = transform.localRotation;
        savedScale = transform.localScale;
    }

    public void Restore()
    {
        Set(savedPosition, savedRotation, savedScale);
    }

    private void Set(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        if ((flags & RecordFlags.Position) != 0) transform.localPosition = position;
        if ((flags & RecordFlags.Rotation) != 0) transform.localRotation = rotation;
        if ((flags & RecordFlags.Scale) != 0) transform.localScale = scale;
    }
}

/*
 * One of the two goals. Reset puts it back into the pose it had when the scene started.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public GoalPosition position;

    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    public void Reset()
    {
        transform.localPosition = startPosition;
        transform.localRotation = startRotation;
    }
}

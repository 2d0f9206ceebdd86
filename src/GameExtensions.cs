/*
 * Extension methods that replace one axis of a Transform's world position, leaving the other two
 * unchanged, by assigning a whole new Vector3 to position.
 */
using UnityEngine;

public static class GameExtensions {
    public static void SetX(this Transform transform, float value) {
        transform.position = new Vector3(value, transform.position.y, transform.position.z);
    }

    public static void SetY(this Transform transform, float value) {
        transform.position = new Vector3(transform.position.x, value, transform.position.z);
    }

    public static void SetZ(this Transform transform, float value) {
        transform.position = new Vector3(transform.position.x, transform.position.y, value);
    }
}

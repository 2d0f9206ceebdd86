// Stand-in for Unity's physics: Rigidbody is a plain holder (its position is the object's); nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(float x, float y, float z) { }
    }

    public static class Physics
    {
        public static bool autoSyncTransforms { get; set; } = true;
        public static void SyncTransforms() { }
    }
}

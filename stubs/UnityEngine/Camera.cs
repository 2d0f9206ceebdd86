// Stand-in for Unity's Camera: a perspective projection onto the fixed screen size; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        // Screen pixels from the lower left corner; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = Mathf.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            return new Vector3(Screen.width / 2f + p.x * focal / z, Screen.height / 2f + p.y * focal / z, p.z);
        }
    }
}

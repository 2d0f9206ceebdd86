// Stand-in for Unity's Canvas: the root of a UI, with its scale factor.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}

// Stand-in for Unity's ScrollRect (UnityEngine.UI): the content and the scroll positions it keeps.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
    }
}

/*
 * Scrolls a ScrollRect sideways in an endless loop, jumping back to the left edge near the right
 * end.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingText : MonoBehaviour
{
    public float speed = 5;

    private ScrollRect scrollRect;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Update()
    {
        // A larger speed is slower: at speed 5 one pass from 0 to 1 takes about 5 seconds.
        scrollRect.horizontalNormalizedPosition += Time.deltaTime / speed;
        if (scrollRect.horizontalNormalizedPosition >= 0.999f)
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }
    }
}

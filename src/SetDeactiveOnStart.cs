/*
 * Hides its own GameObject in Start, one step later than Awake.
 */
using UnityEngine;

public class SetDeactiveOnStart : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }
}

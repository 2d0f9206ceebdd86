/*
 * Hides its own GameObject during Awake, before its Start can run.
 */
using UnityEngine;

public class SetDeactiveOnAwake : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}

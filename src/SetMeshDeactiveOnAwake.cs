/*
 * Hides only the mesh on Awake; the GameObject itself stays active.
 */
using UnityEngine;

public class SetMeshDeactiveOnAwake : MonoBehaviour
{
    private void Awake()
    {
        this.GetComponent<MeshRenderer>().enabled = false;
    }
}

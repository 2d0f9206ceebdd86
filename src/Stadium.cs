/*
 * Activates or deactivates the GameObject of every listed MeshRenderer together, following the
 * show flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stadium : MonoBehaviour
{
    public List<MeshRenderer> hidePartsIngame;

    public void ShowHiddenParts(bool show)
    {
        foreach (MeshRenderer mr in hidePartsIngame)
        {
            mr.gameObject.SetActive(show);
        }
    }
}

/*
 * Copies the inspector wave settings into the water material's shader floats, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterLevelProperties : MonoBehaviour
{
    public Material material;
    public float waveFactor = 1;
    public float waveBendSpeed = 1;
    public float waveBendHeight = 0.2f;

    /// <summary>
    /// Values are pushed only here, so later inspector edits apply once Start runs again.
    /// </summary>
    public void Start()
    {
        material.SetFloat("_WaveFactor", this.waveFactor);
        material.SetFloat("_WaveBendSpeed", this.waveBendSpeed);
        material.SetFloat("_WaveBendHeight", this.waveBendHeight);
    }
}

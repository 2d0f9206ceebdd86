/*
 * Picks one of the originals materials at random for this renderer on Awake.
 */
using UnityEngine;

public class SpectatorsFlagInstance : MonoBehaviour
{
    public Material[] originals;

    void Awake()
    {
        this.GetComponent<Renderer>().material = originals[UnityEngine.Random.Range(0, originals.Length)];
    }
}

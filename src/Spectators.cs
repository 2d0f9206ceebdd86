/*
 * Animates a crowd by stepping the shared material's texture offset down a vertical strip of 30
 * frames, with a random start time and sideways nudge per instance.
 */
using UnityEngine;

public class Spectators : MonoBehaviour
{
    private int rowCount = 30; // number of rows # 30
    private int totalCells = 30; // number of total cells #30
    private int fps = 30;

    private float timer;
    private Vector2 size;
    public Material material;

    void Awake()
    {
        material = GetComponent<Renderer>().sharedMaterial;
        size = material.mainTextureScale;
        // Each frame is one row, 1/30 of the texture height; the horizontal scale is kept.
        size.y = 1f / rowCount;
        material.mainTextureScale = size;

        transform.position = transform.position + transform.right * Random.Range(-0.25f, 0.25f);
        timer = Random.Range(0f, 999f);
    }

    void Update()
    {
        timer += Random.Range(0.8f, 1.2f) * Time.unscaledDeltaTime;
        int index = (int)(timer * fps);
        // totalCells equals rowCount, so the index wraps to 0 through 29.
        index = index % totalCells;

        // Frames run top-down: index 0 gives y = 1 - 1/30, and index 29 gives y = 0.
        float y = 1.0f - size.y - index * size.y;

        Vector2 displacement = new Vector2(0, y);
        material.mainTextureOffset = displacement;
    }
}

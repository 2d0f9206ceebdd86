/*
 * Plays a 5 by 10 grid flipbook on the renderer's shared material and tints it with the home or
 * away team colour from the game profile. Awake sets the cell scale and a random start time, Start
 * applies the tint twice, and Update picks the cell from elapsed unscaled time.
 */
using UnityEngine;

public class SpectatorsFlag : MonoBehaviour
{
    private int colCount = 5;       // number of columns
    private int rowCount = 10;      // number of rows
    private int totalCells = 50;    // number of total cells
    private int fps = 20;
    private float timer;
    private int rowNumber;
    private int colNumber;
    private Vector2 size;
    public Material material;

    void Awake()
    {
        material = GetComponent<Renderer>().sharedMaterial;
        float sizeX = 1f / colCount;
        float sizeY = 1f / rowCount;
        size = new Vector2(sizeX, sizeY);
        material.mainTextureScale = size;
        timer = Random.Range(0f, 999f);
    }

    private void Start()
    {
        SetColor();
        // Repeats the tint 0.1 s later, so a team chosen after the first call is still picked up.
        Invoke("SetColor", 0.1f);
    }

    public void SetColor()
    {
        // With no team 1 the colour is left unchanged; homeMatch picks team 1, otherwise team 2.
        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1 != null)
        {
            material.color = GameEngineSingleton<GameProfile>.Instance.homeMatch ? GameEngineSingleton<GameProfile>.Instance.selectedTeam1.teamColor : GameEngineSingleton<GameProfile>.Instance.selectedTeam2.teamColor;
        }
    }

    void Update()
    {
        // A random 0.8 to 1.2 factor on each frame keeps instances drifting out of step.
        timer += Random.Range(0.8f, 1.2f) * Time.unscaledDeltaTime;
        int index = (int)(timer * fps);
        index = index % totalCells;
        // Cells are read across each row, then down: index 12 gives column 2, row 2.
        int colIndex = index % colCount;
        int rowIndex = index / colCount;
        float x = (colIndex + colNumber) * size.x;
        // Row 0 sits at the top: rowIndex 9 gives y = 1 - 0.1 - 0.9 = 0.
        float y = 1f - size.y - (rowIndex + rowNumber) * size.y;

        Vector2 displacement = new Vector2(x, y);
        material.mainTextureOffset = displacement;
    }
}

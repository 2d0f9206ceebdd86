/*
 * Holds the widgets of one standings row: team logo and name, games, wins, draws, losses, points,
 * a highlight and a rank image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRoundTableEntry : MonoBehaviour
{
    public Image imageLogo;
    public Text labelTeam;
    public Text labelGames;
    public Text labelWin;
    public Text labelDraw;
    public Text labelLoss;
    public Text labelPoints;
    public Image panelHighlight;
    public Image imageRank;
}

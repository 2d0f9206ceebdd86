/*
 * Holds the left and right text labels for one results statistic row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResultsStat : MonoBehaviour
{
    public Text labelLeft;
    public Text labelRight;
}

/*
 * Pairs two price panels, one for a fee and one for a prize, with no behaviour.
 */
using UnityEngine;

public class PanelFeePrizeInfo : MonoBehaviour
{
    public PanelPriceInfo panelFeeInfo;
    public PanelPriceInfo panelPrizeInfo;
}

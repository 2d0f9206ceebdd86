/*
 * Reward popup whose opening only defers to its base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuRewardPopup : GameEngineRewardPopup
{
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }
}

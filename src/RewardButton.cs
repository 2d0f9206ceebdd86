using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the reward popup; its Button calls OnClicked.
/// </summary>
public class RewardButton : MonoBehaviour
{
    public Text label;
    public Action<RewardButton> onClicked;

    public void OnClicked()
    {
        if (onClicked != null)
        {
            onClicked(this);
        }
    }
}

// Stand-in for the maker's framework: a label showing an amount of a virtual currency (its code stands
// for the icon).
using UnityEngine;
using UnityEngine.UI;

public class GameEnginePlayerAccountCurrencyLabelRepresentation : MonoBehaviour
{
    public Text label;

    public void SetVirtualCurrency(string currency, int amount)
    {
        label.text = amount.ToString("N0") + " " + currency;
    }
}

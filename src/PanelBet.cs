using UnityEngine;
using UnityEngine.UI;

public class PanelBet : MonoBehaviour
{
    public InputField inputBet;
    public int defaultBet = 100;
    public int bet;

    public void SetDefaultBet()
    {
        bet = defaultBet;
        inputBet.text = string.Empty + bet;
    }

    public void OnBetEdited()
    {
        int value;
        if (int.TryParse(inputBet.text, out value) && value > 0)
        {
            PlayerAccountTitleDataOnlineBattles onlineBattles = GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles;
            bet = Mathf.Clamp(value, onlineBattles.MinEditBet, onlineBattles.MaxEditBet);
        }
        inputBet.text = string.Empty + bet;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over the menus that shows the player's coins.
/// </summary>
public class MenuHeader : MonoBehaviour
{
    public Text labelCoins;

    void OnEnable()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += UpdateCoins;
        UpdateCoins();
    }

    void OnDisable()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= UpdateCoins;
    }

    void UpdateCoins()
    {
        SetCoinsLabel(GameEngineSingleton<PlayerAccount>.Instance.userProfile.coins);
    }

    public void SetCoinsLabel(int coins)
    {
        labelCoins.text = coins.ToString("N0");
    }

    public void HidePanel(float time)
    {
        gameObject.SetActive(false);
    }

    public void FadeOutPanel(float time)
    {
        gameObject.SetActive(false);
    }

    public void FadeInPanel(float time)
    {
        gameObject.SetActive(true);
    }
}

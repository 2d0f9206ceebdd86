using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over the menus that shows the player's coins, updated when the account or the inventory
/// (which brings the balances) is read.
/// </summary>
public class MenuHeader : MonoBehaviour
{
    public Text labelCoins;

    void OnEnable()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += UpdateCoins;
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated += UpdateCoins;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += UpdateCoins;
        UpdateCoins();
    }

    void OnDisable()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= UpdateCoins;
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated -= UpdateCoins;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= UpdateCoins;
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

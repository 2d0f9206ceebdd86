// Stand-in for the maker's framework: the popup telling how much of a currency is missing, with a button
// to get more (the caller's action) and one to close.
using System;

public class GameEngineOutOfCoinsPopup : GameEngineMenu
{
    public GameEnginePlayerAccountCurrencyLabelRepresentation labelAmount;

    Action onGetMore;

    public void Show(string currency, int amount, Action onGetMore_)
    {
        labelAmount.SetVirtualCurrency(currency, amount);
        onGetMore = onGetMore_;
    }

    public void OnGetMoreClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();
        onGetMore?.Invoke();
    }

    public void OnCloseClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();
    }
}

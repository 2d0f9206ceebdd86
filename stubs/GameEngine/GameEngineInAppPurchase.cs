// Stand-in for the maker's framework: billing (real-money purchases). It answers unpaid: nothing is bought.
using System;

public class GameEngineInAppPurchase : GameEngineSingleton<GameEngineInAppPurchase>
{
    // A paid item is granted to the player by the backend.
    public void Purchase(GameEngineItemDefinition item, Action<GameEngineItemDefinition> onPurchased, Action onFailed)
    {
        if (!Pay(item))
        {
            if (onFailed != null)
                onFailed();
            return;
        }
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GrantItem(item, onPurchased, error => { if (onFailed != null) onFailed(); });
    }

    protected virtual bool Pay(GameEngineItemDefinition item) => false;

    public void ProcessPendingPurchases()
    {
    }
}

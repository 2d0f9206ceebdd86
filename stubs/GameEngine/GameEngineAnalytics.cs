// Stand-in for the maker's framework: analytics. The events are kept in a list and sent nowhere; custom dimensions are dropped.
using System.Collections.Generic;

public class GameEngineAnalytics : GameEngineSingleton<GameEngineAnalytics>
{
    public readonly List<string> events = new List<string>();

    public void SetCustomDimension(int index, string value)
    {
    }

    public void DesignEvent(string eventName)
    {
        events.Add(eventName);
    }

    // A positive amount is a source of the currency, a negative one a sink.
    public void VirtualCurrencyChanged(int amount, string currency, string reason, string itemType, string itemId)
    {
        events.Add("Currency:" + currency + ":" + amount + ":" + itemType + ":" + itemId);
    }

    public void AddVirtualCurrency(GameEngineItemDefinition item, string reason)
    {
        if (item.bundledVirtualCurrencies != null)
            foreach (var currency in item.bundledVirtualCurrencies)
                VirtualCurrencyChanged((int)currency.Value, currency.Key, reason, item.itemCategory, item.itemID);
    }
}

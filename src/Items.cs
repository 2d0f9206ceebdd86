using System.Collections.Generic;

// The game's items: every item definition of the game profile (handed to the account, which fills in
// their catalog entries and owned instances), found by item ID or by the ID of an owned instance, and
// the rewards granted on reward conditions.
public class Items : GameEngineSingleton<Items>
{
    private List<GameEngineItemDefinition> items;
    private List<GameEngineItemDefinition> characterItems_;

    public List<GameEngineItemDefinition> characterItems
    {
        get
        {
            if (characterItems_ == null)
                BuildLists();
            return characterItems_;
        }
    }

    private void BuildLists()
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        characterItems_ = new List<GameEngineItemDefinition>(gameProfile.characterDefinitions);

        items = new List<GameEngineItemDefinition>();
        items.AddRange(gameProfile.inappDefinitions);
        items.AddRange(gameProfile.rewardDefinitions);
        items.AddRange(gameProfile.noAdsPackages);
        items.AddRange(gameProfile.characterDefinitions);
        items.AddRange(gameProfile.defaultCharacterDefinitionGoal);
        items.AddRange(gameProfile.defaultCharacterDefinitionField);
        items.AddRange(gameProfile.characterPackDefinitions);
        items.AddRange(gameProfile.trophyDefinitions);
    }

    public void OnCatalogItemsReceived()
    {
        BuildLists();
        GameEngineSingleton<PlayerAccount>.Instance.SetItemDefinitions(items);
    }

    public GameEngineItemDefinition GetItemDefinitionByID(string itemID)
    {
        if (items == null)
            BuildLists();

        foreach (GameEngineItemDefinition item in items)
        {
            if (item.itemID == itemID)
            {
                return item;
            }
        }

        return null;
    }

    public GameEngineItemDefinition GetItemDefinitionByInstanceID(string instanceID, List<GameEngineItemDefinition> itemList)
    {
        foreach (GameEngineItemDefinition item in itemList)
        {
            foreach (var instance in item.instances)
            {
                if (instance.instanceId == instanceID)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starting the tutorial earns the menu manager's tutorial reward once; other conditions earn nothing yet.
    /// </summary>
    public void AccountForReward(RewardConditionType condition, object parameter = null)
    {
        if (condition == RewardConditionType.TutorialStarted)
        {
            GameEngineItemDefinition reward = ((MenuManager)GameEngineMenuManager.menuManager).rewardPlayedTutorial;
            if (!reward.unlocked && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                GameEngineSingleton<PlayerAccount>.Instance.GrantItem(reward);
            }
        }
    }
}

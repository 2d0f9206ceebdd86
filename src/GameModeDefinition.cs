using System.Collections.Generic;
using UnityEngine;

public class GameModeDefinition : ScriptableObject {
    public GameMode gameMode;
    public string itemName;
    public string storageKeyPrefix;
    public List<EventDefinition> eventDefinitions;
}

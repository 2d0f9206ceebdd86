using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Game Mode Definition", menuName = "Game/Create Game Mode Definition")]
public class GameModeDefinition : ScriptableObject {
    public GameMode gameMode;
    public string itemName;
    public string storageKeyPrefix;
    public List<EventDefinition> eventDefinitions;
}

using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Item Definition", menuName = "Game/Create Item Definition")]
public class ItemDefinition : GameEngineItemDefinition {
}

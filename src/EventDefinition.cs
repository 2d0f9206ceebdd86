using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Event Definition", menuName = "Game/Create Event Definition")]
public class EventDefinition : ScriptableObject {
    public string eventID;
}

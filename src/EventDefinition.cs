using UnityEngine;

public class EventDefinition : ScriptableObject {
    public string eventID;
}

using UnityEngine;

public class PanelEventCollections : MonoBehaviour
{
    public MenuOnlineChallenges menuOnlineChallenges;

    public void OnEventCollectionSelect(EventCollectionButton eventCollectionButton)
    {
        foreach (EventCollectionButton button in GetComponentsInChildren<EventCollectionButton>())
        {
            button.Select(button == eventCollectionButton);
        }
        menuOnlineChallenges.ShowEventCollection(eventCollectionButton.eventCollection);
    }

    public void OnEventCollectionSelectFirstSelectable()
    {
        foreach (EventCollectionButton button in GetComponentsInChildren<EventCollectionButton>())
        {
            if (button.IsSelectable())
            {
                OnEventCollectionSelect(button);
                return;
            }
        }
    }
}

/*
 * Shows an event collection's name and info text in two labels, keeping the collection that was
 * last assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEventCollectionInfo : MonoBehaviour
{
    public Text labelCollectionName = null;
    public Text labelCollectionInfo = null;

    public EventCollection eventCollection = null;

    public void SetEventCollection(EventCollection _eventCollection)
    {
        this.eventCollection = _eventCollection;

        labelCollectionName.text = eventCollection.Name;
        labelCollectionInfo.text = eventCollection.Info;
    }
}

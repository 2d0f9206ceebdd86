using System.Collections.Generic;

// A collection of daily events (backend title data).
public class EventCollection : GameEnginePlayerAccountTitleDataEventCollection {
    public List<EventConfiguration> EventConfigurations;
}

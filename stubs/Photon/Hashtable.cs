// Stand-in for Photon's client library: its Hashtable, whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        internal void Merge(Hashtable properties)
        {
            foreach (var entry in properties)
                if (entry.Value == null) Remove(entry.Key); else base[entry.Key] = entry.Value;
        }
    }
}

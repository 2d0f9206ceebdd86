// Stand-in for the maker's framework: the device's key/value storage ("plist"), kept in storage.json
// under the persistent data path.
using System.Collections.Generic;
using System.IO;
using PlayFab.Json;
using UnityEngine;

public class GameEngineStorage : GameEngineSingleton<GameEngineStorage>
{
    public class Plist
    {
        public Dictionary<string, string> values = new Dictionary<string, string>();

        public string getString(string key, string defaultValue = null) => values.TryGetValue(key, out string value) ? value : defaultValue;
        public void setString(string key, string value) => values[key] = value;
        public int getInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public void setInt(string key, int value) => values[key] = value.ToString();
        public bool getBool(string key, bool defaultValue = false) => values.TryGetValue(key, out string value) ? bool.Parse(value) : defaultValue;
        public void setBool(string key, bool value) => values[key] = value.ToString();
    }

    Plist plist_;
    string loadedFrom;

    static string FilePath => Path.Combine(Application.persistentDataPath, "storage.json");

    // Read from the file of the current data folder.
    public Plist plist
    {
        get
        {
            if (plist_ == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                plist_ = File.Exists(FilePath) ? JsonWrapper.DeserializeObject<Plist>(File.ReadAllText(FilePath)) : new Plist();
            }
            return plist_;
        }
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonWrapper.SerializeObject(plist));
    }
}

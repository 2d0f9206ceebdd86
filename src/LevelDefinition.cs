using System;
using UnityEngine;

[Serializable]
public class LevelDefinition : ScriptableObject {
    public string levelName;
    public string sceneName;
    public Sprite logo;
    public int sortNo;
    public int lockRankFreeRide;
    public bool isFreeRideLevel;
    public int fee;
    public float windLow;
    public float windHigh;

    [NonSerialized]
    public bool disabled;
}

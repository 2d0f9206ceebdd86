// Stand-in for the maker's framework: its extension of GameObject.
using UnityEngine;

public static class GameEngineExtensions
{
    public static bool GetActive(this GameObject gameObject) => gameObject.activeSelf;
}

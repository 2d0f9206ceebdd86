// Stand-in for the maker's framework: a named value of an item definition (a character's skills) shown in the shop.
using System;

[Serializable]
public class GameEngineItemAttribute
{
    public string name;
    public float value;
    public bool display = true;
}

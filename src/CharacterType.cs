public enum CharacterType
{
    Goalkeeper,
    Midfielder,
    Striker,
}

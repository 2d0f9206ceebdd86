// Easy..Pro equal the game's difficulty levels 0..3 (GameProfile.IsTrophyUnlockable compares them).
public enum TrophyDifficulty
{
    Easy,
    Normal,
    Hard,
    Pro,
    None,
}

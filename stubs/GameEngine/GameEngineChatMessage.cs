// Stand-in for the maker's framework: a private chat message, the type the game's listeners take (nothing sends one here).
public class GameEngineChatMessage
{
}

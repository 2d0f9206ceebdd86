// Stand-in for the maker's framework: a private chat message (the listeners' parameter type).
public class GameEngineChatMessage
{
}

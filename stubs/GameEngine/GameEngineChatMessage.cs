// Stand-in for the maker's framework: a private chat message from another user.
public class GameEngineChatMessage
{
    public string sender;
    public string message;
}

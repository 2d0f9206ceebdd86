// Stand-in for the maker's framework: a chat friend and the online status the chat reports for it
// (0 offline, above 0 online, 3 playing).
public class GameEngineChatFriend
{
    public string userId;
    public int onlineStatus;
}

// Stand-in for the maker's framework: a friend's challenge to a match (the listeners' parameter type).
public class GameEngineChallengeRequest
{
}

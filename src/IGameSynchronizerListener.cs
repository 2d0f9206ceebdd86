public interface IGameSynchronizerListener
{
    void OnStartMatch();
    void OnLeaveGame();
}

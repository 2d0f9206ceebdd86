// The game's own listener of the network manager; the callbacks come from IGameEngineNetworkManagerListener.
public interface INetworkManagerListener
{
}

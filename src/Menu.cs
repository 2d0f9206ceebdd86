using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : GameEngineMenu, INetworkManagerListener, IGameEngineNetworkManagerListener {
}

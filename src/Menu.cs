using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : GameEngineMenu, INetworkManagerListener, IGameEngineNetworkManagerListener {
    public new MenuManager menuManager
    {
        get { return (MenuManager)GameEngineMenuManager.menuManager; }
    }
}

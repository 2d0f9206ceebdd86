/*
 * The in-match tutorial overlay, labelled for touch or for a controller.
 */
using System;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject panelTouch;
    public GameObject panelController;

    public void UpdateController()
    {
        bool controller = GameEngineSingleton<GameEngineInput>.Instance.IsControllerConnected();
        panelController.SetActive(controller);
        panelTouch.SetActive(!controller);
    }

    public void SetMode(bool mode)
    {
        throw new NotImplementedException();
    }
}

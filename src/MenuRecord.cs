/*
 * The HUD's replay menu: plays back the Recorder's last seconds, with or without its own controls.
 */
using System;
using UnityEngine;

public class MenuRecord : MonoBehaviour
{
    public GameObject panelControls;

    [HideInInspector] public bool autoplayBack;

    public void PlaybackLastSeconds(float seconds, bool alternate)
    {
        throw new NotImplementedException();
    }

    public void Play()
    {
        throw new NotImplementedException();
    }

    public void OnCloseClicked()
    {
        throw new NotImplementedException();
    }
}

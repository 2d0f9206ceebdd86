// Stand-in for the maker's framework: controller, touch and UI focus input. The host sets the
// controllers, axes and buttons of each player from typed commands.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEngineInput : GameEngineSingleton<GameEngineInput>
{
    public static event Action onControllerConnected;
    public static event Action onControllerDisconnected;

    public bool hasTouch = true;

    public GameObject selectedGameObject { get; set; }

    public Vector2 mousePosition { get; set; }

    public Touch[] touches { get; set; } = new Touch[0];

    readonly Dictionary<(int, string), float> axes = new Dictionary<(int, string), float>();
    // Held buttons, with the frame in which each reads as down.
    readonly Dictionary<(int, string), int> buttons = new Dictionary<(int, string), int>();
    int connectedControllers;

    public int ConnectedControllersCount() => connectedControllers;

    public bool IsControllerConnected() => connectedControllers > 0;

    public void SetConnectedControllersCount(int count)
    {
        int before = connectedControllers;
        connectedControllers = count;
        if (count > before) onControllerConnected?.Invoke();
        if (count < before) onControllerDisconnected?.Invoke();
    }

    public void SetAxis(string action, int playerIndex, float value) => axes[(playerIndex, action)] = value;

    // A button pressed between frames reads as down in the next frame only.
    public void SetButton(string action, int playerIndex, bool pressed)
    {
        if (!pressed) buttons.Remove((playerIndex, action));
        else if (!buttons.ContainsKey((playerIndex, action))) buttons[(playerIndex, action)] = Time.frameCount + 1;
    }

    public float GetAxis(string action, int playerIndex) => axes.TryGetValue((playerIndex, action), out float value) ? value : 0f;

    public bool GetButton(string action, int playerIndex) => buttons.ContainsKey((playerIndex, action));

    public bool GetButtonDown(string action, int playerIndex) => buttons.TryGetValue((playerIndex, action), out int frame) && frame == Time.frameCount;

    public bool GetMouseButton(int button) => false;

    public bool GetMouseButtonDown(int button) => false;

    public bool GetMouseButtonUp(int button) => false;

    public void Select(GameObject target, bool selectChild)
    {
        selectedGameObject = target;
    }
}

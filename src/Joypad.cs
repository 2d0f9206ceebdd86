/*
 * Holds the input state of five joypad slots and answers button queries for the rest of the game.
 * Each frame Update ticks slot 0, then slots 1 up to the profile's player count minus one, then
 * slot 4. Only slot 0 is wired to the on-screen controls and the canvas, and slot 4 only ages its
 * button counters. The button, stick and press-time properties read and write the slot chosen by
 * currentJoypad, so callers set that index first. The ButtonPush family either asks that one slot
 * or, with anyJoypad, scans slots 0 to players minus one, optionally keeping only one team, and
 * stops at the first match.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joypad : MonoBehaviour
{
    /// <summary>
    /// These match the button counter values in JoypadData: a counter is 1 on the update a press
    /// starts and -1 on the update it ends.
    /// </summary>
    public const int PUSH_START = 1;
    public const int PUSH_END = -1;
    public const int ButtonA = 1;

    public Canvas canvas;

    public GameObject joyBack;
    public GameObject joyFront;

    public GameObject button1go;
    public GameObject button2go;
    public GameObject button3go;

    public RectTransform touchArea1;
    public RectTransform touchArea2;
    public RectTransform touchArea3;

    public GameObject joyBackR;
    public GameObject joyFrontR;

    public bool showControls = false;
    public bool showJoyLeft = false;
    public bool showButton1 = false;
    public bool showButtons2and3 = false;

    /// <summary>
    /// When set, slot 0's UpdateData refreshes control visibility and returns before it ages
    /// counters or reads input, so its values stay frozen until Reset clears the flag.
    /// </summary>
    public bool ignoreInput;

    /// <summary>
    /// Index into data for all forwarding properties and single-slot queries, so it must stay
    /// within 0 to 4.
    /// </summary>
    public int currentJoypad;

    public JoypadData[] data = new JoypadData[5];

    public void SetJoyFrontLImage(Sprite sprite)
    {
        var image = joyFront.GetComponent<Image>();
        image.sprite = sprite;
    }

    public void SetButton2Image(Sprite sprite)
    {
        var image = button2go.GetComponent<Image>();
        image.sprite = sprite;
    }

    public void SetButton3Image(Sprite sprite)
    {
        var image = button3go.GetComponent<Image>();
        image.sprite = sprite;
    }

    /// <summary>
    /// A button counter is 0 when idle, 1 on the press update, 2 and up while held, -1 on release,
    /// then -2 to -4 before it returns to 0.
    /// </summary>
    public int button1 { set { data[currentJoypad].button1 = value; } get { return data[currentJoypad].button1; } }
    public int button2 { set { data[currentJoypad].button2 = value; } get { return data[currentJoypad].button2; } }
    public int button3 { set { data[currentJoypad].button3 = value; } get { return data[currentJoypad].button3; } }

    public Vector2 joy { set { data[currentJoypad].joyL = value; } get { return data[currentJoypad].joyL; } }
    public Vector2 joyR { set { data[currentJoypad].joyR = value; } get { return data[currentJoypad].joyR; } }

    public float buttonPressTime { set { data[currentJoypad].buttonPressTime = value; } get { return data[currentJoypad].buttonPressTime; } }

    public int lastButtonPushed { get { return data[currentJoypad].lastButtonPushed; } }
    public float lastButtonPressTime { get { return data[currentJoypad].lastButtonPressTime; } }
    public float timeSinceLastButtonPushed { get { return data[currentJoypad].timeSinceLastButtonPushed; } }

    public bool trickWithJoypad { get { return data[currentJoypad].trickWithJoypad; } }

    public void UpdateControls()
    {
        // Demo mode always hides the on-screen controls. Otherwise the stored ShowControls setting
        // decides, with the device's touch support passed as the second argument.
        if(GameEngineSingleton<GameProfile>.Instance.demo)
        {
            showControls = false;
        }
        else
        {
            showControls = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch);
        }
    }

    void Awake()
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        for(int i = 0; i < 5; ++i)
        {
            data[i] = new JoypadData();
            data[i].indexPlayer = i;
            data[i].Reset();
        }
     
        // Only slot 0 gets the visuals, so only it drives the on-screen stick, the buttons and
        // touch input.
        data[0].joypadVisuals = this;
        // Player index -1 makes this slot's UpdateData stop after aging its counters, so it never
        // reads a device.
        data[4].indexPlayer = -1;

        Reset();
    }

    void Start()
    {
        UpdateControls();
    }

    void Update()
    {
        data[0].UpdateData();
        
        // Slots from the player count up to 3 are skipped, so their counters do not change here.
        for(int i = 1; i < GameEngineSingleton<GameProfile>.Instance.players; ++i)
        {
            data[i].UpdateData();
        }

        data[4].UpdateData();
    }

    public void Reset()
    {
        data[0].Reset();

        for(int i = 1; i < GameEngineSingleton<GameProfile>.Instance.players; ++i)
        {
            data[i].Reset();
        }

        data[4].Reset();
                
        ignoreInput = false;
    }

    public void ButtonReset(int button, bool allJoypads = false)
    {
        if(!allJoypads)
        {
            data[currentJoypad].ButtonReset(button);
        }
        else
        {
            // This covers slots 0 to players minus one, so slot 4 is reset only if the count
            // reaches 5.
            for(int i = 0; i < GameEngineSingleton<GameProfile>.Instance.players; ++i)
            {
                data[i].ButtonReset(button);
            }
        }
    }

    public bool ButtonPush(int button, bool anyJoypad = false, Game.Team onlyTeam = Game.Team.NotSet)
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        if(!anyJoypad)
        {
            return data[currentJoypad].ButtonPush(button);
        }
        else
        {
            for(int i = 0; i < gameProfile.players; ++i)
            {
                // NotSet matches every slot; otherwise playersTeam needs an entry for each index
                // below players. The same scan is used in ButtonPushStart and ButtonPushEnd, and
                // the first slot that reports true ends it.
                if(onlyTeam == Game.Team.NotSet || gameProfile.playersTeam[i] == onlyTeam)
                {
                    if(data[i].ButtonPush(button))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool ButtonPushAfterStart(int button)
    {
        return data[currentJoypad].ButtonPushAfterStart(button);
    }

    public bool ButtonPushStart(int button, bool anyJoypad = false, Game.Team onlyTeam = Game.Team.NotSet)
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        if(!anyJoypad)
        {
            return data[currentJoypad].ButtonPushStart(button);
        }
        else
        {
            for(int i = 0; i < gameProfile.players; ++i)
            {
                if(onlyTeam == Game.Team.NotSet || gameProfile.playersTeam[i] == onlyTeam)
                {
                    if(data[i].ButtonPushStart(button))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool ButtonPushEnd(int button, bool anyJoypad = false, Game.Team onlyTeam = Game.Team.NotSet)
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        if(!anyJoypad)
        {
            return data[currentJoypad].ButtonPushEnd(button);
        }
        else
        {
            for(int i = 0; i < gameProfile.players; ++i)
            {
                if(onlyTeam == Game.Team.NotSet || gameProfile.playersTeam[i] == onlyTeam)
                {
                    if(data[i].ButtonPushEnd(button))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}

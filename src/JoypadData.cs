/*
 * Tracks one player's three buttons and two sticks as frame counters and vectors. They are fed by
 * device axes and buttons and, for the slot that holds joypadVisuals, also by touches. UpdateData
 * runs once per frame in a fixed order: refresh control visibility, age released counters, advance
 * held ones, merge touch input, then stick axes, then device buttons, and finally record the last
 * released button and how long it was held. The query methods only compare counters, so their
 * answers depend on when they are called relative to UpdateData. HandleTouchInput maps touches
 * onto the button areas and the left stick region, and it remembers which finger owns each control
 * so the release still matches after the finger slides away.
 */
using UnityEngine;

public class JoypadData
{
    public int button1;
    public int button2;
    public int button3;

    public Vector2 joyL;
    public Vector2 joyR;

    /// <summary>
    /// Seconds since the latest press began. It restarts when any counter reads 1 and grows by
    /// deltaTime once per held button, so two held buttons add twice per update.
    /// </summary>
    public float buttonPressTime;

    public int indexPlayer;

    /// <summary>
    /// Set when a device button starts a press and cleared when a touch does. One flag covers all
    /// three buttons, and it lets a device release end only presses the device started.
    /// </summary>
    public bool    pushStartWithJoypad;
    /// <summary>
    /// True while the left stick was outside its dead zone in the last update, so the axes are read
    /// once more after release and joyL gets zeroed.
    /// </summary>
    public bool    runWithJoypad;
    public bool    trickWithJoypad;

    public Joypad  joypadVisuals;

    public int     lastButtonPushed;
    public float   lastButtonPressTime;
    public float   timeSinceLastButtonPushed;

    /// <summary>
    /// These record which finger owns the stick and each button, so an Ended touch outside the area
    /// can still release it. The mouse path passes -1, which is never matched on release.
    /// </summary>
    int fingerIdLeft;
    int fingerIdRight;

    int fingerIdButton1;
    int fingerIdButton2;
    int fingerIdButton3;
            
    /// <summary>
    /// Clears counters, sticks and timing but leaves finger ids and the joypad flags unchanged.
    /// </summary>
    public void Reset()
    {
        button1 = button2 = button3 = 0;

        joyL.Set(0, 0);
        joyR.Set(0, 0);

        buttonPressTime = 0.0f;

        lastButtonPushed = 0;
        lastButtonPressTime = 0.0f;
        timeSinceLastButtonPushed = 0.0f;
    }

    public void UpdateData()
    {
        GameEngineInput gameInput = GameEngineSingleton<GameEngineInput>.Instance;

        if(joypadVisuals != null)
        {
            bool hasController = GameEngineSingleton<GameEngineInput>.Instance.IsControllerConnected();

            if(GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
            {
                hasController = false;
            }

            // Visibility is recomputed on every update, so changes to showControls or the Joypad's
            // show flags take effect with no further call.
            joypadVisuals.joyBack.SetActive(joypadVisuals.showControls && joypadVisuals.showJoyLeft);

            joypadVisuals.button1go.SetActive(joypadVisuals.showControls && joypadVisuals.showButton1);
            joypadVisuals.button2go.SetActive(joypadVisuals.showControls && joypadVisuals.showButtons2and3);
            joypadVisuals.button3go.SetActive(joypadVisuals.showControls && joypadVisuals.showButtons2and3);

            if(joypadVisuals.ignoreInput)
            {
                return;
            }
        }

        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
                
        // Aging runs before new input is read. A counter at -1 goes to -2, -3, -4 and then 0, so a
        // new device press is accepted only once it is back at 0.
        if(button1 <= -1) ButtonResetInternal(1);
        if(button2 <= -1) ButtonResetInternal(2);
        if(button3 <= -1) ButtonResetInternal(3);
                
        // Held counters advance before the device check, so a press made now stays at 1 and the
        // next update gives 2.
        if(button1 >= 1) { button1++; buttonPressTime += Game.deltaTime; }
        if(button2 >= 1) { button2++; buttonPressTime += Game.deltaTime; }
        if(button3 >= 1) { button3++; buttonPressTime += Game.deltaTime; }

        // The slot with index -1 stops here, so it only ages counters that callers set directly.
        if(indexPlayer == -1)
        {
            return;
        }

        if(joypadVisuals != null)
        {
            // Handle TouchControlls
                
            bool hasController = false;

            bool hasTouch = !hasController;

            hasTouch = true;
        
            if(hasController)
            {
                if(gameInput.GetMouseButtonDown(0) || gameInput.GetMouseButtonUp(0) || gameInput.GetMouseButton(0))
                {
                    TouchPhase tp = TouchPhase.Moved;
        
                    if(gameInput.GetMouseButtonDown(0))
                        tp = TouchPhase.Began;
        
                    if(gameInput.GetMouseButtonUp(0))
                        tp = TouchPhase.Ended;

                    HandleTouchInput(gameInput.mousePosition, tp, -1);
                }
            }
        
            if(hasTouch)
            {
                // Touches are merged before the stick axes, so an active stick overrides the touch
                // joystick.
                foreach(Touch touch in gameInput.touches)
                {
                    HandleTouchInput(touch.position, touch.phase, touch.fingerId);
                }
            }
        }
                
        // Joystick
        
        if(Mathf.Abs(gameInput.GetAxis("Move Horizontal", indexPlayer)) > 0.01f ||
           Mathf.Abs(gameInput.GetAxis("Move Vertical", indexPlayer)) > 0.01f ||
           runWithJoypad)
        {
            // This block runs while either axis exceeds 0.01 or the stick was active last update.
            // Each axis under 0.2 counts as zero, so (0.15, 0.6) gives (0, 0.6).
            joyL.x = gameInput.GetAxis("Move Horizontal", indexPlayer);
            joyL.y = gameInput.GetAxis("Move Vertical", indexPlayer);
        
            if(Mathf.Abs(joyL.x) < 0.2)
                joyL.x = 0.0f;
        
            if(Mathf.Abs(joyL.y) < 0.2)
                joyL.y = 0.0f;

            // Zeroing here also clears runWithJoypad below, so the next update skips this block.
            if(Global.@global.game.hideControls || Global.@global.game.ignoreControls) 
            {
                joyL = Vector2.zero;
            }

            runWithJoypad = joyL.x != 0 || joyL.y != 0;

            if(joypadVisuals != null)
            {
                var rectBack = joypadVisuals.joyBack.GetComponent<RectTransform>();

                var radius = rectBack.rect.width * 0.5f * joypadVisuals.canvas.scaleFactor;

                var rectFront = joypadVisuals.joyFront.GetComponent<RectTransform>();

                // The radius is in screen pixels, so it is divided by scaleFactor to place the
                // knob in canvas units, at most 90% of the back's half width.
                rectFront.localPosition = new Vector3(joyL.x * radius * 0.9f / joypadVisuals.canvas.scaleFactor, joyL.y * radius * 0.9f / joypadVisuals.canvas.scaleFactor, 0);
            }
        }

        if(Mathf.Abs(gameInput.GetAxis("Height Horizontal", indexPlayer)) > 0.01f ||
           Mathf.Abs(gameInput.GetAxis("Height Vertical", indexPlayer)) > 0.01f ||
           trickWithJoypad)
        {
            joyR.x = gameInput.GetAxis("Height Horizontal", indexPlayer);
            joyR.y = gameInput.GetAxis("Height Vertical", indexPlayer);
            
            if(Mathf.Abs(joyR.x) < 0.2)
                joyR.x = 0.0f;
            
            if(Mathf.Abs(joyR.y) < 0.2)
                joyR.y = 0.0f;

            // As with the left stick, this flag keeps the axes read for one more update after
            // release, so joyR returns to zero.
            trickWithJoypad = joyR.x != 0 || joyR.y != 0;
        }
        
        // Button 1
        
        bool bButton1;
        bool bButton1Down;
        
        bButton1 = gameInput.GetButton("Pass", indexPlayer);
        bButton1Down = gameInput.GetButtonDown("Pass", indexPlayer);

        // A device release ends only presses the device started, while a touch-started press
        // ignores the unpressed device button.
        if(!bButton1 && button1 > 0 && pushStartWithJoypad)
        {
            button1 = -1;
        }
        else if(bButton1Down && button1 == 0)
        {
            button1 = 1;
            pushStartWithJoypad = true;
        }

        // Button 2
                
        bool bButton2;
        bool bButton2Down;
                
        bButton2 = gameInput.GetButton("Shoot", indexPlayer);
        bButton2Down = gameInput.GetButtonDown("Shoot", indexPlayer);

        if(!bButton2 && button2 > 0 && pushStartWithJoypad)
        {
            button2 = -1;
        }
        else if(bButton2Down && button2 == 0)
        {
            button2 = 1;
            pushStartWithJoypad = true;
        }

        // Button 3
                
        bool bButton3;
        bool bButton3Down;
                
        bButton3 = gameInput.GetButton("Speed", indexPlayer);
        bButton3Down = gameInput.GetButtonDown("Speed", indexPlayer);

        if(!bButton3 && button3 > 0 && pushStartWithJoypad)
        {
            button3 = -1;
        }
        else if(bButton3Down && button3 == 0)
        {
            button3 = 1;
            pushStartWithJoypad = true;
        }

        if(button1 == 1 ||
           button2 == 1 ||
           button3 == 1)
        {
            buttonPressTime = 0.0f;
        }

        // Store last button pushed
        timeSinceLastButtonPushed += Game.deltaTime;

        // Only a counter equal to -1 is recorded. Buttons are checked in the order 1, 2, 3, so the
        // lowest number wins when several are released together, and the saved time is the shared
        // buttonPressTime.
        if(button1 == -1)
        {
            lastButtonPushed = 1;
            lastButtonPressTime = buttonPressTime;
            timeSinceLastButtonPushed = 0;
        }
        else
        if(button2 == -1)
        {
            lastButtonPushed = 2;
            lastButtonPressTime = buttonPressTime;
            timeSinceLastButtonPushed = 0;
        }
        else
        if(button3 == -1)
        {
            lastButtonPushed = 3;
            lastButtonPressTime = buttonPressTime;
            timeSinceLastButtonPushed = 0;
        }
    }

    public Rect GetScreenCoordinates(RectTransform uiElement)
    {
        Vector3[] worldCorners = new Vector3[4];
        uiElement.GetWorldCorners(worldCorners);
        // The rect runs from corner 0, bottom-left, to corner 2, top-right, of the element's world
        // corners.
        return new Rect(
                               worldCorners[0].x,
                               worldCorners[0].y,
                               worldCorners[2].x - worldCorners[0].x,
                               worldCorners[2].y - worldCorners[0].y);
    }

    void HandleTouchInput(Vector2 touchPos, TouchPhase touchPhase, int fingerId)
    {
        if(Global.@global.game.ignoreControls) return;

        Rect screenPositionButton1 = GetScreenCoordinates(joypadVisuals.touchArea1);
        Rect screenPositionButton2 = GetScreenCoordinates(joypadVisuals.touchArea2);
        Rect screenPositionButton3 = GetScreenCoordinates(joypadVisuals.touchArea3);

        Vector2 positionButton1 = joypadVisuals.button1go.GetComponent<RectTransform>().anchoredPosition;
        Rect tempRect = joypadVisuals.touchArea1.rect;
        // touchArea1's local rect is shifted left by half its width and up by half its height. If
        // button1's anchored position falls outside it, the screen areas of buttons 1 and 3 are
        // exchanged.
        tempRect.x -= tempRect.width * 0.5f;
        tempRect.y += tempRect.height * 0.5f;
        
        if(!tempRect.Contains(positionButton1))
            Game.Swap(ref screenPositionButton1, ref screenPositionButton3);
                
        // Test Buttons
        
        if(screenPositionButton1.Contains(touchPos) ||
           (touchPhase == TouchPhase.Ended && fingerId != -1 && fingerId == fingerIdButton1))
        {
            // A button reacts to a touch inside its area or to an Ended touch from the finger that
            // began the press. Began sets 1 and records the finger, Ended sets -1 only during a
            // press, and Moved or Stationary change nothing.
            if(touchPhase == TouchPhase.Began)
            {
                button1 = 1;
                pushStartWithJoypad = false;
                fingerIdButton1 = fingerId;
            }
            else if(touchPhase == TouchPhase.Ended && button1 >= 1)
            {
                button1 = -1;
            }
        }
                
        if(screenPositionButton2.Contains(touchPos) ||
           (touchPhase == TouchPhase.Ended && fingerId != -1 && fingerId == fingerIdButton2))
        {
            if(touchPhase == TouchPhase.Began)
            {
                button2 = 1;
                pushStartWithJoypad = false;
                fingerIdButton2 = fingerId;
            }
            else if(touchPhase == TouchPhase.Ended && button2 >= 1)
            {
                button2 = -1;
            }
        }
                
        if(screenPositionButton3.Contains(touchPos) ||
           (touchPhase == TouchPhase.Ended && fingerId != -1 && fingerId == fingerIdButton3))
        {
            if(touchPhase == TouchPhase.Began)
            {
                button3 = 1;
                pushStartWithJoypad = false;
                fingerIdButton3 = fingerId;
            }
            else if(touchPhase == TouchPhase.Ended && button3 >= 1)
            {
                button3 = -1;
            }
        }

        // Test Joystick
        
        Rect joypadArea = new Rect(0, 0, Screen.width * 0.5f , Screen.height * 0.85f);
        
        // The region spans half the screen width and 85% of its height. A moving touch outside it
        // leaves joyL as it is until that finger ends.
        if(GameEngineMath.DoesLeftBottomRectContainPoint(joypadArea, touchPos) ||
           (touchPhase == TouchPhase.Ended && fingerId != -1 && fingerId == fingerIdLeft))
        {
            var rectBack = joypadVisuals.joyBack.GetComponent<RectTransform>();
            
            var radius = rectBack.rect.width * 0.5f * joypadVisuals.canvas.scaleFactor;
            
            // Released the joystick
            
            if(touchPhase == TouchPhase.Ended)
            {
                joyL.Set(0, 0);
                
                fingerIdLeft = -1;
            }
            // Calculate the joystick
            else
            {
                Vector3 center = rectBack.TransformPoint(0.0f, 0.0f, 0.0f);
                
                joyL = touchPos - (Vector2)center;
                
                var mag = joyL.magnitude;
                
                // With scaleFactor 2 and a back 100 wide, the radius is 100 pixels. An offset of
                // 15 pixels falls in the dead zone below 20 and gives zero, 50 pixels gives 0.5,
                // and 300 pixels is cut to length 1.
                if(mag < 10.0f * joypadVisuals.canvas.scaleFactor)
                    joyL.Set(0, 0);
                else if(mag < radius)
                    joyL.Set(joyL.x / radius, joyL.y / radius);
                else
                    joyL.Set(joyL.x / mag, joyL.y / mag);
                
                // The mouse passes -1, so it never claims the stick finger.
                if(fingerId != -1)
                    fingerIdLeft = fingerId;
            }

            if(Global.@global.game.hideControls || Global.@global.game.ignoreControls) 
            {
                joyL = Vector2.zero;
            }

            var rectFront = joypadVisuals.joyFront.GetComponent<RectTransform>();
            
            // Continuing the example, 0.5 puts the knob 0.5 * 100 * 0.9 / 2 = 22.5 canvas units
            // from the centre.
            rectFront.localPosition = new Vector3(joyL.x * radius * 0.9f / joypadVisuals.canvas.scaleFactor, joyL.y * radius * 0.9f / joypadVisuals.canvas.scaleFactor, 0);
        }
    }
    
    void ButtonResetInternal(int button)
    {
        if(button == 1)
        {
            // Steps a released counter down, and once it is below -3 it returns to 0.
            button1 = button1 >= -3 ? button1 - 1 : 0;
        }
        
        if(button == 2)
        {
            button2 = button2 >= -3 ? button2 - 1 : 0;
        }
        
        if(button == 3)
        {
            button3 = button3 >= -3 ? button3 - 1 : 0;
        }
    }
    
    public void ButtonReset(int button)
    {
        // Button 0 resets all three, and every call also clears the last-button record.
        if(button == 1 || button == 0) button1 = 0;
        if(button == 2 || button == 0) button2 = 0;
        if(button == 3 || button == 0) button3 = 0;
        
        lastButtonPushed = 0;
        lastButtonPressTime = 0.0f;
        timeSinceLastButtonPushed = 0.0f;
    }
    
    public bool ButtonPush(int button)
    {
        if(button == 1)
        {
            return button1 >= 1;
        }
        
        if(button == 2)
        {
            return button2 >= 1;
        }
        
        if(button == 3)
        {
            return button3 >= 1;
        }
        
        // Any number other than 1 to 3 checks only buttons 1 and 2, as do the other queries below.
        return button1 >= 1 || button2 >= 1;
    }

    public bool ButtonPushAfterStart(int button)
    {
        if(button == 1)
        {
            // True from the second update of a hold onward, never on the press update.
            return button1 > 1;
        }
        
        if(button == 2)
        {
            return button2 > 1;
        }
        
        if(button == 3)
        {
            return button3 > 1;
        }
        
        return button1 > 1 || button2 > 1;
    }

    public bool ButtonPushStart(int button)
    {
        if(button == 1)
        {
            // True only on the update a press begins.
            return button1 == 1;
        }
        
        if(button == 2)
        {
            return button2 == 1;
        }
        
        if(button == 3)
        {
            return button3 == 1;
        }

        return button1 == 1 || button2 == 1;
    }

    public bool ButtonPushEnd(int button)
    {
        if(button == 1)
        {
            // True on the release update and the three aging updates after it.
            return button1 <= -1;
        }
        
        if(button == 2)
        {
            return button2 <= -1;
        }
        
        if(button == 3)
        {
            return button3 <= -1;
        }

        return button1 <= -1 || button2 <= -1;
    }
}

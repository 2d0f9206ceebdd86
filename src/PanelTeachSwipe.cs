/*
 * Plays a one-time swipe hint. After delay seconds a finger image is shown and animated. A stored
 * flag keyed on the object's name stops it from showing again. Update copies animatedPosition into
 * the finger's horizontal anchor, mirrored for right-to-left swipes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeachSwipe : MonoBehaviour
{
	public enum Direction
	{
		LeftToRight,
		RightToLeft
	}

	public Direction direction;

	public Image imageFinger;

    /// <summary>
    /// Used as the finger's normalised horizontal anchor; for RightToLeft, a value of 0.25 places
    /// the finger at 0.75.
    /// </summary>
    public float animatedPosition;
    /// <summary>
    /// Counts down in Update; once it drops below zero the countdown stops, so ShowFinger fires
    /// only once from here. A negative start value skips it.
    /// </summary>
    public float delay;

    public void Awake()
	{
		GetComponent<Animator>().enabled = false;
		imageFinger.gameObject.SetActive(false);
	}

	public void ShowFinger()
	{
		if (GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("TeachFinger_" + gameObject.name, false) == true)
		{
			return;
		}

		// The flag is saved before the device check, so on Android TV the hint is marked seen
		// without being shown.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("TeachFinger_" + gameObject.name, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		if(GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() == true)
		{
			return;
		}

		imageFinger.gameObject.SetActive(true);

		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().Play("TeachFingerAnimation");
	}

	public void Update()
	{
        if (delay >= 0f)
        {
            delay -= Time.deltaTime;
            if (delay < 0f)
            {
                ShowFinger();
            }
        }

        // Anchors are left alone while the finger is hidden.
        if (imageFinger.gameObject.activeSelf == false)
		{
			return;
		}

		if (direction == Direction.LeftToRight)
		{
            imageFinger.rectTransform.anchorMin = new Vector2(animatedPosition, 0.5f);
            imageFinger.rectTransform.anchorMax = new Vector2(animatedPosition, 0.5f);
        }
		else
		{
            imageFinger.rectTransform.anchorMin = new Vector2(1f - animatedPosition, 0.5f);
            imageFinger.rectTransform.anchorMax = new Vector2(1f - animatedPosition, 0.5f);
        }
	}

	/// <summary>
	/// The countdown has already run out, so the finger does not come back when the object is
	/// enabled again.
	/// </summary>
	public void OnDisable()
	{
		imageFinger.gameObject.SetActive(false);
	}
}

/*
 * Plays a one-time touch hint. Once delay seconds have passed, all hint images are shown and the
 * finger animation starts. This is skipped if a stored flag for this object's name shows it was
 * already played.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeachTouch : MonoBehaviour
{
    public Image[] images;
    /// <summary>
    /// Counts down in Update; ShowFinger fires once when it drops below zero, and a negative start
    /// value means it never fires.
    /// </summary>
    public float delay;

    public void Awake()
    {
        GetComponent<Animator>().enabled = false;
        foreach (var item in images)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void ShowFinger()
    {
        if (GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("TeachFinger_" + gameObject.name, false) == true)
        {
            return;
        }

        // Setting and saving the flag before showing makes the hint count as seen as soon as it
        // starts.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("TeachFinger_" + gameObject.name, true);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        foreach (var item in images)
        {
            item.gameObject.SetActive(true);
        }
        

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

        // images needs at least one entry, since this check reads index 0 every frame.
        if (images[0].gameObject.activeSelf == false)
        {
            return;
        }
    }

    public void OnDisable()
    {
        foreach (var item in images)
        {
            item.gameObject.SetActive(false);
        }
    }
}

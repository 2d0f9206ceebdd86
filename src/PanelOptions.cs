/*
 * Draws the match settings screen. Difficulty and match-length choices are read from and written
 * to the GameProfile singleton, and the energy area is fed by PlayerAccount and the profile's
 * in-app item definitions. Choosing an option stores it, plays a click and calls UpdateOptions,
 * which recolours every button and then raises onOptionsChanged. UpdateEnergy shows up to five
 * energy pips, or, while a timed Energy item is active, a countdown label. UpdateExpireTime
 * refreshes that label every half second until the item runs out, then hands control back to
 * UpdateEnergy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelOptions : MonoBehaviour
{
    public Image imageEnergy1;
    public Image imageEnergy2;
    public Image imageEnergy3;
    public Image imageEnergy4;
    public Image imageEnergy5;
    public Button buttonEnergyReload;
    public Text labelEnergyUntil;
    public Image imageEasy;
    public Image imageMedium;
    public Image imageHard;
    public Image imagePro;
    public Image imageMatchTime2;
    public Image imageMatchTime4;
    public Image imageMatchTime6;
    public Image imageMatchTime8;
    public Image imageMatchTime16;
    public Color colorInactiveSettingsButton;
    public Color colorActiveSettingsButton;
    public Action onOptionsChanged;
    public Action onReloadEnergy;
    public RectTransform panelEnergy;
    public RectTransform panelDifficulty;
    public RectTransform panelMatchTime;
    /// <summary>
    /// UpdateEnergy sets this to the Energy item with the most time left, or to null, and
    /// UpdateExpireTime reads it on every tick.
    /// </summary>
    public GameEngineItemDefinition maxExpireItem;

    /// <summary>
    /// Leaves visible only the button whose index matches, with 0 to 3 mapping to easy, medium,
    /// hard and pro, and makes all four non-interactable. A value outside 0 to 3 hides every one,
    /// and UnlockDifficulty undoes both steps.
    /// </summary>
    public void LockDifficulty(int difficulty)
    {
        imageEasy.gameObject.SetActive(difficulty == 0 ? true : false);
        imageMedium.gameObject.SetActive(difficulty == 1 ? true : false);
        imageHard.gameObject.SetActive(difficulty == 2 ? true : false);
        imagePro.gameObject.SetActive(difficulty == 3 ? true : false);

        imageEasy.GetComponent<Button>().interactable = false;
        imageMedium.GetComponent<Button>().interactable = false;
        imageHard.GetComponent<Button>().interactable = false;
        imagePro.GetComponent<Button>().interactable = false;
    }

    public void UnlockDifficulty()
    {
        imageEasy.gameObject.SetActive(true);
        imageMedium.gameObject.SetActive(true);
        imageHard.gameObject.SetActive(true);
        imagePro.gameObject.SetActive(true);

        imageEasy.GetComponent<Button>().interactable = true;
        imageMedium.GetComponent<Button>().interactable = true;
        imageHard.GetComponent<Button>().interactable = true;
        imagePro.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// The argument is an index, not a count of minutes: 0 to 4 select the 2, 4, 6, 8 and 16
    /// images, so LockMinutes(2) leaves only imageMatchTime6 visible. All five buttons become
    /// non-interactable either way.
    /// </summary>
    public void LockMinutes(int minutes)
    {
        imageMatchTime2.gameObject.SetActive(minutes == 0 ? true : false);
        imageMatchTime4.gameObject.SetActive(minutes == 1 ? true : false);
        imageMatchTime6.gameObject.SetActive(minutes == 2 ? true : false);
        imageMatchTime8.gameObject.SetActive(minutes == 3 ? true : false);
        imageMatchTime16.gameObject.SetActive(minutes == 4 ? true : false);

        imageMatchTime2.GetComponent<Button>().interactable = false;
        imageMatchTime4.GetComponent<Button>().interactable = false;
        imageMatchTime6.GetComponent<Button>().interactable = false;
        imageMatchTime8.GetComponent<Button>().interactable = false;
        imageMatchTime16.GetComponent<Button>().interactable = false;
    }

    public void UnlockMinutes()
    {
        imageMatchTime2.gameObject.SetActive(true);
        imageMatchTime4.gameObject.SetActive(true);
        imageMatchTime6.gameObject.SetActive(true);
        imageMatchTime8.gameObject.SetActive(true);
        imageMatchTime16.gameObject.SetActive(true);

        imageMatchTime2.GetComponent<Button>().interactable = true;
        imageMatchTime4.GetComponent<Button>().interactable = true;
        imageMatchTime6.GetComponent<Button>().interactable = true;
        imageMatchTime8.GetComponent<Button>().interactable = true;
        imageMatchTime16.GetComponent<Button>().interactable = true;
    }

    public void UpdateOptions()
    {
        // Every button is first reset to the inactive colour, so exactly one per group ends up
        // highlighted below.
        imageEasy.color = colorInactiveSettingsButton;
        imageMedium.color = colorInactiveSettingsButton;
        imageHard.color = colorInactiveSettingsButton;
        imagePro.color = colorInactiveSettingsButton;
        imageMatchTime4.color = colorInactiveSettingsButton;
        imageMatchTime6.color = colorInactiveSettingsButton;
        imageMatchTime8.color = colorInactiveSettingsButton;
        imageMatchTime16.color = colorInactiveSettingsButton;
        imageMatchTime2.color = colorInactiveSettingsButton;

        if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 0)
        {
            imageEasy.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 1)
        {
            imageMedium.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 2)
        {
            imageHard.color = colorActiveSettingsButton;
        }
        else
        {
            // Any level other than 0, 1 or 2, including a negative one, highlights pro.
            imagePro.color = colorActiveSettingsButton;
        }

        if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 0)
        {
            imageMatchTime2.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 1)
        {
            imageMatchTime4.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 2)
        {
            imageMatchTime6.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 3)
        {
            imageMatchTime8.color = colorActiveSettingsButton;
        }
        else
        {
            // Likewise, any match-time value other than 0 to 3 falls through to the 16 button.
            imageMatchTime16.color = colorActiveSettingsButton;
        }

        // This is raised after every recolour, so both change handlers notify listeners through
        // this one path.
        if (onOptionsChanged != null)
            onOptionsChanged();
    }

    public void UpdateEnergy()
    {
        // When the account has no energy system or the panel is already inactive, the panel is
        // hidden and nothing else is updated.
        if (!GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem() || !panelEnergy.gameObject.activeSelf)
        {
            panelEnergy.gameObject.SetActive(false);
            return;
        }

        // Cleared first so that an item found by an earlier call does not survive when no Energy
        // item has time left.
        maxExpireItem = null;

        int maxExpireSeconds = 0;
        foreach (var itemDefinition in GameEngineSingleton<GameProfile>.Instance.inappDefinitions)
        {
            if (itemDefinition.itemCategory != "Energy")
                continue;
            // The strict comparison from a start of 0 means only items with positive time
            // remaining qualify, and on a tie the first item in the list is kept. For example,
            // remaining times of 0, 120 and 120 select the second item.
            if (itemDefinition.ExpiresInSeconds() > maxExpireSeconds)
            {
                maxExpireSeconds = itemDefinition.ExpiresInSeconds();
                maxExpireItem = itemDefinition;
            }
        }

        // A running timed item hides the pips and the reload button and shows the countdown label
        // instead. The else branch below then narrows which pips are visible.
        imageEnergy1.gameObject.SetActive(maxExpireItem == null);
        imageEnergy2.gameObject.SetActive(maxExpireItem == null);
        imageEnergy3.gameObject.SetActive(maxExpireItem == null);
        imageEnergy4.gameObject.SetActive(maxExpireItem == null);
        imageEnergy5.gameObject.SetActive(maxExpireItem == null);
        buttonEnergyReload.gameObject.SetActive(maxExpireItem == null);
        labelEnergyUntil.gameObject.SetActive(maxExpireItem != null);

        if (maxExpireItem != null)
        {
            // Called once directly so the label fills at once. The existing repeat is then
            // cancelled before a new one starts, so repeated calls never stack several half-second
            // timers.
            UpdateExpireTime();
            CancelInvoke("UpdateExpireTime");
            InvokeRepeating("UpdateExpireTime", 0.5f, 0.5f);
        }
        else
        {
            var energy = GameEngineSingleton<PlayerAccount>.Instance.userProfile.energy;
            // Each pip is lit once the stored energy reaches its position: an energy of 3 colours
            // pips one to three active and pips four and five inactive.
            imageEnergy1.color = energy >= 1 ? colorActiveSettingsButton : colorInactiveSettingsButton;
            imageEnergy2.color = energy >= 2 ? colorActiveSettingsButton : colorInactiveSettingsButton;
            imageEnergy3.color = energy >= 3 ? colorActiveSettingsButton : colorInactiveSettingsButton;
            imageEnergy4.color = energy >= 4 ? colorActiveSettingsButton : colorInactiveSettingsButton;
            imageEnergy5.color = energy >= 5 ? colorActiveSettingsButton : colorInactiveSettingsButton;
            // Visibility is set separately from colour: if ShowEnergyItems returns 4, pip five is
            // hidden whatever the energy value.
            var nrOfEnergyItems = GameEngineSingleton<GameProfile>.Instance.ShowEnergyItems();
            imageEnergy1.gameObject.SetActive(nrOfEnergyItems >= 1);
            imageEnergy2.gameObject.SetActive(nrOfEnergyItems >= 2);
            imageEnergy3.gameObject.SetActive(nrOfEnergyItems >= 3);
            imageEnergy4.gameObject.SetActive(nrOfEnergyItems >= 4);
            imageEnergy5.gameObject.SetActive(nrOfEnergyItems >= 5);
        }
    }

    public void UpdateExpireTime()
    {
        if (maxExpireItem == null)
        {
            return;
        }
        var remainingSeconds = maxExpireItem.ExpiresInSeconds();
        if (remainingSeconds > 0)
        {
            var t = TimeSpan.FromSeconds(remainingSeconds);

            labelEnergyUntil.text = "UNLIMITED: ";
            // For example, 90061 seconds is 1 day 01:01:01 and gives "UNLIMITED: EXPIRES IN 1 Day,
            // 01:01:01", while 183661 seconds gives "2 Days, 03:01:01". Under a day, only hours,
            // minutes and seconds are shown.
            if (t.Days > 1)
                labelEnergyUntil.text +=
                    "EXPIRES IN " + t.Days + " Days, " + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" +
                    t.Seconds.ToString("00");
            else
            if (t.Days == 1)
                labelEnergyUntil.text +=
                    "EXPIRES IN 1 Day, " + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" +
                    t.Seconds.ToString("00");
            else
                labelEnergyUntil.text +=
                    "EXPIRES IN " + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" +
                    t.Seconds.ToString("00");
        }
        else
        {
            // Once no time is left, the repeat stops and UpdateEnergy rescans, which either finds
            // another timed item or goes back to showing pips.
            CancelInvoke("UpdateExpireTime");
            UpdateEnergy();
        }
    }

    public void OnDifficultyChanged(int difficulty)
    {
        // Each handler plays the click, writes the new value to the profile and lets UpdateOptions
        // recolour and notify. No range check is made, so an out-of-range value lands on the last
        // button of its group.
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = difficulty;

        UpdateOptions();
    }

    public void OnMatchTimeChanged(int time)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = time;

        UpdateOptions();
    }

    public void OnReloadEnergy()
    {
        // Only the click and the onReloadEnergy callback happen here; the energy value itself is
        // not changed.
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        if (onReloadEnergy != null)
            onReloadEnergy();
    }
}

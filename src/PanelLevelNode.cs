/*
 * Shows one level as a selectable node with logo, name, unlock rank, entry fee and a lock overlay,
 * and hands watch-video clicks to a caller-supplied action. Assigning levelDefinition fills the
 * labels and then calls Refresh, which does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelLevelNode : MonoBehaviour
{
    public Image                            imageLogo               = null;
    public Text                             labelLevelName          = null;
    public Text                             labelLockRank           = null;
    public Text                             labelFee                = null;
    public RectTransform                    panelLocked             = null;
    public Action                           onWatchVideoClicked     = null;
    public RectTransform                    panelFee                = null;
    
    public GameModeDefinition               gameMode                = null;

    public EventDefinition                  eventDefinition         = null;

    private LevelDefinition                 levelDefinition_        = null;

    public LevelDefinition levelDefinition
    {
        get { return levelDefinition_; }
        set
        {
            levelDefinition_ = value;
            
            // A level without a logo keeps whatever sprite the image already had.
            if (levelDefinition_.logo != null)
                this.imageLogo.sprite = levelDefinition_.logo;

            this.labelLevelName.text    = levelDefinition_.levelName;
            this.labelLockRank.text     = "Rank " + levelDefinition.lockRankFreeRide;
            // "N0" adds group separators and drops decimals, e.g. 1500 shows as "1,500" under an
            // English culture.
            this.labelFee.text         = string.Empty + levelDefinition.fee.ToString("N0");

            if (levelDefinition.fee == 0)
                panelFee.gameObject.SetActive(false);
            else
                panelFee.gameObject.SetActive(true);

            Refresh();
        }
    }

    private bool isLocked_ = false;
    public bool isLocked
    {
        // Logged-out players never see a level as locked; the login check runs on every read, so a
        // stored true is reported only while logged in.
        get
        {
            if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
                return false;
                
            return isLocked_;
        }
        set
        {
            // Locking is also refused at set time when logged out, and the overlay is switched to
            // match the stored value.
            if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
                value = false;

            isLocked_ = value;
            panelLocked.gameObject.SetActive(isLocked_);
        }
    }
    
    public void TestRefreshProgress()
    {
        Refresh();
    }

    public void Refresh()
    {

    }

    public void Awake()
    {
        
    }
    
    public void OnWatchVideoClicked()
    {
        if (onWatchVideoClicked != null)
            onWatchVideoClicked();
    }
}

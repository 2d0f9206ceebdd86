using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A league, season or world cup: its teams, its rounds and knock-out phase, its logo and ball.
[Serializable]
[CreateAssetMenu(fileName = "New Division Definition", menuName = "Game/Create Division Definition")]
public class DivisionDefinition : ScriptableObject {
    public string itemID;
    public int itemSortOrder;
    public string seasonID;
    public string seasonName_;
    public string info;
    public string seasonInfo;

    public bool isLeague;
    public bool isSeason;
    public bool isWorldcup;
    public bool isQuickGameEligible;

    public List<TeamDefinition> teams;
    public int rounds;
    public int KoTeams;
    public int KoBestof;

    public Sprite logoDefault;
    public Texture ballTextureDefault;

    [NonSerialized]
    public string seasonNameEdited_;
    [NonSerialized]
    public Sprite customLogo;
    [NonSerialized]
    public Texture customBallTexture;

    public string seasonName {
        get { return string.IsNullOrEmpty(seasonNameEdited_) ? seasonName_ : seasonNameEdited_; }
        set { seasonNameEdited_ = value == seasonName_ ? null : value; }
    }

    public Sprite logo {
        get { return customLogo != null ? customLogo : logoDefault; }
    }

    public Texture ballTexture {
        get { return customBallTexture != null ? customBallTexture : ballTextureDefault; }
    }

    public List<TeamDefinition> TeamsSortedName {
        get {
            List<TeamDefinition> sorted = new List<TeamDefinition>(teams);
            sorted.Sort((x, y) => string.Compare(x.nameTeam, y.nameTeam, StringComparison.OrdinalIgnoreCase));
            return sorted;
        }
    }

    public string customLogoPath {
        get { return Application.persistentDataPath + "/DivisionLogoPath_" + seasonID + ".png"; }
    }

    public string customBallPath {
        get { return Application.persistentDataPath + "/DivisionBallPath_" + seasonID + ".png"; }
    }

    public bool isCustomized {
        get { return !string.IsNullOrEmpty(seasonNameEdited_) || File.Exists(customLogoPath) || File.Exists(customBallPath); }
    }

    public void ResetCustomize() {
        seasonNameEdited_ = null;
        File.Delete(customLogoPath);
        File.Delete(customBallPath);
        customLogo = null;
        customBallTexture = null;
    }

    public void LoadCustomLogo(string path) {
        customLogo = null;
        if (File.Exists(path)) {
            Texture2D texture = TeamDefinition.LoadTexture(path);
            customLogo = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void LoadCustomBall(string path) {
        customBallTexture = File.Exists(path) ? TeamDefinition.LoadTexture(path) : null;
    }
}

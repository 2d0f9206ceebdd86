using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
[CreateAssetMenu(fileName = "New Team Definition", menuName = "Game/Create Team Definition")]
public class TeamDefinition : ScriptableObject {
    public string uniqueID;
    public int no;
    public string nameTeam_;
    public string nameShort_;
    public bool isAlwaysUnlocked;
    public bool isWoman;

    public int goal;
    public int defense;
    public int offense;

    // Slot 0 keeps the goal, 1-7 defend and play midfield, 8-10 strike.
    public PlayerDefinition[] players;

    public Color teamColor;
    public Material[] materialDresses;
    public bool yellowUsedForHome;
    public bool darkUsedForHome;
    public bool yellowUsedForAway;
    public bool darkUsedForAway;

    public string logoDefaultPath;

    [HideInInspector]
    public Material selectedMaterialTeam1;
    [HideInInspector]
    public Material selectedMaterialTeam2;

    [NonSerialized]
    public string nameTeamEdited_;
    [NonSerialized]
    public string nameShortEdited_;
    [NonSerialized]
    public int videosWatched;
    [NonSerialized]
    public Sprite customLogo;
    [NonSerialized]
    private Dictionary<Material, Texture> dressTexturesDefault = new Dictionary<Material, Texture>();

    public string nameTeam {
        get { return string.IsNullOrEmpty(nameTeamEdited_) ? nameTeam_ : nameTeamEdited_; }
        set { nameTeamEdited_ = value == nameTeam_ ? null : value; }
    }

    public string nameShort {
        get { return string.IsNullOrEmpty(nameShortEdited_) ? nameShort_ : nameShortEdited_; }
        set { nameShortEdited_ = value == nameShort_ ? null : value; }
    }

    private string customLogoPath {
        get { return Application.persistentDataPath + "/TeamLogoPath_" + no + ".png"; }
    }

    private string GetDressTexturePath(Material material) {
        return Application.persistentDataPath + "/TeamLogoDress_" + material.name + ".png";
    }

    public bool isCustomized {
        get {
            if (!string.IsNullOrEmpty(nameTeamEdited_) || !string.IsNullOrEmpty(nameShortEdited_) || File.Exists(customLogoPath))
                return true;
            foreach (Material material in materialDresses) {
                if (File.Exists(GetDressTexturePath(material)))
                    return true;
            }
            foreach (PlayerDefinition player in players) {
                if (!string.IsNullOrEmpty(player.playerName_) || player.no_ != 0)
                    return true;
            }
            return false;
        }
    }

    void OnEnable() {
        if (players != null)
            LinkPlayers();
    }

    private void LinkPlayers() {
        for (int i = 0; i < players.Length; i++) {
            players[i].teamDefinition = this;
            players[i].index = i;
        }
    }

    public void SetDefaults() {
        LinkPlayers();
        nameTeamEdited_ = null;
        nameShortEdited_ = null;
        videosWatched = 0;
        LoadCustomLogo(customLogoPath);
    }

    public void SetPlayerNameDefaults() {
        foreach (PlayerDefinition player in players)
            player.SetNameDefaults();
    }

    public void ResetCustomize() {
        nameTeamEdited_ = null;
        nameShortEdited_ = null;
        SetPlayerNameDefaults();
        File.Delete(customLogoPath);
        foreach (Material material in materialDresses)
            File.Delete(GetDressTexturePath(material));
        customLogo = null;
    }

    public void SetTeamLogo(GameEngineSpriteResource spriteResource) {
        if (customLogo != null)
            spriteResource.GetComponent<Image>().sprite = customLogo;
        else
            spriteResource.spritePath = logoDefaultPath;
    }

    public void LoadCustomLogo(string path) {
        customLogo = null;
        if (File.Exists(path)) {
            Texture2D texture = LoadTexture(path);
            customLogo = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void LoadDressTextures() {
        LoadDressTexture(materialDresses[0]);
        LoadDressTexture(materialDresses[1]);
    }

    public void LoadDressTexture(Material material) {
        if (!dressTexturesDefault.ContainsKey(material))
            dressTexturesDefault[material] = material.mainTexture;

        string path = GetDressTexturePath(material);
        material.mainTexture = File.Exists(path) ? LoadTexture(path) : dressTexturesDefault[material];
    }

    public static Texture2D LoadTexture(string path) {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        texture.name = Path.GetFileNameWithoutExtension(path);
        return texture;
    }

    public int GetOverallSkill() {
        return (goal + GetStatsDeltaGoal(null) + defense + GetStatsDeltaDefense(null) + offense + GetStatsDeltaOffense(null)) / 3;
    }

    // The bonus of bought characters on a rating, in rating points: a character adds its attribute / 3
    // to its slot (the match adds attribute / 100 * 0.2 where the rating gives rating / 100 * 0.6),
    // averaged over the slots of that rating. Null means the team's own players.
    public int GetStatsDeltaGoal(PlayerDefinition[] playerDefinitions) {
        return GetStatsDelta(playerDefinitions, 0, 0, false);
    }

    public int GetStatsDeltaDefense(PlayerDefinition[] playerDefinitions) {
        return GetStatsDelta(playerDefinitions, 1, 7, false);
    }

    public int GetStatsDeltaOffense(PlayerDefinition[] playerDefinitions) {
        return GetStatsDelta(playerDefinitions, 8, 10, true);
    }

    private int GetStatsDelta(PlayerDefinition[] playerDefinitions, int first, int last, bool shoot) {
        if (playerDefinitions == null)
            playerDefinitions = players;

        float delta = 0;
        for (int i = first; i <= last && i < playerDefinitions.Length; i++) {
            if (playerDefinitions[i].IsPurchased()) {
                CharacterDefinition character = playerDefinitions[i].characterDefinition;
                delta += (shoot ? character.attributeShoot.value : character.attributeSkill.value) / 3f;
            }
        }
        return (int)(delta / (last - first + 1));
    }
}

using System;
using PlayFab.ClientModels;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Trophy Definition", menuName = "Zendator/Create Trophy Definition")]
public class TrophyDefinition : ItemDefinition {
    [Header("Unlock Conditions")]

    public TrophyUnlock type;
    public TrophyDifficulty difficulty;
    public DivisionDefinition division;
    public TeamDefinition team;
    public string parameter;
    public GameModeDefinition gameMode;

    [Header("Display configuration")]
    public string trophyCategoryFilter;

    [HideInInspector]
    public bool autoCreated;

    public string GetTrophyDescription(bool upperCase, bool showEditedNames = false) {
        string description = this.itemDescription;
        description = description.Replace("[team]", this.team == null ? string.Empty : this.team.nameShort);
        description = description.Replace("[param]", this.parameter);
        if (upperCase)
            description = description.ToUpper();
        if (showEditedNames && this.team != null && ! string.IsNullOrEmpty(this.team.nameShortEdited_) && ! string.IsNullOrEmpty(this.team.nameShort_))
        {
            string toSearch = " " + this.team.nameShort_ + " ";
            if (description.Contains(toSearch))
            {
                string replaceWith = " " + this.team.nameShortEdited_ + " ";
                description = description.Replace(toSearch, replaceWith);
            }
        }
        return description;
    }

    private void ParseTeam() {
        if (this.itemCustomStoreData != null && this.itemCustomStoreData.ContainsKey("Team")) {
            string teamId = (string) this.itemCustomStoreData["Team"];
            TeamDefinition foundTeam = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamId);
            if (foundTeam != null)
                this.team = foundTeam;

        }
    }

    private void ParseType() {
        if (this.itemCustomStoreData != null && this.itemCustomStoreData.ContainsKey("Type")) {
            string typeName = (string) this.itemCustomStoreData["Type"];
            string[] names = Enum.GetNames(typeof(TrophyUnlock));
            for (int j = 0; j < names.Length; j++) {
                if (names[j] == typeName) {
                    this.type = (TrophyUnlock) j;
                    break;
                }
            }
        }
    }
    private void ParseDifficulty() {
        if (this.itemCustomStoreData != null && this.itemCustomStoreData.ContainsKey("Difficulty")) {
            string difficultyName = (string) this.itemCustomStoreData["Difficulty"];
            string[] names = Enum.GetNames(typeof(TrophyDifficulty));
            for (int j = 0; j < names.Length; j++) {
                if (names[j] == difficultyName) {
                    this.difficulty = (TrophyDifficulty) j;
                    break;
                }
            }
        }
    }
    private void ParseDivision() {
        if (this.itemCustomStoreData != null && this.itemCustomStoreData.ContainsKey("Division")) {
            string divisionId = (string) this.itemCustomStoreData["Division"];
            DivisionDefinition foundDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(divisionId);
            if (foundDivision != null)
                this.division = foundDivision;

        }
    }
    private void ParseParameter() {
        if (this.itemCustomStoreData != null && this.itemCustomStoreData.ContainsKey("Parameter"))
            this.parameter = (string) this.itemCustomStoreData["Parameter"];

    }

    public override void ParseAttributes() {
        base.ParseAttributes();
        this.ParseType();
        this.ParseTeam();
        this.ParseDifficulty();
        this.ParseDivision();
        this.ParseParameter();
    }

    public override CatalogItem GetCatalogItem(string catalogVersion) {
        CatalogItem catalogItem = base.GetCatalogItem(catalogVersion);
        catalogItem.IsStackable = true;
        return catalogItem;
    }



    public string GetHeader() {
        string header = this.itemName.ToUpper();
        if (this.team != null)
        {
            if (this.type == TrophyUnlock.WinDivision && this.division != null)
            {
                header = (this.division.seasonName + " " + this.team.nameShort).ToUpper();
            }
            else if (!string.IsNullOrEmpty(this.team.nameShortEdited_) && !string.IsNullOrEmpty(this.team.nameShort_))
            {
                string toSearch = " " + this.team.nameShort_;
                if (header.EndsWith(toSearch))
                {
                    string replaceWith = " " + this.team.nameShortEdited_;
                    header = header.Replace(toSearch, replaceWith);
                }
            }
        }
        return header;
    }
}

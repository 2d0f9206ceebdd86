/*
 * Plain data for a league kit: the league name, logo and ball URLs, and teams keyed by string,
 * each with its names and image URLs.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class DivisionKitTeam
{
    public string TeamName;
    public string TeamShortName;
    public string TeamLogoURL;
    public string TeamHomeKitURL;
    public string TeamAwayKitURL;
}

public class DivisionKit
{
    public string LeagueName;
    public string LeagueLogoURL;
    public string LeagueBallURL;
    public Dictionary<string, DivisionKitTeam> Teams;
}

using System;
using System.Collections.Generic;

// The stored progress of one division (cloud user data "Division_<seasonID>"): whether it runs, the
// player's team and difficulty, the round, the table and the knock-out phase.
[Serializable]
public class DivisionStats {
    [Serializable]
    public class TeamStats {
        public string ID;
        public int R;   // rank in the table
        public int P;   // points
        public int W;
        public int D;
        public int L;
        public int GF;
        public int GA;
    }

    public bool Running;
    public string TeamID;
    public int Difficulty;
    public int Round;
    public int VideosWatched;
    public List<TeamStats> Teams = new List<TeamStats>();
    // Knock-out phase: the team IDs still in, in pairing order, and their wins in the current pairing.
    public List<string> Knockout = new List<string>();
    public List<int> KnockoutWins = new List<int>();

    public TeamStats Team(TeamDefinition team) {
        foreach (TeamStats stats in Teams) {
            if (stats.ID == team.uniqueID)
                return stats;
        }

        TeamStats added = new TeamStats();
        added.ID = team.uniqueID;
        Teams.Add(added);
        return added;
    }
}

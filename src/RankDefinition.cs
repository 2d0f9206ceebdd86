using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Rank Definition", menuName = "Game/Create Rank Definition")]
public class RankDefinition : ScriptableObject {
    [Serializable]
    public class League {
        public string name;
        public int minRank;
    }

    // rankXP[i] is the XP that reaches rank i + 1 (rankXP[0] = 0).
    public int[] rankXP;
    public List<League> leagues;

    public int maxRank {
        get { return rankXP.Length; }
    }

    public int xpToRank(int xp) {
        int rank = 1;
        while (rank < rankXP.Length && rankXP[rank] <= xp)
            rank++;
        return rank;
    }

    public RankInfo GetRankInfo(int xp) {
        RankInfo info = new RankInfo();
        info.rank = xpToRank(xp);
        foreach (League league in leagues) {
            if (league.minRank <= info.rank)
                info.league = league;
        }
        return info;
    }
}

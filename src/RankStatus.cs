using UnityEngine;
using UnityEngine.UI;

public class RankStatus : MonoBehaviour
{
    public Text labelRank;

    public void SetRank()
    {
        labelRank.text = string.Empty;
    }

    public void SetRank(int rank)
    {
        labelRank.text = string.Empty + rank;
    }

    public void SetRank(RankInfo rankInfo)
    {
        SetRank(rankInfo.rank);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class EventPrizeMoney : MonoBehaviour {
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelPrize;
	public Text labelRank;
	public Text labelName;
}

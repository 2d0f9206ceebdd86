using UnityEngine;
using UnityEngine.UI;

public class TeamNode : MonoBehaviour
{
	[HideInInspector]
	public TeamDefinition teamDefinition;
	public Text labelName;
	public Image logo;
	public Text stats;
	public Text locked;
	public bool isNodeLocked;

	// Use this for initialization
	void Start()
	{
		if (teamDefinition == null)
			return;

		name = teamDefinition.nameTeam;
		labelName.text = teamDefinition.nameTeam.ToUpper();
		teamDefinition.SetTeamLogo(logo.GetComponent<GameEngineSpriteResource>());

		stats.text = string.Format("Goal:{0}  Offense:{1}  Defense:{2}", teamDefinition.goal, teamDefinition.offense, teamDefinition.defense);

		SetLocked(isNodeLocked);
	}

	public void SetLocked(bool showLocked)
	{
		locked.gameObject.SetActive(showLocked);
		labelName.gameObject.SetActive(showLocked);
		logo.gameObject.SetActive(!showLocked);
		stats.gameObject.SetActive(!showLocked);
		if (isNodeLocked != showLocked)
		{
			isNodeLocked = showLocked;
		}
		if (logo.GetComponent<Image>().sprite == null)
		{
			labelName.gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}

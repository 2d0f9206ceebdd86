/// <summary>
/// Fills playerNodes from the eleven players of selectedTeam each time the menu opens and keeps
/// buttonNext enabled. Next and back both play a click and return to the previous menu.
/// </summary>
public class MenuPlayerEditor : Menu
{
	public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	public UnityEngine.UI.Button buttonNext;
	public TeamDefinition selectedTeam;
	public PlayerNodeSmall[] playerNodes;

	public override void OnMenuOpening ()
	{
		base.OnMenuOpening();
		this.BuildPlayerNodes();
		this.VerifySelection();
	}
    public override void OnMenuClose() {
		base.OnMenuClose();
    }

	private void BuildPlayerNodes ()
	{
		// The count of 11 is fixed, so playerNodes and selectedTeam.players must each hold at
		// least eleven entries, or indexing throws.
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].SetPlayer(this.selectedTeam.players[i]);
		}
	}

	public void OnPlayerSelected (PlayerNodeSmall playerNodeSmall)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
	}

	private void VerifySelection ()
	{
		 this.buttonNext.interactable = true;
	}

	public void OnNextClicked ()
	{
		this.OnBackClicked();
	}

	public void OnBackClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.BackMenu();
	}
}

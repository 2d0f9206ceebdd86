using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonOnline : MenuButton {
	public Text labelHeader;

	public Dialog prefabDialog;

	public override void Start() {
		base.Start ();
	}

	public override void OnClicked() {
		int rank = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;

		if (rank < GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.BattleLockRank) {
			Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
			dialog.labelHeader.text = "ONLINE BATTLE MODE";
			dialog.labelButtonLeft.text = "OK";
			dialog.labelTitle.text = "You need at least Rank " + GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.BattleLockRank + "\nto play Online Battle Mode";
			dialog.panelButtonRight.gameObject.SetActive(false);
			dialog.onRightButton = null;
			dialog.initialSelectedGameObject = dialog.panelButtonLeft;
			dialog.onCloseIsLeft = true;
			GameEngineMenuManager.menuManager.PushMenu(dialog, null, null, null, null);
		} else {
			GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition (GameMode.Online);
			base.OnClicked ();
		}
	}

	public override void OnUpdate() {
		base.OnUpdate();
	}
}

using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonSeasons : MenuButton {
	public Text labelHeader;

	public override void Start() {
		base.Start ();
	}

	public override void OnClicked() {
		GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition (GameMode.Season);

		base.OnClicked ();
	}

	public override void OnUpdate() {
		base.OnUpdate();
	}
}

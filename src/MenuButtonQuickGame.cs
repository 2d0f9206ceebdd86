using UnityEngine;
using UnityEngine.UI;

public class MenuButtonQuickGame : MenuButton {
	public Text labelHeader;
	public Text labelTitleSub;

	public override void Start() {
		base.Start();
	}

	public override void OnClicked() {
		GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition (GameMode.QuickGame);
		base.OnClicked ();
	}

	public override void OnUpdate() {
		base.OnUpdate();
	}
}

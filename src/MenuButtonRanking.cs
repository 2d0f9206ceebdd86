using UnityEngine;
using UnityEngine.UI;

public class MenuButtonRanking : MenuButton {
	public Text labelHeader;

	public override void Start() {
		base.Start();
	}

	public override void OnUpdate() {
		base.OnUpdate();
	}
}

using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonLeagues : MenuButton {
	public Text labelHeader;
	public GameEngineSnapScrollView scrollView;
	public Menu menu;
	public GameMode gameMode;
	private int lastSelectedPage = -1;
	public float scrollTime = 2.0f;

	public override void Start() {
		base.Start ();
	}

	public override void OnClicked() {
		GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition (gameMode);

		base.OnClicked ();
	}

	public override void OnUpdate() {
		base.OnUpdate();

		foreach (Transform trans in scrollView.content) {
			GameModeLeagueNode node = trans.GetComponent<GameModeLeagueNode> ();
			if (node != null) {
				node.OnUpdate ();
			}
		}

		this.CancelInvoke ("Scroll");
		this.InvokeRepeating ("Scroll", scrollTime, scrollTime);

		if (lastSelectedPage != -1) {
			lastSelectedPage += 1;
			if (lastSelectedPage >= this.scrollView.pages - 1) {
				this.scrollView.ScrollTo (GameEngineScrollView.ScrollTo.Beginning, false);
			} else {
				this.scrollView.ScrollNext (false);
			}
			this.lastSelectedPage = this.scrollView.selectedPage;
		}
	}

	public void Scroll() {
		if (!this.menu.IsOpen) {
			return;
		}

		if (this.scrollView.selectedPage == this.scrollView.pages - 1) {
			this.scrollView.ScrollTo (GameEngineScrollView.ScrollTo.Beginning, false);
		} else {
			this.scrollView.ScrollNext (false);
		}
		this.lastSelectedPage = this.scrollView.selectedPage;
	}
}

using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonFreeCoins : MenuButton {
	public Text labelScrollText;
	public RectTransform imageAvailable;
	public CoinMover coinMover;
	public Text labelTitleSub;

	public override void Start() {
		base.Start ();
		this.autoPlayWeight = 0;
	}

	public override void OnUpdate() {
		base.OnUpdate ();
		coinMover.Reset ();
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
			DisableItem ();
		}
		UpdateVideoRewardText ();
	}

	void UpdateVideoRewardText() {
		VideoReward reward = GameEngineSingleton<PlayerAccount>.Instance.GetVideoReward ();
		if (reward != null) {
			if (string.IsNullOrEmpty (reward.Text)) {
				GameEngineItemDefinition gameEngineItemDefinition = GameEngineSingleton<PlayerAccount>.Instance.GetReward (reward.Reward);
				if (gameEngineItemDefinition.bundledVirtualCurrencies != null && gameEngineItemDefinition.bundledVirtualCurrencies.ContainsKey ("CN")) {
					uint amount = gameEngineItemDefinition.bundledVirtualCurrencies ["CN"];
					labelTitleSub.text = "WATCH A SHORT VIDEO AND GET\n" + amount + " COINS";
				} else {
					labelTitleSub.text = "WATCH A SHORT VIDEO FOR FREE COINS";
				}
			} else {
				labelTitleSub.text = reward.Text;
			}
		}
	}

	public override void OnClicked() {
		base.OnClicked ();

		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);

		if (GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable ()) {
			GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo (menuGameMode, "FreeCoins", delegate {
				VideoReward reward = GameEngineSingleton<PlayerAccount>.Instance.GetVideoReward ();
				if(reward != null) {
					GameEngineItemDefinition def = GameEngineSingleton<PlayerAccount>.Instance.GetReward (reward.Reward);
					if (def != null) {
						GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency (def, "Offer");
						GameEngineSingleton<PlayerAccount>.Instance.GrantItem (def, null, null);

						coinMover.count = 20;
						coinMover.Spawn ();
					}
				}
			}, null);
		} else {
			GameEngineMenuManager.menuManager.ShowMenu (GameEngineMenuManager.menuManager.menuItems, null, null, null, null);
			GameEngineMenuManager.menuManager.menuItems.ShowCurrency ("CN", null);
		}
	}

	public override void OnClose() {
		base.OnClose ();
		coinMover.Reset ();
	}
}

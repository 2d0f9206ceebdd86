using System;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonDailyGame : MenuButton {
	public Menu menu;
	public Text labelHeader;
	public GameEngineSnapScrollView scrollView;
	public PanelDailyGame prefabDailyGame;
	public Text labelWaiting;
	public RectTransform panelTicker;
	public ActivityLabel activityLabel;
	private int lastSelectedPage = -1;

	public override void Start() {
		base.Start ();
		this.autoPlayWeight = 30;
	}

	public void Scroll() {
		if (!this.menu.IsOpen) {
			return;
		}

		if (this.labelWaiting.gameObject.activeSelf) {
			this.BuildContent ();
		} else if (this.scrollView.selectedPage == this.scrollView.pages - 1) {
			this.scrollView.ScrollTo (GameEngineScrollView.ScrollTo.Beginning, false);
			this.lastSelectedPage = this.scrollView.selectedPage;
		} else {
			this.scrollView.ScrollNext (false);
			this.lastSelectedPage = this.scrollView.selectedPage;
		}
	}

	public override void OnClicked() {
		GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition (GameMode.Worldcup);

		base.OnClicked ();
	}

	public void BuildContent() {
		labelWaiting.gameObject.SetActive (false);
		GameEngineMisc.DestroyChildGameObjects (this.scrollView.content, true, true, true);
		if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null) {
			foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections) {
				if (eventCollection.IsDisabled()) {
					continue;
				}

				if (eventCollection.HasJustExpired()) {
					continue;
				}

				foreach (EventConfiguration eventConfiguration in eventCollection.EventConfigurations) {
					if (eventConfiguration.Disabled) {
						continue;
					}

					PanelDailyGame panelDailyGame = UnityEngine.Object.Instantiate<GameObject>(this.prefabDailyGame.gameObject).GetComponent<PanelDailyGame>();
					panelDailyGame.transform.SetParent(this.scrollView.content, false);
					panelDailyGame.SetEventConfiguration(eventConfiguration);
				}
			}
		}
		if (this.scrollView.content.childCount == 0) {
			labelWaiting.gameObject.SetActive (true);
		}
	}

	public override void OnUpdate() {
		base.OnUpdate();
		BuildContent ();
		this.activityLabel.UpdateNames ();
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn () || this.scrollView.content.childCount == 0) {
			panelTicker.gameObject.SetActive (false);
		} else {
			panelTicker.gameObject.SetActive (true);
		}
		this.CancelInvoke ("Scroll");
		this.InvokeRepeating ("Scroll", 3.0f, 3.0f);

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
}

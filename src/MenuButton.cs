using System.Runtime.CompilerServices;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour {
	protected GameProfile gameProfile;
	protected Button button;
	public MenuGameMode menuGameMode;
	public Menu menuToOpen;
	public bool hideIfLocked;
	public bool disableIfLocked;
	public bool lockIfOffline;
	public RectTransform disablePanel;
	public string slidingTextOnline;
	public string slidingTextOffline;
	public Text labelSlidingText;
	public bool isEnabled;
	public RectTransform panelOffline;
	private CanvasGroup canvasGroup;
	public GameModeBadge promotionBadge;
	public int autoPlayWeight = 1;

	public virtual void Start() {
		gameProfile = GameEngineSingleton<GameProfile>.Instance;
		button = GetComponent<Button>();
		button.onClick.AddListener(OnClicked);
		canvasGroup = GetComponent<CanvasGroup>();
		isEnabled = true;
	}

	public virtual void UpdateSlidingText() {
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
			if (labelSlidingText != null) {
				labelSlidingText.text = slidingTextOnline;
			}
		} else if (labelSlidingText != null) {
			labelSlidingText.text = slidingTextOffline;
		}
	}

	public virtual void OnClicked() {
		if (menuToOpen != null) {
			GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
			GameEngineMenuManager.menuManager.ShowMenu (menuToOpen, null, null, null, null);
		}
	}

	public virtual void OnUpdate() {
		if (promotionBadge != null) {
			this.promotionBadge.Configure ();
		}
		UpdateSlidingText ();
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && lockIfOffline) {
			DisableItem();
		} else {
			EnableItem();
		}
	}

	public void DisableItem() {
		if (hideIfLocked) {
			if (canvasGroup != null) {
				gameObject.SetActive(false);
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
		} else if (disableIfLocked) {
			if (panelOffline != null) {
				panelOffline.gameObject.SetActive(true);
			}
			if (canvasGroup != null) {
				canvasGroup.interactable = false;
				gameObject.SetActive(true);
			}
		}
		if (disablePanel != null) {
			disablePanel.gameObject.SetActive (false);
		}
		isEnabled = false;
	}

	public void EnableItem() {
		if (hideIfLocked) {
			gameObject.SetActive(true);
			if (canvasGroup != null) {
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
		} else if (disableIfLocked) {
			if (canvasGroup != null) {
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
			gameObject.SetActive(true);
		}
		if (panelOffline != null) {
			panelOffline.gameObject.SetActive(false);
		}
		if (disablePanel != null) {
			disablePanel.gameObject.SetActive (true);
		}
		isEnabled = true;
	}

	public void TryAutoplay() {
		if (isEnabled && gameObject.GetActive()) {
			OnClicked ();
		}
	}

	public virtual void OnClose() {
	}
}

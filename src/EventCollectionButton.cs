using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class EventCollectionButton : MonoBehaviour {
	public Text labelEventName;
	public Text labelEventDetail;
	public Text labelEventTime;
	public Image imageSelected;
	public EventCollection eventCollection;
	public PanelEventCollections panelEventCollections;
	public RectTransform panelLocked;
	public RectTransform panelLockedShutImage;
	public Text labelLockedRank;
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelLockedCurrency;
	public Image imageSpinner;
	public RectTransform panelNew;
	public RectTransform panelUpdated;
	public Image imageButton;
	public RectTransform panelUpdating;
	public RectTransform panelEventDetails;
	public int DEBUG_ForceExpireOffset;

	public void SetEventCollection(EventCollection eventCollection_) {
		this.eventCollection = eventCollection_;
		this.labelEventName.text = this.eventCollection.Name;
		this.labelEventDetail.text = this.eventCollection.Detail;
		this.imageSelected.gameObject.SetActive (false);
		imageButton = GetComponent<Image> ();
	}

	public void UpdateEventCollection() {
		string timeReadable;
		if (this.eventCollection.GetTimeUntilExpiration (this.eventCollection.ResetNext, out timeReadable) <= 0 || this.eventCollection.HasExpired()) {
			panelEventDetails.gameObject.SetActive (false);
			panelUpdating.gameObject.SetActive (true);
			panelLocked.gameObject.SetActive (true);
			panelLockedShutImage.gameObject.SetActive (false);
		} else {
			labelEventTime.text = timeReadable;
			panelEventDetails.gameObject.SetActive (true);
			panelUpdating.gameObject.SetActive (false);

			GameEnginePlayerAccountTitleDataEventCollection.LockRule lockRule;
			if (this.eventCollection.IsLocked (out lockRule)) {
				panelLocked.gameObject.SetActive (true);
				panelLockedShutImage.gameObject.SetActive (true);
				labelLockedCurrency.gameObject.SetActive (false);
				labelLockedRank.gameObject.SetActive (false);
				switch (lockRule.Family) {
				case "Rank":
					labelLockedRank.gameObject.SetActive (true);
					labelLockedRank.text = "RANK " + lockRule.Value;
					break;

				case "Coins":
					labelLockedCurrency.gameObject.SetActive (true);
					labelLockedCurrency.SetVirtualCurrency ("CN", lockRule.Value);
					break;

				case "Free":
					break;
				}
				labelEventTime.text = string.Empty;
			} else {
				panelLocked.gameObject.SetActive (false);
			}
		}

		if (panelLocked.gameObject.activeSelf) {
			imageButton.color = new Color (1f, 1f, 1f, 0f);
		} else {
			imageButton.color = Color.white;
		}

		if (this.IsLocked () && this.IsSelected ()) {
			panelEventCollections.OnEventCollectionSelectFirstSelectable ();
		}

		this.panelNew.gameObject.SetActive (false);
		if (!this.IsLocked() && !eventCollection.IsDisabled()) {
			this.panelNew.gameObject.SetActive (this.eventCollection.IsNew());
		}
		this.panelUpdated.gameObject.SetActive (false);
        if (!this.IsLocked() && !eventCollection.IsDisabled() && !this.panelNew.gameObject.activeSelf) {
            this.panelUpdated.gameObject.SetActive (this.eventCollection.IsNewerThanLastPlayedResetTime ());
        }
	}

	public bool IsLocked() {
		return panelLocked.gameObject.activeSelf;
	}

	public bool HasExpired() {
		return panelUpdating.gameObject.activeSelf;
	}

	public void Update() {
		if (this.IsLocked()) {
			imageSpinner.transform.Rotate(new Vector3(0, 0, (-360) * (Time.deltaTime / 2)));
		}
	}

	public bool IsSelectable() {
		if (IsLocked()) {
			return false;
		}
		return true;
	}

	public bool IsSelected() {
		return imageSelected.gameObject.activeSelf;
	}

	public void Select(bool select) {
		imageSelected.gameObject.SetActive (select);
	}
	
	public void OnSelect() {
		panelEventCollections.OnEventCollectionSelect (this);
	}

	public void OnClicked() {
		if (panelLocked.gameObject.activeSelf) {
			panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked (eventCollection);
			return;
		}
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		OnSelect ();
	}

	public void OnInfoClicked() {
		panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked (eventCollection);
	}
}

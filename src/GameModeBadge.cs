using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameModeBadge : MonoBehaviour {
	public string id;
	public Text labelText;
	private PlayerAccountTitleDataGameMode mode;
	public DateTime promotionEnd = DateTime.MinValue;

	public void Configure() {
		this.mode = null;
		this.promotionEnd = DateTime.MinValue;
		if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode.Count > 0) {
			foreach (KeyValuePair<string, PlayerAccountTitleDataGameMode> current in GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode) {
				if (current.Key == this.id && ! string.IsNullOrEmpty(current.Value.promotionText)) {
					this.mode = current.Value;
					break;
				}
			}
		}

		this.ConfigureBadge ();
	}

	public void ConfigureBadge() {
		this.CancelInvoke ("UpdateBadge");
		if (this.mode == null) {
			gameObject.SetActive (false);
		} else {
			if (!string.IsNullOrEmpty (mode.promotionTime)) {
				this.promotionEnd = DateTime.Parse(mode.promotionTime);
			}

			gameObject.SetActive (true);
			this.InvokeRepeating ("UpdateBadge", 0f, 0.5f);
			this.UpdateBadge ();
		}
	}

	public void UpdateBadge() {
		int secondsLeft = 0;
		if (this.promotionEnd != DateTime.MinValue) {
			DateTime serverNow = DateTime.UtcNow;
			int num = (int)(this.promotionEnd - serverNow).TotalSeconds;
			if (num <= 0) {
				gameObject.SetActive (false);
				return;
			}
			secondsLeft = num;
		}

		string text = this.mode.promotionText;

		if (secondsLeft > 0) {
			string timeReadable = string.Empty;
			TimeSpan dt = TimeSpan.FromSeconds((double)secondsLeft);
			if (dt.Days > 1) {
				timeReadable = string.Empty + dt.Days.ToString() + " Days, " + dt.Hours.ToString ("00") + ":" + dt.Minutes.ToString ("00") + ":" + dt.Seconds.ToString ("00");
			} else if (dt.Days == 1) {
				timeReadable = "1 Day, " + dt.Hours.ToString ("00") + ":" + dt.Minutes.ToString ("00") + ":" + dt.Seconds.ToString ("00");
			} else {
				timeReadable = string.Empty + dt.Hours.ToString ("00") + ":" + dt.Minutes.ToString ("00") + ":" + dt.Seconds.ToString ("00");
			}
			text = text.Replace("#TIME#", timeReadable);
		}

		this.labelText.text = text;
	}
}

/// <summary>
/// Settings screen that shows and changes the audio mute flag and the graphics quality level held
/// by the engine singletons. UpdateOptions repaints the five toggle images from that shared state.
/// It runs on open and after every change, so the highlights follow the engine rather than the last
/// click. Each change handler clicks, writes to the singleton, then repaints, while back and home
/// hand navigation to menuManager.
/// </summary>
public class MenuOptions : Menu
{
	public UnityEngine.UI.Image imageQualityLow;
	public UnityEngine.UI.Image imageQualityMedium;
	public UnityEngine.UI.Image imageQualityHigh;
	public UnityEngine.UI.Image imageSoundOn;
	public UnityEngine.UI.Image imageSoundOff;
	public UnityEngine.Color colorInactiveSettingsButton;
	public UnityEngine.Color colorActiveSettingsButton;
	public UnityEngine.Transform panelRestorePurchases;
	public Dialog prefabDialog;

	public Menu menuGameMode;

	public override void Awake ()
	{
		base.Awake();
	}

	public override void OnMenuOpen ()
	{
		base.OnMenuOpen();
		this.UpdateOptions();
		
		this.panelRestorePurchases.gameObject.SetActive(true);
		this.panelRestorePurchases.gameObject.SetActive(false);
	}

	public override void OnMenuClosed ()
	{
		base.OnMenuClosed();
	}

	public void UpdateOptions ()
	{
		// Resetting all five first clears the previous selection; without it an earlier choice
		// would stay highlighted beside the new one.
		this.imageQualityLow.color = this.colorInactiveSettingsButton;
		this.imageQualityMedium.color = this.colorInactiveSettingsButton;
		this.imageQualityHigh.color = this.colorInactiveSettingsButton;
		this.imageSoundOn.color = this.colorInactiveSettingsButton;
		this.imageSoundOff.color = this.colorInactiveSettingsButton;
		if (GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio)
		{
			this.imageSoundOff.color = this.colorActiveSettingsButton;
		}
		else
		{
			this.imageSoundOn.color = this.colorActiveSettingsButton;
		}
		// If the level is none of Low, Medium or High, all three quality images stay inactive.
		if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Low)
		{
			this.imageQualityLow.color = this.colorActiveSettingsButton;
		}
		else if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Medium)
		{
			this.imageQualityMedium.color = this.colorActiveSettingsButton;
		}
		else if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.High)
		{
			this.imageQualityHigh.color = this.colorActiveSettingsButton;
		}
	}

	public void OnQualityChanged (int quality)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// The quality value goes to the engine unchecked; the repaint then reads the level back,
		// so the highlight shows what the engine holds afterward.
		GameEngineSingleton<GameEngineQuality>.Instance.SetQualityLevel(quality);
		this.UpdateOptions();
	}

	public void OnAudioChanged (bool soundOn)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// Inverted because the engine keeps a mute flag: OnAudioChanged(false) sets muteAllAudio
		// true, marks imageSoundOff active and stops the background music.
		GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio = !soundOn;
		this.UpdateOptions();
		if (GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
		}
		else
		{
			GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
		}
	}

	public void OnRestorePurchases ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
	}

	public void OnBackClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// Back goes to the menu wired to this component's menuGameMode, whereas home below uses
		// the manager's own menuGameMode.
		this.menuManager.ShowMenu(this.menuGameMode, null, null, null, null);
	}

	public void OnHomeClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
	}

	public void ResetGameProgress ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
	}
}

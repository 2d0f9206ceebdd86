// Stand-in for the maker's framework: ads (plain: no interstitial or offer wall is shown; a rewarded
// video is always there and reports watched at once, so that the reward flows run).
using System;

public class GameEngineAds : GameEngineSingleton<GameEngineAds>
{
    public static event Action OnShowInterstitial;
    public static event Action OnHideInterstitial;
    public static event Action OnHideOfferwall;

    public void ShouldShowInterstitial(string tag, Action<bool> onShow, Action onNoShow)
    {
        onNoShow?.Invoke();
    }

    public void ShowInterstitial(string tag)
    {
    }

    public void FetchRewardedVideo()
    {
    }

    public bool IsRewardedVideoAvailable() => true;

    public void ShowRewardedVideo(GameEngineMenu menu, string placement, Action onWatched, Action onFailed = null)
    {
        onWatched?.Invoke();
    }
}

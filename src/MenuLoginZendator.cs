using UnityEngine.UI;

/// <summary>
/// The menu to log in or link an account (a Zendator ID or Facebook). Without a sign-in the player stays a guest.
/// </summary>
public class MenuLoginZendator : Menu
{
    public InputField inputEmail;
    public InputField inputPassword;
    public Text labelStatus;

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        labelStatus.text = string.Empty;
    }

    public void OnLoginClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowSpinner();
        GameEngineSignIn.LoginZendatorID(inputEmail.text, inputPassword.text, OnLoggedIn, OnLoginFailed);
    }

    public void OnLoginFacebook()
    {
        ShowSpinner();
        GameEngineSignIn.LoginFacebook(OnLoggedIn, OnLoginFailed);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();
    }

    private void OnLoggedIn()
    {
        HideSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.UpdateAccountData(null, null);
        menuManager.PopMenu();
    }

    private void OnLoginFailed(GameEnginePlayerAccountError error)
    {
        HideSpinner();
        labelStatus.text = "LOGIN FAILED: " + error.message;
    }
}

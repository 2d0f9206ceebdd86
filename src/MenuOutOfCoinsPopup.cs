/// <summary>
/// Adds nothing to its base popup; opening only runs the inherited handler.
/// </summary>
public class MenuOutOfCoinsPopup : GameEngineOutOfCoinsPopup
{
	public override void OnMenuOpened ()
	{
		base.OnMenuOpened();
	}
}

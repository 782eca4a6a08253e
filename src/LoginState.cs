/// <summary>
/// Six states numbered 0 to 5; LoginManager.UpdateState has a case for each.
/// </summary>
public enum LoginState
{
	Idle,
	LoginFinish,
	SwitchAccount,
	SyncConfig,
	PlayerLogin,
	GoToPlot,
}

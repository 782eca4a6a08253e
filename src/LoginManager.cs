using MiniJson;
using UnityEngine;

// The login flow of the load scene, one state at a time:
// Idle (the player may tap enter) -> SyncConfig (configs and modules load) -> PlayerLogin
// (cmd 20004) -> the ship, or the character creation -> GoToPlot -> the plot, then the ship.
// SwitchAccount opens the platform sign-in again; LoginFinish (the sign-in is over) returns to
// Idle. The load scene's panels are found under the UI anchor.
public class LoginManager
{
	private const short PLAYER_LOGIN_COMMAND = 20004;

	private static LoginManager instance_;

	private LoginState state_ = LoginState.Idle;

	public static LoginManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new LoginManager();
		}
		return instance_;
	}

	public bool IsIdleState()
	{
		return state_ == LoginState.Idle;
	}

	public void UpdateState(LoginState state)
	{
		Debug.Log("[LoginManager] " + state_ + " -> " + state);
		state_ = state;
		switch (state)
		{
		case LoginState.Idle:
			OnIdle();
			break;
		case LoginState.SwitchAccount:
			GamePlatform.GetInstance().Logout();
			GamePlatform.GetInstance().SwitchAccount();
			break;
		case LoginState.LoginFinish:
			UpdateState(LoginState.Idle);
			break;
		case LoginState.SyncConfig:
			OnSyncConfig();
			break;
		case LoginState.PlayerLogin:
			OnPlayerLogin();
			break;
		case LoginState.GoToPlot:
			OnGoToPlot();
			break;
		}
	}

	// The enter button of the start screen is armed again.
	private void OnIdle()
	{
		EnterGamePanelUI enterGamePanel = FindLoadSceneUI<EnterGamePanelUI>();
		if (enterGamePanel != null)
		{
			enterGamePanel.EnterState();
		}
	}

	// Without a login id there is no one to log in yet: the platform sign-in opens first, and
	// LoginFinish brings the start screen back.
	private void OnSyncConfig()
	{
		if (!SessionManager.GetInstance().HasLoginId())
		{
			GamePlatform.GetInstance().Login();
			return;
		}
		GameModuleLoadController.Create();
	}

	private void OnPlayerLogin()
	{
		SocketNetCommand command = new SocketNetCommand(PLAYER_LOGIN_COMMAND, new SystemDelegate.NetDelegate(OnPlayerLoginSuccess), new SystemDelegate.NetDelegate(OnPlayerLoginFail));
		command.UnAddGID();
		command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
		command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
		command.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
		command.AddField("isUpdateMac", 1);
		SocketManager.GetInstance().Send(command);
	}

	// exist == 1: the player has a profile on this server and goes to the ship; otherwise the
	// character creation shows, and GameCreateUI moves on to GoToPlot.
	private void OnPlayerLoginSuccess(JsonValue jsonData)
	{
		SessionManager.GetInstance().SetLastAreaId(SessionManager.GetInstance().GetCurrentServerId());
		SessionManager.GetInstance().Save();

		if (jsonData.Get("exist").GetInt() != 1)
		{
			GameCreateUI gameCreateUI = FindLoadSceneUI<GameCreateUI>();
			if (gameCreateUI == null)
			{
				Debug.LogError("[LoginManager] no GameCreateUI in the load scene");
				return;
			}
			gameCreateUI.gameObject.SetActive(true);
			return;
		}

		SignInInitManager.GetInstance().LoadBasicData(jsonData);
		EnterGame();
		GameManager.GetInstance().SceneToShipOutSide();
	}

	private void OnPlayerLoginFail(JsonValue jsonData)
	{
		UpdateState(LoginState.Idle);
	}

	// A new player's profile was loaded by GameCreateUI; the intro plot plays before the ship.
	private void OnGoToPlot()
	{
		EnterGame();
		PlotScene scene = new PlotScene();
		scene.Init();
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	// The logged-in modules start and the game loop runs; the login is over.
	private void EnterGame()
	{
		GameModule.LoginedLoad();
		GameManager.GetInstance().Init();
		state_ = LoginState.Idle;
	}

	private static T FindLoadSceneUI<T>() where T : Component
	{
		if (UIManager.GetInstance() == null || UIManager.GetInstance().GetAnchor() == null)
		{
			return null;
		}
		T[] found = UIManager.GetInstance().GetUIAnchor().GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}
}

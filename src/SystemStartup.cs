/*
 * Runs the boot sequence on one object kept across scene loads. Start initializes the managers,
 * clears cached configs when the game version has risen, and sends the version request (304). Its
 * reply may reset the language, and it then requests the server list (300). Success or failure of
 * that request moves the state to InitSDK. Update polls until the SDK is ready, loads LoadScene
 * asynchronously, runs the scene hooks when loading ends, instantiates the global preload prefab,
 * and destroys this object about one second later.
 */
using UnityEngine;
using Holoville.HOTween;
using MiniJson;

public class SystemStartup : MonoBehaviour {
	
	/// <summary>
	/// Prepare waits for the network replies; the callbacks move to InitSDK, and Update moves
	/// through Loading and Loaded in that order.
	/// </summary>
	private enum State{
		Prepare,
		InitSDK,
		Loading,
		Loaded
	}
	
	private State state_;
	private float stayTime_;
	private AsyncOperation loadValue_;
	private HTScene curScene_;
	private HTScene nextScene_;
	
	private void Start () {
		//增加内置动画系统的支持
		HOTween.Init(true);
		ApplicationManager.GetInstance().Init();
		
        //初始化语言系统
        LanguageManager.GetInstance().FetchLanguage();
        //读取对应的本地化配置
        LanguageManager.GetInstance().InitConfig();
		
		SessionManager.GetInstance().Init();
		SocketManager.GetInstance().Init();
		
		// For example, a saved version of 53 against GAME_VERSION 54 stores 54 and removes cached
		// configs, while equal versions leave them in place.
		if(SessionManager.GetInstance().GetGameVersion()<SystemConstant.GAME_VERSION){
			SessionManager.GetInstance().SetGameVersion(SystemConstant.GAME_VERSION);
			SessionManager.GetInstance().Save();
			HTUtility.RemoveConfigs();
		}
		
		state_ = State.Prepare;
		// Keeps this object alive through LoadLevelAsync, so Update can finish the sequence after
		// the scene changes.
		DontDestroyOnLoad(gameObject);
		
		// 获取服务器列表
		GetVersion();
		
		SetSystemQuality();

		GamePlatform.GetInstance().EnableLockScreen(false);
	}
	
	private void GetVersion(){
		SocketNetCommand command = new SocketNetCommand(304,GetVersionSuccess);
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.UnAddGID();

		command.AddField("versionCode", GamePlatform.GetInstance().GetVersionCode());
		command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		command.SetIsConfigRequest(true);
		SocketManager.GetInstance().Send(command);
	}
	
	private void GetVersionSuccess(JsonValue jsonData){
		//用于非中文语言渠道调整语言
		bool open=(jsonData.Get("openSocial").GetInt()>0);
		SessionManager.GetInstance().SetOpenSocial(open);
		
		
		// Only channel builds other than none and gamebase, outside develop mode, adjust the
		// language: it becomes fixed when social is closed, the setting is saved, and the language
		// system is cleared and reloaded before GetServerList sends "lang".
		if(GamePlatform.GetInstance().GetChannelType()!=ChannelType.none && 
			GamePlatform.GetInstance().GetChannelType()!=ChannelType.gamebase &&
				SystemConstant.DEVELOP_MODE==false)
		{
			GamePlatform.GetInstance().SetIsFixedLanguage(!open);
			
			SessionManager.GetInstance().SetIsFixedLanguage(!open);
			SessionManager.GetInstance().Save();
			
			LanguageManager.GetInstance().Clear();
			
			//初始化语言系统
	        LanguageManager.GetInstance().FetchLanguage();
	        //读取对应的本地化配置
	        LanguageManager.GetInstance().InitConfig();
			
		}
		
		// The server list is requested only from here, after the version reply arrives.
		GetServerList();
	}
	
	/// <summary>
	/// Empty, so no quality settings are changed.
	/// </summary>
	private void SetSystemQuality(){
	}
	
	private void Update () {
		switch(state_){
		case State.Prepare:
			break;
		case State.InitSDK:
			// Polled every frame until the SDK reports it is initialized.
			if(GamePlatform.GetInstance().IsInitSDK()){
				EnterLoadScene();
			}
			break;
		case State.Loading:

			// When the async load finishes, the post hooks run on the old scene first and then on
			// the new one, with the old scene passed in.
			if(loadValue_!=null && loadValue_.isDone)
			{
				//post即将打开的
				curScene_.OnPostUnLoad();
				nextScene_.OnPostLoad(curScene_);
				
				HTSceneManager.GetInstance().LoadFinished();
				Instantiate(Resources.Load("_GlobalPreLoadScene"));
				state_ = State.Loaded;
			}
			break;
		case State.Loaded:
			// stayTime_ sums frame times; at 60 fps the object is destroyed after about 60 frames
			// in Loaded.
			stayTime_ += Time.deltaTime;
			if(stayTime_ >= 1f){
				Destroy(gameObject);
				
				// 已经进入选择界面
				UIManager.GetInstance().UnloadUnusedAssets();
			}
			
			break;
		}
	}
	
	private void EnterInitSDK(){
		state_ = State.InitSDK;
	}
	
	/// <summary>
	/// The wait scene is registered before the load starts; the current scene is read afterwards
	/// and receives OnPreUnLoad before the new scene's OnPreLoad.
	/// </summary>
	private void EnterLoadScene(){
		nextScene_ = new LoadScene();
		nextScene_.Init();
		
		HTSceneManager.GetInstance().SetWaitScene(nextScene_);
		loadValue_ = Application.LoadLevelAsync(nextScene_.GetName());
		curScene_ = HTSceneManager.GetInstance().GetCurrentScene();
		
		
		//pre即将打开的
		curScene_.OnPreUnLoad(nextScene_);
		nextScene_.OnPreLoad();
		
		state_ = State.Loading;
	}
	
	private void GetServerList(){
		SocketNetCommand command = new SocketNetCommand(300,GetServerSuccess,GetServerFail);
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.UnAddGID();
		// Sends the last area id, language and version, and adds loginId only when the session has
		// one.
		command.AddField("areaId",SessionManager.GetInstance().GetLastAreaId());
		command.AddField("lang",LanguageManager.GetInstance().GetLanguage());
		command.AddField("versionCode",GamePlatform.GetInstance().GetVersion());
		
		if(SessionManager.GetInstance().HasLoginId()){
			command.AddField("loginId",SessionManager.GetInstance().GetLoginId());
		}
		
		SocketManager.GetInstance().Send(command);
	}
	
	private void GetServerSuccess(JsonValue jsonData){
		if(!jsonData.Get("notice").IsNull()){
			SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
		}
		
		SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
		
		// Uses the last login server and falls back to the first server in the list; if both are
		// null, no current server or version is set, but startup still continues.
		AreaServerInfo lastServer = SessionManager.GetInstance().GetLastLoginServer();

		if(lastServer == null){
			lastServer = SessionManager.GetInstance().GetFirstServer();
		}
		
		if(lastServer!=null){
			SessionManager.GetInstance().SetCurrentServer(lastServer);
			
			SessionManager.GetInstance().SetShouldLoadServer(false);
			SessionManager.GetInstance().SetLastAreaId(lastServer.GetID());
		}
		
		//初始化获取配置之后,首先需要判断自己要不要更新,将要更新的版本保存至本地
		if(lastServer!=null){
			SessionManager.GetInstance().SetCutVersion(lastServer.GetVersion());
		}
		EnterInitSDK();
	}

	/// <summary>
	/// A failed request also continues startup, just without a server list.
	/// </summary>
	private void GetServerFail(JsonValue jsonData){
		EnterInitSDK();
	}
}

/*
 * Persistent singleton that runs scene transitions and handles the app going to and from the
 * background. LoadScene records the target and either loads it at once in a coroutine or switches
 * to the loading level. The coroutine calls the old scene's pre-unload hook and the new scene's
 * pre-load hook, loads the level, calls the post hooks, swaps the scenes and frees unused assets.
 * On resume it sends a login command and then a basic data sync, holding a lock until the sync
 * reply is handled. It also builds battle scenes from battle parameters.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class HTSceneManager : MonoBehaviour
{
	public const string SCENE_STARTUP 	= "StartupScene";
	public const string SCENE_LOADING 	= "Loading";
	public const string SCENE_LOAD_SCENE 	= "LoadScene";
	
	public const string SCENE_SHIP_INSIDE 	= "ShipInside";
	public const string SCENE_ON_BATTLE 	= "OnBattle";
	public const string SCNEE_FISH      	= "Fish";
	public const string SCENE_MAZE 	    	= "MazePlay";
	public const string SCENE_FRIEND_PEEP 	= "FriendPeep";
	public const string SCENE_PLOT		= "PlotScene";
	
	public bool isPeepMode = false;
	private HTScene curScene_;
	/// <summary>
	/// Target of the transition in progress; LoadFinished promotes it to curScene_.
	/// </summary>
	private HTScene sceneToWait_;
	private bool isLoadingScene_;
	
	protected static HTSceneManager instance_ = null;
	
	public HTSceneManager()
	{

	}
	
	public static HTSceneManager GetInstance()
	{
		return instance_;
	}
	
	public void Awake()
	{
		instance_ = this;
		
		// Starts with a plain startup scene, so the first transition has a current scene to call
		// hooks on.
		HTScene startupScene 	= new HTScene();
		startupScene.Init(SCENE_STARTUP);
		
		curScene_ = (HTScene)startupScene;
		
		DontDestroyOnLoad(gameObject);
		
		isLoadingScene_ = false;
	}
	
	public void Start()
	{		
	}
	
	public bool IsLoadingScene()
	{
		return isLoadingScene_;
	}
	
	public void SetLoadingScene(bool val)
	{
		isLoadingScene_ = val;
	}
	
	public HTScene GetCurrentScene()
	{
		// During a transition callers see the target scene, while GetLoadingScene still returns
		// the scene being left.
		if(isLoadingScene_)
		{
			return sceneToWait_;
		}
		
		return curScene_;
	}
	
	public HTScene GetLoadingScene()
	{
		return curScene_;
	}
	
	public void SetWaitScene(HTScene scene)
	{
		sceneToWait_ = scene;
	}	
	
	public HTScene GetWaitScene()
	{
		return sceneToWait_;
	}
	
	public void LoadFinished()
	{
		curScene_ = sceneToWait_;
		SetLoadingScene(false);
	}
	
	public void LoadScene(HTScene scene)
	{
		sceneToWait_ = scene;
		SetLoadingScene(true);
		// Direct scenes skip the loading level; all others switch to SCENE_LOADING instead of the
		// target.
		if(scene.IsLoadDirect())
		{
			StartCoroutine(LoadSceneAsync(scene));
		}
		else
		{
			Application.LoadLevel(SCENE_LOADING);
		}
	}
	
	public IEnumerator LoadSceneAsync(HTScene scene)
	{
		curScene_.OnPreUnLoad(scene);
		scene.OnPreLoad();
		
		sceneToWait_ = scene;
		AsyncOperation isDone = Application.LoadLevelAsync(scene.GetName());
		
		yield return isDone;
		
		StartCoroutine(OnPostLoad());
	}
	
	public IEnumerator OnPostLoad()
	{
		// curScene_ is still the old scene here, so it gets post-unload and is passed as lastScene
		// before LoadFinished swaps it.
		curScene_.OnPostUnLoad();
		sceneToWait_.OnPostLoad(curScene_);
		
		LoadFinished();
		
		Debug.Log("[HTSceneManager] UnloadUnusedAssets Begin");
		
		// Yielding a plain value such as 2 waits one frame, so objects from the old level are gone
		// before unused assets are unloaded.
		yield return 2; //释放内存需要多一个Frame时间
		Debug.Log("[HTSceneManager] UnloadUnusedAssets .....");
		Resources.UnloadUnusedAssets();
		yield return 2;
		//触发mono GC
		System.GC.Collect();
		
		Debug.Log("[HTSceneManager] UnloadUnusedAssets End");
	}
	
	public void OnBackgroundImpl(bool isBackground)
	{					
		// Platform pause and lock-screen changes run even before the game model is ready.
		if(isBackground)
		{
			GamePlatform.GetInstance().Pause();
			GamePlatform.GetInstance().EnableLockScreen(true);
		}
		else
		{
			GamePlatform.GetInstance().EnableLockScreen(false);
		}
		
		// The socket and login work below needs the game manager and a finished model; until then
		// only the platform calls above run.
		if(GameManager.GetInstance() == null || !GameManager.IsModelFinished())
		{
			return;
		}
		
		if(isBackground)
		{
			Debug.Log("[HTSceneManager] Enter Background");
			
			SocketManager.GetInstance().OnEnterBackground();
		}
		else
		{
			Debug.Log("[HTSceneManager] Recovery from Background");
			
			SocketManager.GetInstance().OnRecoveryFromBackground();
			
			if(!PlayerInfo.GetInstance().IsTest() && !GameManager.GetInstance().IsInPause())	//测试服和暂停的游戏不需要登录
			{
				// Locked here and released in SyncBasicOver, after the 20001 reply and the 20004
				// sync have both arrived.
				GameManager.GetInstance().LockRecoveryFromBackground();
				
				if(!GamePlatform.GetInstance().IsLogined())
				{
				   GamePlatform.GetInstance().Login();
				}
				
				SocketNetCommand command = new SocketNetCommand(20001, OnPauseLoginOver);
				SocketManager.GetInstance().Send(command);
			}			
		}
	}
	
	public void OnPauseLoginOver(MiniJson.JsonValue jsonData)
	{					
		// Server time is applied only when the reply has a tc field.
		if(!jsonData.Get("tc").IsNull())
		{
			long currentTime 	= jsonData.Get("tc").GetLong();
			GameManager.GetInstance().SetCurrentTime(currentTime);
		}
		
		SyncBasicData();
	}
	
	public void SyncBasicData()
	{		
		SocketNetCommand command 	= new SocketNetCommand(20004, SyncBasicOver);
		SocketManager.GetInstance().Send(command);		
	}
	
	public void SyncBasicOver(MiniJson.JsonValue json)
	{
		SignInInitManager.GetInstance().LoadBasicData(json);
		
		GiftManager.GetInstance().Pull();
		
		GameManager.GetInstance().UnLockRecoveryFromBackground();
		
		TaskManager.GetInstance().ProcessAllTask();
	}
	
	public void OnApplicationPause(bool pause)
	{	
		OnBackgroundImpl(pause);
	}
	
	public void OnApplicationQuit()
	{			
		OnBackgroundImpl(true);
	}
	
	public HTScene LoadBattleScene(int sourceType, MiniJson.JsonValue json, System.Object story)
	{
		BattleParams battleParams = new BattleParams((BattleSourceType)sourceType, json);
		
		// Uses an exact type match, so subclasses of Story or EliteStory are not set, and any
		// other object leaves the params without a story.
		if(story.GetType() == typeof(Story))
		{
			battleParams.SetStory((Story)story);
		}
		else if(story.GetType() == typeof(EliteStory))
		{
			battleParams.SetStory((EliteStory)story);
		}
		var scene = BattlePlayerScene.Create(battleParams);
		
		return scene;
	}
	
	public HTScene LoadBattleScene(int sourceType, MiniJson.JsonValue json, bool isRevert, bool isVideo, bool isWin)
	{
		var battleParams = new BattleParams((BattleSourceType)sourceType, json);
		battleParams.isRevert_ = isRevert;
		battleParams.isWin_ = isWin;
		battleParams.isVideo_ = isVideo;
		
		var scene = BattlePlayerScene.Create(battleParams);
		
		return scene;
	}
};

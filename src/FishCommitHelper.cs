/*
 * Sends one finished fishing session to the server and reports the outcome through a finish
 * callback. Send packs the session's scene, key, bullet count and time, plus its saved JSON, into
 * request 22203. On success or on status 2201, the user's local fish log for that scene is
 * overwritten with an empty JSON value and registered again for md5, and the reply is passed on.
 * Status 2202 asks for confirmation and sends again, while 1013 marks cheating and finishes once
 * the player confirms.
 */
using UnityEngine;

public class FishCommitHelper {
	
	private FishInfo fishInfo_;

	private SystemDelegate.NetDelegate finishCallback_;

	private string userId_ = string.Empty;

	private MiniJson.JsonValue json_ = new MiniJson.JsonValue();
	
	public FishCommitHelper( FishInfo fishInfo, string userId ){
		fishInfo_ = fishInfo;
		userId_ = userId;
	}
	
	/// <summary>
	/// Takes a GameObject so it can be passed as the confirm callback that resends on status 2202.
	/// </summary>
	public void Send( GameObject go ){
		SocketNetCommand command = new SocketNetCommand ((short)22203, OnCommitFish, OnCommitFishFail);
		
		MiniJson.JsonValue json = fishInfo_.Save();
		command.AddField ("scenId", fishInfo_.GetSceneId());
		command.AddField ("id", fishInfo_.GetKey());
		command.AddField ("bulletNum", fishInfo_.GetUsedBullet());
		command.AddField ("fishTime", fishInfo_.GetUsedTime());
		command.SetField(json);
		SocketManager.GetInstance ().Send (command);
	}
	
	private void OnCommitFish (MiniJson.JsonValue json)
	{
		Debug.Log(" success commit the score is " + json.Get("score").GetInt());

		// 刷新钓鱼任务
		RecipeTaskManager.GetInstance().UpdateTask(11, json.Get("score").GetInt());
		
		MiniJson.JsonValue fishes = new MiniJson.JsonValue ();
		HTUtility.WriteJsonToFile (fishes , GlobalConfig.GetFishLogPath (userId_, fishInfo_.GetSceneId ()));
		ConfigFileManager.GetInstance ().AddMd5File (GlobalConfig.GetFishLogPath (userId_, fishInfo_.GetSceneId ()));
		// The reply is kept so FinishCommit can add the scene id to it before handing it on.
		json_ = json;
		FinishCommit( null );
	}
	
	private void OnCommitFishFail(MiniJson.JsonValue json){
		int sc = NetUtility.GetStatusCode(json);
		if( sc == 2201 )
		{
			MiniJson.JsonValue fishes = new MiniJson.JsonValue ();
			HTUtility.WriteJsonToFile (fishes, GlobalConfig.GetFishLogPath (userId_, fishInfo_.GetSceneId ()));
			ConfigFileManager.GetInstance ().AddMd5File (GlobalConfig.GetFishLogPath (userId_, fishInfo_.GetSceneId ()));
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_fish_commit_again" ) );
			json_ = json;
			FinishCommit( null );
			return;
		}
		else if( sc == 2202 )
		{
			UIConfirmController.CreateRootPanel( Send, LanguageManager.GetInstance().GetText( "dialog_fish_stat_running" ) );
		}
		else if( sc == 1013 )
		{
			UIConfirmController.CreateRootPanel( FinishCommit, LanguageManager.GetInstance().GetText( "dialog_fish_cheat" ) );
			FishManager.GetInstance().SetCheat( true );
		}
		
		// Only status 2201 finishes right away; 2202 and 1013 wait on their dialogs, and any other
		// code only reaches this log, without running the callback.
		Debug.Log( "fail commit" );
	}

	/// <summary>
	/// Does nothing until SetFinishCallback has been called. It adds sceneId to json_, which after
	/// status 1013 still holds its initial empty value or an earlier reply.
	/// </summary>
	public void FinishCommit( GameObject go )
	{
		if( finishCallback_ != null )
		{
			json_.Add("sceneId", fishInfo_.GetSceneId());
			finishCallback_( json_ );
		}
	}

	public void SetFinishCallback( SystemDelegate.NetDelegate finishCallback )
	{
		finishCallback_ = finishCallback;
	}
}

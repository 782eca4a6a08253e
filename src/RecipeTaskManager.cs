/*
 * Holds recipe task progress, keyed by ID, in a scene singleton. OnRequest sends command 23703
 * through SocketManager. On success, the currency data goes to NetUtility, each taskScheduleInfo
 * entry is loaded into the dictionary, and the whole dictionary is handed to MetallManager.
 * UpdateTaskAdd and UpdateTask create any missing entry, change its CurValue, and broadcast
 * RecipeTaskEvent_UPDATE with that entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecipeTaskManager : MonoBehaviour 
{
	public enum TaskCommandType { TaskCommandChangeWarShip = 4 }
	/// <summary>
	/// Survives across requests. Response entries overwrite entries with the same ID, and others
	/// stay until Clear.
	/// </summary>
	Dictionary<int,MetallRecipeSource> taskInfoDict_=new Dictionary<int, MetallRecipeSource>();
	/// <summary>
	/// False on the first successful response only, then true for every later one.
	/// </summary>
	bool isSignInRequest;

		
	/// <summary>
	/// Assigned in Awake, so GetInstance returns null before then. If several instances wake, the
	/// last one wins.
	/// </summary>
	static RecipeTaskManager instance_=null;
	public static RecipeTaskManager GetInstance()
	{
		return instance_;
	}
	
	void Awake()
	{
		instance_=this;
	}


	public void OnRequest()
	{
		SocketNetCommand command =  new SocketNetCommand(this,(short)23703,new CSharpCallbackFun(new SystemDelegate.NetDelegate( OnRequestSucceess)),new CSharpCallbackFun(new SystemDelegate.NetDelegate( OnRequestFail)));
		SocketManager.GetInstance().Send( command );
	}

	//请求成功
	void OnRequestSucceess(MiniJson.JsonValue json)
	{
		NetUtility.ProcessCurrency(json,isSignInRequest);
		
		isSignInRequest=true;
		
		MiniJson.JsonValue taskInfo = json.Get("taskScheduleInfo");
		
		for(int i=0;i<taskInfo.GetLength();i++)
		{
			MetallRecipeSource taskInfoItem=new MetallRecipeSource();
			taskInfoItem.Load(taskInfo.Get(i));
			// A duplicate ID in one response keeps the later entry.
			taskInfoDict_[taskInfoItem.ID]=taskInfoItem;
		}
		
		
		MetallManager.GetInstance().InitRecipes(taskInfoDict_);
	}

	//请求失败
	void OnRequestFail(MiniJson.JsonValue json)
	{
		
	}
	
	
	/// <summary>
	/// Updates the task by adding a value.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	/// <param name='addValue'>
	/// Add value.
	/// </param>
	public void UpdateTaskAdd(int id,int addValue)
	{
		MetallRecipeSource pMetallReceipt=null;
		if(!taskInfoDict_.TryGetValue(id, out pMetallReceipt))
		{
			pMetallReceipt=new MetallRecipeSource();
			pMetallReceipt.ID=id;
			taskInfoDict_[id]=pMetallReceipt;
		}
		
		// Adds and clamps at zero. For example, CurValue 3 with addValue -5 becomes -2, then 0.
		pMetallReceipt.CurValue+=addValue;
		pMetallReceipt.CurValue=Mathf.Max(pMetallReceipt.CurValue,0);
		
		Debug.Log("UpdateTask ----------------------ID"+pMetallReceipt.ID+"---------"+pMetallReceipt.CurValue);
		
		EventNotificationCenter.GetInstance().Broadcast<MetallRecipeSource>(RecipeTaskEvent.RecipeTaskEvent_UPDATE,pMetallReceipt);
	
	}
	
	
	
	public void  UpdateTask(RecipeTaskType id, int value)
	{
		UpdateTask((int)id, value);
	}
	
	public void UpdateTask(int id, int value)
	{
		MetallRecipeSource task = null;

		
		if (!taskInfoDict_.TryGetValue(id, out task))
		{
			task = new MetallRecipeSource();
			task.ID = id;
			taskInfoDict_[id] = task;
		}
		
		// Only raises the value and never lowers it. For example, current 5 with value 3 stays 5,
		// but the event is still broadcast.
		task.CurValue=Mathf.Max(task.CurValue, value);
		
		Debug.Log("UpdateTask ----------------------ID"+task.ID+"---------"+task.CurValue);
		
		EventNotificationCenter.GetInstance().Broadcast<MetallRecipeSource>(RecipeTaskEvent.RecipeTaskEvent_UPDATE,task);
	}
	
	public void Clear()
	{
		taskInfoDict_.Clear();
	}
}

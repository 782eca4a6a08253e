/*
 * Test battle scene. After loading it reads attack and defend data from the TempBattle JSON file
 * and sends them to a fixed battle server as command 21501. It then replays the returned log as a
 * treasure battle with a fixed reward list, and it skips the base post-load hook.
 */
using UnityEngine;
using MiniJson;

public class TestBattleScene : BattlePlayerScene
{
	public TestBattleScene()
	{
	}
	
	public override void Init()
	{
		base.Init(HTSceneManager.SCENE_ON_BATTLE);
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		LoadFromNet();
	}
	
	/// <summary>
	/// Wraps a JSON fragment as {"root":...} so it can be parsed and read back through Get("root");
	/// the braces are doubled for string.Format.
	/// </summary>
	const string REWARDINFO_JSON_FORMAT = "{{\"root\":{0}}}";
	
	
	private void LoadFromNet()
	{
		JsonValue json = HTUtility.ReadJsonFromFile("TempBattle").Get("root");
		
		JsonValue attackJ = json.Get("attack");
		JsonValue defendJ = json.Get("defend");

		SocketManager.GetInstance().SetIPAddress("bj.game-server.example", 10011);
		
		SocketNetCommand command = new SocketNetCommand(BattleManager.GetInstance(), 21501, new CSharpCallbackFun(OnTestBattle));
		command.AddField("attacks", attackJ);
		command.AddField("defends", defendJ);
		command.UnAddGID();
		command.UnAddMac();
		
		SocketManager.GetInstance().Send(command);
		
	}
	
	private void LoadLogDirectly()
	{
		JsonValue json = HTUtility.ReadJsonFromFile("TempBattle2").Get("root");
		OnTestBattle(json);
	}
	
	private void OnTestBattle(JsonValue jsonData)
	{	
		//使用固定掉落
		jsonData.Add("rewardInfo", JsonUtility.ToObject(string.Format(REWARDINFO_JSON_FORMAT,
		JsonUtility.UnEscapeJavascriptString("[{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":2},{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":3},{\"type\":1502,\"data\":\"\",\"num\":1,\"boxType\":4}]")))
		.Get("root"));
		
		Debug.Log(JsonUtility.ToString(jsonData));
		
		// Replaces any earlier battle params before the replay.
		battleParams_ = new BattleParams(BattleSourceType.treasure, jsonData);
		ReplayImpl();
	}
}

/*
 * Maze scene that stores its maze id and JSON data. After loading it plays the fish music and
 * turns on the 2D camera; before unloading it pauses music and clears cached sail textures.
 */
using UnityEngine;
using MiniJson;

class MazeScene : HTScene
{
	private JsonValue json_;
	private int mazeSceneId_;
	
	public MazeScene()
	{
	}
	
	public static MazeScene Create(int mazeSceneId, JsonValue json)
	{
		var scene = new MazeScene();
		scene.Init(mazeSceneId, json);
		return scene;
	}
	
	public void Init(int mazeSceneId, JsonValue json)
	{
		base.Init(HTSceneManager.SCENE_MAZE);
		mazeSceneId_ = mazeSceneId;
		json_ = json;
	}
	
	/// <summary>
	/// Unlike the other scenes, none of these hooks call the base HTScene hooks.
	/// </summary>
	public override void OnPreLoad()
	{			
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		AudioManager.GetInstance().PlayFishMusic();
		UIManager.GetInstance().DelayEnable2DCamera();
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{
		AudioManager.GetInstance().PauseMusic();
		SailFactory.GetInstance().ClearCacheTextures();
	}
	
	public override void OnPostUnLoad()
	{
	}
}

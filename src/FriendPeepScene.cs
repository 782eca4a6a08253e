/*
 * Scene for viewing a friend's cabin and sailors. After loading it spawns the sailor prefab,
 * builds the models from the friend info held by FriendManager, and turns on the 2D camera, music
 * and touch. Before unloading it undoes these steps.
 */
using UnityEngine;

public class FriendPeepScene : HTScene
{
	public FriendPeepScene()
	{
	}
	
	public override void Init()
	{
		base.Init(HTSceneManager.SCENE_FRIEND_PEEP);
	}
	
	public override void OnPreLoad()
	{			
		base.OnPreLoad();
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		base.OnPostLoad(lastScene);
		
		GameObject.Instantiate(Resources.Load("_SailorModel"));//中小舰队预制物体
		
		FriendPlayerInfo playerInfo = FriendManager.GetInstance().GetFriendPlayerInfo();		
		CabinManager.GetInstance().CreateModel(playerInfo);
		SailorManager.GetInstance().CreateModel(playerInfo);

		UIManager.GetInstance().DelayEnable2DCamera();
		AudioManager.GetInstance().PlayMainMusic();
		
		GameManager.GetInstance().EnableCanTouch();
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{	
		base.OnPreUnLoad(nextScene);
		CabinManager.GetInstance().ReleaseModel();
		SailorManager.GetInstance().ReleaseModel();
		
		AudioManager.GetInstance().PauseMusic();
		SailFactory.GetInstance().ClearCacheTextures();
		GameManager.GetInstance().DisableCanTouch();
		
		// Friend info is cleared only when leaving for a scene with a different name, so reloading
		// this same scene keeps it.
		if(nextScene.GetName() != base.GetName())
		{
			FriendManager.GetInstance().SetNullFriendPlayerInfo();
		}
	}
	
	public override void OnPostUnLoad()
	{		
		base.OnPostUnLoad();
	}
}

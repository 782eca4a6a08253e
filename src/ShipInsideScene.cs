/*
 * Ship interior scene. After loading it spawns the sailor prefab, builds the cabin and sailor
 * models and turns on the 2D camera. Before unloading it releases those models, tells the game
 * manager the ship scene is ending, pauses music and clears cached sail textures.
 */
using UnityEngine;

public class ShipInsideScene : HTScene
{
	public ShipInsideScene()
	{
	}
	
	public override void Init()
	{
		base.Init(HTSceneManager.SCENE_SHIP_INSIDE);
	}
	
	public override void OnPreLoad()
	{			
		base.OnPreLoad();
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		base.OnPostLoad(lastScene);
		
		GameObject.Instantiate(Resources.Load("_SailorModel"));//中小舰队预制物体
		
		CabinManager.GetInstance().CreateModel();
		SailorManager.GetInstance().CreateModel();

		UIManager.GetInstance().DelayEnable2DCamera();
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{	
		base.OnPreUnLoad(nextScene);
		CabinManager.GetInstance().ReleaseModel();
		SailorManager.GetInstance().ReleaseModel();
		
		GameManager.GetInstance().ShipSceneOut();
		AudioManager.GetInstance().PauseMusic();
		SailFactory.GetInstance().ClearCacheTextures();
	}
	
	public override void OnPostUnLoad()
	{		
		base.OnPostUnLoad();
	}
}

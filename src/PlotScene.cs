/*
 * Plot scene whose hooks extend the base ones. After loading it turns on the 2D camera, the main
 * music and touch; before unloading it pauses music and turns touch off.
 */
using UnityEngine;

public class PlotScene : HTScene
{
	public PlotScene()
	{
	}
	
	public override void Init()
	{
		base.Init(HTSceneManager.SCENE_PLOT);
	}
	
	public override void OnPreLoad()
	{	
		base.OnPreLoad();
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		base.OnPostLoad(lastScene);
		
		UIManager.GetInstance().DelayEnable2DCamera();
		AudioManager.GetInstance().PlayMainMusic();
		
		GameManager.GetInstance().EnableCanTouch();
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{	
		base.OnPreUnLoad(nextScene);
		
		AudioManager.GetInstance().PauseMusic();
		GameManager.GetInstance().DisableCanTouch();
	}
	
	public override void OnPostUnLoad()
	{		
		base.OnPostUnLoad();
	}
}

/*
 * Intermediate scene that unloads the game modules around its own load: GameModule.PreUnLoad runs
 * before the level loads and GameModule.UnLoad after it. It then plays the main music and pauses
 * music when it is left.
 */
using UnityEngine;

public class LoadScene : HTScene
{
	public LoadScene()
	{
	}
	
	public override void Init()
	{
		base.Init(HTSceneManager.SCENE_LOAD_SCENE);
	}
	
	public override void OnPreLoad()
	{
		base.OnPreLoad();
		
		GameModule.PreUnLoad();				
	}
	
	public override void OnPostLoad(HTScene lastScene)
	{
		base.OnPostLoad(lastScene);
		
		GameModule.UnLoad();

		AudioManager.GetInstance().PlayMainMusic();
	}
	
	public override void OnPreUnLoad(HTScene nextScene)
	{
		base.OnPreUnLoad(nextScene);
		
		AudioManager.GetInstance().PauseMusic();
	}
	
	public override void OnPostUnLoad()
	{
		base.OnPostUnLoad();
	}
}

/*
 * Lazily created singleton that looks up a scene config. GetSceneConfig loads the scene config
 * file on every call, scans its root array for the first entry whose sceneId matches, and returns
 * a new FishSceneConfig built from that entry, or null if none matches.
 */
using UnityEngine;

public class FishConfigManager : RootManager 
{
	private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
	
	private static FishConfigManager instance_;
	
	private FishSceneConfig fishSceneConfig_ = new FishSceneConfig();
	
	public static FishConfigManager GetInstance()
	{
		if ( instance_ == null )
		{
			instance_ = new FishConfigManager();
		}
		
		return instance_;
	}
	
	public FishSceneConfig GetSceneConfig( int sceneId )
	{
		MiniJson.JsonValue config = HTUtility.LoadJsonConfig ( FISH_SCENE_CONFIG_PATH );
		
		MiniJson.JsonValue root = config.Get ( "root" );		
		for( int i = 0; i < root.GetLength(); ++i )
		{
			MiniJson.JsonValue childJson = root.Get( i );
			
			int tempSceneId = childJson.Get ( "sceneId" ).GetInt();
			
			if( tempSceneId != sceneId ) continue;
				
			FishSceneConfig sceneConfig = new FishSceneConfig();
			sceneConfig.Init( childJson );
			return sceneConfig;
		}
		return null;
	}
}

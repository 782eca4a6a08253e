/*
 * Instantiates a detail panel prefab and fills it for one sail logo part, showing a sprite named
 * after the part's numeric id.
 */
using UnityEngine;

public class SailLogoDetailController : RequireDetailController {
	
	public UISprite logoSprite; 
	private SailPartType sailPartType_;

	public static SailLogoDetailController Create(GameObject prePanel, 
	                                              RequireConfig sailRequireConfig,
	                                              SailPartType sailPartType){
		GameObject go = (GameObject)Instantiate(prePanel);
		SailLogoDetailController ctrl = go.GetComponent<SailLogoDetailController>();
		ctrl.Init(sailRequireConfig, sailPartType);
		return ctrl;
	}
	
	public void Init(RequireConfig sailRequireConfig, SailPartType sailPartType){
		// The base setup from the requirement config runs before the sprite is set, and the part
		// is kept in sailPartType_.
		Init(sailRequireConfig);
		NGUIUtility.SetSprite(sailPartType.id_+"", logoSprite.transform, false);
		sailPartType_ = sailPartType;
	}	
	
}

/*
 * Builds an off-screen card for a sailor and renders it into a texture. Create loads the prefab
 * from Resources, instantiates it and calls Init. Init fills the name, icon, star rating and three
 * localized label/value pairs, and sets the camera's orthographic size from the height field.
 * GetRenderTexture then draws that camera once into a temporary texture of width by height pixels.
 */
using UnityEngine;

public class SailorShareController : MonoBehaviour {
	public int height;
	public int width;
	public UILabel nameTxt;
	public UISprite icon;
	public GameObject starPointObj;
	public UILabel abilityLabel;
	public UILabel abilityTxt;
	public UILabel dreamLabel;
	public UILabel dreamTxt;
	public UILabel titleLabel;
	public UILabel titleTxt;
	private static string GUI_PATH = "GUI/Global/ShareSailorIcon";

	public static SailorShareController Create(SailorInfo sailorInfo) {
		GameObject go = (GameObject)Instantiate( (GameObject)Resources.Load(GUI_PATH));
		SailorShareController script = go.GetComponent<SailorShareController>();
		script.Init(sailorInfo);
		return script;
		
	}


	public void Init(SailorInfo sailorInfo) {
        // Orthographic size is half the view height, so a height of 640 gives 320; integer
        // division drops the remainder of an odd height.
        camera.orthographicSize = height / 2;
		abilityLabel.text = LanguageManager.GetInstance().GetText("sailor_card_ability_name");
		dreamLabel.text = LanguageManager.GetInstance().GetText("sailor_card_dream_work_name");
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_card_title_name");
		GameObject starObj = HTUtility.BuildPrefab(GlobalConfig.GetSailorStarPrefab(sailorInfo.GetStar()), starPointObj.transform);
		CSNameIconHelper helper = new CSNameIconHelper();
		helper.SetIcon(sailorInfo.GetIcon(), icon.transform, true);
		helper.SetName(sailorInfo.GetName(), sailorInfo.GetStar(), nameTxt.transform, true);
		abilityTxt.text = sailorInfo.GetMilitary().ToString();
		dreamTxt.text = sailorInfo.GetDreamWorkText();
		titleTxt.text = sailorInfo.GetLocalTitle();
	}

	public RenderTexture GetRenderTexture() {

        // The texture comes from Unity's temporary pool and is handed to the caller without being
        // released here.
        RenderTexture render = RenderTexture.GetTemporary(width, height);

	    RenderTexture.active = render;
	    camera.targetTexture = render;
	    camera.Render();
	    // The target and the active texture are cleared after the single render, so the camera is
	    // no longer bound to the returned texture.
	    camera.targetTexture = null;
	    RenderTexture.active = null;
        return render;
	}
}

/*
 * Renders a banner with its own camera in one of two layouts: an arena player with name and icon,
 * or a society with badge, name, occupation text and an optional king mark. Each Shot method
 * activates its own layout, hides the other, fills it, enables the camera and starts
 * DelayCloseCamera, which disables the camera again after the delay.
 */
using UnityEngine;
using System.Collections;

public class BattleNo1BannerTex : MonoBehaviour
{
    public GameObject arenaObj;
    public UILabel nameTxt_;
    public UISprite icon_;
    public Camera camera_;
    //社团相关
    public GameObject societyObj;
    public UITexture societyTex;
    public UILabel lbSocietyName;
    public UILabel lbOccupy;
    public GameObject kingViewObj;
	/// <summary>
	/// Shows the arena part, hides the society part and turns the camera on. After 0.3 s it is
	/// turned off again, so the rendered image stays.
	/// </summary>
	public void Shot(int icon,string nameStr, int nobility){

        societyObj.gameObject.SetActive(false);
        arenaObj.gameObject.SetActive(true);
        camera_.enabled = true;
        CSNameIconHelper nameIcon = new CSNameIconHelper();
        nameIcon.SetName(nameStr, nobility, nameTxt_.transform, false);
        nameIcon.SetIcon(icon, icon_.transform, false);
        StartCoroutine(DelayCloseCamera(0.3f));
	}

    //社团
    public void ShotForSociety(string name,int id,bool isKing) 
    {
        arenaObj.gameObject.SetActive(false);
        societyObj.gameObject.SetActive(true);
        camera_.enabled = true;

        // The badge texture comes from the sail part found by id; Resources.Load returns null for
        // a path it cannot find, and the texture is then left empty.
        SailPartType sailPartType = SailFactory.GetInstance().GetBadgePart(id);
        this.societyTex.mainTexture = Resources.Load(sailPartType.texturePath_) as Texture;
        this.lbSocietyName.text = name;
        lbOccupy.text = LanguageManager.GetInstance().GetText("dialog_battle_society_occupy");
        // The king mark is set on every call, so a previous king banner does not carry over to a
        // later one.
        if(isKing) 
        {
            kingViewObj.SetActive(true);
        }
        else 
        {
            kingViewObj.SetActive(false);
        }
        StartCoroutine(DelayCloseCamera(0.3f));
    }
    /// <summary>
    /// Turns off only the camera; both layout objects keep their active state until the next shot.
    /// </summary>
    public System.Collections.IEnumerator DelayCloseCamera(float second)
    {
        yield return new WaitForSeconds(second);

        camera_.enabled = false;
    }

}

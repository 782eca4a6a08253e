/*
 * Shows or hides a player icon, and switches it between a grayed icon with the dead marker shown
 * and a normal icon with the marker hidden.
 */
using UnityEngine;
public class IconPlayerController : MonoBehaviour {
	private static string GUI_PATH = "WarFare/IconPanel";
	public GameObject bg_;
	public GameObject icon_;
	public GameObject dead_;
	
	public void updateInfo( ){
	}
	
	public void SetHide( ){
		this.gameObject.SetActive( false ) ;
	}
	
	public void SetShow( ){
		this.gameObject.SetActive( true ) ;
	}
	
	public void SetGray(int icon,bool isSailor){
		CSNameIconHelper.GetInstance().SetGrayIcon(icon, icon_.transform ,isSailor);
		dead_.SetActive(true);
	}
	
	public void SetNormal(int icon,bool isSailor){
		CSNameIconHelper.GetInstance().SetNormalIcon(icon, icon_.transform ,isSailor);
		dead_.SetActive(false);
	}
}

/*
 * Reads icon, nobility and name from a JSON message and hands them to the shared banner texture in
 * BattleManager, which renders the arena banner.
 */
using UnityEngine;
using MiniJson;

public class BattleNo1Banner : MonoBehaviour {

	public Material no1Material;
	
	
	public void Create(JsonValue json){
		int icon = json.Get("icon").GetInt();

		int nobility = json.Get("nobility").GetInt();
		
		string nameStr = json.Get("name").GetString();

		BattleManager.GetInstance().bannerTex.Shot(icon, nameStr, nobility);
	}
}

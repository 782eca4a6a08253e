/*
 * Shows one arena opponent as a list entry and reports a tap on its battle button back to whoever
 * built the list. Create instantiates the prefab under the parent and calls Init, which stores the
 * record and callback, localizes the button and rank labels, then fills name, icon, rank, level
 * and fame through RefreshInfo.
 */
using UnityEngine;

public class ArenaEnemyItemController : ListItemController {

	private const string GUI_PATH = "GUI/Warfare/ArenaEnemyItem";

	public Transform rankLabel_;
	public Transform levelTxt_;
	public Transform rankTxt_;
	public Transform battleBtnLabel_;
	
	public Transform nameTxt_;
	public Transform icon_;
	public UILabel fameTxt_;

	private ArenaRankData enemyData_;

	public static ArenaEnemyItemController Create(ArenaRankData enemyData,
	                                          		ListDelegate callback,
	                                          		GameObject parent){
		GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH))as GameObject;
		NGUIUtility.SetParent(obj,parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition,Vector3Flag.z,-1f);
		ArenaEnemyItemController itemController = obj.GetComponent<ArenaEnemyItemController>();
		itemController.Init(enemyData,callback);
		return itemController;
	}

	/// <summary>
	/// Does nothing when no callback was given; otherwise the receiver gets this item and can call
	/// GetEnemyData to learn which opponent was picked.
	/// </summary>
	public void OnBattle(){
		if(callback_ == null){
			return ;
		}

		callback_(this);
	}

	public ArenaRankData GetEnemyData(){
		return enemyData_;
	}

	private void Init(ArenaRankData enemyData,
	                  ListDelegate callback){
		enemyData_ = enemyData;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("arena_btn_attack"),battleBtnLabel_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_rank"),rankLabel_);
		callback_ = callback;

		// Runs only after enemyData_ is set, because every value it shows is read from that
		// record.
		RefreshInfo();
	}
	
	private void RefreshInfo(){
		CSNameIconHelper.GetInstance().SetName(enemyData_.name_,enemyData_.nobility_,nameTxt_,false);
		CSNameIconHelper.GetInstance().SetIcon(enemyData_.icon_,icon_,false);

		NGUIUtility.SetLabelText(GetRankStr(enemyData_.rank_),rankTxt_);
		NGUIUtility.SetLabelText(enemyData_.level_.ToString(),levelTxt_);
		fameTxt_.text = enemyData_.fame_.ToString();
	}

	/// <summary>
	/// A rank of 0 is shown as "9999+"; any other value, negative ones included, is printed as it
	/// is, e.g. 57 gives "57".
	/// </summary>
	private string GetRankStr(int rank){
		if(rank==0){
			return "9999+"; 
		}
		return rank+"";
	}
	

}

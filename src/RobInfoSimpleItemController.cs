/*
 * Fills a one-line summary of a rob log: a verb for attack or defend, the enemy name, a success or
 * fail word from the player's side, an emptied rob label, and the time preceded by a comma. Create
 * clones and parents the prefab, sets local z to -1 and calls Init. Init fills the labels and then
 * refreshes labelSort.
 */
using UnityEngine;

public class RobInfoSimpleItemController : MonoBehaviour {
	public Transform verbLabel;
	public Transform nameLabel;
	public Transform resultLabel;
	public Transform robLabel;
	public Transform timeLabel;
	public WidgetsSequence labelSort;
	
	/// <summary>
	/// "{0}" passes the enemy name through unchanged.
	/// </summary>
	private static string NAME_FORMAT = "{0}";
	
	private RobLogInfo robLogInfo_;
	
	public static RobInfoSimpleItemController Create(
	                    GameObject preItemObj,
	                    RobLogInfo robLogInfo,
						GameObject parent ){
		
		GameObject itemObj = ( GameObject )GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent (itemObj, parent);
		
		Vector3 pos = itemObj.transform.localPosition;
		pos.z = -1;
		itemObj.transform.localPosition = pos;
		
		RobInfoSimpleItemController itemController = itemObj.GetComponent<RobInfoSimpleItemController>();
		itemController.Init(robLogInfo);
		return itemController;
	}
	
	private void Init( RobLogInfo robLogInfo ){
		robLogInfo_ = robLogInfo;
		RefreshContent();
		// Refreshed after every label text is set.
		labelSort.Refresh();
	}
	
	private void RefreshContent(){
		if( robLogInfo_.IsAttack() ){
			SetLabelText( "rob_info_attack", verbLabel );
		}
		else{
			SetLabelText( "rob_info_defend", verbLabel );
		}
		
		NGUIUtility.SetLabelText( string.Format(NAME_FORMAT, robLogInfo_.GetEnemy().GetUserName()), nameLabel );
		// IsWinForMe is used, so a defend row reads success when the attacker lost.
		string resultText = robLogInfo_.IsWinForMe() ? "basic_success" : "basic_fail";
		resultText = LanguageManager.GetInstance().GetText( resultText );
		NGUIUtility.SetLabelText( resultText, resultLabel );
		NGUIUtility.SetLabelText( string.Empty, robLabel );
		
		// The leading comma joins the time text to the result text before it.
		string timeInfo = "," + TimeUtility.GetTimeInfoText( robLogInfo_.GetCreatedTime(), 
			GameManager.GetInstance().GetCurrentTime() );
		NGUIUtility.SetLabelText( timeInfo, timeLabel );
	}
	
	private void SetLabelText( string key, Transform label ){
		NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( key ), label );
	}
}

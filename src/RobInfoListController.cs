/*
 * Shows a tabbed dialog of rob logs (attack, defend, convoy) through an infinite scroller. Init
 * sets the tab and close labels. NextFrame records the panel's x, fills the list and highlights
 * the current tab. Tab handlers change robLogType_ and run DelayRefresh, which clears and
 * re-highlights at once and rebuilds a frame later. AddRobInfo hands the scroller a count and a
 * callback that binds each reused row to a log.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RobInfoListController : UIRootComponent {
	public GameObject preItem;
	public UILabel tabAttackLabel;
	public UILabel tabDefendLabel;
	public UILabel tabConvoyLabel;
	public Transform attackTabTrans;
	public Transform defendTabTrans;
	public Transform convoyTabTrans;
	/// <summary>
	/// Captured in NextFrame from the drag panel. Each RefreshContent tweens the panel back to this
	/// x.
	/// </summary>
	public float listPosX_;
	public int itemHeight_;
	public int limitItemCount2_;
	public UIInfiniteScroller scroller;
	private Bounds bound;
	private Vector2 min;
	private Vector3 offset; 
	public float TIME_MOVE = 0.01f ;
	
	public UILabel closeLabel;
	
	private RobLogType robLogType_;
	/// <summary>
	/// Number of logs in the current tab. RefreshDataPanel reads it to show or hide the no-data
	/// panel.
	/// </summary>
	public int infoCount_;
	private bool isFinishStart_;
	
	public static RobInfoListController Create( GameObject preRobInfoObj, RobLogType defaultType ){
		GameObject robInfoObj = ( GameObject )GameObject.Instantiate( preRobInfoObj );
		RobInfoListController robInfoController = robInfoObj.GetComponent< RobInfoListController >();
		robInfoController.Init( defaultType );
		return robInfoController;
	}
	
	private void Init( RobLogType defaultType ){
		robLogType_ = defaultType;
		
		tabAttackLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_info_attack_title" );
		tabDefendLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_info_defend_title" );
		tabConvoyLabel.text = LanguageManager.GetInstance().GetText( "dialog_rob_info_convoy_title" );
		
		closeLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");
	}
	
	public override void PostStart (){
	}
	
	public override void NextFrame ()
	{
		dragPanel.isSpringPositive = true;
		// The x is recorded before the first refresh, so the tween target is the panel's starting
		// x.
		listPosX_ = dragPanel.transform.localPosition.x;
		RefreshContent();
		AssignTab();
		isFinishStart_ = true;
	}

	public void ClearAllContent(){
		scroller.Clear();
	}
	
	public void RefreshContent(){
		AddRobInfo();
		RefreshDataPanel();
		// Over TIME_MOVE seconds (0.01 by default), the panel moves to x listPosX_ with y and z
		// set to 0.
		HOTween.To( dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(listPosX_,0,0))).Play();
	}
	
	private void AddRobInfo(){
		RobLogInfo[] robInfos = null;
		
		if( robLogType_ == RobLogType.attack ){
			robInfos = RobManager.GetInstance().GetAttackRobLogInfoList();
		}
		else if( robLogType_ == RobLogType.defend ){
			robInfos = RobManager.GetInstance().GetDefendRobLogInfoList();
		}
		else{
			robInfos = RobManager.GetInstance().GetConvoyRobLogInfoList();
		}
		
		int count = robInfos.Length;
		infoCount_ = count;
		// size, count and robInfos are captured by the handler below. Each refresh installs a new
		// handler with the new tab's data.
		int size = count;
		
		Debug.Log("message : object" + robLogType_ + "count" + size );
		scroller.total = size;
		scroller.onAddItemEventHandler = delegate(GameObject go, int index){
			// Indices past the data are left unbound.
			if( index >= size ){
				return;
			}
			
			RobInfoItemController robInfoController = go.GetComponent<RobInfoItemController>();
			// Rows are bound in reverse order. With 5 logs, index 0 gets robInfos[4] and index 4
			// gets robInfos[0].
			robInfoController.Init( robInfos[count - 1 - index], robLogType_ );
		};
		
		scroller.Reposition();
	}
	
	public void OnTabAttack( GameObject clickObject ){
		// A click on the tab already shown does nothing, so the list is not rebuilt.
		if( robLogType_ == RobLogType.attack ){
			return;
		}

		robLogType_ = RobLogType.attack;
		StartCoroutine( DelayRefresh() );
	}
	
	public void OnTabDefend( GameObject clickObject ){
		if( robLogType_ == RobLogType.defend ){
			return;
		}
		
		robLogType_ = RobLogType.defend;
		StartCoroutine( DelayRefresh() );
	}
	
	public void OnTabConvoy( GameObject clickObject ){
		if( robLogType_ == RobLogType.convoy ){
			return;
		}
		
		robLogType_ = RobLogType.convoy;
		StartCoroutine( DelayRefresh() );
	}
	
	private void RefreshDataPanel(){
		// An empty log list shows the no-data panel instead of rows.
		if( infoCount_ == 0 ){
			AddNoDataPanel();
		}
		else{
			RemoveNoDataPanel();
		}
	}
	
	private void AssignTab(){
		NGUIUtility.SetSprite( ( robLogType_ == RobLogType.attack ) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, attackTabTrans );
		NGUIUtility.SetSprite( ( robLogType_ == RobLogType.defend ) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, defendTabTrans );
		NGUIUtility.SetSprite( ( robLogType_ == RobLogType.convoy ) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, convoyTabTrans );
	}
	
	IEnumerator DelayRefresh(){
		// The old rows are cleared and the tab sprites switch immediately. The rebuild waits until
		// the next frame.
		ClearAllContent();
		AssignTab();
		
		// In a Unity coroutine, yielding any plain value resumes on the next frame.
		yield return 1;
		RefreshContent();
	}
	
	public void OnConfirm(){
		EndWithMask();
	}
}

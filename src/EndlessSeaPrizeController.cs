/*
 * Shows the result panel after an endless sea battle. Create instantiates the prefab, and Init
 * builds the panel from the battle parameters and then sets the close callback to return to the
 * ship scene. InitGUI picks the short or long button layout and the next or again button from
 * BattleManager, EndlessSeaManager and GuideManager state. It takes the win or loss art, sound and
 * text from the params' own win flag. The button handlers pass control to BattleManager for a
 * replay, a repeat of the current story or the next floor, while closing ends the panel and runs
 * the callback.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class EndlessSeaPrizeController : UIRootComponent {
	private const string GUI_PATH = "GUI/Warfare/EndlessSeaPrizePanel";
	private const int MAX_SLOT = 6;
	private const int MAX_LABEL = 4;
	private const string LABEL_FORMAT = "{0}:";
	private const string LABEL_NAME = "Label";
	private const string VALUE_NAME = "Value";

	public GameObject winBgObj;
	public Transform shineTrans;
	public GameObject winContentObj;
	public Transform winContentLabelTrans;
	public Transform contentSecPointTrans;
	public GameObject failBgObj;
	public GameObject tipContentObj;
	public Transform tipALabelTrans;
	public Transform tipBLabelTrans;
	public Transform tipCLabelTrans;
	public Transform tipDLabelTrans;
	public Transform replayButtonTrans;
	public Transform closeButtonTrans;
	public Transform replayButtonTrans_long;
	public Transform closeButtonTrans_long;
	public Transform nextButtonTrans;
	public Transform againButtonTrans;

	public GameObject layoutShort;//短的窗口布局
	public GameObject layoutLong;//长的窗口布局
	public GameObject againButtonOb;
	public GameObject nextButtonOb;
	public GameObject layoutAnchor;

	private BattleParams battleParams_;
	private int currentLabelIndex_ = 0;
	private int currentSloatIndex_ = 0;
	private bool isWin_;
	private SystemDelegate.VoidDelegate finishCallback_;
	public static EndlessSeaPrizeController Create (BattleParams battleParams) {
		
		GameObject go = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		EndlessSeaPrizeController controller = go.GetComponent<EndlessSeaPrizeController>();
		controller.Init(battleParams);
		return controller;
	}

	/// <summary>
	/// The callback is assigned after InitGUI, so SetFinishCallback only takes effect when called
	/// after Create returns. OnClose calls the callback without a null check, so it must not be
	/// given null.
	/// </summary>
	public void Init (BattleParams battleParams) {
		isWin_ = battleParams.isWin_;		
		battleParams_ = battleParams;
		InitGUI();
		finishCallback_ = BackToShipScene; 
	}

	public void SetFinishCallback (SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}

	public void ReWinAnchor(bool isWin){
		Vector3 vt = layoutAnchor.transform.localPosition;
		if (!isWin) {
			vt.y = 0f;
		} else {
			vt.y = 0-25;
		}
		layoutAnchor.transform.localPosition = vt;
	}

	private void InitGUI() {

		ReWinAnchor (BattleManager.GetInstance ().IsLastAttackWin ());

		// Unless the last battle is reported as an endless sea one or the guide is in pure mode,
		// the long layout is shown. Otherwise both progression buttons are hidden and the short
		// layout is used.
		if (!BattleManager.GetInstance ().IsLastBattleInEndlessSea () && !GuideManager.GetInstance ().IsPureWorking ()) {
			NGUITools.SetActive(layoutShort,false);
			NGUITools.SetActive(layoutLong,true);
			Debug.Log("EndlessSeaManager.GetInstance().GetEndSeaEndId()"+EndlessSeaManager.GetInstance().GetEndSeaEndId());
			Debug.Log("EndlessSeaManager.GetInstance().GetCurFloor()"+EndlessSeaManager.GetInstance().GetCurFloor());
			// A win at the end id switches back to the short layout, and the button choice below
			// still runs.
			if(EndlessSeaManager.GetInstance().IsEndId()&&BattleManager.GetInstance().IsLastAttackWin()){
				NGUITools.SetActive(layoutShort,true);
				NGUITools.SetActive(layoutLong,false);
			}
			// A loss keeps only the again button, and a win keeps only the next button.
			if(!(BattleManager.GetInstance().IsLastAttackWin())){
				NGUITools.SetActive(nextButtonOb,false);
			}else{
				NGUITools.SetActive(againButtonOb,false);

			}
		} else {
			NGUITools.SetActive(againButtonOb,false);
			NGUITools.SetActive(nextButtonOb,false);
			NGUITools.SetActive(layoutShort,true);
			NGUITools.SetActive(layoutLong,false);
		}
		// Labels are set on both layouts' buttons, so whichever layout is active reads correctly.
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_next_fight"),nextButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_again_fight"),againButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"),replayButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"),closeButtonTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"),replayButtonTrans_long);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"),closeButtonTrans_long);
		bool has = false;
		int slotNum = -1;
		// has stays false here, so the content object is hidden, moved to contentSecPointTrans,
		// and shown again at the end with the win or fail text.
		NGUITools.SetActive (winContentObj, has);
		winContentObj.transform.localPosition = contentSecPointTrans.localPosition;
		if (isWin_) {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
			NGUITools.SetActive(winBgObj, true);
			// HOTween.From runs from a 720 degree z rotation back to the current one over 8
			// seconds and restarts forever, so the shine spins without stopping.
			TweenParms parms = new TweenParms().Prop("rotation", new Vector3(0f, 0f, 720f)).Ease(EaseType.Linear).Loops ( -1, LoopType.Restart);
			HOTween.From(shineTrans,8f, parms).Play();		
			NGUITools.SetActive( failBgObj,false);
			NGUITools.SetActive (tipContentObj, false);
		}else {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
			NGUITools.SetActive(winBgObj, false);
			NGUITools.SetActive( failBgObj,true);
			NGUITools.SetActive (tipContentObj, true);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_a_notify"),tipALabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_b_notify"),tipBLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_c_notify"),tipCLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_d_notify"),tipDLabelTrans);
		}

		if (!has) {
			NGUIUtility.SetLabelText(isWin_? 
			                         LanguageManager.GetInstance().GetText("dialog_war_win_notify") : LanguageManager.GetInstance().GetText("dialog_war_failed_notify"),
			                         winContentLabelTrans);
			NGUITools.SetActive(winContentObj, true);
		}
	}
	
	public void OnClose(GameObject target) {
		End();
		finishCallback_();
	}

	public void OnReplay(GameObject target){
		BattleManager.GetInstance ().ReplayAgain ();
		End();
	}

	public void OnAgain(){
		// Starts the current story again without ending this panel.
		BattleManager.GetInstance().StartStoryBattle(BattleManager.GetInstance().GetStory());
	}

	public void OnNext(){
			BattleManager.GetInstance ().OnNextEndSeaRequest();
	}
	
	private void BackToShipScene() {
		GameManager.GetInstance().SceneToShipOutSide();
	}
}

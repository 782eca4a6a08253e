/*
 * Builds a sweep reward panel from a RewardInfo. Create instantiates the prefab, and Init stores
 * the reward and callback and then fills up to four text labels and six item slots. Each positive
 * currency or experience amount takes the next label in a fixed order, and each extra item takes
 * the next slot, both through running indices that only grow. Without extra items the item area is
 * hidden and the text block is tweened to contentMovePosition; the title is scaled in either way.
 * Closing ends the panel and then runs the callback if one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BattleSweepRewardController : UIRootComponent {
	private const string GUI_PATH = "GUI/Warfare/BattleSweepRewardPanel";
	private const int MAX_SLOT = 6;
	private const int MAX_LABEL = 4;
	private const string LABEL_FORMAT = "{0}:{1}";
	private const string LABEL_NAME = "Label";
	private const string VALUE_NAME = "Value";

	public Transform ContentObj;
	public Vector3 contentMovePosition;
	public GameObject rewardObj;
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];
	public GameObject layoutAnchor;
	public Transform[] contentObjs = new Transform[MAX_LABEL];	
	public Vector2[] contentVts = new Vector2[MAX_LABEL];
	/// <summary>
	/// ReLayOut reads only entries 0 and 1. Each entry packs the first slot's x in x and the
	/// spacing in y.
	/// </summary>
	public Vector2[] slotVts = new Vector2[MAX_LABEL];
	public Transform titleTrans;
	public Vector3 titleLocalScale;

	private int currentLabelIndex_ = 0;
	private int currentSloatIndex_ = 0;
	private RewardInfo reward_;
	private SystemDelegate.VoidDelegate finishCallback_;

	/// <summary>
	/// The prefab must carry this component, since the result of GetComponent is used unchecked.
	/// </summary>
	public static BattleSweepRewardController Create (RewardInfo reward, SystemDelegate.VoidDelegate finishCallback) {	
		GameObject go = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		BattleSweepRewardController controller = go.GetComponent<BattleSweepRewardController>();
		controller.Init(reward, finishCallback);
		return controller;
	}

	public void Init (RewardInfo reward, SystemDelegate.VoidDelegate finishCallback) {		
		reward_ = reward;
		finishCallback_ = finishCallback;
		InitGUI();
	}

	public void SetFinishCallback (SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}

	/// <summary>
	/// Spaces the six slots evenly along x: with startX -200 and VX 80, slot 3 lands at 40. True
	/// picks entry 0 and false picks entry 1.
	/// </summary>
	public void ReLayOut(bool isLongLayout){
		float startX = 0f;
		float VX = 0f;
		if(isLongLayout){
			startX = slotVts[0].x;
			VX = slotVts[0].y;
		} else {
			startX = slotVts[1].x;
			VX = slotVts[1].y;
		}
		
		for (int i =0;i< MAX_SLOT;i++) {		
			Vector3 vt = slotObjs[i].transform.localPosition;
			vt.x = startX + VX*(i);
			slotObjs[i].transform.localPosition = vt;
		}
	}

	public void ReWinAnchor(bool isWin){
		Vector3 vt = layoutAnchor.transform.localPosition;
		// A win lowers the anchor to y -25; a loss keeps it at 0.
		if (!isWin) {
			vt.y = 0f;
		} else {
			vt.y = 0-25;
		}
		layoutAnchor.transform.localPosition = vt;
	}

	/// <summary>
	/// num selects a row of contentVts and must stay below that array's length. Negative values are
	/// clamped to 0 rather than rejected.
	/// </summary>
	public void ReContentPosition(int num){
		
		if (num < 0) {
			num = 0;
		}
		float startX = contentVts[num].x;
		float VX = contentVts[num].y;
		for (int i =0;i< MAX_LABEL;i++) {		
			Vector3 vt = contentObjs[i].transform.localPosition;
			vt.x = startX + VX*(i);
			contentObjs[i].transform.localPosition = vt;
		}
	}

	private void InitGUI () {
		bool has = false;
		int slotNum = -1;
		// Each check below that passes takes the next label. With only coin and exp, coin uses
		// label 0 and exp uses label 1.
		if (0 < reward_.GetCoin()) {
			slotNum ++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"),
			         reward_.GetCoin(),
			         ColorsFactory.GetInstance().warPrizeColorCoin);
			has = true;
		}
		if (0 < reward_.GetRepute()) {
			slotNum ++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_repute"),
			         reward_.GetRepute(),
			         ColorsFactory.GetInstance().warPrizeColorRepute);
			has = true;
		}
		if (0 < reward_.GetFame()) {
			slotNum ++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"),
			         reward_.GetFame(),
			         ColorsFactory.GetInstance().warPrizeColorFame);
			has = true;
		}
		if (0 < reward_.GetCostFame()) {
			slotNum ++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"),
			         reward_.GetCostFame(),
			         ColorsFactory.GetInstance().warPrizeColorFame);
			has = true;
		}
		if (0 < reward_.GetExp()) {
			slotNum ++;
			AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"),
			         reward_.GetExp(),
			         ColorsFactory.GetInstance().warPrizeColorExp);
			has = true;
		}
		
		Debug.Log ("message : object" +slotNum);
		
		StartCoroutine (titleScale ());
		
		if (reward_.HasExtraItems ()) {
			NGUITools.SetActive (rewardObj, true);
			if (reward_.HasExtraItems ()) {			
				foreach(KnapsackItem k in reward_.GetItems()){				
					AddRewardSlot(k);
				}
			}
		}else {
			NGUITools.SetActive (rewardObj, false);
			StartCoroutine (ContentMoveCenter ());
		}
	}

	private IEnumerator ContentMoveCenter(){
		// Yielding a plain value resumes on the next frame, giving the layout one frame before the
		// tween starts.
		yield return 5;

		TweenParms parms = new TweenParms().Prop ("localPosition", contentMovePosition);
		HOTween.To (ContentObj.transform, 0.5f, parms).Play ();
	}

	private IEnumerator titleScale(){
		yield return 1;
		TweenParms parms =new TweenParms().Prop("localScale", titleLocalScale);
		HOTween.To (titleTrans.transform, 0.3f, parms).Play();
	}
	
	public void OnClose(GameObject target) {
		End();
		if (finishCallback_ != null) {
			finishCallback_();
		}
	}
	
	private void AddLabel(string label, int val, Color color) {
		// Past four labels the amount is logged and dropped, and the index is not advanced.
		if (currentLabelIndex_ >= MAX_LABEL) {
			Debug.Log("[WarPrizeController] out of range label slot");
			return;
		}
		
		// Produces text such as "X:120" for label X and value 120.
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, new object[]{label, val}),
		                         contentObjs[currentLabelIndex_]);
		NGUIUtility.SetLabelColor(color, contentObjs[currentLabelIndex_]);
		currentLabelIndex_++;
	}
	
	private void AddRewardSlot(KnapsackItem k) {
		// Items past the sixth are logged and skipped.
		if (currentSloatIndex_ >= MAX_SLOT) {
			Debug.Log("[WarPrizeController] out of range slot");
			return;
		}		
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(k, slotObjs[currentSloatIndex_]);
		currentSloatIndex_ ++;
	}
}

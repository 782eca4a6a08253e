/*
 * A treasure tip panel for the fishing scene, built on KnapsackTipController. CreateFish
 * instantiates the panel prefab from Resources and initialises it. Init sets the localised reward
 * text and then hands over to the base, and HandleLayout compacts the layout for the small
 * variant.
 */
using System;
using UnityEngine;

public class FishKnapsackTipController : KnapsackTipController {
	public UILabel fishRewardLabel;
	public Transform goodsTrans;
	
	public float miniGoodsY = 0;
	public float miniLabelY = 0;
	public float miniBgSizeY = 0;
	
	private const string GUI_PATH = "Fish/FishKnapsackTipPanel";
	
	new static public  FishKnapsackTipController CreateFish(WeakTip weakTip, SystemDelegate.GoDelegate callback) {
		GameObject instObj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		FishKnapsackTipController fishTipController = instObj.GetComponent<FishKnapsackTipController>();
		fishTipController.Init(weakTip, callback);
		return fishTipController;
	}
	
	public override void Init(WeakTip weakTip, SystemDelegate.GoDelegate callback) {
		fishRewardLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_get_treasure_tip");
		
		base.Init(weakTip, callback);
	}
	
	protected override void HandleLayout() {
		// When isLarge_ is false, the goods, the label and the background scale take their y
		// values from the three mini fields; the large variant keeps the prefab layout.
		if (isLarge_ == false) {
			goodsTrans.localPosition = NGUIUtility.GetRefineVec(goodsTrans.localPosition, Vector3Flag.y, miniGoodsY);
			fishRewardLabel.transform.localPosition = NGUIUtility.GetRefineVec(fishRewardLabel.transform.localPosition, Vector3Flag.y, miniLabelY);
			backgroundTrans.transform.localScale = NGUIUtility.GetRefineVec(backgroundTrans.transform.localScale, Vector3Flag.y, miniBgSizeY);
		}
	}
}

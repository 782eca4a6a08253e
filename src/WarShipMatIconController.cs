/*
 * Draws one material slot in a warship's step list: the icon is tinted, a slider filled and an
 * owned/needed label written, depending on where the slot's index falls relative to the ship's
 * current step. Slots before that step show as complete, the slot at the step shows the live
 * knapsack count, and later slots show empty. SetLevelConfig stores its inputs and redraws;
 * OnDetail shows the item description tip.
 */
using UnityEngine;

public class WarShipMatIconController: MonoBehaviour {
	
	public Transform iconTrans;
	public Transform itemIconTrans;
	public Transform numTrans;
	public UISlider matProgress;
	
	private static string ICON_FRAME_SPRITE = "box";

    //碎片数量不够
	private static Color STEPING_COLOR = new Color(0.38039216f, 0.34901962f, 0.34901962f, 1f);

	/// <summary>
	/// Plain "owned/needed" text; the colored variant wraps the owned count in NGUI red markup.
	/// </summary>
	private static string NUM_FORMAT = "{0}/{1}";
	private static string COLOR_NUM_FORMAT = "[FF0000]{0}[-]/{1}";
	
	private WarShipLevelConfig currentLevelConfig_;
	private WarShipLevelConfig levelConfig_;
	/// <summary>
	/// Stays -1 until SetLevelConfig gives the slot a position.
	/// </summary>
	private int index_ = -1;
	
	public void SetLevelConfig(int index, WarShipLevelConfig levelConfig, WarShipLevelConfig currentLevelConfig)
	{
		index_ = index;
		levelConfig_ = levelConfig;
		currentLevelConfig_ = currentLevelConfig;
		Refresh();
	}
	
	public void Refresh()
	{
		// A null config hides the whole slot.
		if(levelConfig_ == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		NGUITools.SetActive(gameObject, true);
		// Slots beyond the current step are greyed out.
		if(index_ > currentLevelConfig_.GetStep())
		{
			NGUIUtility.SetWidgetColor(STEPING_COLOR, iconTrans);
		}
		else
		{
			NGUIUtility.SetWidgetColor(Color.white, iconTrans);
		}
	    NGUITools.SetActive(iconTrans.gameObject, true);
        NGUITools.SetActive(itemIconTrans.gameObject, true);
		NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon((KnapsackType)levelConfig_.GetKnapsackType()), iconTrans);
		NGUIUtility.SetSprite(ICON_FRAME_SPRITE, itemIconTrans);
	
		
		if(index_ < currentLevelConfig_.GetStep())
		{
			matProgress.sliderValue = 1;
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, levelConfig_.GetKnapsackNum(),
				levelConfig_.GetKnapsackNum()), numTrans);
		}
		else if(index_ == currentLevelConfig_.GetStep())
		{

			// Owned count divided by the needed count, for example 3 of 5 gives 0.6; counts of 0
			// or less give 0.
			matProgress.sliderValue = KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType())<= 0 ? 0 :
				KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType())*1.0f/levelConfig_.GetKnapsackNum();
			
			
			// Red is used only when some but not all of the items are owned; 0 or at least enough
			// shows plain text.
			if(KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()) > 0 && KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()) < levelConfig_.GetKnapsackNum())
			{
				NGUIUtility.SetLabelText(string.Format(COLOR_NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()),
                levelConfig_.GetKnapsackNum()), numTrans);
			}
			else
			{
				NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, KnapsackManager.GetInstance().GetItemNum((KnapsackType)levelConfig_.GetKnapsackType()),
				levelConfig_.GetKnapsackNum()), numTrans);
			}
		}
		else
		{
			matProgress.sliderValue = 0;
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, 0,
				levelConfig_.GetKnapsackNum()), numTrans);
		}
	}
	
	public void OnDetail(GameObject target)
    {
		Debug.Log("OnDetail");
        LightTipController.Create(KnapsackManager.GetInstance().GetItemDesc((KnapsackType)levelConfig_.GetKnapsackType()), 14, target.transform.position);
	}
}

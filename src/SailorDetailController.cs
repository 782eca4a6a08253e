/*
 * Fills a sailor detail view from one SailorInfo. Each reference is optional, and its block runs
 * only when that Transform is assigned, so one component can serve prefabs that show different
 * subsets of fields. Texts come from the sailor or from LanguageManager, and colors come from
 * ColorsFactory by star, by dream work and by current work state. Init must run before
 * OnShowSkill, which reads the stored sailor.
 */
using UnityEngine;

public class SailorDetailController : MonoBehaviour {

    public Transform iconTrans;
    public Transform nameTrans;
	public Transform militaryLabelTrans;
	public Transform militaryTrans;
	public Transform trainLabelTrans;
	public Transform trainTrans;
	public Transform trainContainMaxTrans;
	public Transform dreamWorkLabelTrans;
	public Transform dreamWorkTrans;
	
	public Transform currentWorkLabelTrans;
	public Transform currentWorkTrans;
	public Transform skillLabelTrans;
	public Transform skillTrans;
	
	public Transform levelTrans;		
	public GameObject startPoint;
		
	private SailorInfo sailor_;
	private GameObject starObject_;
	
	private static string LABEL_FORMAT = "{0}: ";
	/// <summary>
	/// A train count of 3 with a maximum of 10 shows as 3/10.
	/// </summary>
	private static string NUM_FORMAT = "{0}/{1}";
	
	public void Init(SailorInfo sailor) {
		sailor_ = sailor;				
		InitGUI();		
	}

	private void InitGUI() {
		if (iconTrans != null) {
			NGUIUtility.SetSprite(sailor_.GetIconImage(), iconTrans);
		}
		
		if (nameTrans != null) {			
			NGUIUtility.SetLabelText(sailor_.GetLocalName(), nameTrans);
			// The star value indexes sailorQualityColors directly, so it must lie within that
			// array's range.
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance ().sailorQualityColors [sailor_.GetStar ()], nameTrans);	
		}
		
		if (militaryLabelTrans != null) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_ability"), militaryLabelTrans);
		}

		if (militaryTrans != null) {
			NGUIUtility.SetLabelText(sailor_.GetMilitary().ToString(), militaryTrans);
		}
		
		if (trainLabelTrans != null) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_train"), trainLabelTrans);
		}
		
		if (trainTrans != null) {
			NGUIUtility.SetLabelText(sailor_.GetTrainCount().ToString(), trainTrans);
		}
		
		if (trainContainMaxTrans != null) {
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, sailor_.GetTrainCount(), sailor_.GetTrainMaxCount()), trainContainMaxTrans);
		}
		
		// dreamWorkTrans is written inside the label's check with no check of its own, so it must
		// be assigned whenever dreamWorkLabelTrans is.
		if (dreamWorkLabelTrans != null) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_dream_work"), dreamWorkLabelTrans);
			NGUIUtility.SetLabelText(sailor_.GetDreamWorkText(), dreamWorkTrans);			
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance ().GetDreamWorkColor(sailor_.GetDreamWork()), dreamWorkTrans);
			if (sailor_.GetDreamWork() == 99f) {
				NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, dreamWorkTrans);
			} else {
				NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, dreamWorkTrans);
			}
		}		
		if (currentWorkLabelTrans != null) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_current_work"), currentWorkLabelTrans);
			// currentWorkTrans, like dreamWorkTrans, must be assigned whenever its label is.
			NGUIUtility.SetLabelText(sailor_.GetCurrentWorkText(), currentWorkTrans);
			// Color choice works as follows. A sailor not working and on an adventure gets the
			// adventure text and color. A sailor not working otherwise keeps the current-work text
			// with noWorkColor. A sailor working at the dream work gets dreamWorkColor. A sailor
			// working in a cabin that CabinConfigManager counts as business gets
			// businessWorkColor. Any other work gets militaryWorkColor.
			if (!sailor_.IsWorking()){
				if (sailor_.GetIsRisking()) {
					NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_in_adventure"), currentWorkTrans);
					NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().adventureColor, currentWorkTrans);
				} else {
					NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().noWorkColor, currentWorkTrans);
				}
			} else {
				if (sailor_.IsAtDreamWork()) {
					NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().dreamWorkColor, currentWorkTrans);
				} else if (CabinConfigManager.GetInstance().IsBusinessCabin(sailor_.GetWorkCabin().GetCabinNameId())) {
					NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().businessWorkColor, currentWorkTrans);
				} else {
					NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().militaryWorkColor, currentWorkTrans);
				}
			}
			
			// The outline is applied after every one of the branches above.
			NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, currentWorkTrans);
		}
		if (skillLabelTrans != null) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skill"), skillLabelTrans);
		}
		if (skillTrans != null) {
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(sailor_.GetSkillId()), skillTrans);
		}
		
		if (levelTrans != null) {
			NGUIUtility.SetLabelText(sailor_.GetLevel().ToString(), levelTrans);
		}		
		
		if (startPoint != null) {
			AddStar(sailor_.GetStar());
		}
	}
	
	public void OnShowSkill(GameObject sender) {
		// Does nothing for a sailor without a skill.
		if (!sailor_.HasSkill()) { return; }		
		SkillManager.GetInstance().ShowSkill(sailor_.GetSkillId());		
	}
	
	private void AddStar(int star) {
		// Any earlier star object is detached and destroyed before the prefab for this star value
		// is loaded, so repeated calls leave only one.
		if (starObject_ != null) {
			starObject_.transform.parent = null;
			Destroy (starObject_);
		}
		starObject_ = (GameObject)Instantiate((GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
		NGUIUtility.SetParent(starObject_, startPoint);
		// Moves startPoint itself to local z -6 and keeps its x and y.
		Vector3 position = startPoint.transform.localPosition;
		position.z = - 6;
		startPoint.transform.localPosition = position;
	}	
}

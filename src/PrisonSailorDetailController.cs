/*
 * Shows a detail popup for one prisoner with recruit and free actions. Create and Init only store
 * the sailor and the two callbacks; the labels, the sailor visuals and the widget sequences are
 * filled later in PostStart. OnRecruit and OnFree each run their callback and then close with the
 * mask, while OnClose just closes.
 */
using UnityEngine;

public class PrisonSailorDetailController : UIRootComponent {
	
	private static string GUI_PATH = "GUI/Sailor/PrisonSailorDetailPanel";
	
	public Transform recruitButtonTrans;
	public Transform freeButtonTrans;	
	public Transform recruitLabelTrans;
	public Transform freeLabelTrans;	
	public WidgetsSequence widgetsSeqGold;
	public WidgetsSequence widgetsSeqFrame;			
		
	private SystemDelegate.VoidDelegate recruitFunc_;
	private SystemDelegate.VoidDelegate freeFunc_;
	private SailorInfo sailor_;
	
    public static PrisonSailorDetailController Create(SailorInfo sailor, 
				SystemDelegate.VoidDelegate OnRecruitSailor, 
				SystemDelegate.VoidDelegate OnFreeSailor) {
        GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        PrisonSailorDetailController prisonDetailController = gameObject.GetComponent<PrisonSailorDetailController>();
        prisonDetailController.Init(sailor, OnRecruitSailor, OnFreeSailor);
        return prisonDetailController;
    }	
	
    private void Init(SailorInfo sailor, 
						SystemDelegate.VoidDelegate OnRecruitSailor, 
						SystemDelegate.VoidDelegate OnFreeSailor) {
		sailor_ = sailor;
		recruitFunc_ = OnRecruitSailor;
		freeFunc_ = OnFreeSailor;	
	}
	
	public override void PostStart() {
		// language				
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_recruit_verb"), recruitButtonTrans);		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_free_verb"), freeButtonTrans);
		// The recruit text takes the sailor's coin cost as {0}, and the free text on the next line
		// takes the value from GetBackRepute.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_prison_recruit_desc"), sailor_.GetCostCoin()), recruitLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_prison_free_desc"), sailor_.GetBackRepute()), freeLabelTrans);
		// end language
		
		SailorUtility.Assemble(transform, sailor_); 		

		// The sequences are refreshed only after all labels and sailor visuals have been set.
		widgetsSeqGold.Refresh();
    	widgetsSeqFrame.Refresh();				
	}	
	
	public void OnRecruit() {
		// In PrisonController this callback checks space and coin and may send a request. The
		// panel closes either way.
		recruitFunc_();		
		EndWithMask ();
	}
	
	public void OnFree() {
		freeFunc_();
		EndWithMask ();
	}
	
	public void OnClose() {	
		EndWithMask ();
	}
}

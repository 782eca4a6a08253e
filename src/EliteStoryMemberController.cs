/// <summary>
/// Shows the candidate list fetched by EliteStoryController and lets the player tick members into
/// that controller's party slots. Each tick or untick goes straight to the parent's selection
/// array, and the parent's OnResume redraws the slots from that array.
/// </summary>
public class EliteStoryMemberController : UIRootComponent {
	private const string ELITE_STORY_MEMBER_PATH = "GUI/Transcript/EliteMemberPanel";

	public UnityEngine.GameObject preMemberItemObj;
	public UILabel titleLabel_;
	public UILabel closeButtonLabel_;
	public UILabel selectMemberNumLabel_;
	public UIGrid uiGrid_;

	private EliteStoryController eliteStoryController_;
	private System.Collections.Generic.List<PlayerAbilityInfo> abilityInfos_;
	private System.Collections.Generic.List<EliteStoryMemberItem> memberList_ = new System.Collections.Generic.List<EliteStoryMemberItem>();

	public static EliteStoryMemberController Create(EliteStoryController eliteStoryController) {
		UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load(ELITE_STORY_MEMBER_PATH));
		EliteStoryMemberController controller = obj.GetComponent<EliteStoryMemberController>();
		controller.Init(eliteStoryController);
		return controller;
	}

	public void Init(EliteStoryController eliteStoryController) {
		eliteStoryController_ = eliteStoryController;
		// This is the parent's own list, so the panel shows the candidates from the parent's last
		// server reply.
		abilityInfos_ = eliteStoryController_.GetMemberInfos() ;
		closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
		titleLabel_.text = LanguageManager.GetInstance().GetText("elite_story_select_member_title");

		foreach (PlayerAbilityInfo info in abilityInfos_) {
			EliteStoryMemberItem item = EliteStoryMemberItem.Create(preMemberItemObj, info, uiGrid_.gameObject);
			item.SetCallback(OnCheck);
			memberList_.Add(item);
			// Each row starts ticked when its info object is already in a party slot.
			if (eliteStoryController_.Exist(info)) {
				item.Checked();
			} else {
				item.Unchecked();
			}
		}

		// The grid is repositioned once, after all rows are added.
		uiGrid_.Reposition();

		RefreshSelectMemberNumLabel();
	}

	public void OnClose() {
		EndWithMask();
	}

	public void OnCheck(ListItemController itemController) {
		EliteStoryMemberItem item = (EliteStoryMemberItem)itemController;
		PlayerAbilityInfo abilityInfo = item.GetAbilityInfo();
		bool exist = eliteStoryController_.Exist(abilityInfo);
		if (exist) {
			// discard
			eliteStoryController_.UncheckMember(abilityInfo);
			item.Unchecked();
		} else {
			// change
			bool success = eliteStoryController_.AssignNullPlace(abilityInfo);
			if (success) {
				item.Checked();
			} else {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_members_full"));
			}
		}
		RefreshSelectMemberNumLabel();
	}

	private void RefreshSelectMemberNumLabel () {
		string desc = LanguageManager.GetInstance().GetText("elite_story_select_member_numbers");
		// One is subtracted for the entry that RefreshEliteStoryInfo seeds into slot 0, and the
		// result is shown against a fixed maximum of 2: two picked members give "2/2" in the
		// localized format.
		desc = string.Format(desc, (eliteStoryController_.GetSelectMembersLength() - 1).ToString(), 2.ToString());
		selectMemberNumLabel_.text = desc;
	}
}

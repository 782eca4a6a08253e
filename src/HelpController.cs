/*
 * Builds the help panel from a prefab. Create instantiates it and calls Init, which localizes the
 * labels and fills the FAQ and guide grids from the first two entries of HelpManager's data. Init
 * then appends one status row to uiTable for each daily counter or reward task. Rows that depend
 * on level, nobility, VIP or a cabin's unlock level are added only when the player qualifies, so
 * the number of rows varies. Selecting an FAQ or guide entry opens a HelpInfoController for that
 * entry, and OnClose ends the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpController : UIRootComponent {

	private const string GUI_PATH = "GUI/Help/HelpPanel";

	/// <summary>
	/// {0} is the current value, {1} the maximum and {2} the encoded color, wrapped in an NGUI
	/// color tag so the pair shows as a tinted "current/max".
	/// </summary>
	private const string LABEL_FORMAT = "[{2}]{0}/{1}[-]";

	/// <summary>
	/// greenColor is used when the current value is above zero; redColor is used for zero or below.
	/// </summary>
	public Color greenColor;
	public Color redColor;

	public UITable uiTable;

	public UIGrid uiFAQGrid;
	public UIGrid uiGuideGrid;

	public Transform faqLabelTrans;
	public Transform guideLabelTrans;
	public Transform closeTrans;

	public UILabel titleLabel;

	public static HelpController Create() {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		HelpController controller = go.GetComponent<HelpController>();
		controller.Init();
		
		return controller;
	}

	public void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_help_faq"), faqLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_help_guide"), guideLabelTrans);
		titleLabel.text = LanguageManager.GetInstance().GetText("dialog_help_title");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		
		// Indexes 0 and 1 are read without a length check, so the help config must supply at least
		// two top-level entries.
		List<HelpTipTopInfo> data = HelpManager.GetInstance().GetData();

		AddHelpItem(data[0], uiFAQGrid);
		AddHelpItem(data[1], uiGuideGrid);

		// Each count row shows current over max, and its color depends only on the current value
		// (see AddNumHelpItem).
		AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_1"), PlayerInfo.GetInstance().GetBuyPpTimes(), PlayerInfo.GetInstance().GetBuyPpTotalTimes());
		AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_task"), PlayerInfo.GetInstance().GetDailyTaskTimes(), PlayerInfo.GetInstance().GetMaxDailyTaskTimes());
		AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_4"), PlayerInfo.GetInstance().GetRefreshSkillTimes(), PlayerInfo.GetInstance().GetRefreshSkillTotalTimes());
		AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_switch_sailor_token"), PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes(), PlayerInfo.GetInstance().GetMaxSwitchSailorTokenTimes());

		// Reward rows show a got or not-got label instead of a count.
		AddHelpTipItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_6"), PlayerInfo.GetInstance().IsGetDailyPpTask()? LanguageManager.GetInstance().GetText("dialog_label_got_reward_task") : LanguageManager.GetInstance().GetText("dialog_label_not_get_reward_task"));

		// The two nobility rows appear from nobility level 2 up; the VIP row needs any VIP level
		// above 0.
		if(PlayerInfo.GetInstance().GetNobilityLevel() > 1) {
			AddHelpTipItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_8"), PlayerInfo.GetInstance().IsGetDailyNobilityTask()? LanguageManager.GetInstance().GetText("dialog_label_got_reward_task") : LanguageManager.GetInstance().GetText("dialog_label_not_get_reward_task"));
			AddHelpTipItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_nobility_pp"), PlayerInfo.GetInstance().IsGetDailyNobilityPpTask()? LanguageManager.GetInstance().GetText("dialog_label_got_reward_task") : LanguageManager.GetInstance().GetText("dialog_label_not_get_reward_task"));
		}
		
		if(PlayerInfo.GetInstance().GetVipLevel() > 0) {
			AddHelpTipItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_10"), PlayerInfo.GetInstance().IsGetVipDailyMoneyTask()? LanguageManager.GetInstance().GetText("dialog_label_got_reward_task") : LanguageManager.GetInstance().GetText("dialog_label_not_get_reward_task"));
		}

		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfPillage) {
			// Shows the homeward-bound label when no rob attempts remain (count zero or below),
			// otherwise the prepared label.
			AddHelpTipItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_9"), (PlayerInfo.GetInstance().GetRobAvailableCount() <= 0) ? LanguageManager.GetInstance().GetText("dialog_label_rob_homeward_bound") : LanguageManager.GetInstance().GetText("dialog_label_rob_prepared"));
			AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_convoy_count"), RobManager.GetInstance().GetConvoyCount(), GlobalConfigManager.ConvoyMaxCount);
		}

		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfArena) {
			AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_arena"), ArenaManager.GetInstance().GetBattleTimes(), GlobalConfigManager.MaxPillageTimesOfArena);
		}

		if(PlayerInfo.GetInstance().GetLevel() >= GlobalConfigManager.BaseLevelOfTreasure) {
			AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_treasure"), TranscriptManager.GetInstance().GetAvailableTreasureCount(), TranscriptManager.GetInstance().GetTreasureCount());
		}

		// The fish and casino rows are gated by the unlock level in each cabin's names config,
		// which is looked up through the cabin id.
		int cabinFishId = CabinFactory.GetInstance().GetCabinId("Fish");
		CabinNamesConfig cabinFishConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinFishId);

		if(PlayerInfo.GetInstance().GetLevel() >= cabinFishConfig.level_) {
			AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_fish"), PlayerInfo.GetInstance().GetAvailableFishTimes(), PlayerInfo.GetInstance().GetMaxFishTimes());
		}

		int cabinCasinoId = CabinFactory.GetInstance().GetCabinId("Casino");
		CabinNamesConfig cabinCasinoConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinCasinoId);
		
		if(PlayerInfo.GetInstance().GetLevel() >= cabinCasinoConfig.level_) {
			AddNumHelpItem(LanguageManager.GetInstance().GetText("dialog_assistant_item_daily_free_slot"), PlayerInfo.GetInstance().GetFreeSlotTimes(), GlobalConfigManager.FreeSlotCount);
		}

		// Runs once after every row is added, so the table is laid out for the final, variable set
		// of rows.
		uiTable.Reposition();
	}
	
	public void OnClose(GameObject target) {
		End();
	}

	#region ShowExtraData 
	/// <summary>
	/// Formats a current/max pair and colors it by whether any uses remain. For example, currentVal
	/// 2 and maxVal 5 give a green 2/5, and currentVal 0 gives a red 0/5. maxVal never affects the
	/// color.
	/// </summary>
	private void AddNumHelpItem(string content, int currentVal, int maxVal) {
		string val;
		
		if(currentVal > 0) {
			val = string.Format(LABEL_FORMAT, currentVal, maxVal, NGUITools.EncodeColor(greenColor));
		}else {
			val = string.Format(LABEL_FORMAT, currentVal, maxVal, NGUITools.EncodeColor(redColor));
		}
		
		AddHelpTipItem(content, val);
	}
	#endregion
	
	#region Show Help
	/// <summary>
	/// Callback passed to each FAQ and guide item; opens a detail panel for the data of the
	/// selected item.
	/// </summary>
	public void OnSelect(HelpItemController item) {
		HelpInfoController.Create(item.GetData());
	}

	/// <summary>
	/// Creates one item under the grid for each child of the top-level entry, then repositions the
	/// grid so the new items are laid out.
	/// </summary>
	private void AddHelpItem(HelpTipTopInfo data, UIGrid grid) {
		List<HelpTipInfo> content = data.GetContent();
		
		foreach (HelpTipInfo item in content) {
			HelpItemController.Create(item, this.OnSelect, grid.gameObject);
		}

		grid.Reposition();
	}

	/// <summary>
	/// Every status row goes under uiTable; its layout happens once at the end of Init.
	/// </summary>
	private void AddHelpTipItem(string content, string val) {
		HelpTipItemController.Create(content, val, uiTable.gameObject);
	}
	#endregion
}

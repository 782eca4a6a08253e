/// <summary>
/// Runs the elite chapter panel: it shows a chapter's cost, rewards, enemies and remaining
/// attempts, lets the player fill three party slots and starts the battle. Create loads the prefab
/// and calls Init, which fills labels, looks up the EliteStory, redraws everything through
/// RefreshEliteStoryInfo and asks the server for candidate members. selectMemberInfos_ is the
/// shared party state: RefreshEliteStoryInfo seeds slot 0 with the player,
/// EliteStoryMemberController edits the array through Exist, AssignNullPlace and UncheckMember, and
/// OnResume redraws it. OnFight checks attempts and power, then OnRequestFight sends the request
/// and OnFightSuccess applies the reply and loads the battle scene.
/// </summary>
public class EliteStoryController : UIRootComponent {
	private const string ELITE_STORY_PATH = "GUI/Transcript/ElitePanel";
	private const string LABEL_FORMAT = "{0}:";
	private const string MEMBERS_KEY = "members";
	private const string SELECTED_MEMBERS_KEY = "gpIds";
	private const string SINGLE_FORMAT = "0{0}.{1}";
	private const string DOUBLE_FORMAT = "{0}.{1}";
	/// <summary>
	/// The second argument is wrapped in an NGUI color tag, so a multiplier appears in green after
	/// the experience value.
	/// </summary>
	private const string LABEL_ADD_EXP_FORMAT = "{0}[8ec562] x{1}[-]";

	[System.Serializable]
	public class RightSide {
		public UILabel eliteStoryIdLabel;
		public UILabel ppLabel;
		public UILabel ppTxt;
		public UILabel coinLabel;
		public UILabel coinTxt;
		public UILabel expLabel;
		public UILabel expTxt;
		public UILabel storyRewardTxt;

		/// <summary>
		/// Reward views are placed into these objects by GUIHelpManager.CreateRewards.
		/// </summary>
		public UnityEngine.GameObject[] slotObjs;
	}


	public UnityEngine.GameObject prePlayerObject;
	public UnityEngine.GameObject preAddPlayerObject;
	public UILabel titleLabel_;
	public UILabel closeButtonLabel_;
	public RightSide right_;
	public UILabel remainFightTimeLabel;
	public UILabel enemyFleetLabel_;
	public UILabel myFleetLabel_;
	public UnityEngine.GameObject[] enemySlots_;
	public UnityEngine.GameObject[] playerSlots_;
	public UnityEngine.GameObject preAnchorLight_;
	public UnityEngine.GameObject nextAnchorLight_;

	private EliteStory eliteStory_;
	/// <summary>
	/// Enemy views of the chapter on screen; they are destroyed and rebuilt on every page change.
	/// </summary>
	private System.Collections.Generic.List<ElitePlayerItem> eliteEnemies_ = new System.Collections.Generic.List<ElitePlayerItem>();

	/// <summary>
	/// Candidates returned by the server for the slot picker; EliteStoryMemberController reads this
	/// same list.
	/// </summary>
	private System.Collections.Generic.List<PlayerAbilityInfo> memberInfos_ = new System.Collections.Generic.List<PlayerAbilityInfo>();
	/// <summary>
	/// Party slots; a null entry is an empty slot.
	/// </summary>
	private PlayerAbilityInfo[] selectMemberInfos_ = new PlayerAbilityInfo[3] ;

	// select member items
	private ListItemController[] playerItems_ = new ListItemController[3];

	/// <summary>
	/// Instantiates the panel prefab from Resources and initialises it for the chapter before
	/// returning it.
	/// </summary>
	public static EliteStoryController Create(int chapterId) {
		UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load(ELITE_STORY_PATH));
		EliteStoryController controller = obj.GetComponent<EliteStoryController>();
		controller.Init(chapterId);
		return controller;
	}

	public void Init(int chapterId) {
		closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");

		enemyFleetLabel_.text = LanguageManager.GetInstance().GetText("elite_story_enemies_name");
		myFleetLabel_.text = LanguageManager.GetInstance().GetText("elite_story_our_ship_name");

		right_.ppLabel.text = LanguageManager.GetInstance().GetText("dialog_label_spend_pp");
		right_.coinLabel.text = LanguageManager.GetInstance().GetText("dialog_label_get_coin");
		right_.expLabel.text = LanguageManager.GetInstance().GetText("dialog_label_get_exp");
		right_.storyRewardTxt.text = LanguageManager.GetInstance().GetText("elite_story_reward_intro");

		// A chapter id missing from the manager gives null here, and RefreshEliteStoryInfo then
		// fails on it.
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(chapterId);
		RefreshEliteStoryInfo();
		// Sent once here, so the candidate list comes from the chapter the panel opened on, even
		// after paging.
		RequireMembers();

		PlayAnchorAction();
	}

	private void RefreshEliteStoryInfo() {
		// title
		string nameLabel = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(eliteStory_.GetChapterId()));
		string format = DOUBLE_FORMAT;
		// Chapters step by 100, so dividing by 100 gives the chapter number shown in the title,
		// e.g. 1102 gives 11.
		int chapterIdTmp = eliteStory_.GetChapterId() / 100 ;
		// Numbers below 10 get a leading zero: 502 gives 5 and the title "05.Name", while 1102
		// gives "11.Name".
		if (chapterIdTmp < 10) {
			format = SINGLE_FORMAT;
		}
		if (GamePlatform.GetInstance().IsGarvofenPlatform()) {
			titleLabel_.text = nameLabel;
		} else {
			titleLabel_.text = string.Format(format, chapterIdTmp, nameLabel);
		}

		right_.eliteStoryIdLabel.text = (eliteStory_.GetChapterId() / 100).ToString();
		right_.ppTxt.text = eliteStory_.GetCostPhysicalPower().ToString();
		right_.coinTxt.text = eliteStory_.GetRewardCoin().ToString();
		int discount = SessionManager.GetInstance().GetDiscount(18);
		
		// A value of 100 shows the plain experience; otherwise the value divided by 10 is shown as
		// a multiplier, e.g. 150 gives "x15".
		if (discount != 100) {
			right_.expTxt.text = string.Format(LABEL_ADD_EXP_FORMAT, eliteStory_.GetRewardExp().ToString(), (float)(discount/10.0));
		} else {
			right_.expTxt.text = eliteStory_.GetRewardExp().ToString();
		}

		GUIHelpManager.GetInstance().CreateRewards(eliteStory_.GetRewardInfo(), right_.slotObjs, true);

		// enemy
		System.Collections.Generic.List<StoryEnemy> enemies = eliteStory_.GetEnemies();
		// The previous chapter's enemy views are destroyed first, because this method also runs on
		// every page change.
		foreach (ElitePlayerItem playerItemTmp in eliteEnemies_) {
			UnityEngine.Object.DestroyImmediate(playerItemTmp.gameObject);
		}
		eliteEnemies_.Clear();
		int startIndex = 0;
		foreach (StoryEnemy enemy in enemies) {
			// Enemies fill enemySlots_ in list order, so a chapter must not have more enemies than
			// there are slots.
			ElitePlayerItem playerItemTmp = ElitePlayerItem.Create(prePlayerObject, this, enemySlots_[startIndex].transform, startIndex, enemy);
			eliteEnemies_.Add(playerItemTmp);
			startIndex += 1;
		}

		PlayerAbilityInfo playerAbilityInfo = new PlayerAbilityInfo();
		playerAbilityInfo.InitMySelf();
		// default me
		selectMemberInfos_ = new PlayerAbilityInfo[3];
		selectMemberInfos_[0] = playerAbilityInfo;
		RefreshSelectPlayers();

		RefreshFightTime();

		HandlePageAnchor(eliteStory_.GetChapterId());
	}

	private void HandlePageAnchor(int chapterId) {
		// Neighbouring chapters are 100 ids apart; each light uses the same unlock test as the
		// page buttons.
		int prePageId = chapterId - 100;
		int nextPageId = chapterId + 100;

		preAnchorLight_.SetActive(EliteStoryManager.GetInstance().IsEliteStoryUnlock(prePageId));
		nextAnchorLight_.SetActive(EliteStoryManager.GetInstance().IsEliteStoryUnlock(nextPageId));
	}

	/// <summary>
	/// Does nothing when the following chapter is locked or absent from the config.
	/// </summary>
	public void OnNextPage(UnityEngine.GameObject btnObject) {
		int nextChapterId = eliteStory_.GetChapterId() + 100;
		if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(nextChapterId) == false) {
			return;
		}
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(nextChapterId);
		RefreshEliteStoryInfo();
	}

	/// <summary>
	/// Does nothing when the preceding chapter is locked or absent from the config.
	/// </summary>
	public void OnPrePage(UnityEngine.GameObject btnObject) {
		int preChapterId = eliteStory_.GetChapterId() - 100 ;
		if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(preChapterId) == false) {
			return;
		}
		eliteStory_ = EliteStoryManager.GetInstance().GetEliteStory(preChapterId);
		RefreshEliteStoryInfo();
	}

	private void RefreshFightTime() {
		// The localized text is a format string whose {0} receives the remaining attempt count.
		string desc = LanguageManager.GetInstance().GetText("elite_story_remain_fight_time");
		desc = string.Format(desc, eliteStory_.GetAvailableCount().ToString());
		remainFightTimeLabel.text = desc;
	}
	
	private void RequireMembers() {
		SocketNetCommand cmd = new SocketNetCommand(this, 22300, OnRequireMembersSuccess);
		cmd.AddField("chapterId", eliteStory_.GetChapterId());
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnRequireMembersSuccess(MiniJson.JsonValue json) {
		// Cleared before parsing, so a repeated reply replaces the candidates instead of adding to
		// them.
		memberInfos_.Clear();
		PlayerManager.GetInstance().CalSkillLevel();

		MiniJson.JsonValue arrayValue = json.Get(MEMBERS_KEY);
		// Each element of the "members" array becomes one candidate, in server order.
		for (int i=0; i<arrayValue.GetLength(); i++) {
			MiniJson.JsonValue val = arrayValue.Get(i);
			PlayerAbilityInfo info = new PlayerAbilityInfo();
			info.Init(val);
			memberInfos_.Add(info);
		}
	}

	private void OnRequireMembersFail(MiniJson.JsonValue json) {
	}

	public void OnClose() {
		// When a map controller is present, its story panel for this chapter is reopened before
		// this panel closes.
		MapController mapController = GUIHelpManager.GetInstance().GetMapController();
		if (mapController != null) {
			MapStoryController.Create(eliteStory_.GetChapterId(), mapController.GetPreEliteNode(eliteStory_.GetChapterId()));
		}
		EndWithMask();
	}

	public void SelectEnemy(ListItemController itemContoller) {

	}

	/// <summary>
	/// An empty candidate list gives a short tip instead of opening the picker.
	/// </summary>
	public void OnAddMemeber(ListItemController itemContoller) {
		if (memberInfos_ == null || memberInfos_.Count <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_members_candidates"));
			return;
		}
		// The picker edits selectMemberInfos_ directly; the slots are redrawn in OnResume.
		EliteStoryMemberController.Create(this);
	}

	public override void OnResume ()
	{
		base.OnResume();
		RefreshSelectPlayers();
	}

	/// <summary>
	/// Needs playerItems_ and playerSlots_ to be at least as long as selectMemberInfos_.
	/// </summary>
	public void RefreshSelectPlayers() {
		// destroy all objects
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (playerItems_[i] != null) { 
				// Each old slot view is destroyed before its replacement is built, so no slot ever
				// holds two views.
				UnityEngine.Object.DestroyImmediate(playerItems_[i].gameObject);
			}
			if (selectMemberInfos_[i] == null) {
				// An empty slot shows an add button; a filled slot shows the member. Both open the
				// picker on click.
				EliteAddItem playerItemTmp = EliteAddItem.Create(preAddPlayerObject, playerSlots_[i].transform); 
				playerItemTmp.SetCallback(OnAddMemeber);
				playerItems_[i] = playerItemTmp;
			} else {
				ElitePlayerItem playerItemTmp = ElitePlayerItem.Create(prePlayerObject, this, playerSlots_[i].transform, i, selectMemberInfos_[i]);
				playerItemTmp.SetCallback(OnAddMemeber);
				playerItems_[i] = playerItemTmp;
			}
		}
	}

	public System.Collections.Generic.List<PlayerAbilityInfo> GetMemberInfos() {
		// Returns the list itself, not a copy, so the picker always sees the latest server reply.
		return memberInfos_;
	}

	public PlayerAbilityInfo[] GetSelectMemberInfos() {
		// Returns the array itself; changes by the caller change the party that is sent.
		return selectMemberInfos_;
	}

	public void OnFight (UnityEngine.GameObject fightObject) {
		if (eliteStory_.CouldFight() == false) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_count"));
			return;
		}

		// When power is short, the purchase dialog opens and the fight is not requested.
		if (PlayerInfo.GetInstance().IsPhysicalPowerEnough(eliteStory_.GetCostPhysicalPower()) == false) {
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
			return;
		}

		// A count of 1 means only one slot is filled, normally the player alone; a confirmation is
		// shown whose accept button calls OnRequestFight.
		if (GetSelectMembersLength() == 1) {
			UIConfirmController controller = UIConfirmController.CreateWithText(OnRequestFight, null, 
			                                                                    LanguageManager.GetInstance().GetText("elite_story_members_lack_confirm"));
			controller.SetIsHideMaskLayer(false);
			return;
		}

		if (HTSceneManager.GetInstance().IsLoadingScene()) {
			return;
		}

		OnRequestFight(this.gameObject);
	}

	public void OnRequestFight(UnityEngine.GameObject go) {
		// The selected user ids from BuildMembersJson travel with the chapter id.
		SocketNetCommand cmd = new SocketNetCommand(22301, OnFightSuccess);
		cmd.AddField("chapterId", eliteStory_.GetChapterId());
		cmd.AddField(SELECTED_MEMBERS_KEY, BuildMembersJson());
		SocketManager.GetInstance().Send(cmd);
	}

	public void OnFightSuccess(MiniJson.JsonValue json) {
		// The reply carries the player's power after the cost has been taken.
		PlayerInfo.GetInstance().SetPhysicalPower(json.Get("pp").GetInt());
		BattleParams battleParams = new BattleParams(BattleSourceType.story, json);
		battleParams.SetStory(eliteStory_);

		int turnTotalCount = battleParams.GetRoundCount(BattleSourceType.story);
		UnityEngine.Debug.Log("turnTotalCount ---------------:" + turnTotalCount);
		battleParams.SetRoundCount(turnTotalCount);

		bool isWin = json.Get("isWin").GetInt() > 0 ? true : false;
		// A win moves elite progress forward through OpenNextEliteStory, which unlocks the
		// following chapter.
		if (isWin) {
			EliteStoryManager.GetInstance().OpenNextEliteStory(eliteStory_.GetChapterId());
		}

		// update avail info
		eliteStory_.SetAvailaleCount(json.Get("availCount").GetInt());

		RewardInfo totalRewardInfo = NetUtility.ProcessCurrency(json);
		PlayerInfo.GetInstance().ReceiveRewardForTranscript(totalRewardInfo);

		StoryPage storyPage;
		System.Collections.Generic.List<PlayerAbilityInfo> selectedAbilityInfos = new System.Collections.Generic.List<PlayerAbilityInfo>();
		AbilityInfo friendAbilityInfo = null;
		// Gathers the picked members who are neither the player nor flagged as friends; one of
		// them, if any, is handed to the StoryPage.
		foreach (PlayerAbilityInfo info in selectMemberInfos_) {
			if (info == null) {
				continue;
			}
			if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId()) {
				continue ;
			}
			if (info.IsFriend()) {
				continue;
			}
			selectedAbilityInfos.Add(info);
		}

		if (selectedAbilityInfos.Count > 0) {
			// Random.Range with integer bounds excludes the upper bound, so with 2 candidates the
			// index is 0 or 1.
			friendAbilityInfo = selectedAbilityInfos[UnityEngine.Random.Range(0, selectedAbilityInfos.Count)];
		}
		
		storyPage = new StoryPage(eliteStory_.GetChapterId(), friendAbilityInfo, true);
		// The story page is only stored while no guide is running.
		if (GuideManager.GetInstance().IsWorking() == false) {
			SessionManager.GetInstance().SetStoryPage(storyPage);
		}

		BattlePlayerScene battleScene = BattlePlayerScene.Create(battleParams);
		HTSceneManager.GetInstance().LoadScene(battleScene);
	}

	/// <summary>
	/// Compares references, so a member counts as picked only if this exact info object is in a
	/// slot.
	/// </summary>
	public bool Exist(PlayerAbilityInfo memberInfo) {
		foreach (PlayerAbilityInfo info in selectMemberInfos_) {
			if (info == memberInfo) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the first empty slot: with [me, null, X] the member goes to slot 1. Returns false when
	/// all three are filled.
	/// </summary>
	public bool AssignNullPlace(PlayerAbilityInfo memberInfo) {
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (selectMemberInfos_[i] == null) {
				selectMemberInfos_[i] = memberInfo;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears every slot holding this exact object, leaving a gap that AssignNullPlace fills first.
	/// </summary>
	public void UncheckMember(PlayerAbilityInfo memberInfo) {
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (memberInfo == selectMemberInfos_[i]) {
				selectMemberInfos_[i] = null;
			}
		}
	}

	/// <summary>
	/// Swaps the two members' slots: with [A, B, C], exchanging A and C gives [C, B, A].
	/// </summary>
	public void ExchangeMember(PlayerAbilityInfo memberInfo1, PlayerAbilityInfo memberInfo2) {
		int memberIndex1 = 0, memberIndex2 = 0;
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (memberInfo1 == selectMemberInfos_[i]) {
				memberIndex1 = i;
			} else if (memberInfo2 == selectMemberInfos_[i]) {
				memberIndex2 = i;
			}
		}
		selectMemberInfos_[memberIndex2] = memberInfo1;
		selectMemberInfos_[memberIndex1] = memberInfo2;
	}

	/// <summary>
	/// Empty slots are skipped, so [me, null, X] sends [my id, X's id].
	/// </summary>
	private MiniJson.JsonValue BuildMembersJson() {
		MiniJson.JsonValue arrayValue = MiniJson.JsonValue.Array();
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (selectMemberInfos_[i] == null) {
				continue;
			}
			arrayValue.Add(selectMemberInfos_[i].GetUserId());
		}
		return arrayValue;
	}

	/// <summary>
	/// Gets the select members length.
	/// </summary>
	/// <returns>The select members length.</returns>
	public int GetSelectMembersLength() {
		// Counts filled slots: [me, null, null] gives 1, which makes OnFight ask for confirmation.
		int length = 0;
		for (int i=0; i<selectMemberInfos_.Length; i++) {
			if (selectMemberInfos_[i] == null) {
				continue;
			}
			length += 1;
		}
		return length;
	}

}

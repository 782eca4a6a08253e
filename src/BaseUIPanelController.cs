/*
 * Drives the main always-on game panel: it localizes the button captions, opens other screens from
 * button handlers, animates a collapsible navigation menu and an armament info box, lays out the
 * reward buttons, and polls for new chat lines. Start builds the captions, the initial button
 * layout and a list of VarDetect pairs (a bool check and a bool action), which Update drives every
 * frame to toggle shine prefabs, pulsing icons and the left button offset. NextFrame then
 * registers navigation positions and forces the menu into its closed state, which shows the chat
 * strip. isClose_ and isShowShine_ are shared by the open and close animations and the task and
 * friend checks, so the highlight only appears once the menu has finished opening.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;

public class BaseUIPanelController : UIComponent {
	private const string LABEL_NAME = "Label";
	private const string ICON_NAME = "Icon";
	/// <summary>
	/// Pads the chat item name to six digits, so index 99999 becomes "099999" and sorts below
	/// "100000" as text, keeping text order equal to numeric order.
	/// </summary>
	private const string CHAT_CONTENT_NAME_FORMAT = "{0:000000}";
	/// <summary>
	/// Caption for the story button, e.g. chapter 3 and story index 5 give "3-5"; both numbers come
	/// from the same story id in Start.
	/// </summary>
	private const string CHAPTER_FORMAT = "{0}-{1}";

	public Transform navTrans;
	public Transform userInfoTrans;
	public Transform taskTrans;
	public Transform skillTrans;
	public Transform arenaTrans;
	public Transform transcriptTrans;
	public Transform friendTrans;
	public Transform vipTrans;

	public GameObject boxInfoGameObject;
	public GameObject xOrderGameObject;
	public GameObject yOrderGameObject;
	public GameObject compassObj;
	public GameObject cheatButtonObj;
	public CurrencyAnimEffect coinAnimEffect;
	public GameObject preShineAnimSprite;
	public GameObject giftButtonObj;
	public GameObject giftEngButtonObj;
	public GameObject newbieTaskButtonObj;
	public GameObject signInTaskButtonObj;
	public GameObject newbieTaskIcon;
	public GameObject signInTaskIcon;
	public GameObject dailyTaskButtonObj;
	public GameObject dailyTaskUnStartObj;
	public GameObject dailyTaskStartObj;
	public GameObject dailyTaskFinishObj;
	public GameObject firstPayButtonObj;
	public GameObject shopButtonObj;
	public GameObject moneyToCoinButtonObj;
	public GameObject vipButtonObj;
	public GameObject payEventButtonObj;
	public GameObject payEventIcon;
	public GameObject payEventIconSprite;
	public AnimationClip payEventAnimation;
	public GameObject chapterButtonObj;
	public GameObject noticeButtonObj;
	public GameObject tempOpButtonObj;

	/// <summary>
	/// Icons that fade to alpha 0 on close and to alpha 1 on open; NextFrame zeroes them first so
	/// the first close starts from invisible.
	/// </summary>
	public UIWidget[] iconWidgets;
	public BtnTitle btnTitle;

	public GameObject armamentExtendObj;
	public AnimationClip extendAnimation;
	public AnimationClip shrinkAnimation;
	public UISprite extendSprite;
	public UISprite upBtnSprite;
	public UISprite downBtnSprite;

	public GameObject chatObject;
	public UITable chatTable;
	public UIDraggablePanel chatDragPanel;

    public GameObject LeftBtnOffsetObj;

	[System.Serializable]
	public class BtnTitle {
		public UILabel battle;
		public UILabel eng;
		public UILabel friend;
		public UILabel gift;
		public UILabel help;
		public UILabel map;
		public UILabel money;
		public UILabel option;
		public UILabel rob;
		public UILabel shop;
		public UILabel skills;
		public UILabel task;
		public UILabel firstPay;
		public UILabel vipGift;
		public UILabel newbieTask;
		public UILabel signInTask;
		public UILabel chapter;
		public UILabel payEvent;
		public UILabel society;
		public UILabel dailyTask;
		public UILabel helpTips;
        public UILabel wondful;
	}

	/// <summary>
	/// True only after the open tween completes; it gates DetectTask and DetectFriendMsg, so their
	/// shine prefabs appear only while the menu is fully open.
	/// </summary>
	private bool isShowShine_ = false;
	/// <summary>
	/// Whether the armament info box is expanded; it is flipped at once by OnExtendInfo, while the
	/// arrow sprite follows only after the clip length in DelayRefresh.
	/// </summary>
	private bool isExtended_ = false;
	/// <summary>
	/// Chat rows currently under chatTable; they are kept so that each can be ended before a
	/// refresh replaces them.
	/// </summary>
	private List<ChatContentListItemController> chatData_ = new List<ChatContentListItemController>();

	/// <summary>
	/// Starts true, but NextFrame sets it false before calling NavClose, because NavClose returns
	/// early when it is already true and the first close animation would not run.
	/// </summary>
	private bool isClose_ = true;

	/// <summary>
	/// Filled once in Start and walked by Update each frame; order of entries is the order they are
	/// updated.
	/// </summary>
	private List<VarDetect> varDetects_ = new List<VarDetect>();

	public override void Start() {
		// isRootUI_ = true is essential.
		isRootUI_ = true;

		base.Start();

		// IsMaskInput returns the stored flag, so this root panel reports that it does not mask
		// input.
		SetIsMaskInput(false);

		// Applies the five-slot layout before any display or hide call shifts the buttons.
		ShowBtnObj();

		// All buttons init.
		btnTitle.battle.text = LanguageManager.GetInstance().GetText("basic_panel_battle_title");
		btnTitle.eng.text = LanguageManager.GetInstance().GetText("basic_panel_eng_title");
		btnTitle.friend.text = LanguageManager.GetInstance().GetText("basic_panel_friend_title");
		btnTitle.gift.text = LanguageManager.GetInstance().GetText("basic_panel_gift_title");
		btnTitle.help.text = LanguageManager.GetInstance().GetText("basic_panel_help_title");
		btnTitle.map.text = LanguageManager.GetInstance().GetText("basic_panel_map_title");
		btnTitle.money.text = LanguageManager.GetInstance().GetText("basic_panel_money_title");
		btnTitle.option.text = LanguageManager.GetInstance().GetText("basic_panel_option_title");
		btnTitle.rob.text = LanguageManager.GetInstance().GetText("basic_panel_rob_title");
		btnTitle.shop.text = LanguageManager.GetInstance().GetText("basic_panel_shop_title");
		btnTitle.skills.text = LanguageManager.GetInstance().GetText("basic_panel_skills_title");
		btnTitle.task.text = LanguageManager.GetInstance().GetText("basic_panel_task_title");
		btnTitle.firstPay.text = LanguageManager.GetInstance().GetText("dialog_first_pay_title");
		btnTitle.vipGift.text = LanguageManager.GetInstance().GetText("basic_panel_vip_gift_title");
		btnTitle.payEvent.text = LanguageManager.GetInstance().GetText("dialog_label_pay_event");
		btnTitle.society.text = LanguageManager.GetInstance().GetText("basic_panel_society_title");
		btnTitle.helpTips.text = LanguageManager.GetInstance().GetText("basic_panel_tips_title");
		btnTitle.dailyTask.text = LanguageManager.GetInstance().GetText("basic_panel_dailytask_title");
        btnTitle.wondful.text = LanguageManager.GetInstance().GetText("basic_panel_wondful_title");

		// Master control of test button.
		NGUITools.SetActive(cheatButtonObj, SystemConstant.DEVELOP_MODE);
		NGUITools.SetActive(tempOpButtonObj, SystemConstant.DEVELOP_MODE);
		tempOpButtonObj.SetActive(false); // for demo.

		// Small reward button
		btnTitle.newbieTask.text = LanguageManager.GetInstance().GetText("dialog_newbie_task_title");
		btnTitle.signInTask.text = LanguageManager.GetInstance().GetText("dialog_sign_in_task_title");

		// Story button
		btnTitle.chapter.text = string.Format(CHAPTER_FORMAT, 
		                                      GlobalConfig.CalChapter(PlayerInfo.GetInstance().GetStoryIdForBasePanel()),
		                                      GlobalConfig.CalStoryIndex(PlayerInfo.GetInstance().GetStoryIdForBasePanel()));

		// VarDetect declare rule.
		// Check Task.
		VarDetect var = new VarDetect(DetectTask, DoShowTask);
		// Each VarDetect gets a check returning bool and an action taking bool; the pairs below
		// all go into varDetects_, so adding a new indicator means adding another pair here.
		varDetects_.Add(var);
		// Check Friend Msg.
		VarDetect var2 = new VarDetect(DetectFriendMsg, DoShowFriendMsg);
		varDetects_.Add(var2);
		// Check Newbie Task.
		VarDetect var3 = new VarDetect(DetectNewbieTask, DoShowNewbieTask);
		varDetects_.Add(var3);
		// Check SignIn.
		VarDetect var4 = new VarDetect(DetectSignInTask, DoShowSignInTask);
		varDetects_.Add(var4);
		// Check Vip Reward.
		VarDetect var5 = new VarDetect(DetectVip, DoShowVip);
		varDetects_.Add(var5);
        // Check Wondful.
        VarDetect var7 = new VarDetect(DetectWondful, DoShowWondful);
        varDetects_.Add(var7);
        // Check LeftBtn Active.
        VarDetect var9 = new VarDetect(DetectShowLeftBtn, DoShowShowLeftBtn);
        varDetects_.Add(var9);

		// isExtended_ is only changed by the expand handlers, so the arrow sprite and box
		// visibility set here match the stored state before the first toggle.
		if (isExtended_) {
			extendSprite.spriteName = upBtnSprite.spriteName;
		}
		else {
			extendSprite.spriteName = downBtnSprite.spriteName;
			NGUITools.SetActive(boxInfoGameObject, false);
		}
		
		// Starts the chat polling loop, which keeps restarting itself through ChatRefreshCallback.
		ChatRefresh();
	}
    /// <summary>
    /// Hides the offset object when value is true and shows it when false; same effect as
    /// DoShowShowLeftBtn.
    /// </summary>
    public void SetLeftBtnActive(bool value)
    {
        LeftBtnOffsetObj.SetActive(!value);
    }
    /// <summary>
    /// Check for the left button VarDetect: true while GuideManager reports a guide in progress,
    /// which hides LeftBtnOffsetObj through DoShowShowLeftBtn.
    /// </summary>
    public bool DetectShowLeftBtn()
    {
        return GuideManager.GetInstance().IsWorking();
    }
    public void DoShowShowLeftBtn(bool value)
    {
        LeftBtnOffsetObj.SetActive(!value);
    }

	/// <summary>
	/// Runs after Start; the positions stored here are keyed by NavigatorLong values so other code
	/// can point at these buttons and cabins.
	/// </summary>
	public override void NextFrame() {
		// Register basic nav pos data.
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.StoryButtonDisplay, navTrans.position);
		// StoryButtonDisplay and StoryButton share navTrans, so both keys resolve to one screen
		// point.
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.StoryButton, navTrans.position);

		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.PlayerInfoButton, userInfoTrans.position);
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.TaskButton, taskTrans.position);
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.SkillButton, skillTrans.position);
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.ArenaButton, arenaTrans.position);
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.TranscriptButton, transcriptTrans.position);
		// Register first page pos data.
		Vector3 position = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetCabinIndex(0, 0));
		// Cabin positions come from the scene and are converted with ToNGUIPoint so they are in
		// the same UI space as the button transforms above; the pairs passed to GetCabinIndex are
		// (0,0), (1,0), (1,1), (1,2) and (2,0).
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.FirstArmamentCabin, UIManager.GetInstance().ToNGUIPoint(position));
		position = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetCabinIndex(1, 0));
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.SecondArmamentDeckOneCabin, UIManager.GetInstance().ToNGUIPoint(position));
		position = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetCabinIndex(1, 1));
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.SecondArmamentDeckTwoCabin, UIManager.GetInstance().ToNGUIPoint(position));
		position = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetCabinIndex(1, 2));
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.SecondArmamentDeckThreeCabin, UIManager.GetInstance().ToNGUIPoint(position));
		position = CabinManager.GetInstance().GetCabinPosition(GlobalConfig.GetCabinIndex(2, 0));
		NavigatorManager.GetInstance().AddPos((int)NavigatorLong.ThirdArmamentCabin, UIManager.GetInstance().ToNGUIPoint(position));

		// Reset nav tabwidget for anims.
		for (int i = 0; i < iconWidgets.Length; ++i) {
			// Sets the menu to its closed look at once, so the close tween below has nothing
			// visible to animate from.
			iconWidgets[i].alpha = 0.0f;
		}
		xOrderGameObject.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		yOrderGameObject.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		// Forced false so the NavClose guard lets the close path run, which sets isClose_ back to
		// true, starts the compass turn and schedules DelayShow.
		isClose_ = false;
		NavClose();
		
		ShowChat();	
	}
	
	public void Update() {
		// Every registered VarDetect is updated each frame in the order added in Start.
		foreach (VarDetect var in varDetects_) {
			var.Update();
		}
	}

	public void AddCurrency(CurrencyPack numberPack) {
		// update ui.
		if (numberPack.currencyType_ == MoneyType.Coin && coinAnimEffect != null) {
			// Only coin changes animate, and only when an effect is assigned; other currency types
			// are ignored here.
			coinAnimEffect.Play(numberPack.startNum_, numberPack.addNum_);
		}
	}

	/// <summary>
	/// Nav Close and Open logic.
	/// </summary>
	public void OnExtend() {
		// Toggles the menu by the current isClose_; NavOpen and NavClose each ignore a call that
		// matches the current state.
		if (isClose_) {
			NavOpen();
		}
		else {
			NavClose();
		}
	}

	/// <summary>
	/// Chat refresh method.
	/// </summary>
	public void ChatRefresh(){
		// Each call starts a new coroutine, and ChatRefreshCallback ends by calling this again,
		// giving one refresh every five seconds; calling it again from elsewhere would start a
		// second loop.
		StartCoroutine(ChatRefreshCallback());
	}

	/// <summary>
	/// One polling cycle: pull chats, rebuild the rows if ChatManager reports new chat, wait five
	/// seconds, reposition the table, then start the next cycle.
	/// </summary>
	public IEnumerator ChatRefreshCallback() {
		// Pull is asked for each cycle; HasNewChat is read right after, so rows are rebuilt only
		// when new chat has been reported.
		ChatManager.GetInstance().Pull();
		bool shouldRefresh = ChatManager.GetInstance().HasNewChat();
		if (shouldRefresh) {
			// Existing rows are ended before the list is cleared, so the table does not keep old
			// items beside the new ones.
			foreach (ChatContentListItemController item in chatData_) {
				item.End();
			}
			chatData_.Clear();
			
			List<ChatInfo> newChats = ChatManager.GetInstance().GetMiniChatData();
			// Names count down from 100000, so the first chat is "100000", the second "099999",
			// the third "099998"; a table that sorts children by name places the last chat in the
			// list first.
			int index = 100000;
			foreach (ChatInfo chat in newChats) {
				chatData_.Add(ChatContentListItemController.Create(
					chat, string.Format(CHAT_CONTENT_NAME_FORMAT, index), chatTable.gameObject));
				--index;
			}		
			// Asks the table to lay out the new rows; the explicit Reposition after the wait lays
			// them out again once the new rows have had time to settle.
			chatTable.repositionNow = true;
		}
		// The five-second wait sets the polling rate; shouldRefresh is kept across it so only a
		// cycle that rebuilt rows calls Reposition.
		yield return new WaitForSeconds(5.0f);
		if (shouldRefresh) {
			chatTable.Reposition();			
		}
		ChatRefresh();
	}

	/// <summary>
	/// Chat is shown while the menu is closed and hidden while it is open.
	/// </summary>
	public void ShowChat() {
		NGUITools.SetActive(chatObject, true);
	}
	
	public void HideChat() {
		NGUITools.SetActive(chatObject, false);
	}

	/// <summary>
	/// Logic for close nav animation.
	/// </summary>
	public void NavClose() {
		// Guard makes repeated close calls harmless; only an open menu animates closed.
		if (isClose_) {
			return;
		}

		isClose_ = true;
		// Cleared at the start of closing, so task and friend shine checks turn false at once
		// rather than after the tween.
		isShowShine_ = false;
		
		// Move logic part way - short range move.
		HOTween.To(xOrderGameObject.transform, 0.6f, new TweenParms()
		           .Prop("localScale", new Vector3(0.0f, 1.0f, 1.0f)).Ease(EaseType.EaseInBack)).Play();
		// Both axes shrink to zero over 0.6 seconds with a back ease, so the menu folds into a
		// point along x and y.
		HOTween.To(yOrderGameObject.transform, 0.6f, new TweenParms()
		           .Prop("localScale", new Vector3(1.0f, 0.0f, 1.0f)).Ease(EaseType.EaseInBack)).Play();
		// The third argument makes the rotation relative: 990 degrees is two full turns plus 270,
		// and opening turns 810, two turns plus 90, so a close and an open together add 1800
		// degrees, five full turns, and the compass returns to its starting angle.
		HOTween.To(compassObj.transform, 0.6f, new TweenParms()
		           .Prop("rotation", new Vector3(0.0f, 0.0f, 990.0f), true)
		           .Ease(EaseType.EaseOutBounce)).Play();
		
		// Other animation this method can extend.
		for (int i = 0; i < iconWidgets.Length; ++i) {
			// Only alpha is changed; each icon keeps its own colour while fading out over the same
			// 0.6 seconds.
			Color color = iconWidgets[i].color;
			color.a = 0.0f;
			HOTween.To(iconWidgets[i], 0.6f, new TweenParms()
				.Prop("color", color).Ease(EaseType.Linear)).Play();
		}

		// Delay action
		StartCoroutine(DelayShow());
	}
	
	/// <summary>
	/// Waits 0.6 seconds, the length of the close tweens, before showing chat and starting the
	/// compass idle animation.
	/// </summary>
	public IEnumerator DelayShow() {
		yield return new WaitForSeconds(0.6f);
		ShowChat();
		CompassCtrl();
	}
	
	/// <summary>
	/// Plays the compass animation while closed and stops it while open; it reads isClose_ when
	/// called, not when the tween began.
	/// </summary>
	public void CompassCtrl() {
		if (isClose_ == true) {
			compassObj.animation.Play();
		}
		else if (isClose_ == false) {
			compassObj.animation.Stop();
		}
	}

	public void NavOpen() {
		if (!isClose_) {
			return;
		}
		
		isClose_ = false;

		// Chat is hidden before the menu grows so the two do not overlap during the 0.6 second
		// tween.
		HideChat();

		// Move logic part way - short range move.
		HOTween.To(xOrderGameObject.transform, 0.6f, new TweenParms()
		           .Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).OnComplete(NavOpenCallback)).Play();
		HOTween.To(yOrderGameObject.transform, 0.6f, new TweenParms()
		           .Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack)).Play();
		// Relative turn of 810 degrees; see NavClose for how it pairs with the 990 degree turn
		// there.
		HOTween.To(compassObj.transform, 0.6f, new TweenParms()
		           .Prop("rotation", new Vector3(0.0f, 0.0f, 810.0f), true)
		           .Ease(EaseType.EaseOutBounce)).Play();

		// Other animation this method can extend.
		for (int i = 0; i < iconWidgets.Length; ++i) {
			Color color = iconWidgets[i].color;
			color.a = 1.0f;
			HOTween.To(iconWidgets[i], 0.6f, new TweenParms()
				.Prop("color", color).Ease(EaseType.Linear)).Play();
		}
	}

	/// <summary>
	/// Called when the x scale tween from NavOpen completes; it enables the task and friend
	/// highlights, hides chat again in case a DelayShow from a recent close showed it, and stops
	/// the compass animation.
	/// </summary>
	private void NavOpenCallback() {
		isShowShine_ = true;
		HideChat();
		CompassCtrl();
	}

	/// <summary>
	/// Reports the stored mask flag, which Start sets to false.
	/// </summary>
	public override bool IsMaskInput() {
		return isMaskInput_;
	}

	public void OnMoneyToCoin() {
		MoneyToCoinController.Create();
	}

	public void OnCheat() {
		if (SystemConstant.DEVELOP_MODE) {
			// The cheat panel is only instantiated in develop mode, matching the button being
			// active only in that mode.
			Instantiate(Resources.Load("GUI/CheatPanel"));
		}
	}

	public void OnChapt() {
		// The story page is built from the chapter id and stored in the session before any custom
		// page is opened.
		StoryPage page = new StoryPage(PlayerInfo.GetInstance().GetChapterIdForBasePanel());
		SessionManager.GetInstance().SetStoryPage(page);

		// If the session holds a custom page, it is opened and then the session page is reset, so
		// that page opens once per call.
		BaseCustomPage custom = SessionManager.GetInstance().GetCustomPage();
		if (custom != null) {
			custom.OpenPage();
			SessionManager.GetInstance().ResetPage();
		}
	}

	public void OnNotice() {
	}

	public void OnTempOp() {
		if (SystemConstant.DEVELOP_MODE) {

		}
	}
	/// <summary>
	/// Different UI Panel switch.
	/// </summary>
	public void OnEnterSkills() {
		// Returns without opening anything when GameManager says touches are not allowed; the
		// skill, task, help, friend and option handlers share this guard.
		if (!GameManager.GetInstance().CanTouch()) {
			return;
		}
		SkillController.Create(true);
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
	}
	public void OnEnterSociety() {
		// Level gate: below BaseLevelOfEnterSociety a tip with the required level is shown
		// instead, e.g. level 9 against a threshold of 10 shows the tip and returns; reaching the
		// threshold exactly opens the screen.
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfEnterSociety) {
			WeakTipController.Create(
				string.Format(LanguageManager.GetInstance().GetText("dialog_society_no_enough_level"),GlobalConfigManager.BaseLevelOfEnterSociety)
				);
			return;
		}
		SocietyController.Create();
	}
	public void OnEnterArena() {
		// Same level gate as society, using BaseLevelOfArena; the page sound plays only when the
		// arena actually opens.
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfArena) {
			WeakTipController.Create(
				string.Format(LanguageManager.GetInstance().GetText("dialog_arena_no_enough_level"),GlobalConfigManager.BaseLevelOfArena)
				);
			return;
		}
		ArenaController.Create();
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageArena);
	}
	public void OnUserInfo(GameObject target) {
		UserInfoController.Create();
	}
	public void OnStory() {
		MapController.Create();
	}
	public void OnDailyTasks() {
		if (!GameManager.GetInstance().CanTouch()) {
			return;
		}
		TaskController.Create();
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTask);
	}
	public void OnHelp() {
		if (!GameManager.GetInstance().CanTouch()) {
			return;
		}
		HelpController.Create();
	}
	public void OnFriend() {
		if (!GameManager.GetInstance().CanTouch()) {
			return;
		}
		FriendTabController.Create(FriendTabController.TabEnum.Msg);
	}
	public void OnOption() {
		if (!GameManager.GetInstance().CanTouch()) {
			return;
		}
		VelneViaOptionController.Create();
	}
	public void OnChat() {
		ChatController.Create(true);
	}
	public void OnRob() {
		// Same level gate pattern, using BaseLevelOfPillage for the rob screen.
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfPillage) {
			WeakTipController.Create(
				string.Format(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_level"),GlobalConfigManager.BaseLevelOfPillage)
				);
			return;
		}
		RobTabController.Create();
	}
	public void OnGift() {
		GiftInfo topGift = GiftManager.GetInstance().GetTopBagGift();
		// The gift screen opens only when a top bag gift exists; with none the click does nothing.
		if (topGift != null) {
			GiftController.Create();
		}
	}
	public void OnGiftEng() {
		GiftEngController.Create();
	}
	public void OnShop() {
		ShopController.Create();
	}
	public void OnNewbieTask() {
		NewbieTaskController.Create();
	}
	public void OnVipGift() {
		VIPRewardController.Create();
	}
	public void OnSignInTask() {
		SignInTaskController.Create();
	}
	public void OnDailyTask() {
		DailyTaskController.Create();
	}
	public void OnFirstPay() {
		FirstPayController.Create();
	}
	public void OnPayEvent() {
	}
    public void OnWonAct()
    {
        UITabsComponent.Create("GUI/WonderfulActivityPanel");
    }
	/// <summary>
	/// Armament info expand and collapse.
	/// </summary>
	public void OnExtendInfo() {
		// reset extend state.
		if (isExtended_) {
			// Collapses: plays the shrink clip, clears the flag at once and hides the box info,
			// while the arrow sprite is swapped after the clip length.
			armamentExtendObj.animation.Play(shrinkAnimation.name);
			isExtended_ = false;
			StartCoroutine(DelayRefresh(shrinkAnimation));
			NGUITools.SetActive(boxInfoGameObject, false);
		}
		else {
			// Expands with the extend clip and shows the box info; the arrow sprite is swapped
			// after the clip length by DelayRefresh.
			armamentExtendObj.animation.Play(extendAnimation.name);
			isExtended_ = true;
			StartCoroutine(DelayRefresh(extendAnimation));
			NGUITools.SetActive(boxInfoGameObject, true);
		}
	}
	/// <summary>
	/// Collapse-only version of OnExtendInfo; an already collapsed box is left as is.
	/// </summary>
	public void OnHidePlayerInfo() {
		if (isExtended_) {
			armamentExtendObj.animation.Play(shrinkAnimation.name);
			isExtended_ = false;
			StartCoroutine(DelayRefresh(shrinkAnimation));
			NGUITools.SetActive(boxInfoGameObject, false);
		}
	}

	/// <summary>
	/// Waits the clip length, then sets the arrow from isExtended_ as it is at that moment, so a
	/// second toggle during the wait leaves the arrow matching the latest state.
	/// </summary>
	public IEnumerator DelayRefresh(AnimationClip animationClip) {
		yield return new WaitForSeconds(animationClip.length);
		
		if (isExtended_) {
			extendSprite.spriteName = upBtnSprite.spriteName;
		}
		else {
			extendSprite.spriteName = downBtnSprite.spriteName;
		}
	}

	/// <summary>
	/// Show player's detail.
	/// </summary>
	/// <param name="target">Target.</param>
	public void OnPlayerDetail(GameObject target) {
	}

	/// <summary>
	/// Display coin detail.
	/// </summary>
	/// <param name="target">Target.</param>
	public void OnCoinDetail(GameObject target) {
		// The localized format gets capacity first and current coins second; the number and the
		// transform position are passed to LightTipController together with the text.
		LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_coin_detail"),
		                                        PlayerInfo.GetInstance().GetCoinCapacity(), PlayerInfo.GetInstance().GetCoin()), 
		                          20, target.transform.position);
	}

	public void OnMoneyDetail(GameObject target) {
		LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_money_detail"),
		                                        PlayerInfo.GetInstance().GetMoney()), 16, target.transform.position);
	}
	public void OnReputeDetail(GameObject target) {
		LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_repute_detail"),
		                                        PlayerInfo.GetInstance().GetRepute()), 20, target.transform.position);
	}
	public void OnFameDetail(GameObject target) {
		LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_fame_detail"),
		                                        SocietyManager.GetInstance().GetSocietyInfo().GetSocietyFame()), 
		                          20, target.transform.position);
	}
	
	public void OnWorkerDetail(GameObject target) {
		LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_worker_detail"),
		                                        PlayerInfo.GetInstance().GetBuilderNum(), PlayerInfo.GetInstance().GetBuildingCount()), 
		                          16, target.transform.position);
	}
	
	public void OnShieldDetail(GameObject target) {
        // Shield end time minus current time, divided by 60 with integer division: a difference of
        // 150 gives 2, and any difference under 60 gives 0.
        long leftTime = (PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime()) / 60;
        // Zero or negative means no remaining time to show, so the not-defended text is used
        // instead of the formatted one.
        if (leftTime > 0)
        {
            LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_defend_detail"), leftTime),
                                  18, target.transform.position);
        }
        else
        {
            LightTipController.Create(LanguageManager.GetInstance().GetText("light_tip_not_defend_detail"),
                                  18, target.transform.position);
            
        }
	}

	/// <summary>
	/// Gift Stuff.
	/// </summary>
	public void DisplayGiftButton() {
		NGUITools.SetActive(giftButtonObj, true);
	}
	public void HideGiftButton() {
		NGUITools.SetActive(giftButtonObj, false);
	}
	public void DisplayGiftEngButton() {
		NGUITools.SetActive(giftEngButtonObj, true);
	}
	public void HideGiftEngButton() {
		NGUITools.SetActive(giftEngButtonObj, false);
	}
	
	/// <summary>
	/// Newbie task and sign in task buttons.
	/// </summary>
	public void DisplayNewbieTaskButton() {
		// When the first pay button is hidden, the layout shifts up so the task button takes slot
		// pos1 and the others follow.
		NGUITools.SetActive(newbieTaskButtonObj, true);
		
		if (!firstPayButtonObj.activeSelf) {
			ReFreshButtonPos();
		}
	}
	public void HideNewbieTaskButton() {
		NGUITools.SetActive(newbieTaskButtonObj, false);
		
		// Relayout happens only while TaskManager reports a newbie reward; with first pay showing,
		// shop starts at pos2 leaving pos1 free, otherwise shop moves up to pos1.
		if (TaskManager.GetInstance().HasNewbieReward()) {
			if (firstPayButtonObj.activeSelf) {
				ReFreshButtonPos1();
			}
			else {
				ReFreshButtonPos2();
			}
		}
	}
	public void DisplaySignInTaskButton() {
		NGUITools.SetActive(signInTaskButtonObj, true);
		
		// Same shift as for the newbie task button; both task buttons share one slot.
		if (!firstPayButtonObj.activeSelf) {
			ReFreshButtonPos();
		}
	}
	public void HideSignInTaskButton() {
		NGUITools.SetActive(signInTaskButtonObj, false);
		
		// Relayout only when the newbie task button is also hidden, since the two share a slot and
		// the slot is still in use otherwise.
		if (!newbieTaskButtonObj.activeSelf) {
			if (firstPayButtonObj.activeSelf) {
				ReFreshButtonPos1();
			}
			else {
				ReFreshButtonPos2();
			}
		}
	}

	/// <summary>
	/// Daily task be in use.
	/// </summary>
	public void DisplayDailyTaskButton() {
		// Daily task button takes a top slot, so the pay event and notice buttons move down one:
		// topPos4 and topPos3 here, topPos3 and topPos2 when hidden.
		NGUITools.SetActive(dailyTaskButtonObj, true);
		payEventButtonObj.transform.localPosition = SpritePosConfig.topPos4;
		noticeButtonObj.transform.localPosition = SpritePosConfig.topPos3;
	}
	public void HideDailyTaskButton() {
		NGUITools.SetActive(dailyTaskButtonObj, false);
		payEventButtonObj.transform.localPosition = SpritePosConfig.topPos3;
		noticeButtonObj.transform.localPosition = SpritePosConfig.topPos2;
	}
	/// <summary>
	/// The three daily task states are exclusive: each of these methods shows one object and hides
	/// the other two.
	/// </summary>
	public void DisplayDailyTaskUnStartState() {
		NGUITools.SetActive(dailyTaskUnStartObj, true);
		NGUITools.SetActive(dailyTaskStartObj, false);
		NGUITools.SetActive(dailyTaskFinishObj, false);
	}
	public void DisplayDailyTaskStartState() {
		NGUITools.SetActive(dailyTaskUnStartObj, false);
		NGUITools.SetActive(dailyTaskStartObj, true);
		NGUITools.SetActive(dailyTaskFinishObj, false);
	}
	public void DisplayDailyTaskFinishState() {
		NGUITools.SetActive(dailyTaskUnStartObj, false);
		NGUITools.SetActive(dailyTaskStartObj, false);
		NGUITools.SetActive(dailyTaskFinishObj, true);
	}
	
	/// <summary>
	/// First pay button.
	/// </summary>
	private void DisplayFirstPayButton() {
		NGUITools.SetActive(firstPayButtonObj, true);
	}
	/// <summary>
	/// Removing first pay frees pos1: if either task button is showing it moves to pos1 and shop
	/// starts at pos2; if neither is showing, shop moves to pos1.
	/// </summary>
	public void HideFirstPayButton() {
		NGUITools.SetActive(firstPayButtonObj, false);
		
		if (newbieTaskButtonObj.activeSelf || signInTaskButtonObj.activeSelf) {
			ReFreshButtonPos1();
			newbieTaskButtonObj.transform.localPosition = SpritePosConfig.pos1;
			signInTaskButtonObj.transform.localPosition = SpritePosConfig.pos1;
		}
		
		if (!newbieTaskButtonObj.activeSelf && !signInTaskButtonObj.activeSelf) {
			ReFreshButtonPos2();
		}
	}

	/// <summary>
	/// Refresh button pos.
	/// </summary>
	private void ShowBtnObj() {
		// Five-slot start layout: first pay at pos1, the newbie and sign-in buttons sharing pos2,
		// then shop, money-to-coin and vip at pos3 to pos5.
		firstPayButtonObj.transform.localPosition = SpritePosConfig.pos1;
		newbieTaskButtonObj.transform.localPosition = SpritePosConfig.pos2;
		signInTaskButtonObj.transform.localPosition = SpritePosConfig.pos2;
		shopButtonObj.transform.localPosition = SpritePosConfig.pos3;
		moneyToCoinButtonObj.transform.localPosition = SpritePosConfig.pos4;
		vipButtonObj.transform.localPosition = SpritePosConfig.pos5;
	}
	
	/// <summary>
	/// Shifts every button up one slot for the case with no first pay button: task buttons to pos1,
	/// then shop, money-to-coin and vip to pos2 to pos4.
	/// </summary>
	private void ReFreshButtonPos() {
		vipButtonObj.transform.localPosition = SpritePosConfig.pos4;
		moneyToCoinButtonObj.transform.localPosition = SpritePosConfig.pos3;
		shopButtonObj.transform.localPosition = SpritePosConfig.pos2;
		newbieTaskButtonObj.transform.localPosition = SpritePosConfig.pos1;
		signInTaskButtonObj.transform.localPosition = SpritePosConfig.pos1;
	}
	
	/// <summary>
	/// Places shop, money-to-coin and vip at pos2 to pos4, leaving pos1 for whichever single button
	/// sits in front of them.
	/// </summary>
	private void ReFreshButtonPos1() {
		vipButtonObj.transform.localPosition = SpritePosConfig.pos4;
		moneyToCoinButtonObj.transform.localPosition = SpritePosConfig.pos3;
		shopButtonObj.transform.localPosition = SpritePosConfig.pos2;
	}
	
	/// <summary>
	/// Places shop, money-to-coin and vip at pos1 to pos3, used when no button sits in front of
	/// them.
	/// </summary>
	private void ReFreshButtonPos2() {
		vipButtonObj.transform.localPosition = SpritePosConfig.pos3;
		moneyToCoinButtonObj.transform.localPosition = SpritePosConfig.pos2;
		shopButtonObj.transform.localPosition = SpritePosConfig.pos1;
	}

	/// <summary>
	/// Var detect method for pay.
	/// </summary>
	private bool DetectPayEvent() {
		return SessionManager.GetInstance().IsOpenActivity() || SessionManager.GetInstance().HasDiscount();
	}
	
	private void DoShowPayEvent(bool newState) {
		NGUITools.SetActive(payEventButtonObj, newState);
		Transform transform = payEventIcon.transform;
		if (newState) {
			HOTween.To(transform, 1.0f, new TweenParms()
			           .Prop("localScale", new Vector3(0.8f, 0.8f, 1.0f))
			           .Loops(-1, LoopType.Yoyo)).Play();
			payEventIconSprite.animation[payEventAnimation.name].wrapMode = WrapMode.Loop;
			payEventIconSprite.animation.Play(payEventAnimation.name);
		}
		else {
			HOTween.Kill(transform);
		}
	}

    /// <summary>
    /// Var detect method for wondful.
    /// </summary>
    private bool DetectWondful()
    {
        return SessionManager.GetInstance().HasNewActivity();
    }

    private void DoShowWondful(bool newState)
    {
        // Pulses the pay event icon: scale goes to 0.8 and back in a one-second yoyo with -1
        // loops, which repeats without end, while the sprite clip is set to loop.
        Transform transform = payEventIcon.transform;
        if (newState)
        {
            Debug.Log("play");
            HOTween.To(transform, 1.0f, new TweenParms()
                        .Prop("localScale", new Vector3(0.8f, 0.8f, 1.0f))
                        .Loops(-1, LoopType.Yoyo)).Play();
            payEventIconSprite.animation[payEventAnimation.name].wrapMode = WrapMode.Loop;
            payEventIconSprite.animation.Play(payEventAnimation.name);
        }
        else
        {
            Debug.Log("stop");
            // Stops the sprite clip only if it is playing, then kills every tween on the icon
            // transform.
            if (payEventIconSprite.animation.isPlaying)
            {
                payEventIconSprite.animation.Stop();
            }

            HOTween.Kill(transform);
        }
    }

    /// <summary>
    /// Var detect methods for task.
    /// </summary>
    private bool DetectTask() {
		// Requires the menu to be fully open; the reward state alone is not enough to show the
		// task shine.
		return isShowShine_ && TaskManager.GetInstance().IsShowReward();
	}

	private void DoShowTask(bool newState) {
		if (newState) {
			// The built prefab is named "shine" so the false branch can find it again under
			// taskTrans by that name.
			GameObject gameObject = HTUtility.BuildPrefab(preShineAnimSprite, taskTrans);
			gameObject.name = "shine";
		}
		else {
			// Finds the first child named "shine" and destroys it; if none exists nothing happens.
			Transform cacheTransform = taskTrans.FindChild("shine");
			if (cacheTransform != null) {
				Destroy(cacheTransform.gameObject);
			}
		}
	}

	/// <summary>
	/// Var detect sign method for friend msg.
	/// </summary>
	private bool DetectFriendMsg() {
		// Shine shows for either a new friend message or a new friend request, but only while the
		// menu is fully open.
		return isShowShine_ && (FriendManager.GetInstance().HasNewMsg() || FriendManager.GetInstance().HasNewRequest());
	}

	private void DoShowFriendMsg(bool newState) {
		if (newState) {
			// Same shine pattern as the task button, parented to friendTrans.
			GameObject gameObject = HTUtility.BuildPrefab(preShineAnimSprite, friendTrans);
			gameObject.name = "shine";
		}
		else {
			Transform cacheTransform = friendTrans.FindChild("shine");
			if (cacheTransform != null) {
				Destroy(cacheTransform.gameObject);
			}
		}
	}

	/// <summary>
	/// Var sign method for newbie task.
	/// </summary>
	private bool DetectNewbieTask() {
		// Unlike the task and friend checks, this does not depend on the menu being open.
		return TaskManager.GetInstance().IsShowNewbieReward();
	}

	private void DoShowNewbieTask(bool newState) {
		Transform transform = newbieTaskIcon.transform;
		// True starts an endless yoyo pulse to 0.8 scale; false kills all tweens on the icon
		// transform.
		if (newState) {
			HOTween.To(transform, 1.0f, new TweenParms()
			           .Prop("localScale", new Vector3(0.8f, 0.8f, 1.0f))
			           .Loops(-1, LoopType.Yoyo)).Play();	
		}
		else {
			HOTween.Kill(transform);
		}
	}

	/// <summary>
	/// Var sign method for sign in task.
	/// </summary>
	private bool DetectSignInTask() {
		// Either a daily sign-in reward or a total sign-in reward is enough to pulse the icon.
		return TaskManager.GetInstance().IsShowSignInReward() || TaskManager.GetInstance().IsShowTotalSignInReward();
	}

	/// <summary>
	/// Same pulse and kill pattern as the newbie task icon, on signInTaskIcon.
	/// </summary>
	private void DoShowSignInTask(bool newState) {
		Transform transform = signInTaskIcon.transform;
		if (newState) {
			HOTween.To(transform, 1.0f, new TweenParms()
			           .Prop("localScale", new Vector3(0.8f, 0.8f, 1.0f))
			           .Loops(-1, LoopType.Yoyo)).Play();	
		}
		else {
			HOTween.Kill(transform);
		}
	}

	/// <summary>
	/// Var Detect Method for Vip Reward.
	/// </summary>
	private bool DetectVip() {
		// Asks whether a reward exists for the player's current vip level.
		return PlayerInfo.GetInstance().HasVipReward(PlayerInfo.GetInstance().GetVipLevel());
	}
	
	/// <summary>
	/// Same shine pattern as the task button, using vipTrans as the parent and lookup root.
	/// </summary>
	private void DoShowVip(bool newState) {
		if (newState) {
			GameObject gameObject = HTUtility.BuildPrefab(preShineAnimSprite, vipTrans);
			gameObject.name = "shine";
		}
		else {
			Transform cacheTransform = vipTrans.FindChild("shine");
			if (cacheTransform != null) {
				Destroy(cacheTransform.gameObject);
			}
		}
	}
}

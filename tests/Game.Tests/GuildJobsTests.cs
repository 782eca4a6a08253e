using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Guild administration, badge, territory and world GVG; budo's sixteen pirates and live matches;
// played from the ship as a player would.
public class GuildJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// The player leads (duty 0) the guild "Krakens" (23303): the guild panel's page of my guild.
	SocietyManagerController ToMyGuild()
	{
		run_.Reply(23303, "{\"sc\":0,\"id\":\"s1\",\"name\":\"Krakens\",\"fame\":1200,\"rank\":1,\"count\":1,\"maxCount\":30,\"societyDuty\":0,\"members\":[" +
			"{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"type\":0,\"level\":1,\"fame\":10}]}");
		run_.ToShip();
		Tap("SocietyButton");
		SocietyController society = Panel<SocietyController>("UISociety");
		SocietyManagerController mine = society.societyManagerPanel.GetComponent<SocietyManagerController>();
		StepUntil(() => society.societyManagerPanel.activeSelf && mine.societyName.text == "Krakens", 5, "my guild");
		return mine;
	}

	// G4 (notice, mail, log): the notice page shows the guild's notice (23307); the leader edits
	// it: the text typed is sent (23308) and, confirmed, shown on the page; a mail to the members
	// is written and sent (22103); the log page lists the guild's log (23313), as sent, newest first.
	[Fact]
	public void GuildNoticeMailAndLog()
	{
		run_.Reply(23307, "{\"sc\":0,\"notice\":\"Muster at noon\",\"sign\":\"a1\"}");
		run_.Reply(23308, "{\"sc\":0,\"sign\":\"a2\"}");
		run_.Reply(22103, "{\"sc\":0}");
		run_.Reply(23313, "{\"sc\":0,\"logs\":[{\"type\":2,\"name\":\"Rook\",\"fame\":40,\"createdAt\":1399995000},{\"type\":1,\"name\":\"Bess\",\"fame\":70,\"createdAt\":1399990000}]}");
		SocietyManagerController mine = ToMyGuild();
		Tap("btnNoticePage");
		StepUntil(() => mine.noticeContent.text == "Muster at noon", 5, "the notice");
		Assert.True(mine.noticePage.activeSelf);
		Assert.True(mine.btnNoticeEdit.activeSelf);

		Tap("btnNoticeEdit");
		SocietyEditNoticeController edit = Panel<SocietyEditNoticeController>("SocietyEditNoticePanel");
		Assert.Equal("Muster at noon", edit.contentUIInput.text);
		Type("contentUIInput", "Sail at dawn");
		Tap("SendButton");
		StepUntil(() => mine.noticeContent.text == "Sail at dawn", 5, "the notice updated");
		Assert.Contains("\"notice\":\"Sail at dawn\"", run_.Requests(23308).Single());
		StepUntil(() => edit == null, 5, "the editor closed");

		Tap("bntSend");
		SocietySendMsgController mail = Panel<SocietySendMsgController>("SocietySendMsgPanel");
		Assert.Contains("Krakens", mail.titleTrans.GetComponent<UILabel>().text);
		Type("contentUIInput", "All hands");
		Tap("SendButton");
		StepUntil(() => mail == null, 5, "the mail sent");
		Assert.Contains("\"content\":\"All hands\"", run_.Requests(22103).Single());

		Tap("btnLogPage");
		SocietyLogController log = mine.logPage.GetComponent<SocietyLogController>();
		StepUntil(() => log.container.transform.childCount == 2, 5, "the log");
		Assert.Equal(new[] { "society_log_quit_type_desc", "society_log_join_type_desc" },
			log.container.GetComponentsInChildren<UILabel>().Select(l => l.text));
		Assert.Contains("\"lastLogTime\":0", run_.Requests(23313).Single());
		run_.AssertCleanLog();
	}

	// G4 (administration): the edit panel lists the join applications (23314); one is agreed
	// (23305), one refused (23306), and the guild is asked again; the description tab shows the
	// guild's description (23316); a new one typed is sent on update (23317); with a rename card the guild is
	// renamed (23327).
	[Fact]
	public void GuildApplicationsDescriptionAndName()
	{
		run_.Reply(23314, "{\"sc\":0,\"members\":[{\"gpId\":\"8001\",\"name\":\"Bess\",\"level\":7,\"fame\":70,\"vipLevel\":2}," +
			"{\"gpId\":\"8002\",\"name\":\"Rook\",\"level\":4,\"fame\":40}]}");
		run_.Reply(23305, "{\"sc\":0}");
		run_.Reply(23306, "{\"sc\":0}");
		run_.Reply(23316, "{\"sc\":0,\"des\":\"We hunt\"}");
		run_.Reply(23317, "{\"sc\":0}");
		run_.Reply(23327, "{\"sc\":0,\"costInfo\":[{\"type\":10,\"num\":1}]}");
		run_.ReplyProfile("\"knapsacks\":[{\"type\":10,\"num\":1}]");
		SocietyManagerController mine = ToMyGuild();
		Tap("btnEdit");
		SocietyEditController edit = Panel<SocietyEditController>("SocietyEditPanel");
		SocietyAuditController audit = edit.GetComponentInChildren<SocietyAuditController>();
		StepUntil(() => audit.uiGrid.GetComponentsInChildren<SocietyJoinItemListController>().Length == 2, 5, "the applications");
		SocietyJoinItemListController[] rows = audit.uiGrid.GetComponentsInChildren<SocietyJoinItemListController>();
		Assert.Equal(new[] { "Bess 7 70 VIP2", "Rook 4 40 " }, rows.Select(r => r.lbName.text + " " + r.lbLv.text + " " + r.lbHonor.text + " " + r.lbVIP.text));

		int asked = run_.Requests(23303).Length;
		Tap("AgreeButton");
		StepUntil(() => audit.uiGrid.GetComponentsInChildren<SocietyJoinItemListController>().Length == 1, 5, "the application agreed");
		Tap("RefuseButton");
		StepUntil(() => audit.uiGrid.GetComponentsInChildren<SocietyJoinItemListController>().Length == 0, 5, "the applications answered");
		Assert.Contains("\"societyId\":\"s1\",\"applyGpId\":\"8001\"", run_.Requests(23305).Single());
		Assert.Contains("\"societyId\":\"s1\",\"applyGpId\":\"8002\"", run_.Requests(23306).Single());
		StepUntil(() => run_.Requests(23303).Length == asked + 2, 5, "the guild asked again");

		Tap("DescTab");
		SocietyDescribeController desc = edit.GetComponentInChildren<SocietyDescribeController>();
		StepUntil(() => desc.lbDesc.text == "We hunt", 5, "the description");
		Assert.Equal("Krakens", desc.lbNameTxt.text);
		Type("lbDesc", "Sail east");
		Tap("UpdateButton");
		StepUntil(() => run_.Requests(23317).Length == 1, 5, "the description sent");
		Assert.Contains("\"des\":\"Sail east\"", run_.Requests(23317)[0]);

		Tap("resetNameBtn");
		Type("NameInput", "Sea Wolves");
		Tap("ConfirmButton");
		StepUntil(() => desc.lbNameTxt.text == "Sea Wolves", 5, "the guild renamed");
		Assert.Contains("\"name\":\"Sea Wolves\",\"card\":1", run_.Requests(23327).Single());
		Assert.Equal("Sea Wolves", mine.societyName.text);
		run_.AssertCleanLog();
	}

	// G5: the badge panel (23321) shows the badge config's badges: a priced one locked, at its
	// price; the leader buys it (23322): the coins go, it unlocks and the button turns to apply;
	// applied (23323), it is the guild's badge.
	[Fact]
	public void GuildBadgeIsBoughtAndApplied()
	{
		run_.ReplyConfigs(Config("GameConfigSocietyBadge", "[{\"id\":3,\"currencyType\":1,\"currency\":300,\"countLimit\":5}]"));
		run_.ReplyProfile("\"coin\":1000,\"coinCapacity\":5000");
		run_.Reply(23321, "{\"sc\":0}");
		run_.Reply(23322, "{\"sc\":0,\"badgeId\":3}");
		run_.Reply(23323, "{\"sc\":0}");
		SocietyManagerController mine = ToMyGuild();
		Tap("btnSocietyLogo");
		SocietyLogoPanelController logos = Panel<SocietyLogoPanelController>("UISocietyLogoPanel");
		SocietyLogoContent badge = logos.container.GetComponentsInChildren<SocietyLogoContent>().Single();
		Assert.Equal(3, badge.GetId());
		Assert.True(badge.selectObj.activeSelf);
		Assert.True(badge.logoLock.gameObject.activeSelf);
		Assert.Equal(new[] { "300", "5", "society_logo_buy_tag" }, new[] { logos.labPrice.text, logos.labLeft.text, logos.labBtnName.text });

		Tap("btnApply");
		StepUntil(() => !badge.logoLock.gameObject.activeSelf, 5, "the badge bought");
		Assert.Contains("\"badgeId\":3", run_.Requests(23322).Single());
		Assert.Equal(700, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal("society_logo_apply_tag", logos.labBtnName.text);

		Tap("btnApply");
		StepUntil(() => SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID() == 3, 5, "the badge applied");
		Assert.Contains("\"badgeId\":3", run_.Requests(23323).Single());
		Assert.NotNull(mine.societyLogo.mainTexture);
		run_.AssertCleanLog();
	}

	// G9: the guild's activity page asks the GVG status (25009); in sign-up time its GVG entry
	// opens the GVG panel on the info tab (25010): last champion, its wins and area, the sign-ups;
	// the leader signs the guild up, confirmed (25000): the coins go, the count grows.
	[Fact]
	public void WorldGvgShowsInfoAndSignsUp()
	{
		run_.ReplyProfile("\"coin\":1000,\"coinCapacity\":5000");
		run_.Reply(25009, "{\"sc\":0,\"status\":2}");
		run_.Reply(25010, "{\"sc\":0,\"session\":4,\"isSignUp\":false,\"signUpCount\":8,\"isFightBegin\":false,\"timeInfo\":{}," +
			"\"championInfo\":{\"name\":\"Gulls\",\"logo\":3,\"16StrongerCount\":2,\"areaName\":\"North\",\"societyId\":\"s2\"}}");
		run_.Reply(25000, "{\"sc\":0,\"signUpCount\":9,\"costCoin\":300}");
		// A client of version 2.2 (220), where that page is the activity page (the shipped settings say 22).
		PlatformMetaData.Instance.versionCode = GlobalConfig.VERSION_CODE_22;
		SocietyManagerController mine = ToMyGuild();
		Tap("btnTerritoryPage");
		StepUntil(() => SocietyManager.GetInstance().GetCurGVGStatus() == (int)GvgStateType.apply, 5, "the GVG status");
		Assert.True(mine.territoryPage.activeSelf);
		Assert.True(mine.gvgObj.activeSelf);

		Tap("btnGVGEnter");
		SocietyGVGTabController gvg = Panel<SocietyGVGTabController>("SocietyGVGTabPanel");
		StepUntil(() => gvg.GetComponentInChildren<GVGInfoController>() != null, 5, "the info tab");
		GVGInfoController info = gvg.GetComponentInChildren<GVGInfoController>();
		StepUntil(() => info.applyNum.text == "8", 5, "the GVG info");
		Assert.Equal(new[] { "Gulls", "2", "North" }, new[] { info.nameLabel.text, info.enterTimeLabel.text, info.serivceNameLabel.text });
		Assert.Equal(4, GVGManager.GetInstance().GetCurrentSession());
		Assert.True(info.applyBtnObj.activeSelf);
		Assert.False(info.hasApplyObj.activeSelf);

		Tap("applyBtnObj");
		Tap("ConfirmButton");
		StepUntil(() => info.applyNum.text == "9", 5, "the sign-up");
		Assert.Contains("\"gpId\":\"7001\"", run_.Requests(25000).Single());
		Assert.Equal(700, PlayerInfo.GetInstance().GetCoin());
		Assert.False(info.applyBtnObj.activeSelf);
		Assert.True(info.hasApplyObj.activeSelf);
		run_.AssertCleanLog();
	}

	// G7: the territory tab opens the territory panel (23318): last ranks, base income, the
	// rewards left to take and the guild's chapters; a chapter's reward is taken (23319): the
	// coins come, the chapter shows taken, one reward fewer is left.
	[Fact]
	public void GuildTerritoryRewardIsTaken()
	{
		run_.ReplyConfigs(Config("GameConfigOccupyReward", "[{\"chapterId\":101,\"addCoin\":500}]"));
		run_.ReplyProfile("\"coin\":1000,\"coinCapacity\":5000");
		run_.Reply(23318, "{\"sc\":0,\"societyRank\":3,\"myRank\":5,\"myDevoteRank\":7,\"canOccupy\":0,\"availCount\":1,\"totalAvailCount\":2," +
			"\"nextTime\":2000000000,\"baseCount\":40,\"chapterIds\":[{\"chapterId\":101,\"received\":0}]}");
		run_.Reply(23319, "{\"sc\":0,\"addCoin\":500}");
		SocietyManagerController mine = ToMyGuild();
		Tap("btnTerritoryPage");
		SocietyTerritoryPanel territory = Panel<SocietyTerritoryPanel>("SocietyTerritoryPanel");
		StepUntil(() => territory.left.produceValue.text == "1/2", 5, "the territory");
		Assert.Equal(new[] { "3", "5", "7", "40", "1" }, new[] { territory.right.lastSocietyRankValue.text, territory.right.lastPersonRankValue.text,
			territory.right.lastPersonDevoteValue.text, territory.right.baseGetValue.text, territory.left.territoryCountValue.text });
		SocietyTerritoryItem chapter = territory.container.GetComponentsInChildren<SocietyTerritoryItem>().Single();
		Assert.True(chapter.rewardBtnObj.activeSelf);
		Assert.False(chapter.fetchedBtnObj.activeSelf);

		Tap("rewardBtnObj");
		StepUntil(() => chapter.fetchedBtnObj.activeSelf, 5, "the reward taken");
		Assert.Contains("\"chapterId\":101", run_.Requests(23319).Single());
		Assert.Equal(1500, PlayerInfo.GetInstance().GetCoin());
		Assert.False(chapter.rewardBtnObj.activeSelf);
		Assert.Equal("0/2", territory.left.produceValue.text);
		run_.AssertCleanLog();
	}

	// On the story map, the chapter of story 101, which the guild Gulls holds (21503); its room (21509) and
	// its polls (21504) answer as given.
	void ToTheChapterOfGulls(string room, string poll)
	{
		run_.ReplyConfigs(Config("GameConfigStoryBigMap", "[{\"chapterId\":100,\"name\":\"chapter_100\",\"mapX\":0,\"mapY\":0}]"),
			Config("GameConfigStorySmallMap", "[{\"chapterId\":100,\"storyId\":101,\"name\":\"story_101\",\"costPp\":50,\"mapX\":10,\"mapY\":20}]"),
			Config("GameConfigStoryEnemy", "[{\"enemyId\":1,\"storyId\":101,\"star\":3,\"order\":1}]"),
			Config("GameConfigOccupyReward", "[{\"chapterId\":100,\"addCoin\":500}]"));
		run_.ReplyProfile("\"storyId\":101");
		run_.Reply(21503, "{\"sc\":0,\"society\":{\"id\":\"s2\",\"name\":\"Gulls\",\"logo\":3,\"isKing\":true},\"canOccupy\":1}");
		run_.Reply(21509, room);
		run_.Reply(21504, poll);
		run_.ToShip();
		Tap("StoryButton");
		Tap("ChapterNode(Clone)");
		StepUntil(() => TranscriptManager.GetInstance().GetCurMapSocietyName() == "Gulls", 5, "the chapter's lord");
	}

	// G8: a story chapter's page asks who holds it (21503) and shows the lord guild; its occupy node
	// opens the occupation panel (21509): the lord's two members and the player's room; the second
	// member's detail is opened and closed; the player leads the room against the lord and fights (21505).
	[Fact]
	public void ChapterOccupationShowsTheLordAndFights()
	{
		string room = "{\"sc\":0,\"canOccupy\":1,\"lordSociety\":{\"id\":\"s2\",\"name\":\"Gulls\"},\"lordMembers\":[{\"gpId\":\"8001\",\"name\":\"Bess\",\"level\":7},{\"gpId\":\"8002\",\"name\":\"Rook\",\"level\":4}]," +
			"\"occupySociety\":{\"id\":\"s1\",\"name\":\"Krakens\"},\"occupyMembers\":[{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"level\":1}],\"roomId\":\"r9\",\"isFullyOccupy\":0,\"endTime\":1400000600}";
		run_.Reply(21505, "{\"sc\":0,\"battleLog\":{\"isWin\":1,\"log\":[{\"isWin\":1}]}}");
		ToTheChapterOfGulls(room, room);
		SocietyStoryOccupyNode node = (SocietyStoryOccupyNode)Panel<MapStoryController>("MapStoryController").occupyNode;
		Assert.Contains("\"chapterId\":100", run_.Requests(21503)[0]);
		Assert.True(node.kingViewObj.activeSelf && node.logoForSociety.gameObject.activeSelf && node.haloObj.activeSelf);

		Tap("nodeObj");
		UITabsComponent tabs = Panel<UITabsComponent>("OccupyTabPanel");
		StepUntil(() => tabs.tabs[0].controller != null && tabs.tabs[0].controller.transform.Find("btnObj").gameObject.activeSelf, 5, "the room built");
		Transform occupy = tabs.tabs[0].controller.transform;
		Assert.Contains("\"gpId\":\"7001\",\"chapterId\":100", run_.Requests(21509)[0]);
		Assert.Equal(new[] { "Gulls", "Krakens" }, new[] { Text(occupy.Find("societyName")), Text(occupy.Find("occupyName")) });
		Assert.Equal(new[] { "7", "4", "1" }, new[] { "LordSlot0", "LordSlot1", "OccupySlot0" }.Select(slot => occupy.Find(slot).GetComponentInChildren<SocietyOccupyPlayerItem>().detail.levelTxt.text));
		Assert.Equal("s1", SocietyManager.GetInstance().GetMySocietyId());

		Tap("SocietyOccupyPlayerItem(Clone)#2");
		UILabel level = null;
		StepUntil(() => (level = Find<UILabel>("SocietyMemberDetailPanel(Clone)/levelText")) != null, 5, "the member's detail");
		Assert.Equal("4", level.text);
		Tap("SocietyMemberDetailPanel(Clone)/CloseButton");
		StepUntil(() => level == null, 5, "the member's detail closed");

		Tap("SocietyOccupyPanel(Clone)/btnObj");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the fight");
		Assert.Contains("\"roomId\":\"r9\",\"chapterId\":100,\"societyId\":\"s2\"", run_.Requests(21505).Single());
		Assert.Equal(BattleSourceType.occupy, BattleManager.GetInstance().GetBattleParams().GetBattleType());
		Assert.Equal(SessionManager.Page.Occupy, SessionManager.GetInstance().GetPage());
		run_.AssertCleanLog();
	}

	// G8, an unheld chapter: the rooms (21509, 21504) name no lord guild; the regular polls go on, and
	// the player, who leads the room, fights (21505) with no lord guild named.
	[Fact]
	public void ChapterOccupationOfAnUnheldChapterKeepsPollingAndFights()
	{
		string room = "{\"sc\":0,\"canOccupy\":1,\"occupySociety\":{\"id\":\"s1\",\"name\":\"Krakens\"},\"occupyMembers\":[{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"level\":1}]," +
			"\"roomId\":\"r9\",\"isFullyOccupy\":0,\"endTime\":1400000600}";
		run_.Reply(21505, "{\"sc\":0,\"battleLog\":{\"isWin\":1,\"log\":[{\"isWin\":1}]}}");
		ToTheChapterOfGulls(room, room);
		Tap("nodeObj");
		StepUntil(() => run_.Requests(21504).Length == 1, 10, "a poll");
		StepFor(0.5);
		run_.AssertCleanLog();
		StepUntil(() => run_.Requests(21504).Length == 2, 10, "a second poll");

		Tap("SocietyOccupyPanel(Clone)/btnObj");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the fight");
		Assert.Contains("\"roomId\":\"r9\",\"chapterId\":100,\"societyId\":\"\"", run_.Requests(21505).Single());
		run_.AssertCleanLog();
	}

	// G8, a member's way: the player has joined a room that Anne leads (21509); a poll (21504) brings
	// the fight she started: a dialog says so, and its OK plays the fight.
	[Fact]
	public void ChapterOccupationMemberIsCalledToTheFight()
	{
		string room = "{\"sc\":0,\"canOccupy\":1,\"lordSociety\":{\"id\":\"s2\",\"name\":\"Gulls\"},\"lordMembers\":[{\"gpId\":\"8001\",\"name\":\"Bess\",\"level\":7}]," +
			"\"occupySociety\":{\"id\":\"s1\",\"name\":\"Krakens\"},\"occupyMembers\":[{\"gpId\":\"7002\",\"name\":\"Anne\",\"level\":3,\"order\":0},{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"level\":1,\"order\":1}]," +
			"\"roomId\":\"r9\",\"isFullyOccupy\":0,\"endTime\":1400000600";
		ToTheChapterOfGulls(room + "}", room + ",\"battleLog\":{\"isWin\":1,\"log\":[{\"isWin\":1}]}}");
		Tap("nodeObj");

		ConfirmDlg called = Panel<ConfirmDlg>("InfoDlg");
		Assert.Equal("society_occupy_fight_start", called.content.text);
		Assert.Contains("\"chapterId\":100,\"roomId\":\"r9\"", run_.Requests(21504).Single());
		Assert.NotEqual("OnBattle", Application.loadedLevelName);
		Tap("InfoDlg(Clone)/CloseButton");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the fight");
		Assert.Equal(BattleSourceType.occupy, BattleManager.GetInstance().GetBattleParams().GetBattleType());
		Assert.Equal(SessionManager.Page.Occupy, SessionManager.GetInstance().GetPage());
		Assert.Empty(run_.Requests(21505));
		run_.AssertCleanLog();
	}

	// The budo page opened from its cabin by a player of 1,000 coins, on the tab of that name.
	UITabsComponent BudoTab(string tab)
	{
		UITabsComponent budo = SocialJobsTests.ToBudo(run_, "\"coin\":1000,\"coinCapacity\":5000");
		Tap(tab);
		return budo;
	}

	// BU2: the sixteen pirates tab (24003) lists the pirates, the beaten one's button off, the
	// attempts left and wins, and the win boxes of the budo config: the one the wins reach is
	// opened (24006) and its coins come; the next box's detail shows its reward and is closed; a
	// pirate is challenged (24005), the fight plays and its result leads back to the pirates' tab.
	[Fact]
	public void SixteenPiratesBoxOpenedAndPirateChallenged()
	{
		const string coins100 = "\"[{\\\"type\\\":100001,\\\"num\\\":100}]\"";
		run_.ReplyConfigs(Config("GameConfigBudo", "[{\"operation\":3,\"type\":1,\"rewardInfo\":" + coins100 + ",\"costInfo\":\"0\"},{\"operation\":3,\"type\":3,\"rewardInfo\":" + coins100 + ",\"costInfo\":\"0\"}]"));
		run_.Reply(24003, "{\"sc\":0,\"session\":3,\"remainCount\":4,\"successCount\":1,\"pirateArray\":[" +
			"{\"gpId\":\"8009\",\"name\":\"Morgan\",\"level\":30,\"isWin\":1},{\"gpId\":\"8010\",\"name\":\"Anne\",\"level\":25,\"isWin\":0}]}");
		run_.Reply(24006, "{\"sc\":0,\"addCoin\":100}");
		run_.Reply(24005, "{\"sc\":0,\"isWin\":1,\"log\":[{\"isWin\":1}]}");
		SixteenPiratePanel sixteen = null;
		UITabsComponent budo = BudoTab("SixteenTab");
		StepUntil(() => (sixteen = budo.GetComponentInChildren<SixteenPiratePanel>()) != null
			&& sixteen.uiGrid.GetComponentsInChildren<SixteenPirateItem>().Length == 2, 5, "the pirates");
		SixteenPirateItem[] pirates = sixteen.uiGrid.GetComponentsInChildren<SixteenPirateItem>().OrderBy(p => p.name).ToArray();
		Assert.Equal(new[] { "25", "30" }, pirates.Select(p => p.lbLevel.text));
		Assert.Equal(new[] { true, false }, pirates.Select(p => p.sptBtnBG.transform.parent.collider.enabled));
		Assert.Equal(new[] { "today_remain_challenge_count", "challenge_success_count" }, new[] { sixteen.lbRemainCount.text, sixteen.lbSuccessCount.text }.Select(t => t.Split(' ')[0]));
		SixteenPiratelBoxItem[] boxes = sixteen.uiGridBox.GetComponentsInChildren<SixteenPiratelBoxItem>();
		Assert.Equal(new[] { true, false }, boxes.Select(b => b.sptBorder.gameObject.activeSelf));

		Tap("Box(Clone)");
		StepUntil(() => !boxes[0].sptBorder.gameObject.activeSelf, 5, "the box opened");
		Assert.Contains("\"boxId\":1", run_.Requests(24006).Single());
		Assert.Equal(1100, PlayerInfo.GetInstance().GetCoin());

		Tap("Box(Clone)#2");
		BudoBoxRewardDetailPanel detail = Panel<BudoBoxRewardDetailPanel>("BudoBoxRewardDetailPanel");
		Assert.Equal("x100", detail.uiTable.GetComponentInChildren<KnapsackListItemController>().numLabelTrans.GetComponent<UILabel>().text);
		Assert.False(detail.lbRecieve.gameObject.activeSelf);
		Tap("BudoBoxRewardDetailPanel(Clone)/CloseButton");
		StepUntil(() => detail == null, 5, "the box's detail closed");
		Assert.Single(run_.Requests(24006));

		Tap("0101Item(Clone)/ChallengeButton");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the fight");
		Assert.Contains("\"budoId\":\"8010\"", run_.Requests(24005).Single());
		Assert.Equal(BattleSourceType.budoChallenge, BattleManager.GetInstance().GetBattleParams().GetBattleType());
		Tap("WarPrizePanel(Clone)/BackButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<SixteenPiratePanel>("SixteenPiratePanel(Clone)") != null, 15, "back on the pirates' tab");
		run_.AssertCleanLog();
	}

	// BU3: the live tab (24012) shows the player's bets and the matches, newest first; in bet
	// time a side of an open match is bet on (24010): the bet count grows and the side shows the
	// bet; a finished match won by the side bet on gives its reward (24011); the page is closed.
	[Fact]
	public void BudoLiveBetAndRewardClaimed()
	{
		const string coins100 = "\"[{\\\"type\\\":100001,\\\"num\\\":100}]\"";
		run_.ReplyConfigs(Config("GameConfigBudo", "[{\"operation\":1,\"type\":1,\"rewardInfo\":" + coins100 + ",\"costInfo\":\"0\"}]"));
		string players = ",\"attack\":{\"gpId\":\"8009\",\"name\":\"Morgan\",\"level\":30,\"isWin\":1,\"betWin\":true,\"rewardInfo\":[{\"type\":100001,\"num\":100}]},\"defend\":{\"gpId\":\"8010\",\"name\":\"Anne\",\"level\":25}}";
		run_.Reply(24012, "{\"sc\":0,\"betTotalCount\":3,\"betWinCount\":2,\"betFailCount\":1,\"beginBetTime\":1399990000,\"endBetTime\":1400090000,\"betInfo\":[" +
			"{\"session\":3,\"budoType\":\"16\",\"groupNum\":1,\"isOver\":true,\"hasBet\":true,\"logId\":51" + players + "," +
			"{\"session\":3,\"budoType\":\"16\",\"groupNum\":2,\"isOver\":false,\"hasBet\":false,\"logId\":52" + players + "]}");
		run_.Reply(24010, "{\"sc\":0}");
		run_.Reply(24011, "{\"sc\":0,\"addCoin\":100}");
		BudoLiveController live = null;
		UITabsComponent budo = BudoTab("LiveTab");
		StepUntil(() => (live = budo.GetComponentInChildren<BudoLiveController>()) != null
			&& live.scroller.GetComponentsInChildren<LiveListItemController>().Length == 2, 5, "the matches");
		Assert.Equal(new[] { "3", "2" }, new[] { live.totalBetNum.text, live.successBetNum.text });
		StepFor(0.2);
		LiveListItemController[] matches = live.scroller.GetComponentsInChildren<LiveListItemController>();
		Assert.Equal(new[] { true, false }, matches.Select(m => m.leftView.betBtnObj.activeSelf));
		Assert.Equal(new[] { false, true }, matches.Select(m => m.leftView.rewarBtnObj.activeSelf));

		Tap("leftView/betBtnObj");
		StepUntil(() => live.totalBetNum.text == "4", 5, "the bet");
		Assert.Contains("\"budoCount\":1,\"betGpId\":\"8009\"", run_.Requests(24010).Single());
		Assert.True(matches[0].leftView.hasBetBtnObj.activeSelf);
		Assert.False(matches[0].rightView.betBtnObj.activeSelf);

		Tap("leftView/rewarBtnObj");
		StepUntil(() => matches[1].leftView.hasGetBtnObj.activeSelf, 5, "the reward");
		Assert.Contains("\"betGpId\":\"8009\"", run_.Requests(24011).Single());
		Assert.Equal(1100, PlayerInfo.GetInstance().GetCoin());
		Tap("BudoTabPanel(Clone)/CloseButton");
		StepUntil(() => UIManager.GetInstance().GetUICount() == 1, 5, "the budo page closed");
		run_.AssertCleanLog();
	}

	// The GVG panel of a 2.2 client (220) during the fights (25009: game), on its info tab,
	// once session 4 is known (25010).
	SocietyGVGTabController ToGvgInGame()
	{
		run_.Reply(25009, "{\"sc\":0,\"status\":3}");
		run_.Reply(25010, "{\"sc\":0,\"session\":4,\"isFightBegin\":true,\"timeInfo\":{}}");
		PlatformMetaData.Instance.versionCode = GlobalConfig.VERSION_CODE_22;
		SocietyManagerController mine = ToMyGuild();
		Tap("btnTerritoryPage");
		StepUntil(() => SocietyManager.GetInstance().GetCurGVGStatus() == (int)GvgStateType.game, 5, "the GVG status");
		Tap("btnGVGEnter");
		SocietyGVGTabController gvg = Panel<SocietyGVGTabController>("SocietyGVGTabPanel");
		StepUntil(() => GVGManager.GetInstance().GetCurrentSession() == 4, 5, "the GVG info");
		return gvg;
	}

	// G10: the GVG panel's live tab (25005) shows the bets and the matches, newest first; in bet
	// time the player bets on a guild, at the world GVG config's cost, confirmed (25002): the
	// coins go, the bet count grows; a finished match won by the guild bet on gives its reward
	// (25007).
	[Fact]
	public void WorldGvgLiveBetAndRewardClaimed()
	{
		run_.ReplyConfigs(Config("GameConfigWorldGvg", "[{\"type\":1,\"rewardInfo\":\"[{\\\"type\\\":100001,\\\"num\\\":100}]\",\"costInfo\":\"[{\\\"type\\\":100001,\\\"num\\\":50}]\"}]"));
		run_.ReplyProfile("\"coin\":1000,\"coinCapacity\":5000");
		string guilds = ",\"attack\":{\"societyId\":\"s1\",\"name\":\"Krakens\",\"isWin\":1,\"betWin\":true,\"rewardInfo\":[{\"type\":100001,\"num\":100}]},\"defend\":{\"societyId\":\"s2\",\"name\":\"Gulls\"}}";
		run_.Reply(25005, "{\"sc\":0,\"betTotalCount\":3,\"betWinCount\":2,\"betFailCount\":1,\"beginBetTime\":1399990000,\"endBetTime\":1400090000,\"betInfo\":[" +
			"{\"session\":4,\"worldGvgType\":\"16\",\"groupNum\":1,\"isOver\":true,\"hasBet\":true,\"logId\":61" + guilds + "," +
			"{\"session\":4,\"worldGvgType\":\"16\",\"groupNum\":2,\"isOver\":false,\"hasBet\":false,\"logId\":62" + guilds + "]}");
		run_.Reply(25002, "{\"sc\":0,\"costCoin\":50}");
		run_.Reply(25007, "{\"sc\":0,\"addCoin\":100}");
		SocietyGVGTabController gvg = ToGvgInGame();
		Tap("LiveTab");
		GVGLiveController live = null;
		StepUntil(() => (live = gvg.GetComponentInChildren<GVGLiveController>()) != null
			&& live.scroller.GetComponentsInChildren<GVGLiveItemController>().Length == 2, 5, "the matches");
		Assert.Equal(new[] { "3", "2" }, new[] { live.totalBetNum.text, live.successBetNum.text });
		StepFor(0.2);
		GVGLiveItemController[] matches = live.scroller.GetComponentsInChildren<GVGLiveItemController>();
		Assert.Equal(new[] { true, false }, matches.Select(m => m.leftView.betBtnObj.activeSelf));
		Assert.Equal(new[] { false, true }, matches.Select(m => m.leftView.rewarBtnObj.activeSelf));

		Tap("leftView/betBtnObj");
		Tap("ConfirmButton");
		StepUntil(() => live.totalBetNum.text == "4", 5, "the bet");
		Assert.Contains("\"worldGvgCount\":1,\"betSocietyId\":\"s1\"", run_.Requests(25002).Single());
		Assert.Equal(950, PlayerInfo.GetInstance().GetCoin());
		Assert.True(matches[0].leftView.hasBetBtnObj.activeSelf);

		Tap("leftView/rewarBtnObj");
		StepUntil(() => matches[1].leftView.hasGetBtnObj.activeSelf, 5, "the reward");
		Assert.Contains("\"betSocietyId\":\"s1\"", run_.Requests(25007).Single());
		Assert.Equal(1050, PlayerInfo.GetInstance().GetCoin());
		run_.AssertCleanLog();
	}

	// G10, a free stage: the world GVG config's cost is "0"; a guild is bet on with no dialog (25002).
	[Fact]
	public void WorldGvgLiveFreeBetIsSent()
	{
		run_.ReplyConfigs(Config("GameConfigWorldGvg", "[{\"type\":1,\"rewardInfo\":\"[{\\\"type\\\":100001,\\\"num\\\":100}]\",\"costInfo\":\"0\"}]"));
		run_.Reply(25005, "{\"sc\":0,\"betTotalCount\":3,\"betWinCount\":2,\"betFailCount\":1,\"beginBetTime\":1399990000,\"endBetTime\":1400090000,\"betInfo\":[" +
			"{\"session\":4,\"worldGvgType\":\"16\",\"groupNum\":2,\"isOver\":false,\"hasBet\":false,\"logId\":62,\"attack\":{\"societyId\":\"s1\",\"name\":\"Krakens\"},\"defend\":{\"societyId\":\"s2\",\"name\":\"Gulls\"}}]}");
		run_.Reply(25002, "{\"sc\":0}");
		SocietyGVGTabController gvg = ToGvgInGame();
		Tap("LiveTab");
		GVGLiveController live = null;
		StepUntil(() => (live = gvg.GetComponentInChildren<GVGLiveController>()) != null
			&& live.scroller.GetComponentsInChildren<GVGLiveItemController>().Length == 1, 5, "the match");
		StepFor(0.2);
		Tap("leftView/betBtnObj");
		StepFor(0.5);
		run_.AssertCleanLog();
		Assert.Contains("\"worldGvgCount\":1,\"betSocietyId\":\"s1\"", run_.Requests(25002).Single());
		StepUntil(() => live.totalBetNum.text == "4", 5, "the bet");
	}

	// BU3 (my matches): the my-matches tab (24008) lists the player's budo matches, won and lost,
	// and the reward they hold; the reward is claimed (24007): the coins come, the claim
	// button goes; the match is replayed (24009) and its result leads back to my matches.
	[Fact]
	public void BudoMyMatchesRewardClaimed()
	{
		run_.Reply(24008, "{\"sc\":0,\"currentSession\":3,\"rewardInfo\":[{\"type\":100001,\"num\":200}],\"logs\":[{\"session\":3,\"budoType\":\"16\",\"groupNum\":2," +
			"\"isAttack\":1,\"isWin\":1,\"currentTime\":1399990000,\"log\":81,\"myself\":{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"level\":1},\"enemy\":{\"gpId\":\"8010\",\"name\":\"Anne\",\"level\":25}}]}");
		run_.Reply(24007, "{\"sc\":0,\"addCoin\":200}");
		run_.Reply(24009, "{\"sc\":0,\"log\":\"[{\\\"isWin\\\":1}]\"}");
		BudoMyGamePanel mine = null;
		UITabsComponent budo = BudoTab("MyGameTab");
		StepUntil(() => (mine = budo.GetComponentInChildren<BudoMyGamePanel>()) != null
			&& mine.scroller.GetComponentsInChildren<BudoMyGameItem>().Length == 1, 5, "my matches");
		BudoMyGameItem match = mine.scroller.GetComponentInChildren<BudoMyGameItem>();
		Assert.Equal(new[] { "1", "25" }, new[] { match.left.lbLevel.text, match.right.lbLevel.text });
		Assert.StartsWith("[e9813a]Win", match.left.lbName.text);
		Assert.StartsWith("[686868]Lose", match.right.lbName.text);
		Assert.True(mine.btnReceiveObj.activeSelf);
		Assert.True(mine.htmlObj.activeSelf);

		Tap("ReceiveButton");
		StepUntil(() => !mine.btnReceiveObj.activeSelf, 5, "the reward claimed");
		Assert.Single(run_.Requests(24007));
		Assert.Equal(1200, PlayerInfo.GetInstance().GetCoin());

		Tap("ReplayButton");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the replay");
		Assert.Contains("\"logId\":81", run_.Requests(24009).Single());
		Assert.Equal(BattleSourceType.budoMyGameLog, BattleManager.GetInstance().GetBattleParams().GetBattleType());
		Tap("WarPrizePanel(Clone)/BackButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<BudoMyGamePanel>("BudoMyGamePanel(Clone)") != null, 15, "back on my matches");
		run_.AssertCleanLog();
	}

	// BU3 (my matches), a failed ask: the history (24008) fails once; back on the tab, it is asked again and shown.
	[Fact]
	public void BudoMyMatchesAskedAgainAfterAFailure()
	{
		run_.Reply(24008, "[{\"sc\":1},{\"sc\":0,\"currentSession\":3,\"logs\":[{\"session\":3,\"budoType\":\"16\",\"groupNum\":2," +
			"\"isAttack\":1,\"isWin\":1,\"currentTime\":1399990000,\"log\":81,\"myself\":{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"level\":1},\"enemy\":{\"gpId\":\"8010\",\"name\":\"Anne\",\"level\":25}}]}]");
		UITabsComponent budo = BudoTab("MyGameTab");
		StepUntil(() => run_.Requests(24008).Length == 1, 5, "the history asked");
		StepFor(0.5);
		Tap("LiveTab");
		Tap("MyGameTab");
		StepUntil(() => run_.Requests(24008).Length == 2, 5, "the history asked again");
		BudoMyGamePanel mine = null;
		StepUntil(() => (mine = budo.GetComponentInChildren<BudoMyGamePanel>()) != null
			&& mine.scroller.GetComponentsInChildren<BudoMyGameItem>().Length == 1, 5, "my matches");
		Assert.Equal("25", mine.scroller.GetComponentInChildren<BudoMyGameItem>().right.lbLevel.text);
	}

	// G10 (my guild): the GVG panel's my-guild tab (25008) lists the guild's matches of this
	// session with their reward; the reward is drawn (25006): the coins come, it shows drawn; the
	// match is replayed (25004), its result shows the guilds and leads back to the guild's matches.
	[Fact]
	public void WorldGvgMyGuildRewardDrawn()
	{
		run_.ReplyProfile("\"coin\":1000,\"coinCapacity\":5000");
		run_.Reply(25008, "{\"sc\":0,\"currentSession\":4,\"joinStatus\":true,\"logs\":[{\"session\":4,\"worldGvgType\":\"16\",\"groupNum\":1,\"isAttack\":1," +
			"\"isWin\":1,\"currentTime\":1399990000,\"log\":71,\"rewardInfo\":[{\"type\":100001,\"num\":300}],\"myself\":{\"name\":\"Krakens\"},\"enemy\":{\"name\":\"Gulls\"}}]}");
		run_.Reply(25006, "{\"sc\":0,\"addCoin\":300}");
		run_.Reply(25004, "{\"sc\":0,\"log\":\"[{\\\"isWin\\\":1,\\\"attack\\\":{\\\"ship\\\":{\\\"areaName\\\":\\\"North\\\",\\\"memberCount\\\":3,\\\"society\\\":{\\\"name\\\":\\\"Krakens\\\"}}}}]\"}");
		SocietyGVGTabController gvg = ToGvgInGame();
		Tap("MySocietyTab");
		GVGMySocietyController mine = null;
		StepUntil(() => (mine = gvg.GetComponentInChildren<GVGMySocietyController>()) != null
			&& mine.scroller.GetComponentsInChildren<GVGSocietyItem>().Length == 1, 5, "the guild's matches");
		GVGSocietyItem match = mine.scroller.GetComponentInChildren<GVGSocietyItem>();
		Assert.True(match.rewardObj.activeSelf);
		Assert.True(match.rewardBtnObj.activeSelf);
		Assert.False(match.hasRewardObj.activeSelf);

		Tap("RewardButton");
		StepUntil(() => match.hasRewardObj.activeSelf, 5, "the reward drawn");
		Assert.Contains("\"worldGvgCount\":1,\"logId\":71", run_.Requests(25006).Single());
		Assert.Equal(1300, PlayerInfo.GetInstance().GetCoin());
		Assert.False(match.rewardBtnObj.activeSelf);

		Tap("ReplayButton");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 10, "the replay");
		Assert.Contains("\"logId\":71", run_.Requests(25004).Single());
		GVGWarPrizeController prize = Panel<GVGWarPrizeController>("GVGWarPrizePanel");
		Assert.Equal("North•Krakens", prize.attackNameLab.text);
		Tap("GVGWarPrizePanel(Clone)/closeBtn");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<GVGMySocietyController>("GVGMySocietyPanel(Clone)") != null, 15, "back on the guild's matches");
		run_.AssertCleanLog();
	}
}

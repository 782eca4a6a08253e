using System;
using UnityEngine;
using Xunit;
using static GameRun;

// The ship's jobs as a player does them: cabins (build, collect, upgrade, the cabin's feature page),
// sailors and captain skills, the bar and the prison.
public class ShipJobsTests : IDisposable
{
	const string CABIN_CONFIGS =
		"{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"num_of_living_cabin\":[5,8],\"reset_player_skills_money_num\":20,\"first_book_type_exp\":100,\"first_book_type_money_num\":10}}},"
		+ "{\"configId\":\"GameConfigCabinName\",\"configVersion\":1,\"configMD5\":\"cabinname-1\",\"configContent\":{\"root\":["
		+ "{\"id\":1001,\"type\":101,\"name\":\"Quarters\",\"level\":1,\"functionName\":\"\"},"
		+ "{\"id\":2001,\"type\":201,\"name\":\"Bar\",\"level\":1,\"functionName\":\"\"},"
		+ "{\"id\":2002,\"type\":201,\"name\":\"Cheese\",\"level\":1,\"functionName\":\"\"}]}},"
		+ "{\"configId\":\"GameConfigCabin\",\"configVersion\":1,\"configMD5\":\"cabin-1\",\"configContent\":{\"root\":["
		+ "{\"type\":101,\"level\":3,\"costCoin\":100},{\"type\":101,\"level\":4,\"costCoin\":200,\"buildTime\":600},"
		+ "{\"type\":201,\"level\":1,\"businessProfitsAmount\":50,\"costCoin\":300,\"buildTime\":60,\"coinCapacity\":1000,\"militaryType1\":1,\"militaryValue1\":5},"
		+ "{\"type\":201,\"level\":2,\"businessProfitsAmount\":80,\"costCoin\":450,\"buildTime\":120,\"coinCapacity\":2000,\"militaryType1\":1,\"militaryValue1\":8}]}}";

	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// The shipped configs plus the cabins' and the given ones.
	void Configs(string more = "")
	{
		run_.ReplyConfigs(CABIN_CONFIGS + more);
	}

	// The player with coins, the living cabin and the given cabins and sailors.
	void Profile(string cabins, string sailors = "", int exp = 0)
	{
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"exp\":" + exp + ",\"coin\":500,\"coinCapacity\":10000,\"money\":100},"
			+ "\"cabins\":[{\"index\":0,\"state\":4}" + cabins + "],\"sailors\":[" + sailors + "]}");
	}

	// The shown object has a child of that name (a look that adds no child to a blank prefab).
	static bool HasChild(string name, string child)
	{
		GameObject go = GameObject.Find(name);
		for (int i = 0; go != null && i < go.transform.childCount; i++)
		{
			if (go.transform.GetChild(i).name == child)
			{
				return true;
			}
		}
		return false;
	}

	// A business cabin with coins ready gives them at a tap (21106); with nothing to collect the tap
	// opens its panel, whose feature button opens the cabin's page (the Bar cabin: the bar).
	[Fact]
	public void ABusinessCabinGivesItsCoinsThenShowsItsPanelAndFeaturePage()
	{
		Configs();
		Profile(",{\"index\":100,\"state\":4,\"cabinNameId\":2001,\"level\":1,\"profitsStatTime\":1}");
		run_.Reply(21106, "{\"sc\":0,\"addCoin\":120}");
		run_.StartToShip();
		Assert.IsType<BusinessCabinBehavior>(CabinManager.GetInstance().GetCabin(100));

		Tap("Business0");
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 620, 5, "the coins collected");
		// Just collected: the tap opens the cabin's panel, and its feature button the bar.
		Tap("Business0");
		StepUntil(() => Find<BusinessCabinController>("BusinessCabinPanel(Clone)") != null, 5, "the cabin's panel");
		Tap("ExtraButton");
		StepUntil(() => Find<BarController>("BarPanel(Clone)") != null, 5, "the bar");
		run_.AssertCleanLog();
	}

	// The first business slot is bought (21101), built, and finished by itself when the time is up
	// (21102): a working cabin, and the next slot open to buy.
	[Fact]
	public void AnEmptyBusinessSlotIsBuiltAndFinishes()
	{
		Configs();
		Profile("");
		run_.Reply(21101, "{\"sc\":0,\"cabinNameId\":2001,\"buildEndTime\":1400000001,\"costCoin\":300}");
		run_.Reply(21102, "{\"sc\":0,\"index\":100,\"state\":4,\"cabinNameId\":2001,\"level\":1}");
		run_.StartToShip();
		Assert.IsType<ClosedCabinBehavior>(CabinManager.GetInstance().GetCabin(100));

		Tap("Business0");
		StepUntil(() => CabinManager.GetInstance().GetCabin(100) is EmptyCabinBehavior, 5, "the cabin in building");
		Assert.Equal(200, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal(CabinState.building, (CabinState)PlayerInfo.GetInstance().GetCabinData(100).GetState());
		Assert.IsType<ClosedCabinBehavior>(CabinManager.GetInstance().GetCabin(101));
		StepUntil(() => CabinManager.GetInstance().GetCabin(100) is BusinessCabinBehavior, 10, "the cabin built");
		Assert.Equal(2001, PlayerInfo.GetInstance().GetCabinData(100).GetCabinNameId());
		Assert.False(PlayerInfo.GetInstance().IsBuilderBusy());
		run_.AssertCleanLog();
	}

	// From the cabin's panel the player upgrades it (21104): the price is paid and the cabin is
	// under works.
	[Fact]
	public void AWorkingCabinIsUpgradedFromItsPanel()
	{
		Configs();
		Profile(",{\"index\":100,\"state\":4,\"cabinNameId\":2001,\"level\":1,\"profitsStatTime\":1400000000}", "", 100);
		run_.Reply(21104, "{\"sc\":0,\"buildEndTime\":1400009999,\"costCoin\":450}");
		run_.StartToShip();

		Tap("Business0");
		StepUntil(() => Find<BusinessCabinController>("BusinessCabinPanel(Clone)") != null, 5, "the cabin's panel");
		Tap("UpgradeButton");
		StepUntil(() => CabinManager.GetInstance().GetCabin(100) is EmptyCabinBehavior, 5, "the cabin under works");
		Assert.Equal(50, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal(CabinState.upgrading, (CabinState)PlayerInfo.GetInstance().GetCabinData(100).GetState());
		Assert.Equal(1400009999, PlayerInfo.GetInstance().GetCabinData(100).GetBuildEndTime());
		run_.AssertCleanLog();
	}

	const string LIVING = "{\"index\":0,\"state\":4,\"cabinNameId\":1001,\"level\":3}";
	const string TWO_SAILORS = "{\"id\":501,\"name\":\"Jack\",\"icon\":1,\"star\":2,\"exp\":0,\"dreamWork\":2001},{\"id\":502,\"name\":\"Bess\",\"icon\":2,\"star\":3,\"exp\":0,\"dreamWork\":2001}";

	// The rows the sailor list shows, in order.
	static SailorListItemController[] SailorRows()
	{
		UIInfiniteScroller scroller = Find<SailorListController>("SailorListPanel(Clone)").scroller;
		var rows = new System.Collections.Generic.List<SailorListItemController>();
		for (int i = 0; i < scroller.transform.childCount; i++)
		{
			GameObject row = scroller.transform.GetChild(i).gameObject;
			if (row.activeSelf)
			{
				rows.Add(row.GetComponent<SailorListItemController>());
			}
		}
		return rows.ToArray();
	}

	// The living cabin opens the sailor roster: a row per sailor and a free bunk; the second sailor,
	// of 4 stars, needs the code shown on the second confirmation: cancelled, he stays; the code
	// read and typed, he is expelled (21217) and leaves the ship, the list and the quarters' count.
	[Fact]
	public void TheRosterListsTheSailorsAndExpelsOne()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[{\"id\":503,\"name\":\"Hawk\",\"icon\":1,\"star\":4,\"dreamWork\":2001},{\"id\":504,\"name\":\"Morgan\",\"icon\":2,\"star\":5,\"dreamWork\":2001}]}");
		run_.Reply(21217, "{\"sc\":0}");
		run_.StartToShip();

		Tap("Living0");
		StepUntil(() => Find<SailorListController>("SailorListPanel(Clone)") != null && SailorRows().Length == 3, 5, "the roster");
		SailorListItemController[] rows = SailorRows();
		// The best first, then a free bunk.
		Assert.Equal(504, rows[0].GetSailor().GetID());
		Assert.Equal(503, rows[1].GetSailor().GetID());
		Assert.True(rows[2].IsNoData());
		Tap("SailorListItem(Clone)/ExpelButton#2");
		Tap("UIConfirmPanel(Clone)/ConfirmButton");
		Tap("UIAuthConfirmPanel(Clone)/CancelButton");
		StepUntil(() => Find<UIAuthConfirmController>("UIAuthConfirmPanel(Clone)") == null, 5, "the code's panel closed");
		Assert.NotNull(PlayerInfo.GetInstance().GetCurShip().GetSailor(503));

		Tap("SailorListItem(Clone)/ExpelButton#2");
		Tap("UIConfirmPanel(Clone)/ConfirmButton");
		// The code, read as the console's ?NAME prints it (authCodeLabel = CODE).
		string read = Program.Read("UIAuthConfirmPanel(Clone)/authCodeLabel");
		string code = read.Substring(read.IndexOf(" = ") + 3).Trim();
		Assert.Equal(4, code.Length);
		Type("authUIInput", code);
		Tap("UIAuthConfirmPanel(Clone)/ConfirmButton");
		StepUntil(() => PlayerInfo.GetInstance().GetCurShip().GetSailorCount() == 1, 5, "the sailor expelled");
		Assert.Contains("\"id\":503", Assert.Single(run_.Requests(21217)));
		Assert.Null(PlayerInfo.GetInstance().GetCurShip().GetSailor(503));
		StepUntil(() => SailorRows().Length == 2, 5, "the roster without him");
		Assert.StartsWith(LanguageManager.GetInstance().GetText("cabin_living_capacity_intro") + "1/", Text(Find<SailorTabController>("SailorTabPanel(Clone)").capacityTxt));
		run_.AssertCleanLog();
	}

	const string BAR_SAILORS = "{\"sc\":0,\"nextRefreshTime\":0,\"sailors\":[{\"id\":601,\"name\":\"Rook\",\"icon\":1,\"star\":2,\"costCoin\":200,\"dreamWork\":2001},"
		+ "{\"id\":602,\"name\":\"Gull\",\"icon\":1,\"star\":1,\"costCoin\":100,\"dreamWork\":2001}]}";

	// The sailor in the bar's slot i.
	static SailorInfo BarSailor(int i)
	{
		return Find<BarController>("BarPanel(Clone)").transform.FindChild("SailorPanel" + i).GetComponent<BarSailorController>().GetSailor();
	}

	// The roster's free bunk leads to the bar (21201): its sailors are shown, one is recruited into
	// the living cabin (21204) for his price, a free refresh brings new faces (21209), and an
	// advanced one (21212) story sailors' tokens. The page's "?" shows its help.
	[Fact]
	public void TheBarIsReachedFromAFreeBunkAndASailorRecruited()
	{
		Configs(",{\"configId\":\"GameConfigWidgetHelper_en\",\"configVersion\":1,\"configMD5\":\"helper-1\",\"configContent\":{\"root\":"
			+ "[{\"key\":\"PAGE_BAR\",\"title\":\"Bar\",\"content\":[{\"title\":\"Recruit\",\"content\":\"Sailors wait here.\"}]}]}}");
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":500,\"coinCapacity\":10000,\"money\":100},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[]}");
		run_.Reply(21201, BAR_SAILORS);
		run_.Reply(21204, "{\"sc\":0,\"costCoin\":200,\"sailor\":{\"id\":601,\"name\":\"Rook\",\"icon\":1,\"star\":2,\"dreamWork\":2001}}");
		run_.Reply(21209, "{\"sc\":0,\"nextRefreshTime\":1400003600,\"sailors\":[{\"id\":603,\"name\":\"Hawk\",\"icon\":1,\"star\":2,\"costCoin\":150,\"dreamWork\":2001}]}");
		run_.Reply(21212, "{\"sc\":0,\"costMoney\":30,\"advanceRefreshBarCount\":1,\"rewardInfo\":[{\"type\":4,\"num\":2,\"data\":\"9001\"}]}");
		run_.StartToShip();

		Tap("Living0");
		StepUntil(() => Find<SailorListController>("SailorListPanel(Clone)") != null && SailorRows().Length == 1, 5, "the roster");
		Tap("NoData");
		Tap("BarButton");
		StepUntil(() => Find<BarController>("BarPanel(Clone)") != null && BarSailor(1) != null, 5, "the bar's sailors");
		Assert.Equal(601, BarSailor(0).GetID());
		Assert.Equal(602, BarSailor(1).GetID());

		Tap("SailorPanel0");
		StepUntil(() => PlayerInfo.GetInstance().GetCurShip().GetSailor(601) != null, 5, "the sailor recruited");
		Assert.Equal(300, PlayerInfo.GetInstance().GetCoin());
		StepUntil(() => BarSailor(0) == null, 5, "his slot emptied");

		Tap("RefreshButton");
		StepUntil(() => BarSailor(0) != null && BarSailor(0).GetID() == 603, 5, "the refreshed bar");
		Assert.Null(BarSailor(1));

		// The advanced refresh (21212) for money shows the sailor tokens won, one a slot.
		Tap("AdvancedRefreshButton");
		Tap("ConfirmButton");
		Transform result = Panel<BarAdvancedResultController>("BarAdvancedResultPanel").transform;
		Assert.Equal("x2", Text(result.Find("Token0/NumLabel")));
		Assert.Equal(1, result.Find("Token0/StarPoint").childCount);
		Assert.Equal("", Text(result.Find("Token1/NameLabel")));
		Assert.False(result.Find("Token1/IconSprite").gameObject.activeSelf);
		Assert.Equal(70, PlayerInfo.GetInstance().GetMoney());
		Assert.Equal(1, PlayerInfo.GetInstance().GetAdvancedRefreshBarTimes());
		Tap("BarAdvancedResultPanel(Clone)/CloseButton");

		Tap("WidgetHelperButton");
		Assert.Equal("[eea642]Bar[-]", Panel<WidgetHelperController>("WidgetHelperPanel").lbTitle.text);
		Tap("WidgetHelperPanel(Clone)/CloseButton");
		StepUntil(() => Find<WidgetHelperController>("WidgetHelperPanel(Clone)") == null, 5, "the help closed");
		run_.AssertCleanLog();
	}

	// The sailors the prison lists, in order.
	static long[] PrisonRows()
	{
		Transform grid = Find<PrisonController>("PrisonPanel(Clone)").uiGrid.transform;
		long[] ids = new long[grid.childCount];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = grid.GetChild(i).GetComponent<PrisonListItemController>().GetSailor().GetID();
		}
		return ids;
	}

	// The free bunk leads to the prison too (21202): the second captive is recruited from his detail
	// view (21216), and "free all" (21211) lets the low-star ones go while the 5-star one stays.
	[Fact]
	public void ThePrisonRecruitsACaptiveAndFreesTheRest()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":500,\"coinCapacity\":10000},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[]}");
		run_.Reply(21202, "{\"sc\":0,\"sailors\":[{\"id\":701,\"name\":\"Morgan\",\"icon\":1,\"star\":5,\"costCoin\":100,\"dreamWork\":2001},"
			+ "{\"id\":702,\"name\":\"Anne\",\"icon\":1,\"star\":1,\"dreamWork\":2001},{\"id\":703,\"name\":\"Finn\",\"icon\":1,\"star\":4,\"dreamWork\":2001}]}");
		run_.Reply(21216, "{\"sc\":0,\"costCoin\":100,\"sailor\":{\"id\":703,\"name\":\"Finn\",\"icon\":1,\"star\":4,\"dreamWork\":2001}}");
		run_.Reply(21211, "{\"sc\":0}");
		run_.StartToShip();

		Tap("Living0");
		StepUntil(() => Find<SailorListController>("SailorListPanel(Clone)") != null && SailorRows().Length == 1, 5, "the roster");
		Tap("NoData");
		Tap("PrisonButton");
		StepUntil(() => Find<PrisonController>("PrisonPanel(Clone)") != null && PrisonRows().Length == 3, 5, "the captives");
		// The best first.
		Assert.Equal(new long[] { 701, 703, 702 }, PrisonRows());

		Tap("PrisonListItem(Clone)#2");
		Tap("RecruitButton");
		StepUntil(() => PlayerInfo.GetInstance().GetCurShip().GetSailor(703) != null, 5, "the captive recruited");
		Assert.Contains("\"id\":703", Assert.Single(run_.Requests(21216)));
		Assert.Equal(400, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal(new long[] { 701, 702 }, PrisonRows());

		Tap("FreeAllButton");
		Tap("ConfirmButton");
		StepUntil(() => PrisonRows().Length == 1, 5, "the low-star captives freed");
		Assert.Equal(new long[] { 701 }, PrisonRows());
		run_.AssertCleanLog();
	}

	const string SKILL_CONFIGS =
		",{\"configId\":\"GameConfigSkill\",\"configVersion\":1,\"configMD5\":\"skill-1\",\"configContent\":{\"root\":["
		+ "{\"id\":1,\"name\":\"Broadside\",\"desc\":\"\"},{\"id\":2,\"name\":\"Boarding\",\"desc\":\"\"},{\"id\":3,\"name\":\"Grapeshot\",\"desc\":\"\"}]}},"
		+ "{\"configId\":\"GameConfigSkillLevel\",\"configVersion\":1,\"configMD5\":\"skilllevel-1\",\"configContent\":{\"root\":["
		+ "{\"id\":1,\"level\":1,\"data\":\"{}\"},{\"id\":2,\"level\":1,\"data\":\"{}\"},{\"id\":3,\"level\":1,\"data\":\"{}\"}]}}";

	// The skill in the panel's equipped slot i (1 to 6).
	static int SkillInSlot(int slot)
	{
		Transform panel = Find<SkillController>("SkillPanel(Clone)").transform;
		for (int i = 0; i < panel.childCount; i++)
		{
			SkillItem item = panel.GetChild(i).GetComponent<SkillItem>();
			if (panel.GetChild(i).name == "SkillItem(Clone)" && item.IsSelected() && item.GetIndex() == slot)
			{
				return item.GetID();
			}
		}
		return -1;
	}

	// The captain's skills open from the ship's panel with the equipped one in its slot; a paid
	// reset (21605) draws new skills and equips what the server chose.
	[Fact]
	public void TheCaptainsSkillsAreShownAndReset()
	{
		Configs(SKILL_CONFIGS);
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"money\":100,"
			+ "\"skills\":[1],\"selectedSkills\":[1]},\"cabins\":[" + LIVING + "],\"sailors\":[]}");
		run_.Reply(21605, "{\"sc\":0,\"skills\":[2,3],\"selectedSkills\":[3,2]}");
		run_.StartToShip();

		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship taking taps");
		Tap("SkillButton");
		StepUntil(() => Find<SkillController>("SkillPanel(Clone)") != null && SkillInSlot(1) >= 0, 5, "the skills");
		Assert.Equal(1, SkillInSlot(1));
		Assert.Equal(0, SkillInSlot(2));
		Tap("ResetButton");
		Tap("ConfirmButton");
		StepUntil(() => SkillInSlot(1) == 3, 5, "the new skills");
		Assert.Equal(2, SkillInSlot(2));
		Assert.Equal(new[] { 2, 3 }, PlayerInfo.GetInstance().GetSkills());
		Assert.Equal(80, PlayerInfo.GetInstance().GetMoney());
		run_.AssertCleanLog();
	}

	// The bell on the ship's head is rung (20013): its reward is paid and it shows its cooldown;
	// rung again during the cooldown (1052), nothing is paid.
	[Fact]
	public void TheShipsBellIsRungThenCoolsDown()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":500,\"coinCapacity\":10000,"
			+ "\"bellRecoverTime\":1399999990},\"cabins\":[" + LIVING + "],\"sailors\":[]}");
		run_.Reply(20013, "[{\"sc\":0,\"addCoin\":50,\"bellRecoverTime\":1400003600},{\"sc\":1052}]");
		run_.StartToShip();
		ShipHeadEvent bell = Find<ShipHeadEvent>("ShipHead(Clone)");
		StepUntil(() => !bell.lbTime.gameObject.activeSelf, 5, "the bell ready");

		Tap("ShipHead(Clone)");
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 550, 5, "the bell's reward");
		Assert.Equal(1400003600, PlayerInfo.GetInstance().GetBellRecoverTime());
		StepUntil(() => bell.lbTime.gameObject.activeSelf && bell.lbTime.text.StartsWith("00:59:"), 5, "the cooldown shown");
		Tap("ShipHead(Clone)");
		StepFor(1);
		Assert.Equal(550, PlayerInfo.GetInstance().GetCoin());
		Assert.True(bell.lbTime.gameObject.activeSelf);
		run_.AssertCleanLog();
	}

	// A business cabin's panel hires the second sailor of the crew's list into it (21218), then
	// fires him from the job (21207): he is back off duty.
	[Fact]
	public void ASailorIsHiredIntoACabinAndFired()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":500,\"coinCapacity\":10000},"
			+ "\"cabins\":[" + LIVING + ",{\"index\":100,\"state\":4,\"cabinNameId\":2001,\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[" + TWO_SAILORS + "]}");
		run_.Reply(21218, "{\"sc\":0}");
		run_.Reply(21207, "{\"sc\":0}");
		run_.StartToShip();
		CabinInfo cabin = PlayerInfo.GetInstance().GetCabinData(100);
		SailorInfo bess = PlayerInfo.GetInstance().GetCurShip().GetSailor(502);
		SailorInfo jack = PlayerInfo.GetInstance().GetCurShip().GetSailor(501);

		Tap("Business0");
		Tap("NoData");
		StepUntil(() => Find<CabinSailorListController>("CabinSailorListPanel(Clone)") != null, 5, "the crew to hire");
		Transform grid = Find<CabinSailorListController>("CabinSailorListPanel(Clone)").uiGrid.transform;
		Assert.Equal(2, grid.childCount);
		// The best first: Bess.
		Assert.Same(bess, grid.GetChild(0).GetComponent<CabinSailorListItemController>().GetSailor());
		Tap("CabinSailorListItem(Clone)#2");
		StepUntil(() => jack.IsWorking(), 5, "Jack at work");
		Assert.Equal(501, cabin.GetSailorId());
		Assert.False(bess.IsWorking());
		StepUntil(() => Find<CabinSailorListController>("CabinSailorListPanel(Clone)") == null, 5, "the list closed");

		Tap("ExpelButton");
		StepUntil(() => !jack.IsWorking(), 5, "Jack off duty");
		Assert.Empty(cabin.GetSailors());
		run_.AssertCleanLog();
	}

	const string SAILOR_LEVELS =
		",{\"configId\":\"GameConfigSailor\",\"configVersion\":1,\"configMD5\":\"sailor-1\",\"configContent\":{\"root\":["
		+ "{\"level\":1,\"star\":2,\"exp\":0,\"military\":10,\"business\":10},{\"level\":2,\"star\":2,\"exp\":100,\"military\":15,\"business\":12},"
		+ "{\"level\":3,\"star\":2,\"exp\":300,\"military\":20,\"business\":14},"
		+ "{\"level\":1,\"star\":4,\"exp\":0,\"military\":30,\"business\":30,\"trainMaxCount\":3},{\"level\":2,\"star\":4,\"exp\":200,\"military\":40,\"business\":40,\"trainMaxCount\":3}]}}";

	// The roster's upgrade tab levels its second sailor up; with no exp book the player pays money
	// after a confirmation (21203 with useMoney): the exp is added and the new level shown.
	[Fact]
	public void ASailorIsLevelledUpForMoney()
	{
		Configs(SAILOR_LEVELS);
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"exp\":100,\"money\":100},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[{\"id\":501,\"name\":\"Jack\",\"icon\":1,\"star\":2,\"exp\":0,\"dreamWork\":2001},"
			+ "{\"id\":503,\"name\":\"Hawk\",\"icon\":2,\"star\":4,\"exp\":0,\"dreamWork\":2001}]}");
		run_.Reply(21203, "{\"sc\":0,\"addSailorExp\":120,\"costMoney\":10}");
		run_.StartToShip();
		SailorInfo jack = PlayerInfo.GetInstance().GetCurShip().GetSailor(501);
		Assert.Equal(1, jack.GetLevel());

		Tap("Living0");
		// All its tabs loaded, the last one a few frames after the list.
		StepUntil(() => HasChild("SailorTabPanel(Clone)", "SailorWorkResetPanel(Clone)"), 5, "the roster's tabs");
		Tap("UpgradeTab");
		StepUntil(() => Find<SailorUpgradeController>("SailorUpgradePanel(Clone)") != null
			&& Find<SailorUpgradeController>("SailorUpgradePanel(Clone)").uiGrid.transform.childCount == 2, 5, "the upgrade tab");
		SailorUpgradeController tab = Find<SailorUpgradeController>("SailorUpgradePanel(Clone)");
		Tap("SailorUpgradeListItem(Clone)#2");
		Assert.Equal("1", tab.levelTrans.GetComponent<UILabel>().text);
		Tap("UpgradeAButton");
		Tap("ConfirmButton");
		StepUntil(() => jack.GetExp() == 120, 5, "the exp added");
		Assert.Contains("\"id\":501", Assert.Single(run_.Requests(21203)));
		Assert.Equal(2, jack.GetLevel());
		Assert.Equal("2", tab.levelTrans.GetComponent<UILabel>().text);
		Assert.Equal(90, PlayerInfo.GetInstance().GetMoney());
		run_.AssertCleanLog();
	}

	// The roster's training tab trains its second sailor, of 4 stars: a roll (21214, for his icon's tokens)
	// shows the bonus to come, and saving it (21215) adds it to him and counts the training.
	[Fact]
	public void ASailorIsTrainedAndTheRollSaved()
	{
		Configs(SAILOR_LEVELS);
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1},\"cabins\":[" + LIVING + "],"
			+ "\"sailors\":[{\"id\":503,\"name\":\"Hawk\",\"icon\":1,\"star\":4,\"exp\":0,\"dreamWork\":2001,\"prop\":{\"attack\":12,\"hp\":100}},"
			+ "{\"id\":504,\"name\":\"Morgan\",\"icon\":2,\"star\":4,\"exp\":200,\"dreamWork\":2001,\"prop\":{\"attack\":30,\"hp\":100}}]}");
		run_.Reply(21214, "{\"sc\":0,\"attack\":5}");
		run_.Reply(21215, "{\"sc\":0,\"trainCount\":1}");
		run_.StartToShip();
		SailorInfo hawk = PlayerInfo.GetInstance().GetCurShip().GetSailor(503);

		Tap("Living0");
		StepUntil(() => HasChild("SailorTabPanel(Clone)", "SailorWorkResetPanel(Clone)"), 5, "the roster's tabs");
		Tap("TrainTab");
		StepUntil(() => Find<SailorTrainController>("SailorTrainPanel(Clone)") != null
			&& Find<SailorTrainController>("SailorTrainPanel(Clone)").uiGrid.transform.childCount == 2, 5, "the training tab");
		SailorTrainController tab = Find<SailorTrainController>("SailorTrainPanel(Clone)");
		Tap("SailorTrainListItem(Clone)#2");
		Assert.Equal("12", tab.attackTrans.GetComponent<UILabel>().text);
		Tap("TrainButton");
		StepUntil(() => tab.attackTrans.GetComponent<UILabel>().text == "12 [8cc763]+5[-]", 5, "the roll shown");
		Assert.Equal(12, hawk.GetAttack());
		Tap("TrainButton");
		StepUntil(() => hawk.GetTrainCount() == 1, 5, "the training saved");
		Assert.Equal(17, hawk.GetAttack());
		Assert.Equal("17", tab.attackTrans.GetComponent<UILabel>().text);
		run_.AssertCleanLog();
	}

	// The roster's skill tab re-rolls its second sailor's skill with a free roll (21602 counts them,
	// 21603 rolls) and keeps the new one (21604).
	[Fact]
	public void ASailorsSkillIsRerolledAndKept()
	{
		Configs(SKILL_CONFIGS);
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1},\"cabins\":[" + LIVING + "],"
			+ "\"sailors\":[{\"id\":501,\"name\":\"Jack\",\"icon\":1,\"star\":2,\"skillId\":1,\"dreamWork\":2001},{\"id\":502,\"name\":\"Bess\",\"icon\":2,\"star\":3,\"skillId\":3,\"dreamWork\":2001}]}");
		run_.Reply(21602, "{\"sc\":0,\"freeRefresh\":1}");
		run_.Reply(21603, "{\"sc\":0,\"skillId\":2,\"freeRefresh\":0}");
		run_.Reply(21604, "{\"sc\":0}");
		run_.StartToShip();
		SailorInfo jack = PlayerInfo.GetInstance().GetCurShip().GetSailor(501);

		Tap("Living0");
		StepUntil(() => HasChild("SailorTabPanel(Clone)", "SailorWorkResetPanel(Clone)"), 5, "the roster's tabs");
		Tap("SkillTab");
		StepUntil(() => Find<SailorSkillResetController>("SailorSkillResetPanel(Clone)") != null
			&& Find<SailorSkillResetController>("SailorSkillResetPanel(Clone)").uiGrid.transform.childCount == 2
			&& PlayerInfo.GetInstance().GetRefreshSkillTimes() == 1, 5, "the skill tab");
		SailorSkillResetController tab = Find<SailorSkillResetController>("SailorSkillResetPanel(Clone)");
		Tap("SailorSmallListItem(Clone)#2");
		Assert.Equal("Broadside", tab.currentSkillNameTrans.GetComponent<UILabel>().text);
		Tap("SkillResetButton");
		StepUntil(() => tab.resetSkillNameTrans.GetComponent<UILabel>().text == "Boarding", 5, "the rolled skill");
		Assert.Equal(1, jack.GetSkillId());
		Tap("SkillSaveButton");
		StepUntil(() => jack.GetSkillId() == 2, 5, "the new skill kept");
		Assert.Equal("Boarding", tab.currentSkillNameTrans.GetComponent<UILabel>().text);
		run_.AssertCleanLog();
	}

	// The roster's work tab re-rolls its second sailor's ideal job with a card (21206) and keeps
	// the roll (21205).
	[Fact]
	public void ASailorsIdealJobIsRerolledWithACard()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"knapsacks\":[{\"type\":11,\"num\":2}]},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[" + TWO_SAILORS + "]}");
		run_.Reply(21206, "{\"sc\":0,\"dreamWorkId\":2002}");
		run_.Reply(21205, "{\"sc\":0}");
		run_.StartToShip();
		SailorInfo jack = PlayerInfo.GetInstance().GetCurShip().GetSailor(501);

		Tap("Living0");
		StepUntil(() => HasChild("SailorTabPanel(Clone)", "SailorWorkResetPanel(Clone)"), 5, "the roster's tabs");
		Tap("WorkTab");
		StepUntil(() => Find<SailorWorkResetController>("SailorWorkResetPanel(Clone)") != null
			&& Find<SailorWorkResetController>("SailorWorkResetPanel(Clone)").uiGrid.transform.childCount == 2, 5, "the work tab");
		SailorWorkResetController tab = Find<SailorWorkResetController>("SailorWorkResetPanel(Clone)");
		Tap("SailorWorkResetListItem(Clone)#2");
		string bar = tab.currentWorkNameTrans.GetComponent<UILabel>().text;
		Assert.Equal(jack.GetDreamWorkText(), bar);
		Tap("WorkResetButton");
		StepUntil(() => tab.resetWorkNameTrans.GetComponent<UILabel>().text != "", 5, "the rolled job");
		string cheese = tab.resetWorkNameTrans.GetComponent<UILabel>().text;
		Assert.NotEqual(bar, cheese);
		Assert.Equal(2001, jack.GetDreamWork());
		Tap("WorkSaveButton");
		StepUntil(() => jack.GetDreamWork() == 2002, 5, "the new ideal job kept");
		Assert.Equal(cheese, tab.currentWorkNameTrans.GetComponent<UILabel>().text);
		run_.AssertCleanLog();
	}

	// A cabin under construction opens its panel, where the player pays money to finish it at
	// once (21103): the price for the hour left, and the cabin at work.
	[Fact]
	public void ACabinUnderConstructionIsSpedUp()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"money\":100},"
			+ "\"cabins\":[" + LIVING + ",{\"index\":100,\"state\":2,\"cabinNameId\":2001,\"level\":1,\"buildEndTime\":1400003600}],\"sailors\":[]}");
		run_.Reply(21103, "{\"sc\":0,\"costMoney\":6}");
		run_.StartToShip();
		Assert.IsType<EmptyCabinBehavior>(CabinManager.GetInstance().GetCabin(100));
		Assert.Equal(1, PlayerInfo.GetInstance().GetBuildingCount());

		Tap("Business0");
		StepUntil(() => Find<BusinessCabinController>("BusinessCabinPanel(Clone)") != null, 5, "the cabin's panel");
		Tap("SpeedUpButton");
		Tap("ConfirmButton");
		StepUntil(() => CabinManager.GetInstance().GetCabin(100) is BusinessCabinBehavior, 5, "the cabin at work");
		Assert.Equal(94, PlayerInfo.GetInstance().GetMoney());
		Assert.Equal(0, PlayerInfo.GetInstance().GetBuildingCount());
		run_.AssertCleanLog();
	}

	const string MILITARY_CONFIGS =
		",{\"configId\":\"GameConfigCabinName\",\"configVersion\":2,\"configMD5\":\"cabinname-2\",\"configContent\":{\"root\":["
		+ "{\"id\":1001,\"type\":101,\"name\":\"Quarters\",\"level\":1},{\"id\":3001,\"type\":301,\"name\":\"Gunnery\",\"level\":1},"
		+ "{\"id\":3002,\"type\":302,\"name\":\"Armory\",\"level\":1}]}},"
		+ "{\"configId\":\"GameConfigCabin\",\"configVersion\":2,\"configMD5\":\"cabin-2\",\"configContent\":{\"root\":["
		+ "{\"type\":301,\"level\":1,\"costCoin\":300,\"rebuildCostMoney\":20,\"militaryType1\":1,\"militaryValue1\":10},"
		+ "{\"type\":301,\"level\":2,\"costCoin\":600,\"rebuildCostMoney\":20,\"militaryType1\":1,\"militaryValue1\":15},"
		+ "{\"type\":302,\"level\":1,\"costCoin\":300,\"rebuildCostMoney\":20,\"militaryType1\":2,\"militaryValue1\":8},"
		+ "{\"type\":302,\"level\":2,\"costCoin\":600,\"rebuildCostMoney\":20,\"militaryType1\":2,\"militaryValue1\":12}]}}";

	// A military cabin's panel re-purposes it: the list offers the other kinds, and the chosen one
	// is rebuilt for money (21105), the cabin taking its new kind.
	[Fact]
	public void AMilitaryCabinIsRepurposed()
	{
		Configs(MILITARY_CONFIGS);
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"money\":100},"
			+ "\"cabins\":[" + LIVING + ",{\"index\":200,\"state\":4,\"cabinNameId\":3001,\"level\":1}],\"sailors\":[]}");
		run_.Reply(21105, "{\"sc\":0,\"index\":200,\"state\":4,\"cabinNameId\":3002,\"level\":1,\"costMoney\":20}");
		run_.StartToShip();
		CabinBehavior old = CabinManager.GetInstance().GetCabin(200);
		Assert.IsType<MilitaryCabinBehavior>(old);

		Tap("Military0");
		StepUntil(() => Find<MilitaryCabinController>("MilitaryCabinPanel(Clone)") != null, 5, "the cabin's panel");
		Tap("RebuildButton");
		StepUntil(() => Find<CabinBuildListController>("CabinBuildListPanel(Clone)") != null, 5, "the kinds to choose");
		Transform grid = Find<CabinBuildListController>("CabinBuildListPanel(Clone)").uiGrid.transform;
		// Only the other kind is offered.
		Assert.Equal(1, grid.childCount);
		Tap("CabinBuildListItem(Clone)");
		StepUntil(() => PlayerInfo.GetInstance().GetCabinData(200).GetCabinNameId() == 3002, 5, "the cabin rebuilt");
		Assert.Equal(80, PlayerInfo.GetInstance().GetMoney());
		// The ship shows the cabin anew.
		Assert.NotSame(old, CabinManager.GetInstance().GetCabin(200));
		Assert.IsType<MilitaryCabinBehavior>(CabinManager.GetInstance().GetCabin(200));
		run_.AssertCleanLog();
	}

	// The roster's expand button enlarges the living cabin: the expansion's price is confirmed
	// and paid (21107), and the cabin is under works.
	[Fact]
	public void TheLivingCabinIsExpanded()
	{
		Configs();
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":500,\"coinCapacity\":10000},"
			+ "\"cabins\":[" + LIVING + "],\"sailors\":[]}");
		run_.Reply(21107, "{\"sc\":0,\"buildEndTime\":1400000600,\"costCoin\":200}");
		run_.StartToShip();

		Tap("Living0");
		StepUntil(() => HasChild("SailorTabPanel(Clone)", "SailorWorkResetPanel(Clone)"), 5, "the roster's tabs");
		SailorTabController roster = Find<SailorTabController>("SailorTabPanel(Clone)");
		Assert.True(roster.upgradeBtnTrans_.gameObject.activeSelf);
		Tap("ExpandButton");
		Tap("ConfirmButton");
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 300, 5, "the expansion paid");
		CabinInfo living = PlayerInfo.GetInstance().GetCabinData(0);
		Assert.Equal(CabinState.upgrading, (CabinState)living.GetState());
		Assert.Equal(1400000600, living.GetBuildEndTime());
		Assert.IsType<EmptyCabinBehavior>(CabinManager.GetInstance().GetCabin(0));
		Assert.True(roster.speedUpBtnTrans_.gameObject.activeSelf);
		run_.AssertCleanLog();
	}

	// The shipped player, of level 2, with the shipped configs: the first military slot lists
	// the kinds to build, the second is bought (21101), built (21102), and upgraded from its panel
	// (21104).
	[Fact]
	public void AMilitarySlotIsBuiltAndUpgradedWithTheShippedData()
	{
		run_.Reply(20004, System.IO.File.ReadAllText(System.IO.Path.Combine(run_.DataDir, "20004.json")).Replace("\"exp\":40", "\"exp\":100"));
		run_.Reply(21101, "{\"sc\":0,\"cabinNameId\":3002,\"buildEndTime\":1400000001,\"costCoin\":300}");
		run_.Reply(21102, "{\"sc\":0,\"index\":200,\"state\":4,\"cabinNameId\":3002,\"level\":1}");
		run_.Reply(21104, "{\"sc\":0,\"buildEndTime\":1400009999,\"costCoin\":400}");
		run_.StartToShip();

		Tap("Military0");
		Assert.Equal(2, Panel<CabinBuildListController>("CabinBuildListPanel").uiGrid.transform.childCount);
		Tap("CabinBuildListItem(Clone)#2");
		StepUntil(() => CabinManager.GetInstance().GetCabin(200) is EmptyCabinBehavior, 5, "the cabin in building");
		Assert.Equal(1, run_.RequestCount(21101, "\"cabinNameId\":3002"));
		StepUntil(() => CabinManager.GetInstance().GetCabin(200) is MilitaryCabinBehavior, 10, "the cabin built");

		Tap("Military0");
		Tap("UpgradeButton");
		StepUntil(() => CabinManager.GetInstance().GetCabin(200) is EmptyCabinBehavior, 5, "the cabin under works");
		Assert.Equal(CabinState.upgrading, (CabinState)PlayerInfo.GetInstance().GetCabinData(200).GetState());
		Assert.Equal(500, PlayerInfo.GetInstance().GetCoin());
		run_.AssertCleanLog();
	}

	// In the shipped area (version 260) the divine cabin's feature button opens the divine page.
	[Fact]
	public void TheDivineCabinOpensItsPage()
	{
		Profile(",{\"index\":100,\"state\":4,\"cabinNameId\":2013,\"level\":1,\"profitsStatTime\":1400000000}");
		run_.StartToShip();

		Tap("Business0");
		Tap("ExtraButton");
		Panel<DivineController>("DivinePanel");
		run_.AssertCleanLog();
	}

	// On board with a shield of a day, an hour and a minute left (tc + 90061, and half a minute for the
	// boarding's seconds), the HUD's shield timer counts the day in its hours: "25:01".
	[Fact]
	public void TheHudsShieldTimerCountsTheDaysInItsHours()
	{
		run_.ReplyProfile("\"shieldTime\":1400090091");
		BaseUIPanelController ship = run_.ToShip();

		PlayerInfoController hud = ship.GetComponent<PlayerInfoController>();
		Assert.Equal(LanguageManager.GetInstance().GetText("light_tip_fame_name") + "25:01", Text(hud.shieldTimeTrans));
		run_.AssertCleanLog();
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// More jobs of the start screen and of the ship: switching server and account, diamonds to coins
// and the gain toasts, the level-up (and the rating question) after a sweep, the profile's battle
// statistics, the sailor tokens and the sailor catalogue.
public class MoreJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// The last request of that code the server got, as the run's log shows it.
	string Request(int code)
	{
		return run_.Requests(code).LastOrDefault();
	}

	// The suit sailed (1, no bonus), which a player's battle strength reads.
	const string SUIT =
		"{\"configId\":\"GameConfigSuit\",\"configVersion\":1,\"configMD5\":\"suit-1\",\"configContent\":{\"root\":[{\"id\":1,\"addRate\":\"{}\",\"sailorAddRate\":\"{}\"}]}}";

	// One chapter (100) with one stage (101) against one enemy.
	const string STORY_CONFIGS =
		"{\"configId\":\"GameConfigStoryBigMap\",\"configVersion\":1,\"configMD5\":\"bigmap-1\",\"configContent\":{\"root\":[{\"chapterId\":100,\"name\":\"chapter_100\",\"mapX\":0,\"mapY\":0}]}}," +
		"{\"configId\":\"GameConfigStorySmallMap\",\"configVersion\":1,\"configMD5\":\"smallmap-1\",\"configContent\":{\"root\":[{\"chapterId\":100,\"storyId\":101,\"name\":\"story_101\",\"desc\":\"story_101_desc\",\"costPp\":50,\"mapX\":10,\"mapY\":20}]}}," +
		"{\"configId\":\"GameConfigStoryEnemy\",\"configVersion\":1,\"configMD5\":\"enemy-1\",\"configContent\":{\"root\":[{\"enemyId\":1,\"storyId\":101,\"star\":3,\"order\":1}]}}," + SUIT;

	// The shipped configs with the given ones added.
	void Configs(string shipped, string more)
	{
		shipped = shipped.TrimEnd();
		run_.Reply(20000, shipped.Substring(0, shipped.LastIndexOf(']')) + "," + more + "]}");
	}

	string ShippedConfigs()
	{
		return File.ReadAllText(Path.Combine(run_.DataDir, "20000.json"));
	}

	// The shipped configs with a business cabin kind of the model table (2010 Club, 2011 Library) and its levels 1 and 2.
	string ConfigsWithCabin(int id, string name)
	{
		const string EMPTY = "\"configVersion\":1,\"configMD5\":\"c0d81d9c44b0a44f651486aaf13d9d51\",\"configContent\":{\"root\":[]}}";
		return ShippedConfigs().Replace("{\"configId\":\"GameConfigCabinName\"," + EMPTY, Config("GameConfigCabinName", "[{\"id\":" + id + ",\"type\":201,\"name\":\"" + name + "\",\"level\":1}]"))
			.Replace("{\"configId\":\"GameConfigCabin\"," + EMPTY, Config("GameConfigCabin", "[{\"type\":201,\"level\":1},{\"type\":201,\"level\":2}]"));
	}

	// The cabin of the first business slot, where the player has nothing to collect, opens its page.
	static void OpenCabinPage()
	{
		Tap("Business0");
		Tap("ExtraButton");
	}

	// S3: "switch server" lists the areas (300 again) with their status, the current one marked; a
	// row tapped makes that server current, and the player enters on it (20004 with its area).
	[Fact]
	public void AnotherServerIsChosenAndEntered()
	{
		run_.Reply(300, "{\"sc\":0,\"areaList\":[{\"areaId\":1,\"areaName\":\"Harbour\",\"status\":1,\"host\":\"127.0.0.1\",\"port\":" + run_.server_.Port
			+ ",\"version\":22},{\"areaId\":2,\"areaName\":\"Reef\",\"status\":2,\"host\":\"127.0.0.1\",\"port\":" + run_.server_.Port + ",\"version\":22}]}");
		EnterGamePanelUI start = run_.StartToLoginScreen();
		Tap("ServerSwitchButton");
		StepUntil(() => Find<SelectServerController>("SelectServerPanel(Clone)") != null, 5, "the server list");
		SelectServerController list = Find<SelectServerController>("SelectServerPanel(Clone)");
		StepUntil(() => list.serverGrid.transform.childCount == 2, 5, "the servers listed");
		Transform harbour = list.serverGrid.transform.GetChild(0);
		Transform reef = list.serverGrid.transform.GetChild(1);
		Assert.Equal("2", reef.name);
		Assert.Equal("Harbour", Text(harbour.Find("Name")));
		Assert.Equal("Busy", Text(reef.Find("Status")));
		Assert.True(harbour.Find("Select").gameObject.activeSelf);
		Assert.False(reef.Find("Select").gameObject.activeSelf);

		Tap("Grid/2");
		StepUntil(() => Find<SelectServerController>("SelectServerPanel(Clone)") == null, 5, "the list closed");
		Assert.Equal(2, SessionManager.GetInstance().GetCurrentServerId());
		run_.SignInByQuickPlay(start);
		TapEnter(start);
		StepUntil(() => Application.loadedLevelName == "ShipInside", 15, "the ship");
		Assert.Contains("\"areaId\":2", Request(20004));
		run_.AssertCleanLog();
	}

	// S2, S4: "switch account" after a quick play opens the sign-in again; the player signs in with
	// Facebook (450 with the Facebook account) and enters as that account.
	[Fact]
	public void TheAccountIsSwitchedToFacebook()
	{
		run_.Reply(450, "[{\"sc\":0,\"uid\":\"20417\",\"thirdUinId\":\"\"},{\"sc\":0,\"uid\":\"30001\",\"thirdUinId\":\"1000001\"}]");
		EnterGamePanelUI start = run_.StartToLoginScreen();
		run_.SignInByQuickPlay(start);

		Tap("AccountSwitchButton");
		Tap("FacebookButton");
		StepUntil(() => SessionManager.GetInstance().GetLoginId() == "30001" && LoginManager.GetInstance().IsIdleState(), 5, "the Facebook sign-in");
		Assert.Contains("\"account\":\"1000001\",\"accountType\":" + AccountType.Facebook, Request(450));
		Assert.Equal(AccountType.Facebook, SessionManager.GetInstance().GetAccountType());
		StepUntil(() => GameObject.Find("GarvofenLoginPanel(Clone)") == null, 5, "the sign-in panel closed");

		TapEnter(start);
		StepUntil(() => Application.loadedLevelName == "ShipInside", 15, "the ship");
		Assert.Contains("\"loginId\":\"30001\"", Request(20004));
		run_.AssertCleanLog();
	}

	// S5: on the VelneVia platform a quick-play guest who tries to pay in the shop is asked to bind
	// an account instead ("bind" with no account asks for one); signing up there (401) binds the guest to it (451) and saves it as the session's.
	[Fact]
	public void AGuestWhoPaysBindsASignedUpAccount()
	{
		PlatformMetaData.Instance.platformType = PlatformType.VelneVia;
		PlatformMetaData.Instance.channelType = ChannelType.velnevia_tw;
		run_.Reply(304, "{\"sc\":0,\"openSocial\":1}");
		run_.Reply(301, "{\"sc\":0,\"goods\":[{\"id\":5,\"name\":\"Chest\",\"desc\":\"\",\"price\":150,\"money\":100,\"icon\":1,\"iapId\":\"gem100\"}]}");
		EnterGamePanelUI start = run_.StartToLoginScreen();
		TapEnter(start);
		Tap("QuickGameButton");
		StepUntil(() => SessionManager.GetInstance().HasLoginId() && LoginManager.GetInstance().IsIdleState(), 5, "the quick sign-in");
		Assert.Equal(AccountType.QuickGame, SessionManager.GetInstance().GetAccountType());
		string guest = SessionManager.GetInstance().GetLoginId();
		TapEnter(start);
		StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 15, "the ship");
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");

		Tap("ShopButton");
		ShopController shop = Panel<ShopController>("ShopPanel");
		StepUntil(() => shop.uiTable.GetComponentsInChildren<ShopItemController>().Length == 1, 5, "the goods row");
		Tap("ShopItem(Clone)");
		Panel<VelneViaLoginBindingController>("VelneViaLoginBindingPanel");
		// "bind" with the account left empty (its hint shown) asks for it and sends nothing.
		Type("PasswordInput", "anchor77");
		Tap("LoginButton");
		Assert.Equal("dialog_input_email_need_notify", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
		StepFor(1);
		Assert.Empty(run_.Requests(401));
		Tap("SignUpButton");
		StepUntil(() => Find<VelneViaLoginBindingController>("VelneViaLoginBindingPanel(Clone)") == null, 5, "the binding panel closed");
		Type("AccountInput", "finn@sea.test");
		Type("PasswordInput", "anchor77");
		Type("ConfirmInput", "anchor77");
		Tap("SignUpButton");
		StepUntil(() => Find<VelneViaSignUpBindingController>("VelneViaSignUpBindingPanel(Clone)") == null, 5, "the account bound");
		Assert.Contains("\"account\":\"finn@sea.test\",\"password\":\"anchor77\",\"accountType\":" + AccountType.Velnevia, Request(401));
		Assert.Contains("\"uid\":\"" + guest + "\",\"account\":\"finn@sea.test\",\"accountType\":" + AccountType.Velnevia, Request(451));
		Assert.Equal("50001", PlayerPrefs.GetString("session_login_id"));
		Assert.Equal("finn@sea.test", PlayerPrefs.GetString("session_login_name"));
		Assert.Equal(AccountType.Velnevia, PlayerPrefs.GetInt("session_account_type"));
		Assert.Equal("finn@sea.test", PlayerPrefs.GetString("velnevia_user_name"));
		Assert.DoesNotContain("[MobileAndroidSDK] VelneViaPay", run_.LogLines());

		// Bound, the player pays for the row through the platform.
		Tap("ShopItem(Clone)");
		StepFor(0.5);
		Assert.Contains("[MobileAndroidSDK] VelneViaPay", run_.LogLines());
		run_.AssertCleanLog();
	}

	// The gain toast shown, if any.
	static string Toast()
	{
		CurrencyTipController tip = Find<CurrencyTipController>("CurrencyTipPanel(Clone)");
		return tip != null ? tip.labelSprite.text : null;
	}

	// P7, BG1: the ship's diamonds-to-coins panel shows the exchanges left; one exchange (20006)
	// pays the coins for the diamonds, toasted, and counts down; with none left it asks nothing.
	[Fact]
	public void DiamondsAreExchangedForCoins()
	{
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"money\":100,\"coin\":100,\"coinCapacity\":10000,\"buyCoinTimes\":1},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
		run_.Reply(20006, "{\"sc\":0,\"buyTimes\":0,\"costMoney\":10,\"addCoin\":500}");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");

		Tap("MoneyToCoinButton");
		MoneyToCoinController panel = Panel<MoneyToCoinController>("MoneyToCoinPanel");
		Assert.StartsWith("1/", Text(panel.timesLabelTrans).Split(' ').Last());
		Tap("ExchangeButton");
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 600, 5, "the coins paid");
		Assert.Equal(90, PlayerInfo.GetInstance().GetMoney());
		Assert.StartsWith("0/", Text(panel.timesLabelTrans).Split(' ').Last());
		// BG1: the gains and costs are toasted one after the other, then the toasts go.
		StepUntil(() => Toast() == "+ 500", 5, "the coins' toast");
		StepUntil(() => Toast() == "- 10", 5, "the diamonds' toast");
		StepUntil(() => Toast() == null, 5, "the toasts gone");

		Tap("ExchangeButton");
		StepFor(1);
		Assert.Single(run_.LogLines(), l => l.StartsWith("-> {\"code\":20006,"));
		Assert.Equal(600, PlayerInfo.GetInstance().GetCoin());
		run_.AssertCleanLog();
	}

	// BG7, BG1: a sweep of a cleared stage (21502) whose exp crosses level 2 makes the player level
	// up: the profile is synced again (20004), the dialogs queue, and the level-up panel shows the
	// new level and the power before and after.
	[Fact]
	public void ASweepThatLevelsThePlayerUpShowsTheLevelUp()
	{
		Configs(ShippedConfigs(), STORY_CONFIGS + ",{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"app_rate_levels\":[2]}}}");
		run_.Reply(304, "{\"sc\":0,\"openSocial\":1}");
		run_.Reply(22800, "{\"sc\":0}");
		string profile = "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"storyId\":102,\"money\":100,\"coin\":100,\"coinCapacity\":10000,";
		run_.Reply(20004, "[" + profile + "\"level\":1,\"exp\":0,\"pp\":60},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]},"
			+ profile + "\"level\":2,\"exp\":120,\"pp\":30},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}]");
		run_.Reply(21502, "{\"sc\":0,\"pp\":10,\"costMoney\":2,\"addExp\":120}");
		run_.StartToShip();
		StepFor(1.5);
		Assert.Equal(1, PlayerInfo.GetInstance().GetLevel());
		Tap("StoryButton");
		Tap("ChapterNode(Clone)");
		Tap("StoryNode_100_101");
		Tap("SweepButton");
		Tap("UIMoneyConfirmPanel(Clone)/ConfirmButton");
		// BG1: at a level the game asks to be rated at, that question comes first; "rate" tells the
		// server (22800 with the store).
		StepUntil(() => Find<UIConfirmController>("UIConfirmPanel(Clone)") != null, 5, "the rating question");
		Assert.Null(Find<LevelUpTipController>("LevelUpTipPanel(Clone)"));
		Tap("UIConfirmPanel(Clone)/ConfirmButton");
		StepUntil(() => PlayerInfo.GetInstance().IsAppRate(), 5, "the rating sent");
		Assert.Contains("\"storeId\":", Request(22800));
		StepUntil(() => Find<LevelUpTipController>("LevelUpTipPanel(Clone)") != null, 5, "the level-up");
		LevelUpTipController levelUp = Find<LevelUpTipController>("LevelUpTipPanel(Clone)");
		Assert.Equal(2, PlayerInfo.GetInstance().GetLevel());
		Assert.Contains("02", levelUp.lbLevel.text);
		Assert.Equal("10", Text(levelUp.itemsTrans[4].Find("Value1")));
		Assert.Equal("30", Text(levelUp.itemsTrans[4].Find("Value2")));
		Assert.Equal(2, run_.LogLines().Count(l => l.StartsWith("-> {\"code\":20004,")));
		run_.AssertCleanLog();
	}

	// U1: the profile's battle statistics list the player's total and each source's share, a row
	// each: the total in its colour, the base row from the player's level (hp 500, attack 40).
	[Fact]
	public void TheProfileShowsTheBattleStatistics()
	{
		Configs(ShippedConfigs().Replace("{\"level\":1,\"exp\":0,\"cabinGroupNum\":1}", "{\"level\":1,\"exp\":0,\"cabinGroupNum\":1,\"hp\":500,\"attack\":40}"), SUIT);
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap("UserInfoButton");
		Tap("PropInfoButton");
		BattleInfoCollectPanel stats = Panel<BattleInfoCollectPanel>("BattleInfoCollectPanel");
		// total, base, cabins, sailors, training, crystals, armament, warship, tokens, guild, pets, artifacts, divine
		Assert.Equal(13, stats.container.transform.childCount);
		BattleInfoCollectItem total = stats.container.transform.GetChild(0).GetComponent<BattleInfoCollectItem>();
		BattleInfoCollectItem basic = stats.container.transform.GetChild(1).GetComponent<BattleInfoCollectItem>();
		Assert.Equal(LanguageManager.GetInstance().GetText("battle_info_total_intro"), total.nameLabel.text);
		Assert.Equal("[e98e3a]500[-]", total.hpLabel.text);
		Assert.Equal("[e98e3a]40[-]", total.attackLabel.text);
		Assert.Equal("500", basic.hpLabel.text);
		Assert.Equal("40", basic.attackLabel.text);
		Assert.Equal("0", stats.container.transform.GetChild(2).GetComponent<BattleInfoCollectItem>().hpLabel.text);

		Tap("BattleInfoCollectPanel(Clone)/CloseButton");
		StepUntil(() => Find<BattleInfoCollectPanel>("BattleInfoCollectPanel(Clone)") == null, 5, "the statistics closed");
		Assert.NotNull(Find<UserInfoController>("UserInfoPanel(Clone)"));
		run_.AssertCleanLog();
	}

	// SA6: the club cabin's page, the sailor tokens (Navigator 23000), lists the story sailors whose tokens the player
	// holds, the most first; the second row's tokens are exchanged (21210 with its id): Morgan joins the crew and his
	// token shows him owned, with no invite. Then the first row's tokens are switched for the second of the others
	// (21213), the switch's cost read: the switch's animation ends, its tip shows, and the switch panel closes.
	[Fact]
	public void SailorTokensAreExchangedAndSwitched()
	{
		Configs(ConfigsWithCabin(2010, "Club"), HTML_TEXTS + "," + SUIT + ",{\"configId\":\"ClientConfigStoryRewardSailor\",\"configVersion\":1,\"configMD5\":\"reward-1\",\"configContent\":{\"root\":["
			+ "{\"id\":9001,\"sailorName\":\"Morgan\",\"sailorIcon\":7,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":50},"
			+ "{\"id\":9002,\"sailorName\":\"Hawk\",\"sailorIcon\":8,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":50},"
			+ "{\"id\":9003,\"sailorName\":\"Anne\",\"sailorIcon\":9,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":50}]}},"
			+ "{\"configId\":\"GameConfigPartner\",\"configVersion\":1,\"configMD5\":\"partner-1\",\"configContent\":{\"root\":[]}}");
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"knapsacks\":[{\"type\":200,\"num\":11,\"data\":\"9001\"},{\"type\":200,\"num\":12,\"data\":\"9002\"},{\"type\":200,\"num\":3,\"data\":\"9003\"}]},"
			+ "\"cabins\":[{\"index\":0,\"state\":4,\"cabinNameId\":1001,\"level\":3},"
			+ "{\"index\":100,\"state\":4,\"cabinNameId\":2010,\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}");
		run_.Reply(21210, "{\"sc\":0,\"sailor\":{\"id\":601,\"name\":\"Morgan\",\"icon\":7,\"star\":4,\"dreamWork\":99},\"costInfo\":[{\"type\":200,\"num\":10,\"data\":\"9001\"}]}");
		run_.Reply(21213, "{\"sc\":0,\"availableTimes\":0}");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");

		OpenCabinPage();
		SailorTokenController tokens = Panel<SailorTokenController>("SailorTokenPanel");
		Assert.Equal(new long[] { 9002, 9001, 9003 }, tokens.uiGrid.GetComponentsInChildren<SailorTokenItemController>().Select(row => row.GetItem().GetID()).ToArray());

		Tap("SailorTokenItem(Clone)/ExchangeButton#2");
		StepUntil(() => PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(7), 5, "Morgan recruited");
		Assert.Contains("\"id\":9001", Request(21210));
		StepFor(0.5);
		// (a 4-star sailor is offered to share: the share panel may hide the list)
		SailorTokenItemController owned = tokens.uiGrid.GetComponentsInChildren<SailorTokenItemController>(true).Single(row => row.GetItem().GetID() == 9001);
		Assert.True(owned.GetItem().HasSailor());
		Assert.Equal(1, owned.GetItem().GetNum());
		// Only the rows whose sailor has not joined read "invite".
		string list = Program.Read("SailorTokenPanel(Clone)/Grid");
		Assert.Equal(2, list.Split(" = " + LanguageManager.GetInstance().GetText("dialog_button_invite")).Length - 1);

		// Hawk's tokens, for the second of Anne (3) and Morgan (1).
		Tap("SailorTokenItem(Clone)/SwitchButton");
		Panel<SailorTokenSwitchController>("SailorTokenSwitchPanel");
		StepFor(0.2);
		Assert.Contains("CoinHtml/Label = Costs [ffcc00]0[-] coins", Program.Read("SailorTokenSwitchPanel(Clone)"));
		Tap("SailorTokenSwitchListItem(Clone)#2");
		Tap("SwitchTokenButton");
		string success = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_success_notify");
		StepUntil(() => Find<WeakTipController>("WeakTipPanel(Clone)") != null && Text(Find<WeakTipController>("WeakTipPanel(Clone)").descTrans) == success, 10, "the switch's tip");
		Assert.Contains("\"sId\":9002,\"tId\":9001", Request(21213));
		Tap("SailorTokenSwitchPanel(Clone)/CloseButton");
		StepUntil(() => Find<SailorTokenSwitchController>("SailorTokenSwitchPanel(Clone)") == null, 5, "the switch panel closed");
		run_.AssertCleanLog();
	}

	// SA6: "switch" tapped twice quickly sends one switch (21213); its failure leaves the button working, and the next
	// tap switches.
	[Fact]
	public void ASwitchTappedTwiceIsSentOnce()
	{
		Configs(ConfigsWithCabin(2010, "Club"), HTML_TEXTS + "," + SUIT + ",{\"configId\":\"ClientConfigStoryRewardSailor\",\"configVersion\":1,\"configMD5\":\"reward-1\",\"configContent\":{\"root\":["
			+ "{\"id\":9001,\"sailorName\":\"Morgan\",\"sailorIcon\":7,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":50},"
			+ "{\"id\":9002,\"sailorName\":\"Hawk\",\"sailorIcon\":8,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":50}]}},"
			+ "{\"configId\":\"GameConfigPartner\",\"configVersion\":1,\"configMD5\":\"partner-1\",\"configContent\":{\"root\":[]}}");
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"knapsacks\":[{\"type\":200,\"num\":11,\"data\":\"9001\"},{\"type\":200,\"num\":12,\"data\":\"9002\"}]},"
			+ "\"cabins\":[{\"index\":0,\"state\":4,\"cabinNameId\":1001,\"level\":3},"
			+ "{\"index\":100,\"state\":4,\"cabinNameId\":2010,\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}");
		run_.Reply(21213, "[{\"sc\":1},{\"sc\":0,\"availableTimes\":0}]");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");

		OpenCabinPage();
		Panel<SailorTokenController>("SailorTokenPanel");
		Tap("SailorTokenItem(Clone)/SwitchButton");
		Panel<SailorTokenSwitchController>("SailorTokenSwitchPanel");
		Tap("SailorTokenSwitchListItem(Clone)");
		Line("SwitchTokenButton*2");
		Assert.Equal(LanguageManager.GetInstance().GetText("net_unknow_error"), Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
		StepFor(1);
		Assert.Single(run_.Requests(21213));

		Tap("SwitchTokenButton");
		string success = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_success_notify");
		StepUntil(() => Find<WeakTipController>("WeakTipPanel(Clone)") != null && Text(Find<WeakTipController>("WeakTipPanel(Clone)").descTrans) == success, 10, "the switch's tip");
		Assert.Equal(2, run_.Requests(21213).Length);
		run_.AssertCleanLog();
	}

	// SA7: the library cabin's page, the sailor catalogue (Navigator 24000), lists the story sailors, the ones the
	// player has counted, and, with the sailor ranking (21219), the player's rank; the second row chosen shows that
	// sailor's detail (his bonus, his partners'); the ranking opens with its podium.
	[Fact]
	public void TheSailorCatalogueListsTheStorySailorsAndTheRanking()
	{
		Configs(ConfigsWithCabin(2011, "Library"), SUIT + ",{\"configId\":\"ClientConfigStoryRewardSailor\",\"configVersion\":1,\"configMD5\":\"reward-1\",\"configContent\":{\"root\":["
			+ "{\"id\":9001,\"sailorName\":\"Morgan\",\"sailorIcon\":7,\"sailorStar\":4,\"storyId\":101,\"sailorAddRate\":20},"
			+ "{\"id\":9002,\"sailorName\":\"Hawk\",\"sailorIcon\":8,\"sailorStar\":5,\"storyId\":102,\"sailorAddRate\":40}]}},"
			+ "{\"configId\":\"GameConfigPartner\",\"configVersion\":1,\"configMD5\":\"partner-1\",\"configContent\":{\"root\":[{\"id\":1,\"name\":\"Gunners\",\"addRate\":30,\"members\":\"[7,8]\"}]}}");
		string players = "{\"gpId\":\"7005\",\"name\":\"Anne\",\"rank\":1,\"count\":2},{\"gpId\":\"7006\",\"name\":\"Bess\",\"rank\":2,\"count\":1}";
		run_.Reply(21219, "{\"sc\":0,\"rank\":3,\"bossSailorCount\":0,\"players\":[" + players + "]}");
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1},\"cabins\":[{\"index\":0,\"state\":4},"
			+ "{\"index\":100,\"state\":4,\"cabinNameId\":2011,\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");

		OpenCabinPage();
		SailorIllustratedController catalogue = Panel<SailorIllustratedController>("SailorIllustratedPanel");
		StepUntil(() => Request(21219) != null && catalogue.myRankLabel.gameObject.activeSelf, 5, "the ranking");
		SailorIllustratedItemController[] rows = catalogue.uiTable.GetComponentsInChildren<SailorIllustratedItemController>();
		Assert.Equal(new long[] { 9001, 9002 }, rows.Select(row => row.GetData().GetID()).OrderBy(id => id).ToArray());
		Assert.Equal("My rank: 3", catalogue.myRankLabel.text);
		Assert.Equal("Collected: 0/2", catalogue.sailorCountLabel.text);
		Tap("SailorIllustratedItem(Clone)#2");
		Assert.Equal("Hawk", Text(catalogue.nameLabelTrans));
		Assert.Equal("4%", catalogue.middle.addRateLabels.sequenceLabels_[1].text);
		Assert.Equal("3%", catalogue.middle.partnerAddRateLabels.sequenceLabels_[1].text);
		Assert.Equal(2, catalogue.middle.icons.Count(icon => icon.gameObject.activeSelf));

		Tap("RankButton");
		StepUntil(() => Find<SailorRankListController>("SailorRankListPanel(Clone)") != null, 5, "the sailor ranking");
		StepFor(0.5);
		RankListContainer ranks = Find<SailorRankListController>("SailorRankListPanel(Clone)").GetComponentInChildren<RankListContainer>();
		Assert.Equal("Anne", ranks.podiumRankListItems[0].nameTxt_.text);
		Assert.Equal("Bess", ranks.podiumRankListItems[1].nameTxt_.text);
		run_.AssertCleanLog();
	}
}

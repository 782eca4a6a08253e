using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static GameRun;

// Jobs of the forge and the dock beyond the first ones: the endless sea, crystals, metallurgy,
// warship upgrade and inheritance, the sail logo.
public class ForgeJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// A config whose root is a list of these rows.
	static string Config(string id, string rows)
	{
		return GameRun.Config(id, "[" + rows + "]");
	}

	// The suit the player sails by default (suit 1), without bonuses.
	static readonly string SUIT = Config("GameConfigSuit", "{\"id\":1,\"addRate\":\"{}\",\"sailorAddRate\":\"{}\"}");

	static string Global(string fields)
	{
		return "{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{" + fields + "}}}";
	}

	// The cabin name id of the model of that name in the start scene's CabinFactory.
	static int CabinId(string model)
	{
		using (JsonDocument main = JsonDocument.Parse(File.ReadAllText(Path.Combine(FindRoot(), "src", "Resources", "Scenes", "Main.json"))))
		{
			JsonElement cabin = main.RootElement.GetProperty("components").GetProperty("CabinFactory").GetProperty("cabinModels").EnumerateArray()
				.FirstOrDefault(c => c.GetProperty("modelName").GetString() == model);
			Assert.True(cabin.ValueKind == JsonValueKind.Object, "no cabin model " + model);
			return cabin.GetProperty("id").GetInt32();
		}
	}

	// The business cabin of that model (the configs of its name and levels).
	static string Cabin(string model)
	{
		return Config("GameConfigCabinName", "{\"id\":1001,\"type\":101,\"name\":\"Quarters\",\"level\":1,\"functionName\":\"\"},{\"id\":" + CabinId(model) + ",\"type\":201,\"name\":\"" + model
			+ "\",\"level\":1,\"functionName\":\"\"}") + "," + Config("GameConfigCabin", "{\"type\":201,\"level\":1,\"businessProfitsAmount\":50,\"costCoin\":300,\"buildTime\":60,\"coinCapacity\":1000},"
			+ "{\"type\":201,\"level\":2,\"businessProfitsAmount\":80,\"costCoin\":600,\"buildTime\":120,\"coinCapacity\":2000}");
	}

	// The shipped player, with the profile fields given, and the cabin of that model (just collected) in the first
	// business slot.
	void Profile(string fields, string model)
	{
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coinCapacity\":10000"
			+ fields + "},\"cabins\":[{\"index\":0,\"state\":4},{\"index\":100,\"state\":4,\"cabinNameId\":" + CabinId(model)
			+ ",\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}");
	}

	// On board, a tap on the feature cabin (its slot, the first business one), then on its panel's feature button.
	static void OpenCabinPage()
	{
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap("Business0");
		Tap("ExtraButton");
	}

	// E1: the endless sea cabin's page (29000) shows the floor and the resets left; the crew is inspired
	// (29005, the stats raised by the bonus), then the sea is reset (29003): the resets used up, the
	// button turns to buying one. A floor is swept (29006), which starts a cooldown; the cooldown is
	// then bought off (29008).
	[Fact]
	public void TheEndlessSeaIsInspiredAndReset()
	{
		string floor = "\"shipDef\":\"{\\\"id\\\":1,\\\"logo\\\":0,\\\"logoColor\\\":0}\",\"skipCostCoin\":0,\"addCoin\":10,\"costPp\":1";
		// At this cut the crew's stats count the artifacts: artifact 1, which every player has, has its orbs.
		run_.ReplyConfigs(SUIT, Cabin("EndlessSea"), Config("GameConfigArtifact", Artifact(1)), Config("GameConfigArtifactLevel", Orbs(1)), Global("\"encourage_sea_battle_prop\":500,\"normal_num_of_endless_sea\":1"), Config("GameConfigEndlessSea", "{\"seaId\":1," + floor + "},{\"seaId\":2," + floor + "}"),
			Config("GameConfigPlayer", "{\"level\":1,\"exp\":0,\"cabinGroupNum\":1,\"hp\":200}"));
		Profile(",\"pp\":10", "EndlessSea");
		string state = "\"totalRewardInfo\":[],\"maxSeaId\":2,\"reviveCount\":3,\"availableBuyCount\":1,\"endlessRecoverTime\":0,\"endlessRecoverCount\":0";
		run_.Reply(29000, "{\"sc\":0," + state + ",\"resetCount\":1,\"isEncouraged\":0,\"curSeaId\":2}");
		run_.Reply(29005, "{\"sc\":0}");
		run_.Reply(29003, "{\"sc\":0," + state + ",\"resetCount\":0,\"isEncouraged\":0,\"curSeaId\":1}");
		run_.Reply(29006, "{\"sc\":0,\"totalRewardInfo\":[],\"curSeaId\":2,\"endlessRecoverTime\":1400000600,\"endlessRecoverCount\":0}");
		run_.Reply(29008, "{\"sc\":0,\"endlessRecoverTime\":0,\"endlessRecoverCount\":1}");
		run_.StartToShip();

		OpenCabinPage();
		EndlessSeaController sea = Panel<EndlessSeaController>("EndlessSeaPanel");
		StepUntil(() => EndlessSeaManager.GetInstance().GetCurFloor() == 2, 5, "the sea's state");
		Assert.Equal("200", Text(sea.hpTrans));
		Assert.Equal(LanguageManager.GetInstance().GetText("endless_sea_reset_name"), Text(sea.resetTrans));

		Tap("InspireButton");
		Tap("ConfirmButton");
		StepUntil(() => EndlessSeaManager.GetInstance().GetIsInsprite(), 5, "the crew inspired");
		Assert.Equal(1, run_.RequestCount(29005));
		Assert.Equal("300", Text(sea.hpTrans));

		Tap("ResetButton");
		Tap("ConfirmButton");
		StepUntil(() => EndlessSeaManager.GetInstance().GetCurFloor() == 1, 5, "the sea reset");
		Assert.Equal(1, run_.RequestCount(29003));
		Assert.Equal(0, EndlessSeaManager.GetInstance().GetResetNum());
		Assert.Equal(LanguageManager.GetInstance().GetText("dialog_button_buy"), Text(sea.resetTrans));

		Tap("SkipButton");
		Tap("ConfirmButton");
		StepUntil(() => EndlessSeaManager.GetInstance().GetCurFloor() == 2, 5, "the floor swept");
		Assert.Equal(1, run_.RequestCount(29006));
		StepFor(0.5);
		Assert.Equal(LanguageManager.GetInstance().GetText("endless_sea_remove_cool"), Text(sea.skipTrans));
		Tap("SkipButton");
		Tap("ConfirmButton");
		StepUntil(() => EndlessSeaManager.GetInstance().GetRecoverCount() == 1, 5, "the cooldown bought off");
		Assert.Equal(1, run_.RequestCount(29008));
		StepFor(0.5);
		Assert.NotEqual(LanguageManager.GetInstance().GetText("endless_sea_remove_cool"), Text(sea.skipTrans));
		run_.AssertCleanLog();
	}

	// E1: on the endless sea's page (29000: floor 1 of 2, coins held from earlier floors), the rank list
	// (29007) and the captain's skills (SA8) are opened and closed; the held rewards are collected (29004). A tap on the enemy's ship
	// fights the floor (29002), turned down by the server; the ship tapped again fights it, won; the result's "back" leads to
	// the ship, where the sea's page opens again; it is closed (20001).
	[Fact]
	public void AnEndlessSeaFloorIsFoughtAndThePageLeft()
	{
		string floor = "\"shipDef\":\"{\\\"id\\\":1,\\\"logo\\\":0,\\\"logoColor\\\":0}\",\"skipCostCoin\":0,\"addCoin\":10,\"costPp\":1";
		run_.ReplyConfigs(SUIT, Cabin("EndlessSea"), Config("GameConfigArtifact", Artifact(1)), Config("GameConfigArtifactLevel", Orbs(1)), Config("GameConfigEndlessSea", "{\"seaId\":1," + floor + "},{\"seaId\":2," + floor + "}"),
			Config("GameConfigPlayer", "{\"level\":1,\"exp\":0,\"cabinGroupNum\":1,\"hp\":200}"));
		Profile(",\"coin\":100", "EndlessSea");
		run_.Reply(29000, "{\"sc\":0,\"totalRewardInfo\":[{\"type\":1,\"num\":2}],\"maxSeaId\":1,\"reviveCount\":3,\"availableBuyCount\":1,\"endlessRecoverTime\":0,\"endlessRecoverCount\":0,\"resetCount\":1,\"isEncouraged\":0,\"curSeaId\":1}");
		run_.Reply(29007, "{\"sc\":0,\"infos\":[],\"myRank\":3}");
		run_.Reply(29004, "{\"sc\":0,\"rewardInfo\":[{\"type\":1,\"num\":2}],\"totalRewardInfo\":[]}");
		run_.StartToShip();

		OpenCabinPage();
		Panel<EndlessSeaController>("EndlessSeaPanel");
		StepUntil(() => EndlessSeaManager.GetInstance().GetCurFloor() == 1, 5, "the sea's state");
		Tap("RankButton");
		EndlessSeaRankController rank = Panel<EndlessSeaRankController>("EndlessSeaRankPanel");
		StepUntil(() => rank.myRankLbale_.text != "", 5, "the rank list");
		Assert.Equal(1, run_.RequestCount(29007, "\"start\":0,\"num\":30"));
		Tap("EndlessSeaRankPanel(Clone)/CloseButton");
		StepUntil(() => Find<EndlessSeaRankController>("EndlessSeaRankPanel(Clone)") == null, 5, "the rank list closed");

		Tap("EndlessSeaPanel(Clone)/SkillButton");
		Panel<SkillController>("SkillPanel");
		Tap("SkillPanel(Clone)/CloseButton");
		StepUntil(() => Find<SkillController>("SkillPanel(Clone)") == null, 5, "the captain's skills closed");

		Tap("TotalRewardButton");
		Panel<EndlessSeaTotalRewardController>("EndlessSeaTotalRewardPanel");
		Tap("GetRewardButton");
		StepUntil(() => Find<EndlessSeaTotalRewardController>("EndlessSeaTotalRewardPanel(Clone)") == null, 5, "the rewards collected");
		Assert.Equal(1, run_.RequestCount(29004));
		Assert.Equal(2, KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1));
		Assert.Empty(EndlessSeaManager.GetInstance().GetTotalRewardInfo().GetItems());

		// The enemy's ship sails in before it takes a tap. The first fight is turned down by the server: the
		// page stays, its left panel slid away; the ship tapped again fights the floor.
		run_.Reply(29002, "{\"sc\":1}");
		StepFor(2);
		Tap("EnemyShip");
		Panel<WeakTipController>("WeakTipPanel");
		StepFor(1);
		run_.Reply(29002, "{\"sc\":0,\"isWin\":1,\"seaId\":2,\"log\":[{\"isWin\":1}]}");
		Tap("EnemyShip");
		StepUntil(() => Application.loadedLevelName == "OnBattle", 5, "the battle scene");
		Assert.Equal(2, run_.RequestCount(29002, "\"seaId\":1"));
		// The ship camera's zoom before the fight tweened its field of view.
		Assert.DoesNotContain(run_.LogLines(), line => line.StartsWith("Warning: HOTween"));
		EndlessSeaPrizeController prize = Panel<EndlessSeaPrizeController>("EndlessSeaPrizePanel");
		Assert.True(prize.layoutLong.activeSelf);
		Assert.Equal(2, EndlessSeaManager.GetInstance().GetNextSeaFloor());
		StepFor(1.5);
		Tap("BackButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<EndlessSeaController>("EndlessSeaPanel(Clone)") != null, 10, "the ship, the sea's page again");
		StepUntil(() => run_.RequestCount(29000) == 2, 5, "the sea's state again");
		Tap("EndlessSeaPanel(Clone)/CloseButton");
		StepUntil(() => Find<EndlessSeaController>("EndlessSeaPanel(Clone)") == null, 5, "the sea's page closed");
		StepUntil(() => run_.RequestCount(20001) == 1, 5, "the close's 20001");
		run_.AssertCleanLog();
	}

	// A2: a gunnery cabin's crystals: the level 1 crystals held are listed on the synthesis tab; three
	// are fused into one of level 2 (21110 with the crystal) for coins; the new one, the second row of
	// the inlay tab, is inlaid in the cabin's second slot (21111) and taken out again (21112); the bag's
	// crystals open, and the crystals' page is closed.
	[Fact]
	public void CrystalsAreFusedAndInlaid()
	{
		run_.ReplyConfigs(Global("\"crystal_synthetic_consume_crystal\":3,\"crystal_synthetic_cost_coin\":[50]"),
			Config("GameConfigCabinName", "{\"id\":1001,\"type\":101,\"name\":\"Quarters\",\"level\":1},{\"id\":3001,\"type\":301,\"name\":\"Gunnery\",\"level\":1}"),
			Config("GameConfigCabin", "{\"type\":301,\"level\":1,\"costCoin\":300,\"militaryType1\":1,\"militaryValue1\":10},"
				+ "{\"type\":301,\"level\":2,\"costCoin\":600,\"militaryType1\":1,\"militaryValue1\":15}"),
			Config("GameConfigCrystal", "{\"id\":1101,\"type\":1,\"level\":1,\"nextId\":1102,\"militaryType\":1,\"militaryValue\":5},"
				+ "{\"id\":1102,\"type\":1,\"level\":2,\"nextId\":0,\"militaryType\":1,\"militaryValue\":12}"));
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,\"coin\":200,\"coinCapacity\":10000,"
			+ "\"knapsacks\":[{\"type\":1101,\"num\":4}]},\"cabins\":[{\"index\":0,\"state\":4},{\"index\":200,\"state\":4,\"cabinNameId\":3001,\"level\":1}],\"sailors\":[]}");
		run_.Reply(21110, "{\"sc\":0,\"costCoin\":50,\"costInfo\":[{\"type\":1101,\"num\":3}],\"rewardInfo\":[{\"type\":1102,\"num\":1}]}");
		run_.Reply(21111, "{\"sc\":0,\"costInfo\":[{\"type\":1102,\"num\":1}]}");
		run_.Reply(21112, "{\"sc\":0,\"rewardInfo\":[{\"type\":1102,\"num\":1}]}");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap("Military0");
		Tap("CrystalButton");

		StepUntil(() => Find<CrystalInlayController>("CrystalInlayPanel(Clone)") != null, 5, "the crystal tabs, on the inlay");
		Tap("SyntheticTab");
		StepFor(0.5);
		CrystalSyntheticController fuse = Find<CrystalSyntheticController>("CrystalSyntheticPanel(Clone)");
		Assert.Single(fuse.uiGrid.GetComponentsInChildren<CrystalSyntheticListItemController>());
		Tap("CrystalSyntheticPanel(Clone)/Grid/CrystalSyntheticListItem(Clone)");
		Tap("SyntheticButton");
		StepUntil(() => KnapsackManager.GetInstance().GetItemNum((KnapsackType)1102) == 1, 5, "the crystals fused");
		Assert.Equal(1, run_.RequestCount(21110, "\"crystal\":1101"));
		Assert.Equal(1, KnapsackManager.GetInstance().GetItemNum((KnapsackType)1101));
		Assert.Equal(150, PlayerInfo.GetInstance().GetCoin());

		StepUntil(() => fuse.IsPermiteSwitch(), 5, "the fusion shown");
		Tap("InlayTab");
		StepFor(0.5);
		CrystalInlayController inlay = Find<CrystalInlayController>("CrystalInlayPanel(Clone)");
		Assert.Equal(new[] { 1101, 1102 }, Array.ConvertAll(inlay.uiGrid.GetComponentsInChildren<CrystalSyntheticListItemController>(), row => row.GetItem().GetID()));
		Tap("Slot2");
		Tap("CrystalInlayPanel(Clone)/Grid/CrystalSyntheticListItem(Clone)#2");
		Tap("InlayButton");
		StepUntil(() => KnapsackManager.GetInstance().GetItemNum((KnapsackType)1102) == 0, 5, "the crystal inlaid");
		Assert.Equal(1, run_.RequestCount(21111, "\"index\":200,\"slot\":2,\"crystal\":1102"));
		Assert.Equal(1102, PlayerInfo.GetInstance().GetCabinData(200).GetCrystals()[2].GetID());

		Tap("RemoveButton");
		StepUntil(() => KnapsackManager.GetInstance().GetItemNum((KnapsackType)1102) == 1, 5, "the crystal taken out");
		Assert.Equal(1, run_.RequestCount(21112, "\"index\":200,\"slot\":2"));
		Assert.Null(PlayerInfo.GetInstance().GetCabinData(200).GetCrystals()[2]);
		Tap("KnapsackButton");
		Panel<KnapsackDetailController>("KnapsackDetailPanel");
		Tap("CrystalTabPanel(Clone)/CloseButton");
		StepUntil(() => Find<CrystalTabController>("CrystalTabPanel(Clone)") == null, 5, "the crystals closed");
		run_.AssertCleanLog();
	}

	// A2 from an activity: the event's jump (PAGE_SPAR_COMP) opens the crystals' page with the synthesis
	// tab alone, which lists the crystals held; the page is closed, back to the activities.
	[Fact]
	public void AnActivityJumpsToTheCrystalsSynthesisAlone()
	{
		run_.ReplyConfigs(Config("GameConfigPayEvent", "{\"payActivityId\":5,\"activityType\":1,\"jumpPage\":\"PAGE_SPAR_COMP\"}"),
			Config("GameConfigCrystal", "{\"id\":1101,\"type\":1,\"level\":1,\"nextId\":1102,\"militaryType\":1,\"militaryValue\":5}"));
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"openActivity\":1,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
			+ "\"knapsacks\":[{\"type\":1101,\"num\":4}]},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
		run_.Reply(23002, "{\"sc\":0,\"eventList\":[{\"id\":1,\"type\":5,\"name_en\":\"Crystal week\",\"eventTime\":1400086400,\"receiveTime\":1400172800}]}");
		run_.StartToShip();
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap("WonActButton");
		Tap("PayActivityItem(Clone)");
		Tap("PayEventPanel(Clone)/JumpButton");
		Panel<CrystalTabController>("CrystalOnlyTabPanel");
		StepFor(1);
		Tap("SyntheticTab");
		CrystalSyntheticController fuse = Panel<CrystalSyntheticController>("CrystalSyntheticPanel");
		StepUntil(() => fuse.uiGrid.GetComponentsInChildren<CrystalSyntheticListItemController>().Length == 1, 5, "the crystals held");
		Assert.Null(Find<CrystalInlayController>("CrystalInlayPanel(Clone)"));
		Tap("CrystalOnlyTabPanel(Clone)/CloseButton");
		StepUntil(() => Find<CrystalTabController>("CrystalOnlyTabPanel(Clone)") == null, 5, "the crystals closed");
		Panel<PayActivityItem>("PayActivityItem");
		run_.AssertCleanLog();
	}

	// The dock (the Convoy cabin's page), the player sailing warship 101 (the profile gives the suits
	// owned after suit 1, and what follows), the given tab tapped.
	void OpenDock(string tab, string configs, string profile)
	{
		run_.ReplyConfigs(SUIT, Cabin("Convoy"), Config("GameConfigWarShip", "{\"id\":101,\"order\":1},{\"id\":102,\"order\":2}"), configs);
		Profile(",\"suit\":101,\"suits\":[{\"id\":1}," + profile, "Convoy");
		run_.StartToShip();
		OpenCabinPage();
		Panel<ShipTabsPanel>("WarShipTabPanel");
		StepFor(0.5);
		Tap(tab);
		StepFor(0.5);
	}

	static string Level(int id, int level, int step, string more)
	{
		return "{\"id\":" + id + ",\"level\":" + level + ",\"step\":" + step + ",\"hp\":" + (100 * level + 10 * step) + more + "}";
	}

	// W2: the dock's build tab fills the sailed warship's next step with the parts held (23500,
	// type 0): the step goes up and, the parts used up, the diamond fill is offered instead.
	[Fact]
	public void AWarshipStepIsFilledWithParts()
	{
		OpenDock("BuildTab", Global("\"max_warship_level\":5,\"max_warship_step\":5") + "," + Config("GameConfigWarShipLevel", Level(101, 1, 0, ",\"knapsack\":\"[{\\\"type\\\":17,\\\"num\\\":2}]\",\"currency\":30")
			+ "," + Level(101, 1, 1, ",\"knapsack\":\"[{\\\"type\\\":17,\\\"num\\\":3}]\",\"currency\":40")
			+ "," + Level(101, 1, 2, ",\"knapsack\":\"[]\"") + "," + Level(101, 1, 3, ",\"knapsack\":\"[]\"") + "," + Level(101, 1, 4, ",\"knapsack\":\"[]\"")
			+ "," + Level(101, 1, 5, ",\"knapsack\":\"[]\"")), "{\"id\":101,\"level\":1,\"step\":0}],\"knapsacks\":[{\"type\":17,\"num\":2}]");
		run_.Reply(23500, "{\"sc\":0,\"costInfo\":[{\"type\":17,\"num\":2}]}");
		WarShipBuildController build = Find<WarShipBuildController>("WarShipBuildTab(Clone)");
		Assert.True(build.fillBtnObj.activeSelf);
		Assert.False(build.highFillBtnObj.activeSelf);

		Tap("FillButton");
		StepUntil(() => WarShipManager.GetInstance().GetSelectedShipInfo().GetStep() == 1, 5, "the step filled");
		Assert.Equal(1, run_.RequestCount(23500, "\"shipId\":101,\"type\":0"));
		Assert.Equal(0, KnapsackManager.GetInstance().GetItemNum(KnapsackType.StepStone1));
		Assert.False(build.fillBtnObj.activeSelf);
		Assert.True(build.highFillBtnObj.activeSelf);
		run_.AssertCleanLog();
	}

	// W3: the inherit tab gives the sailed warship 101 (level 2) to the next one, 102 (level 1),
	// chosen on the right: the cost confirmed, 23501 goes with both ids; 101 starts over at level
	// 1, 102 takes level 2. The browse arrow, tapped while the ships swap, does nothing: the swap
	// ends on the finished panel.
	[Fact]
	public void AWarshipsLevelsAreInherited()
	{
		run_.Reply(23501, "{\"sc\":0,\"costCoin\":80}");
		OpenDock("InheritTab", Global("\"max_warship_level\":5,\"max_warship_step\":5,\"addition_exp_war_ship_inherit\":100") + ","
			+ Config("GameConfigWarShipLevel", Level(101, 1, 0, ",\"exp\":0") + "," + Level(101, 2, 0, ",\"exp\":100,\"inheritCoin\":80") + ","
				+ Level(102, 1, 0, ",\"exp\":0") + "," + Level(102, 1, 1, ",\"exp\":50") + "," + Level(102, 2, 0, ",\"exp\":100") + "," + Level(102, 2, 1, ",\"exp\":150")),
			"{\"id\":101,\"level\":2,\"step\":0},{\"id\":102,\"level\":1,\"step\":0}],\"coin\":500");
		Tap("NextHeirButton");
		StepFor(0.5);
		Tap("InheritButton");
		Tap("ConfirmButton");
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 420, 5, "the inheritance paid, the ships swapping");
		Tap("NextHeirButton");
		StepFor(1);
		Assert.Equal(1, run_.RequestCount(23501, "\"inheritShipId\":101,\"shipId\":102"));
		Assert.True(Find<WarShipInheritController>("WarShipInheritTab(Clone)").rightFinishInheritObj.activeSelf);
		WarShipInfo[] ships = WarShipManager.GetInstance().GetWarShipInfo().ToArray();
		Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(ships, ship => ship.GetLevel()));
		run_.AssertCleanLog();
	}

	// A3: the metallurgy page's decompose tab lists the bag's items and the elements held; two of three
	// exp books are broken down into fire (23701 with the item, the count chosen and the element). The
	// compose tab lists the recipes: the one not held shows how it is unlocked and is closed; the one held
	// (the exp book's) is composed (23702), it takes the fire and gives a book. The page's help opens and is
	// closed.
	[Fact]
	public void AnItemIsDecomposedIntoAnElement()
	{
		run_.ReplyConfigs(Cabin("Metall"), Config("GameConfigKnapsackDecompose", "{\"bagType\":1,\"data\":\"\",\"MetallFire\":3}"),
			Config("GameConfigKnapsackRecipe", "{\"id\":1000001,\"data\":\"\",\"MetallFire\":3},"
				+ "{\"id\":1000002,\"data\":\"\",\"MetallFire\":4,\"source\":\"[{\\\"recipeTaskId\\\":5,\\\"targetValue\\\":10,\\\"currentValue\\\":3}]\"}"),
			Config("GameConfigWidgetHelper_en", "{\"key\":\"PAGE_METALLURY\",\"title\":\"Metallurgy\",\"content\":[{\"title\":\"Fire\",\"content\":\"Books burn.\"}]}"));
		Profile(",\"knapsacks\":[{\"type\":1,\"num\":3},{\"type\":27,\"num\":5},{\"type\":1000001,\"num\":1}]", "Metall");
		run_.Reply(23703, "{\"sc\":0,\"taskScheduleInfo\":[]}");
		run_.Reply(23701, "{\"sc\":0,\"costInfo\":[{\"type\":1,\"num\":2}],\"rewardInfo\":[{\"type\":27,\"num\":6}]}");
		run_.Reply(23702, "{\"sc\":0,\"costInfo\":[{\"type\":27,\"num\":3}],\"rewardInfo\":[{\"type\":1,\"num\":1}]}");
		run_.StartToShip();
		OpenCabinPage();
		ElementPanel decompose = Panel<ElementPanel>("ElementTab");
		StepFor(0.5);
		ElementBagItem book = Assert.Single(decompose.uiTable.GetComponentsInChildren<ElementBagItem>());
		ElementItemController fire = Assert.Single(decompose.GetComponentsInChildren<ElementItemController>(), item => item.GetData().GetItemType() == KnapsackType.MetallFire);
		Assert.Equal("5", fire.numTxt.text);
		Assert.Equal("BagItem(Clone)", book.name);
		Tap("BagItem(Clone)");
		Tap(fire.transform.parent.name + "/Element(Clone)");
		Assert.Equal("1", decompose.lbTextLeft.text);
		Tap("AddButton");
		Assert.Equal("2", decompose.lbTextLeft.text);
		Tap("MaxButton");
		Assert.Equal("3", decompose.lbTextLeft.text);
		Tap("SubButton");
		Assert.Equal("2", decompose.lbTextLeft.text);
		Tap("DecomposeButton");
		StepUntil(() => fire.numTxt.text == "11", 5, "the fire added");
		Assert.Equal(1, run_.RequestCount(23701, "\"bagType\":1,\"data\":\"\",\"num\":2,\"elementId\":27"));
		Assert.Equal(1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1));
		Assert.Equal(11, KnapsackManager.GetInstance().GetItemNum(KnapsackType.MetallFire));

		StepFor(1);
		Tap("ComposeTab");
		Panel<MetallCompPanel>("MetallCompTab");
		StepFor(1);
		Tap("1RecipeItem(Clone)");
		MetallReceipeUnlockDetailPanel locked = Panel<MetallReceipeUnlockDetailPanel>("MetallRecipeUnlockDetailPanel");
		Assert.Equal(string.Format(LanguageManager.GetInstance().GetText("recipe_task_id_5"), 3, 10) + "\n", locked.unlockTxt.text);
		Tap("MetallRecipeUnlockDetailPanel(Clone)/CloseButton");
		StepUntil(() => Find<MetallReceipeUnlockDetailPanel>("MetallRecipeUnlockDetailPanel(Clone)") == null, 5, "the recipe's detail closed");
		Tap("0RecipeItem(Clone)");
		StepFor(0.5);
		Tap("CompButton");
		StepUntil(() => KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1) == 2, 5, "the book composed");
		Assert.Equal(1, run_.RequestCount(23702, "\"bagType\":1,\"data\":\"\""));
		Assert.Equal(8, KnapsackManager.GetInstance().GetItemNum(KnapsackType.MetallFire));

		Tap("HelperButton");
		WidgetHelperController help = Panel<WidgetHelperController>("WidgetHelperPanel");
		Assert.Contains("Metallurgy", help.lbTitle.text);
		Assert.Equal("[eea642]Fire[-]", Assert.Single(help.uiTable.GetComponentsInChildren<WidgetHelperItemController>()).lbValue.text);
		Tap("WidgetHelperPanel(Clone)/CloseButton");
		StepUntil(() => Find<WidgetHelperController>("WidgetHelperPanel(Clone)") == null, 5, "the help closed");
		Tap("MetalluryTabPanel(Clone)/CloseButton");
		StepUntil(() => Find<MetallTabPanel>("MetalluryTabPanel(Clone)") == null, 5, "the page closed");
		run_.AssertCleanLog();
	}

	// W4 (sail logo): the logo tab lists the sail logos; logo 5's price is shown and closed, then logo 5,
	// not owned, is bought (21705), chosen with the palette's colour 3 and applied to the warship sailed
	// (21706).
	[Fact]
	public void ASailLogoIsBoughtAndApplied()
	{
		run_.Reply(21705, "{\"sc\":0,\"sailLogos\":[5],\"currencyType\":2,\"costCurrency\":30}");
		run_.Reply(21706, "{\"sc\":0}");
		OpenDock("LogoTab", Config("GameConfigWarShipLevel", Level(101, 1, 0, ",\"knapsack\":\"[]\"")) + ","
			+ Config("GameConfigSailLogo", "{\"id\":5,\"order\":1,\"currencyType\":2,\"currency\":30}"), "{\"id\":101}],\"money\":100");
		WarshipLogoPanel logos = Find<WarshipLogoPanel>("WarshipLogoTab(Clone)");
		WarshipLogoContent logo = Array.Find(logos.container.GetComponentsInChildren<WarshipLogoContent>(), cell => cell.GetId() == 5);
		Assert.True(logo.lockObj.activeSelf);
		// The "no emblem" cell comes first.
		Tap("container/preLogoItem(Clone)#2");
		StepFor(0.2);
		Assert.Contains("Html/Label = dialog_product_buy_confirm", Program.Read("SailLogoItemBuyPanel(Clone)"));
		Tap("SailLogoItemBuyPanel(Clone)/CloseButton");
		StepUntil(() => GameObject.Find("SailLogoItemBuyPanel(Clone)") == null, 5, "the logo's price closed");
		Tap("container/preLogoItem(Clone)#2");
		Tap("SailLogoItemBuyPanel(Clone)/BuyButton");
		StepUntil(() => !logo.lockObj.activeSelf, 5, "the logo bought");
		Assert.Equal(1, run_.RequestCount(21705, "\"sailLogo\":5"));
		Assert.Equal(70, PlayerInfo.GetInstance().GetMoney());

		Tap("container/preLogoItem(Clone)#2");
		Assert.True(logo.selectObj.activeSelf);
		Tap("Color3");
		Tap("EquipButton");
		StepUntil(() => run_.RequestCount(21706) == 1, 5, "the logo applied");
		StepFor(0.5);
		Assert.Equal(1, run_.RequestCount(21706, "\"sailLogo\":5,\"color\":3,\"suitId\":101"));
		Assert.Equal(5, WarShipManager.GetInstance().GetSelectedShipInfo().GetLogoId());
		Assert.Equal(3, WarShipManager.GetInstance().GetSelectedShipInfo().GetLogoColor());
		Assert.True(logo.useObj.activeSelf);
		run_.AssertCleanLog();
	}

	// W4 (cloth): the dock's cloth tab offers cloth 1, not owned, at its price; its purchase shows the price and
	// is closed; it is bought (23601, the price taken off the diamonds), worn (23602) and taken off again (23603,
	// cloth 0).
	[Fact]
	public void AShipClothIsBoughtWornAndTakenOff()
	{
		run_.Reply(23601, "{\"sc\":0,\"currencyType\":2,\"costCurrency\":30}");
		run_.Reply(23602, "{\"sc\":0}");
		run_.Reply(23603, "{\"sc\":0}");
		OpenDock("ClothTab", HTML_TEXTS + "," + Config("GameConfigWarShipLevel", Level(101, 1, 0, ",\"knapsack\":\"[]\"")) + ","
			+ Config("GameConfigShipCloth", "{\"id\":1,\"order\":1,\"currencyType\":2,\"currency\":30}"), "{\"id\":101}],\"money\":100");
		WarshipClothPanel cloth = Find<WarshipClothPanel>("WarshipClothTab(Clone)");
		Assert.Equal(LanguageManager.GetInstance().GetText("cloth_1_name"), cloth.nameTxt.text);
		Assert.Contains("BuyHtml/Label = [ffcc00]30[-]", Program.Read("WarshipClothTab(Clone)"));

		Tap("ClothButton");
		StepFor(0.2);
		Assert.Contains("[ffcc00]30[-]?", Program.Read("ClothBuyPanel(Clone)/Html"));
		Tap("ClothBuyPanel(Clone)/CloseButton");
		StepUntil(() => GameObject.Find("ClothBuyPanel(Clone)") == null, 5, "the cloth's price closed");
		Tap("ClothButton");
		Tap("ClothBuyPanel(Clone)/BuyButton");
		StepUntil(() => !cloth.buyHtml.activeSelf, 5, "the cloth bought");
		Assert.Equal(1, run_.RequestCount(23601, "\"cloth\":1"));
		Assert.Equal(70, PlayerInfo.GetInstance().GetMoney());
		Assert.True(WarShipManager.GetInstance().HasWarship(1));
		Assert.False(cloth.selectedFlag.activeSelf);

		Tap("ClothButton");
		StepUntil(() => cloth.selectedFlag.activeSelf, 5, "the cloth worn");
		Assert.Equal(1, run_.RequestCount(23602, "\"cloth\":1"));
		Assert.Equal(1, WarShipManager.GetInstance().GetClothId());

		Tap("ClothButton");
		StepUntil(() => !cloth.selectedFlag.activeSelf, 5, "the cloth taken off");
		Assert.Equal(1, run_.RequestCount(23603, "\"cloth\":0"));
		Assert.False(WarShipManager.GetInstance().IsEquipCloth());
		Assert.False(cloth.buyHtml.activeSelf);
		run_.AssertCleanLog();
	}

	// An artifact (unlocked for 100 coins) and its seven level 1 orbs, full at 30 exp, 100 coins an enchant.
	static string Artifact(int id)
	{
		return "{\"id\":" + id + ",\"name\":\"\",\"desc\":\"\",\"level\":1,\"vipLevel\":0,\"needNobility\":0,\"story\":0,\"order\":" + id
			+ ",\"currencyType\":1,\"currency\":100,\"knapsack\":\"[]\"}";
	}

	static string Orbs(int id)
	{
		string rows = "";
		for (int ball = 1; ball < 8; ball++)
		{
			rows += (ball > 1 ? "," : "") + "{\"id\":" + id + ",\"level\":1,\"ballId\":" + ball + ",\"exp\":30,\"costCoin\":100,\"curPro\":" + ball + ",\"curProValue\":5}";
		}
		return rows;
	}

	// A4: the artifact cabin's page shows artifact 1's first orb not yet full (orb 2);
	// it is enchanted (26000) for coins, then the next artifact, locked, is unlocked (26001).
	[Fact]
	public void AnArtifactOrbIsEnchantedAndTheNextArtifactUnlocked()
	{
		run_.ReplyConfigs(Cabin("Artifact"), Config("GameConfigArtifact", Artifact(1) + "," + Artifact(2)), Config("GameConfigArtifactLevel", Orbs(1) + "," + Orbs(2)));
		Profile(",\"coin\":500,\"artifacts\":[{\"id\":1,\"level\":1,\"exp1\":30,\"exp2\":10,\"exp3\":0,\"exp4\":0,\"exp5\":0,\"exp6\":0,\"exp7\":0}]", "Artifact");
		run_.Reply(26000, "{\"sc\":0,\"exp\":20,\"level\":1,\"addArtifactExp\":10,\"isCrit\":false,\"costCoin\":100}");
		run_.Reply(26001, "{\"sc\":0,\"exp\":0,\"level\":1,\"addArtifactExp\":0,\"isCrit\":false,\"costCoin\":100}");
		run_.StartToShip();
		OpenCabinPage();
		ArtifactController page = Panel<ArtifactController>("ArtifactPanel");
		StepUntil(() => page.upgradeLabel.text == "10/30", 5, "orb 2 of artifact 1");
		Assert.True(page.fumoBtnObj.activeSelf);

		Tap("EnchantButton");
		StepUntil(() => page.upgradeLabel.text == "20/30", 5, "the orb enchanted");
		Assert.Equal(1, run_.RequestCount(26000, "\"artifactId\":1,\"type\":0,\"ballId\":2"));
		Assert.Equal(400, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal(20, ArtifactManager.GetInstance().GetFirstArtifactInfo().GetExpByBallId(2, 1));

		Tap("RightButton");
		StepUntil(() => page.lockBtnObj.activeSelf, 5, "artifact 2, locked");
		Assert.False(page.fumoBtnObj.activeSelf);
		Tap("UnlockButton");
		StepUntil(() => ArtifactManager.GetInstance().IsArtifactUnlock(2), 5, "artifact 2 unlocked");
		Assert.Equal(1, run_.RequestCount(26001, "\"artifactId\":2"));
		Assert.Equal(300, PlayerInfo.GetInstance().GetCoin());
		Assert.False(page.lockBtnObj.activeSelf);
		Assert.True(page.fumoBtnObj.activeSelf);
		run_.AssertCleanLog();
	}
}

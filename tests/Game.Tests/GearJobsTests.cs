using System;
using UnityEngine;
using Xunit;
using static GameRun;

// Jobs of the player's gear and own things: the bag, pets, armament, warships, the endless sea,
// rank lists, help, the profile and settings, and the jobs that run in the background.
public class GearJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	static BaseUIPanelController Ship()
	{
		return (BaseUIPanelController)UIManager.GetInstance().GetBasePanel();
	}

	// A config whose root is a list of these rows.
	static string Config(string id, string rows)
	{
		return GameRun.Config(id, "[" + rows + "]");
	}

	// The suit the player sails by default (suit 1), without bonuses.
	static readonly string SUIT = Config("GameConfigSuit", "{\"id\":1,\"addRate\":\"{}\",\"sailorAddRate\":\"{}\"}");

	// The feature cabins of the ship (their models in the scene's CabinFactory): 2002 the store
	// (Cheese), 2003 the smithy, 2004 the pets, 2005 the dock (Convoy), 2006 fishing, 2007 the casino.
	static readonly string CABINS = Config("GameConfigCabinName", "{\"id\":1001,\"type\":101,\"name\":\"Quarters\",\"level\":1,\"functionName\":\"\"},"
		+ "{\"id\":2002,\"type\":201,\"name\":\"Cheese\",\"level\":1,\"functionName\":\"\"},{\"id\":2003,\"type\":201,\"name\":\"Smithy\",\"level\":1,\"functionName\":\"\"},"
		+ "{\"id\":2004,\"type\":201,\"name\":\"Pet\",\"level\":1,\"functionName\":\"\"},{\"id\":2005,\"type\":201,\"name\":\"Convoy\",\"level\":1,\"functionName\":\"\"},"
		+ "{\"id\":2006,\"type\":201,\"name\":\"Fish\",\"level\":1,\"functionName\":\"\"},{\"id\":2007,\"type\":201,\"name\":\"Casino\",\"level\":1,\"functionName\":\"\"}")
		+ "," + Config("GameConfigCabin", "{\"type\":201,\"level\":1,\"businessProfitsAmount\":50,\"costCoin\":300,\"buildTime\":60,\"coinCapacity\":1000},"
			+ "{\"type\":201,\"level\":2,\"businessProfitsAmount\":80,\"costCoin\":600,\"buildTime\":120,\"coinCapacity\":2000}");

	// The player's feature cabin of that name id, in the first business slot (just collected).
	static string Cabin(int nameId)
	{
		return ",\"coinCapacity\":10000},\"cabins\":[{\"index\":0,\"state\":4},{\"index\":100,\"state\":4,\"cabinNameId\":" + nameId
			+ ",\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}";
	}

	// A tap on the feature cabin (its slot, the first business one), then on its panel's feature button.
	static void OpenCabinPage()
	{
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap("Business0");
		Tap("ExtraButton");
	}

	// On board, once the ship takes taps: a tap on the HUD's button.
	static void TapOnShip(string button)
	{
		StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship open to taps");
		Tap(button);
	}

	// The shipped player, with the profile fields given (and, when given, the rest of the reply from
	// the profile's last fields on: Cabin).
	void Profile(string fields, string cabin = "},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}")
	{
		run_.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1"
			+ fields + cabin);
	}

	// Game time passing with nothing asked of the server: frames stepped without waiting.
	static void Sail(double seconds)
	{
		for (int i = 0; i < seconds / 0.05; i++)
		{
			Engine.Step(0.05f);
		}
	}

	// U1, U2: the profile shows the player and opens their battle statistics; the rename is cancelled,
	// then a rename card renames them (20012 with the card), and an owned avatar is chosen (21704): the
	// profile and the ship's corner show both. A priced avatar, its price read, left once, is bought (21703);
	// one with all five needs (level, VIP, story, price, its sailor) shows them, and is left; the avatars are
	// closed. The profile opens the nobility (closed) and the VIP panel.
	[Fact]
	public void TheProfileShowsThePlayerWhoRenamesAndChangesTheAvatar()
	{
		run_.ReplyConfigs(SUIT, HTML_TEXTS, Config("GameConfigPlayerIcon", "{\"id\":1,\"order\":1},{\"id\":2,\"order\":2},"
			+ "{\"id\":3,\"order\":3,\"currencyType\":2,\"currency\":20},{\"id\":4,\"order\":4,\"level\":5,\"vipLevel\":1,\"storyId\":101,\"currencyType\":2,\"currency\":50,\"needSailor\":1}"));
		Profile(",\"level\":1,\"money\":30,\"icon\":1,\"icons\":[1,2],\"knapsacks\":[{\"type\":10,\"num\":1}]");
		run_.Reply(20012, "{\"sc\":0,\"costInfo\":[{\"type\":10,\"num\":1}]}");
		run_.Reply(21704, "{\"sc\":0,\"icon\":2,\"icons\":[1,2]}");
		run_.Reply(21703, "{\"sc\":0,\"icons\":[1,2,3],\"currencyType\":2,\"costCurrency\":20}");
		run_.StartToShip();

		TapOnShip("UserInfoButton");
		UserInfoController info = Panel<UserInfoController>("UserInfoPanel");
		StepFor(0.5);
		Assert.Contains("Captain Finn", Text(info.nameTrans));
		Tap("PropInfoButton");
		Panel<BattleInfoCollectPanel>("BattleInfoCollectPanel");
		Tap("BattleInfoCollectPanel(Clone)/CloseButton");
		StepUntil(() => Find<BattleInfoCollectPanel>("BattleInfoCollectPanel(Clone)") == null, 5, "the statistics closed");
		Tap("ResetNameButton");
		Tap("CancelButton");
		StepUntil(() => Find<ResetNameController>("ResetNamePanel(Clone)") == null, 5, "the rename cancelled");
		Tap("ResetNameButton");
		Type("NameInput", "Bess");
		Tap("ConfirmButton");
		StepUntil(() => Find<ResetNameController>("ResetNamePanel(Clone)") == null, 5, "the rename done");
		StepFor(0.5);
		Assert.Equal(1, run_.RequestCount(20012, "\"name\":\"Bess\",\"card\":1"));
		Assert.Equal("Bess", PlayerInfo.GetInstance().GetUserName());
		Assert.Contains("Bess", Text(info.nameTrans));
		Assert.False(KnapsackManager.GetInstance().HasItem(KnapsackType.NameResetCard));

		Tap("IconButton");
		StepUntil(() => GameObject.Find("2 2") != null, 5, "the avatars");
		IconSelectItemController second = GameObject.Find("2 2").GetComponent<IconSelectItemController>();
		Assert.False(second.selectObj_.activeSelf);
		Tap("2 2");
		StepUntil(() => second.selectObj_.activeSelf, 5, "the avatar chosen");
		Assert.Equal(1, run_.RequestCount(21704, "\"icon\":2"));
		Assert.Equal(2, PlayerInfo.GetInstance().GetIcon());
		Assert.False(GameObject.Find("1 1").GetComponent<IconSelectItemController>().selectObj_.activeSelf);
		StepFor(0.5);
		Assert.Equal(GlobalConfig.GetPhotoNameById(2), Ship().GetComponent<PlayerInfoController>().playerImage.GetComponent<UISprite>().spriteName);

		IconSelectItemController priced = GameObject.Find("3 3").GetComponent<IconSelectItemController>();
		Assert.True(priced.lockObj_.activeSelf);
		Tap("3 3");
		StepFor(0.2);
		Assert.Contains("Html/Label = Buy dialog_icon_name for      [ffcc00]20[-]?", Program.Read("IconBuyPanel(Clone)"));
		Tap("IconBuyPanel(Clone)/CloseButton");
		StepUntil(() => Find<IconBuyPanel>("IconBuyPanel(Clone)") == null, 5, "the purchase left");
		Tap("3 3");
		Tap("IconBuyPanel(Clone)/BuyButton");
		StepUntil(() => Find<IconBuyPanel>("IconBuyPanel(Clone)") == null, 5, "the avatar bought");
		Assert.Equal(1, run_.RequestCount(21703, "\"icon\":3"));
		Assert.True(PlayerInfo.GetInstance().IsInIcons(3));
		Assert.Equal(10, PlayerInfo.GetInstance().GetMoney());
		Assert.False(priced.lockObj_.activeSelf);
		Tap("4 4");
		IconDetailPanel detail = Panel<IconDetailPanel>("IconDetailPanel");
		Assert.Equal(string.Format(LanguageManager.GetInstance().GetText("dialog_require_level"), 5), detail.requireLabels3_[0].text);
		Assert.Equal(LanguageManager.GetInstance().GetText("dialog_icon_need_sailor"), detail.requireLabels3_[4].text);
		Assert.True(detail.requireLabels3Obj_.activeSelf);
		Tap("IconDetailPanel(Clone)");
		StepUntil(() => detail == null, 5, "the avatar's needs left");
		Tap("IconSelectPanel(Clone)/CloseButton");
		StepUntil(() => Find<IconSelectPanel>("IconSelectPanel(Clone)") == null, 5, "the avatars closed");

		TapOnShip("UserInfoButton");
		Tap("NobilityButton");
		NobilityController nobility = Panel<NobilityController>("NobilityPanel");
		Assert.Equal(LanguageManager.GetInstance().GetText("position_index_1"), Text(nobility.currentNameTrans));
		Tap("NobilityPanel(Clone)/CloseButton");
		StepUntil(() => nobility == null, 5, "the nobility closed");
		TapOnShip("UserInfoButton");
		Tap("UserInfoPanel(Clone)/VIPButton");
		Panel<VIPController>("VIPPanel");
		StepFor(0.5);
		Assert.Null(Find<UserInfoController>("UserInfoPanel(Clone)"));
		run_.AssertCleanLog();
	}

	// U3: sound is turned off on the start screen and music on board; both are saved for the next
	// start and shown as off.
	[Fact]
	public void SoundAndMusicSwitchedOffStayOff()
	{
		string off = LanguageManager.GetInstance().GetText("dialog_label_off");
		EnterGamePanelUI start = run_.StartToLoginScreen();
		Tap("SettingButton");
		SettingController settings = Panel<SettingController>("SettingPanel");
		Assert.NotEqual(off, Text(settings.soundStateTrans));
		Tap("SoundButton");
		Assert.Equal(off, Text(settings.soundStateTrans));
		Assert.Equal(0f, NGUITools.soundVolume);
		Tap("SettingPanel(Clone)/CloseButton");
		StepUntil(() => Find<SettingController>("SettingPanel(Clone)") == null, 5, "the settings closed");

		run_.SignInByQuickPlay(start);
		TapEnter(start);
		StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance() != null && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 15, "the ship");
		TapOnShip("OptionButton");
		VelneViaOptionController options = Panel<VelneViaOptionController>("VelneViaOptionPanel");
		Assert.Equal(off, Text(options.soundStateTrans));
		Assert.NotEqual(off, Text(options.musicStateTrans));
		Tap("MusicButton");
		Assert.Equal(off, Text(options.musicStateTrans));
		Assert.False(SessionManager.GetInstance().IsMusicOn());
		Assert.Equal(0, PlayerPrefs.GetInt("session_music_on", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("session_sound_on", 1));
		run_.AssertCleanLog();
	}

	// K1: the store cabin's bag tab lists what the player holds, with their diamonds and coins.
	[Fact]
	public void TheBagListsTheItemsHeld()
	{
		run_.ReplyConfigs(CABINS);
		Profile(",\"coin\":700,\"money\":30,\"knapsacks\":[{\"type\":10,\"num\":2},{\"type\":1,\"num\":5},{\"type\":12,\"num\":0}]", Cabin(2002));
		run_.Reply(22500, "{\"sc\":0}");
		run_.StartToShip();

		OpenCabinPage();
		StepUntil(() => Find<StoreTabController>("StoreTabPanel(Clone)") != null, 5, "the store");
		StoreTabController store = Find<StoreTabController>("StoreTabPanel(Clone)");
		StepFor(0.5);
		Tap("KnapsackTab");
		KnapsackInfoController bag = store.GetComponentInChildren<KnapsackInfoController>();
		Assert.Equal("30", bag.lbDiamond.text);
		Assert.Equal("700", bag.lbCoin.text);
		string[] rows = Array.ConvertAll(bag.uiTable.GetComponentsInChildren<KnapsackInfoItemController>(), row => row.nameLabel.text);
		Assert.Equal(2, rows.Length);
		Assert.Contains(KnapsackManager.GetInstance().GetItemName(KnapsackType.NameResetCard), rows);
		Assert.Contains(KnapsackManager.GetInstance().GetItemName(KnapsackType.ExpBook1), rows);
		run_.AssertCleanLog();
	}

	// K1: the sailors' quarters show the bag's cards: the rename cards held, by name and count; the
	// list is closed.
	[Fact]
	public void TheQuartersListTheCardsHeld()
	{
		Profile(",\"knapsacks\":[{\"type\":10,\"num\":2},{\"type\":1,\"num\":5}]");
		run_.StartToShip();

		TapOnShip("Living0");
		Panel<SailorTabController>("SailorTabPanel");
		Tap("KnapsackButton");
		KnapsackDetailController cards = Panel<KnapsackDetailController>("KnapsackDetailPanel");
		StepFor(0.5);
		KnapsackListItemController[] rows = cards.uiTable.GetComponentsInChildren<KnapsackListItemController>();
		Assert.Equal(6, rows.Length);
		KnapsackListItemController rename = Array.Find(rows, row => Text(row.nameLabelTrans) == KnapsackManager.GetInstance().GetItemName(KnapsackType.NameResetCard));
		Assert.Equal("x2", Text(rename.numLabelTrans));
		Tap("KnapsackDetailPanel(Clone)/CloseButton");
		StepUntil(() => cards == null, 5, "the cards closed");
		run_.AssertCleanLog();
	}

	// A piece's steps 0 and 1 (the next step asks for a part), and its levels 1 to 3 of step 0 and 1 of step 1.
	static string Steps(int id, string name)
	{
		return "{\"id\":" + id + ",\"step\":0,\"name\":\"" + name + "\",\"icon\":1,\"nextId\":0},{\"id\":" + id + ",\"step\":1,\"name\":\"" + name
			+ "\",\"icon\":1,\"nextId\":0,\"upgradeInfo\":\"[{\\\"type\\\":17,\\\"num\\\":1}]\"}";
	}

	static string Levels(int id)
	{
		string piece = "{\"id\":" + id + ",\"step\":";
		return piece + "0,\"level\":1,\"upgradeMul\":100,\"costCoin\":50,\"militaryType1\":1,\"militaryValue1\":5},"
			+ piece + "0,\"level\":2,\"upgradeMul\":90,\"costCoin\":50,\"militaryType1\":1,\"militaryValue1\":5},"
			+ piece + "0,\"level\":3,\"upgradeMul\":80,\"costCoin\":80,\"militaryType1\":1,\"militaryValue1\":9},"
			+ piece + "1,\"level\":1,\"upgradeMul\":100,\"costCoin\":60,\"militaryType1\":1,\"militaryValue1\":8}";
	}

	// A1: the smithy's reinforce tab lists the pieces; the second is chosen and shows its next level's
	// cost; reinforcing it with a reinforce stone (22400 with the piece and the card) raises it and takes
	// the coins and the stone. On the step tab, the second piece's next step is raised with a step stone
	// (22401 with the card). The bag's armament list, its reinforce and step stones, opens from the page, which is
	// then closed.
	[Fact]
	public void ReinforcingAPieceRaisesItsLevelForCoinsAndAStepForParts()
	{
		run_.ReplyConfigs(CABINS, "{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"armament_primary_reinforce_max_level\":10}}}",
			Config("GameConfigArmament", Steps(11, "Cannon") + "," + Steps(12, "Mortar")), Config("GameConfigArmamentLevel", Levels(11) + "," + Levels(12)));
		Profile(",\"exp\":100,\"coin\":500,\"armaments\":[{\"id\":11,\"step\":0,\"level\":1},{\"id\":12,\"step\":0,\"level\":1}],\"knapsacks\":[{\"type\":17,\"num\":1},{\"type\":22,\"num\":1}]", Cabin(2003));
		run_.Reply(22400, "{\"sc\":0,\"costCoin\":50,\"costInfo\":[{\"type\":22,\"num\":1}],\"id\":12,\"step\":0,\"level\":2}");
		run_.Reply(22401, "{\"sc\":0,\"costInfo\":[{\"type\":17,\"num\":1}],\"id\":12,\"step\":1,\"level\":1}");
		run_.StartToShip();

		OpenCabinPage();
		StepUntil(() => Find<ArmamentLevelController>("ArmamentLevelPanel(Clone)") != null, 5, "the smithy");
		ArmamentLevelController reinforce = Find<ArmamentLevelController>("ArmamentLevelPanel(Clone)");
		StepUntil(() => Text(reinforce.nameTrans) == "Cannon ", 5, "the first piece shown");
		Tap("ArmamentListItem(Clone)#2");
		Assert.Equal("Mortar ", Text(reinforce.nameTrans));
		Assert.Equal("+1", Text(reinforce.levelTrans));
		Assert.Equal("50", Text(reinforce.costCoinTrans));
		Assert.Equal("90%", Text(reinforce.reinforceMulTrans));
		Tap("UseStoneButton");
		Tap("ReinforceButton");
		StepUntil(() => Text(reinforce.levelTrans) == "+2", 5, "the piece reinforced");
		Assert.Equal(1, run_.RequestCount(22400, "\"card\":1,\"id\":12"));
		Assert.Equal(450, PlayerInfo.GetInstance().GetCoin());
		Assert.Equal("80", Text(reinforce.costCoinTrans));
		Assert.Equal(new[] { 1, 2 }, ArmamentManager.GetInstance().GetItems().ConvertAll(piece => piece.GetLevel()));
		Assert.Equal(0, KnapsackManager.GetInstance().GetItemNum(KnapsackType.ArmamentReinforceStone1));

		StepUntil(() => reinforce.IsPermiteSwitch(), 5, "the reinforcement shown");
		Tap("StepTab");
		ArmamentStepController step = Panel<ArmamentStepController>("ArmamentStepPanel");
		StepFor(0.5);
		Tap("ArmamentListItem(Clone)#2");
		Tap("UseStoneButton");
		Tap("StepButton");
		StepUntil(() => ArmamentManager.GetInstance().GetItems()[1].GetStep() == 1, 5, "the step raised");
		Assert.Equal(1, run_.RequestCount(22401, "\"card\":1,\"id\":12"));
		Assert.Equal(0, ArmamentManager.GetInstance().GetItems()[0].GetStep());
		Assert.Equal(0, KnapsackManager.GetInstance().GetItemNum(KnapsackType.StepStone1));
		StepUntil(() => step.IsPermiteSwitch(), 5, "the step upgrade shown");
		Assert.Equal("Mortar ", Text(step.nameTrans));
		Assert.Equal("+1", Text(step.levelTrans));

		Tap("KnapsackButton");
		KnapsackDetailController bag = Panel<KnapsackDetailController>("KnapsackDetailPanel");
		StepFor(0.5);
		string[] stones = Array.ConvertAll(bag.uiTable.GetComponentsInChildren<KnapsackListItemController>(), row => Text(row.nameLabelTrans));
		Assert.Equal(8, stones.Length);
		Assert.Contains(KnapsackManager.GetInstance().GetItemName(KnapsackType.ArmamentReinforceStone1), stones);
		Assert.Contains(KnapsackManager.GetInstance().GetItemName(KnapsackType.StepStone5), stones);
		Tap("ArmamentTabPanel(Clone)/CloseButton");
		StepUntil(() => Find<ArmamentTabController>("ArmamentTabPanel(Clone)") == null, 5, "the smithy closed");
		run_.AssertCleanLog();
	}

	// PE1: the pet cabin opens on the player's egg; hatching it (23400) and feeding the pet (23401)
	// are heard by the pet page and its food button: the pet is focused, the food count goes down.
	// The pet is then released (23403, confirmed): the page has no pet left.
	[Fact]
	public void AnEggIsHatchedAndThePetFed()
	{
		run_.ReplyConfigs(CABINS, "{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"max_count_of_pet\":5,\"exp_of_pet_food\":[30,60,90]}}}",
			Config("GameConfigPet", "{\"id\":301,\"name\":\"pet_301\",\"starLevel\":1,\"species\":1,\"modelId\":101,\"battlePlace\":\"1\",\"minSkillCount\":0,\"maxSkillCount\":0}"),
			Config("GameConfigPetLevel", "{\"level\":1,\"starLevel\":1,\"skillBattleRatio\":100,\"consumeExp\":100}"));
		Profile(",\"knapsacks\":[{\"type\":2001,\"num\":1},{\"type\":2101,\"num\":3}]", Cabin(2004));
		run_.Reply(23400, "{\"sc\":0,\"pets\":[{\"id\":\"p1\",\"pet_id\":301,\"level\":1,\"exp\":0}],\"costInfo\":[{\"type\":2001,\"num\":1}]}");
		run_.Reply(23401, "{\"sc\":0,\"id\":\"p1\",\"exp\":30}");
		run_.Reply(23403, "{\"sc\":0}");
		run_.StartToShip();

		OpenCabinPage();
		StepUntil(() => Find<UIPetPageController>("UIPetPage(Clone)") != null, 5, "the pet page");
		UIPetPageController page = Find<UIPetPageController>("UIPetPage(Clone)");
		UIPetFoodItem food = page.GetComponentInChildren<UIPetFoodItem>();
		StepFor(0.5);
		Assert.Equal("x3", food.labNum.text);
		Assert.Equal(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_hatch.ToString()), page.labBtnName.text);
		// The models' idle play (stand, then happy, at random times) made short on the egg, so that an idle
		// move on it, which the egg doesn't hold, would fall within its breaking every run.
		PetAnimationAuto idle = Find<PetAnimationAuto>("2001_0/Egg");
		idle.minStandTime = idle.maxStandTime = 0.1f;
		StepFor(6);
		Tap("HatchButton");
		StepUntil(() => PetManager.Instance.PetsCache.ContainsKey("p1"), 5, "the pet hatched");
		Assert.Equal(1, run_.RequestCount(23400, "\"type\":2001"));
		StepFor(1);
		Assert.NotNull(GameObject.Find("p1"));
		Assert.Equal(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_free.ToString()), page.labBtnName.text);
		Assert.Equal(0, KnapsackManager.GetInstance().GetItemNum(KnapsackType.PetEgg));

		Tap("Food1");
		StepUntil(() => food.labNum.text == "x2", 5, "the pet fed");
		Assert.Equal(1, run_.RequestCount(23401, "\"petId\":\"p1\",\"type\":2101"));
		Assert.Equal(30, PetManager.Instance.PetsCache["p1"].CurExp);

		Tap("FreeButton");
		Tap("ConfirmButton");
		StepUntil(() => PetManager.Instance.PetsCache.Count == 0, 5, "the pet released");
		Assert.Equal(1, run_.RequestCount(23403, "\"p1\""));
		StepFor(1);
		Assert.Null(GameObject.Find("p1"));
		run_.AssertCleanLog();
	}

	// PE1: the server refuses the pet's release (23403); released again, it is asked again, and goes.
	[Fact]
	public void APetWhoseReleaseIsRefusedIsReleasedAgain()
	{
		run_.ReplyConfigs(CABINS, Config("GameConfigPet", "{\"id\":301,\"name\":\"pet_301\",\"starLevel\":1,\"species\":1,\"modelId\":101,\"battlePlace\":\"1\",\"minSkillCount\":0,\"maxSkillCount\":0}"),
			Config("GameConfigPetLevel", "{\"level\":1,\"starLevel\":1,\"skillBattleRatio\":100,\"consumeExp\":100}"));
		Profile(",\"pets\":[{\"id\":\"p1\",\"pet_id\":301,\"level\":1,\"exp\":0}]", Cabin(2004));
		run_.Reply(23403, "[{\"sc\":1},{\"sc\":0}]");
		run_.StartToShip();

		OpenCabinPage();
		Panel<UIPetPageController>("UIPetPage");
		StepFor(1);
		Tap("FreeButton");
		Tap("ConfirmButton");
		StepUntil(() => run_.RequestCount(23403) == 1, 5, "the release asked");
		StepFor(1);
		Assert.True(PetManager.Instance.PetsCache.ContainsKey("p1"));
		Tap("FreeButton");
		Tap("ConfirmButton");
		StepFor(1);
		Assert.Equal(2, run_.RequestCount(23403, "\"p1\""));
		StepUntil(() => PetManager.Instance.PetsCache.Count == 0, 5, "the pet released");
		run_.AssertCleanLog();
	}

	// PE1: the pet cabin's skill tab shows the pet held with its skill in the first slot; a refresh
	// (23404) offers another skill, which is learnt (23405) in its place. PE2: the fight tab lists the
	// pets by kind: the flying pet held is the first flier. (Deploying it is a drag, which needs the
	// engine's physics.)
	[Fact]
	public void TheSkillTabRefreshesASkillAndTheFightTabListsThePets()
	{
		run_.ReplyConfigs(CABINS, Config("GameConfigPet", "{\"id\":301,\"name\":\"pet_301\",\"starLevel\":1,\"species\":1,\"modelId\":101,\"battlePlace\":\"1\",\"minSkillCount\":0,\"maxSkillCount\":0}"),
			Config("GameConfigPetLevel", "{\"level\":1,\"starLevel\":1,\"skillBattleRatio\":100,\"consumeExp\":100}"),
			Config("GameConfigPetSkill", "{\"id\":401,\"name\":\"Bite\",\"iconId\":1,\"minBattleProp\":10,\"maxBattleProp\":50,\"type\":1,\"desc\":\"\"},"
				+ "{\"id\":402,\"name\":\"Dive\",\"iconId\":2,\"minBattleProp\":10,\"maxBattleProp\":50,\"type\":2,\"desc\":\"\"}"));
		Profile(",\"pets\":[{\"id\":\"p1\",\"pet_id\":301,\"level\":1,\"exp\":0,\"skills\":[{\"id\":1,\"skill_id\":401,\"battle_prop\":20}]}]", Cabin(2004));
		run_.Reply(23404, "{\"sc\":0,\"id\":\"p1\",\"skillId\":402,\"battleProp\":30}");
		run_.Reply(23405, "{\"sc\":0}");
		run_.StartToShip();

		OpenCabinPage();
		Panel<UIPetPageController>("UIPetPage");
		Tap("SkillPageButton");
		UIPetSkillDisplayer skills = Panel<UIPetSkillDisplayer>("UIPetSkillPage");
		Assert.False(Find<UIPetPageController>("UIPetPage(Clone)"));
		Assert.Equal("+22", skills.labPropNum.text);
		Tap("RefreshButton");
		StepUntil(() => skills.labNewPropNum.text == "+33", 5, "the skill offered");
		Assert.Equal(1, run_.RequestCount(23404, "\"petId\":\"p1\",\"skillId\":401"));
		Tap("LearnButton");
		StepUntil(() => PetManager.Instance.PetsCache["p1"].SkillList[0].SkillID == 402, 5, "the skill learnt");
		Assert.Equal(1, run_.RequestCount(23405, "\"skillId\":402,\"battleProp\":30,\"skillSeq\":1"));
		Assert.Equal("+33", skills.labPropNum.text);
		Assert.Equal("Dive+33", Text(skills.petSkillItem.slots[0].desc.transform));
		Tap("FightPageButton");
		UIPetFighterPageController fight = Panel<UIPetFighterPageController>("UIPetFighterPage");
		StepFor(0.5);
		Assert.False(Find<UIPetSkillDisplayer>("UIPetSkillPage(Clone)"));
		Assert.Equal("p1", fight.grid.transform.Find("0").GetComponent<UIFightPetItem>().petInfo.ID);
		Assert.Null(fight.grid.transform.Find("1").GetComponent<UIFightPetItem>().petInfo);
		run_.AssertCleanLog();
	}

	// H1: the help button lists the FAQ and guide topics; the second topic opens its text; the topic
	// and the help are closed.
	[Fact]
	public void HelpListsTopicsAndOpensOne()
	{
		run_.ReplyConfigs(CABINS, Config("GameConfigHelp_en", "{\"title\":\"FAQ\",\"content\":[{\"title\":\"Docking\",\"content\":[]},{\"title\":\"Sailing\",\"content\":[{\"title\":\"Wind\",\"content\":[\"Raise the sails.\"]}]}]},"
			+ "{\"title\":\"Guide\",\"content\":[{\"title\":\"Cabins\",\"content\":[]}]}"));
		run_.StartToShip();

		TapOnShip("HelpButton");
		HelpController help = Panel<HelpController>("HelpPanel");
		HelpItemController[] faq = help.uiFAQGrid.GetComponentsInChildren<HelpItemController>();
		HelpItemController[] guide = help.uiGuideGrid.GetComponentsInChildren<HelpItemController>();
		Assert.Equal(new[] { "Docking", "Sailing" }, Array.ConvertAll(faq, item => Text(item.labelTrans)));
		Assert.Equal(new[] { "Cabins" }, Array.ConvertAll(guide, item => Text(item.labelTrans)));

		Tap("FAQGrid/HelpItem(Clone)#2");
		HelpInfoController topic = Panel<HelpInfoController>("HelpInfoPanel");
		Assert.Equal("Sailing", Text(topic.tilteTrans));
		Assert.Single(topic.table.GetComponentsInChildren<HelpInfoItemController>());
		Tap("HelpInfoPanel(Clone)/CloseButton");
		StepUntil(() => topic == null, 5, "the topic closed");
		Tap("HelpPanel(Clone)/CloseButton");
		StepUntil(() => help == null, 5, "the help closed");
		run_.AssertCleanLog();
	}

	// H2: on the way to the ship the loading screen shows one of the synced hints.
	[Fact]
	public void TheLoadingScreenShowsAHint()
	{
		EnterGamePanelUI start = run_.StartToLoginScreen();
		run_.SignInByQuickPlay(start);
		TapEnter(start);
		StepUntil(() => Find<LoadingSync>("LoadingSync") != null, 10, "the loading screen");
		Assert.Equal("Keep your sailors rested before a long voyage.", Text(Find<LoadingSync>("LoadingSync").hintLabel));
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<LoadingSync>("LoadingSync") == null, 15, "the ship");
		run_.AssertCleanLog();
	}

	// BG5: the sign-in and a new captain's creation are counted once each (307); an error the game
	// logs is sent to the balancer with who and where (306), and its repeats only counted.
	[Fact]
	public void UsageAndErrorsAreReported()
	{
		run_.ToCharacterCreation();
		Tap("PlayButton");
		StepUntil(() => run_.RequestCount(307, "\"type\":3") == 1, 10, "the creation counted");
		Assert.Equal(1, run_.RequestCount(307, "\"type\":3,\"loginId\":\"" + LOGIN_ID + "\""));
		Assert.Equal(1, run_.RequestCount(307, "\"type\":1,"));

		Debug.LogError("sail torn");
		Debug.LogError("sail torn");
		StepUntil(() => run_.RequestCount(306, "sail torn") > 0, 5, "the error sent");
		StepFor(0.5);
		Assert.Equal(1, run_.RequestCount(306, "sail torn"));
		Assert.Equal(1, run_.RequestCount(306, "\"cusParam1\":\"" + LOGIN_ID + "\",\"cusParam2\":\"7002\",\"cusParam3\":\"1\""));
	}

	// BG6: the gifts waiting at sign-in (20009 pulled on board) light the bag-gift button only.
	[Fact]
	public void GiftsWaitingAtSignInShowTheirButton()
	{
		run_.Reply(20009, "{\"sc\":0,\"gifts\":[{\"giftId\":1,\"title\":\"Welcome\",\"type\":1,\"addCoin\":50}]}");
		run_.StartToShip();

		StepUntil(() => run_.RequestCount(20009) == 1, 5, "the gifts pulled");
		StepFor(0.5);
		Assert.True(Ship().giftButtonObj.activeSelf);
		Assert.False(Ship().giftEngButtonObj.activeSelf);
		Assert.Single(GiftManager.GetInstance().GetBagGifts());
		run_.AssertCleanLog();
	}

	// F7: the friend mail polled on board (22100) has a new letter; the friend button shines once the
	// HUD's nav is opened, and no longer once it is closed.
	[Fact]
	public void NewFriendMailShinesOnTheOpenedNav()
	{
		run_.Reply(22100, "{\"sc\":0,\"msgList\":[{\"id\":31,\"fromName\":\"Hawk\",\"fromGpId\":\"8003\",\"time\":1400000000,\"msg\":\"Ahoy\",\"type\":4}]}");
		run_.ToShip();

		StepUntil(() => FriendManager.GetInstance().HasNewMsg(), 5, "the new mail polled");
		StepFor(0.5);
		Assert.Null(GameObject.Find("FriendButton/shine"));
		Tap("ExtendButton");
		StepUntil(() => GameObject.Find("FriendButton/shine") != null, 5, "the friend button shining");
		Tap("ExtendButton");
		StepUntil(() => GameObject.Find("FriendButton/shine") == null, 5, "the shine gone");
		run_.AssertCleanLog();
	}

	// RK1: from the profile, the likes ranking (20015) and the fame ranking (20014): the first three
	// on the podium, the rest listed below.
	[Fact]
	public void TheProfileOpensTheLikesAndFameRankings()
	{
		run_.ReplyConfigs(SUIT);
		string[] names = { "Anne", "Bess", "Rook", "Gull" };
		string infos = string.Join(",", Array.ConvertAll(names, name => "{\"gpId\":\"" + name + "\",\"name\":\"" + name + "\",\"rank\":"
			+ (Array.IndexOf(names, name) + 1) + ",\"count\":" + (40 - Array.IndexOf(names, name)) + "}"));
		run_.Reply(20015, "{\"sc\":0,\"infos\":[" + infos + "]}");
		run_.Reply(20014, "{\"sc\":0,\"infos\":[" + infos + "]}");
		run_.StartToShip();
		TapOnShip("UserInfoButton");
		Tap("LikeRankButton");
		StepUntil(() => run_.RequestCount(20015) == 1, 5, "the likes ranking asked");
		StepFor(0.5);
		RankListContainer likes = Find<LikeRankListController>("LikeRankListPanel(Clone)").GetComponentInChildren<RankListContainer>();
		Assert.Equal(new[] { "Anne", "Bess", "Rook" }, Array.ConvertAll(likes.podiumRankListItems, item => item.nameTxt_.text));
		RankListItemController[] rest = likes.container_.GetComponentsInChildren<RankListItemController>();
		Assert.Equal("Gull", Assert.Single(rest).nameTxt_.text);
		Assert.Equal("37", rest[0].coinTxt_.text);
		Assert.Equal("4", rest[0].rankTxt_.text);

		Tap("LikeRankListPanel(Clone)/CloseButton");
		StepUntil(() => GameObject.Find("LikeRankListPanel(Clone)") == null, 5, "the likes closed");
		Tap("FameRankButton");
		StepUntil(() => run_.RequestCount(20014) == 1, 5, "the fame ranking asked");
		StepFor(0.5);
		RankListContainer fame = Find<FameRankListController>("FameRankListPanel(Clone)").GetComponentInChildren<RankListContainer>();
		Assert.Equal("Anne", fame.podiumRankListItems[0].nameTxt_.text);
		Assert.Single(fame.container_.GetComponentsInChildren<RankListItemController>());
		run_.AssertCleanLog();
	}

	// W1: the dock (open with a warship owned) shows the suit sailed as equipped; the next one in
	// the carousel is put on (21702); after warship 101, warship 102, not owned, has its price read, shown and
	// closed, then is bought (21701, the price taken off the diamonds).
	[Fact]
	public void TheDockPutsOnAnotherSuit()
	{
		run_.ReplyConfigs(CABINS, HTML_TEXTS, Config("GameConfigWarShip", "{\"id\":101,\"order\":1},{\"id\":102,\"order\":2,\"currencyType\":2,\"currency\":30}"),
			Config("GameConfigWarShipLevel", "{\"id\":101,\"level\":1,\"step\":0,\"knapsack\":\"[]\"},{\"id\":102,\"level\":1,\"step\":0,\"knapsack\":\"[]\"}"));
		Profile(",\"money\":100,\"suit\":1,\"suits\":[{\"id\":1},{\"id\":2},{\"id\":101}]", Cabin(2005));
		run_.Reply(21702, "{\"sc\":0}");
		run_.Reply(21701, "{\"sc\":0,\"currencyType\":2,\"costCurrency\":30}");
		run_.StartToShip();

		OpenCabinPage();
		StepUntil(() => Find<WarShipController>("WarShipTab(Clone)") != null, 5, "the dock");
		WarShipController suits = Find<WarShipController>("WarShipTab(Clone)");
		StepUntil(() => suits.suitSide.selectedObj.activeSelf, 5, "the suit sailed shown");
		Assert.False(suits.buyOrUseBtn.activeSelf);

		Tap("NextShipButton");
		StepUntil(() => suits.buyOrUseBtn.activeSelf, 5, "the next suit shown");
		Assert.False(suits.suitSide.selectedObj.activeSelf);
		Tap("BuyOrUseButton");
		StepUntil(() => suits.suitSide.selectedObj.activeSelf, 5, "the suit put on");
		Assert.Equal(1, run_.RequestCount(21702, "\"suit\":2"));
		Assert.Equal(2, WarShipManager.GetInstance().GetSelectedShipInfo().GetId());
		Assert.False(suits.buyOrUseBtn.activeSelf);

		Tap("NextShipButton");
		StepFor(1);
		Tap("NextShipButton");
		StepFor(1);
		Assert.Contains("BuyHtml/Label = [ffcc00]30[-]", Program.Read("WarShipTab(Clone)"));
		Tap("BuyOrUseButton");
		StepFor(0.2);
		Assert.Contains("[ffcc00]30[-]?", Program.Read("SuitBuyPanel(Clone)/Html"));
		Tap("SuitBuyPanel(Clone)/CloseButton");
		StepUntil(() => Find<SuitBuyPanel>("SuitBuyPanel(Clone)") == null, 5, "the price closed");
		Tap("BuyOrUseButton");
		Tap("SuitBuyPanel(Clone)/BuyButton");
		StepUntil(() => WarShipManager.GetInstance().HasWarship(102), 5, "the warship bought");
		Assert.Equal(1, run_.RequestCount(21701, "\"suit\":102"));
		Assert.Equal(70, PlayerInfo.GetInstance().GetMoney());
		StepUntil(() => Find<SuitBuyPanel>("SuitBuyPanel(Clone)") == null, 5, "the price closed");
		Assert.False(suits.warShipSide.buyHtml.activeSelf);
		run_.AssertCleanLog();
	}

	// BG2: one pillage comes back each period (1 minute here) after the last recovery, up to the
	// most allowed (2).
	[Fact]
	public void PillagesComeBackOnePerPeriodUpToTheMost()
	{
		run_.ReplyConfigs("{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"period_of_pillage_time\":1,\"max_times_of_pillage\":2}}}");
		Profile(",\"availablePillageCount\":0,\"lastRecoveryPillageTime\":1399999930");
		run_.StartToShip();

		StepUntil(() => PlayerInfo.GetInstance().GetRobAvailableCount() == 1, 5, "the first pillage back");
		Sail(55);
		Assert.Equal(1, PlayerInfo.GetInstance().GetRobAvailableCount());
		Sail(10);
		Assert.Equal(2, PlayerInfo.GetInstance().GetRobAvailableCount());
		Sail(70);
		Assert.Equal(2, PlayerInfo.GetInstance().GetRobAvailableCount());
		run_.AssertCleanLog();
	}
}

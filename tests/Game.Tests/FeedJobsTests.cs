using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// What the ship shows without being asked: the server's messages on any reply (BG1), the chat
// pulled for the HUD (CH2), the activities and discounts of the login (P4), the guide (BG3).
public class FeedJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// BG1: a reply on board (the friend messages, 22100) carries the server's messages: the horn
	// line shows as a tip and the level-up as a dialog; once it is closed the purchase's dialog
	// follows, whose OK resyncs the player (20004).
	[Fact]
	public void TheServersMessagesShowOnBoard()
	{
		run_.Reply(22100, "{\"sc\":0,\"msgList\":[],\"msgs\":[{\"type\":101,\"msg\":\"Storm ahead\"},"
			+ "{\"type\":10000,\"level\":2,\"pp1\":10,\"pp2\":30},{\"type\":3,\"deltaMoney\":50,\"orinalDeltaMoney\":50}]}");
		run_.ToShip();

		HornTipController horn = Panel<HornTipController>("HornTipPanel");
		Assert.Equal("Storm ahead", horn.labelSprite.text);
		LevelUpTipController levelUp = Panel<LevelUpTipController>("LevelUpTipPanel");
		Assert.Contains("02", levelUp.lbLevel.text);
		Assert.Equal("30", Text(levelUp.itemsTrans[4].Find("Value2")));
		Assert.Null(Find<BuyMoneyTipController>("BuyMoneyTipPanel(Clone)"));

		Tap("LevelUpTipPanel(Clone)/CloseButton");
		BuyMoneyTipController bought = Panel<BuyMoneyTipController>("BuyMoneyTipPanel");
		Assert.Equal("+ 50", Text(bought.valueTrans));
		Tap("BuyMoneyTipPanel(Clone)/EnterButton");
		StepUntil(() => Find<BuyMoneyTipController>("BuyMoneyTipPanel(Clone)") == null, 5, "the purchase's dialog closed");
		Assert.Equal(2, run_.Requests(20004).Length);
		run_.AssertCleanLog();
	}

	// CH2: the HUD's chat loop pulls the chat (23200) every 5 seconds: a line said reaches the
	// ship's mini chat, the chat panel never opened.
	[Fact]
	public void ChatReachesTheShipsMiniChat()
	{
		run_.Reply(23200, "{\"sc\":0,\"chat\":[{\"id\":\"c1\",\"fromGpId\":\"8001\",\"fromName\":\"Bess\",\"content\":\"Ahoy all\",\"type\":1,\"time\":1400000000}]}");
		BaseUIPanelController ship = run_.ToShip();

		StepUntil(() => ship.chatTable.GetComponentsInChildren<ChatContentListItemController>().Length == 1, 12, "the mini chat");
		Assert.Equal("Ahoy all", Text(ship.chatTable.GetComponentInChildren<ChatContentListItemController>().contentTrans));
		Assert.Null(GameObject.Find("ChatPanel(Clone)"));
		run_.AssertCleanLog();
	}

	// P4: the login opens the activities, has a new one and takes a fifth off the store's goods
	// (discount type 2): the ship's activity button shines, the activities list the events (23002).
	// The second pays by its tiers: its second tier (300 spent; the first tier claimed before, which takes
	// no tap) is claimed (23003) and its page closed. In the GVG's sign-up time (25009) the list's GVG entry
	// opens the GVG panel (25010), closed by its close. The first event's page jumps to the store,
	// where a good of 300 coins costs 240.
	[Fact]
	public void AnActivityAndTheStoresDiscountShowFromTheLogin()
	{
		run_.ReplyConfigs(Config("GameConfigPayEvent", "[{\"payActivityId\":5,\"activityType\":1,\"jumpPage\":\"PAGE_STORE\"},{\"payActivityId\":6,\"activityType\":0,\"jumpPage\":\"PAGE_SHOP\"}]"));
		run_.Reply(20004, File.ReadAllText(Path.Combine(run_.DataDir, "20004.json")).Replace("\"tc\"", "\"newActivity\":1,\"discounts\":[100,100,80],\"tc\""));
		run_.Reply(23002, "{\"sc\":0,\"eventList\":[{\"id\":1,\"type\":5,\"name_en\":\"Spring sale\",\"eventTime\":1400086400,\"receiveTime\":1400172800},"
			+ "{\"id\":2,\"type\":6,\"name_en\":\"Big spender\",\"eventTime\":1400086400,\"receiveTime\":1400172800,\"value\":\"300\",\"eventIds\":[1],"
			+ "\"events\":[{\"id\":1,\"targetValue\":\"100\",\"addMoney\":5},{\"id\":2,\"targetValue\":\"200\",\"addMoney\":8}]}]}");
		run_.Reply(23003, "{\"sc\":0,\"addMoney\":8}");
		run_.Reply(22500, "{\"sc\":0,\"refreshTime\":3600,\"data\":[{\"id\":9,\"type\":1,\"num\":2,\"currency\":300,\"currencyType\":1,\"isBuy\":0}]}");
		run_.Reply(25009, "{\"sc\":0,\"status\":2,\"nextProcessTime\":1400172800}");
		run_.Reply(25010, "{\"sc\":0,\"session\":4,\"signUpCount\":8,\"timeInfo\":{}}");
		BaseUIPanelController ship = run_.ToShip();

		Assert.True(ship.payEventIconSprite.animation.isPlaying);
		Tap("WonActButton");
		PayActivityItem row = Panel<PayActivityItem>("PayActivityItem");
		Assert.Equal("Spring sale", row.lbTile.text);
		Tap("PayActivityItem(Clone)#2");
		PayEventController page = Panel<PayEventController>("PayEventPanel");
		PayEventListItemController[] tiers = page.uiGrid.GetComponentsInChildren<PayEventListItemController>();
		Assert.Equal(2, tiers.Length);
		string got = LanguageManager.GetInstance().GetText("dialog_label_got_reward");
		Assert.Equal(got, Text(tiers[0].buttonLabel));
		Assert.Equal(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), Text(tiers[1].buttonLabel));
		int money = PlayerInfo.GetInstance().GetMoney();
		// The claimed tier takes no tap: the one shown is the second's.
		Assert.Null(Program.Find("RewardButton/GetButton#2"));
		Tap("RewardButton/GetButton");
		StepUntil(() => PlayerInfo.GetInstance().GetMoney() == money + 8, 5, "the tier's reward");
		Assert.Contains("\"eventId\":2,\"id\":2", run_.Requests(23003).Single());
		Assert.Equal(got, Text(tiers[1].buttonLabel));
		Assert.Null(Program.Find("RewardButton/GetButton"));
		Tap("PayEventPanel(Clone)/CloseButton");
		StepUntil(() => Find<PayEventController>("PayEventPanel(Clone)") == null, 5, "the event's page closed");

		Tap("gvgActvityObj");
		GVGInfoController info = Panel<GVGInfoController>("GVGInfoPanel");
		StepUntil(() => info.applyNum.text == "8", 5, "the GVG info");
		Tap("SocietyGVGTabPanel(Clone)/CloseButton");
		StepUntil(() => Find<SocietyGVGTabController>("SocietyGVGTabPanel(Clone)") == null, 5, "the GVG panel closed");

		Tap("PayActivityItem(Clone)");
		Tap("PayEventPanel(Clone)/JumpButton");
		StoreController store = Panel<StoreController>("StorePanel");
		StepUntil(() => store.uiStoreTable.GetComponentsInChildren<StoreListItemController>().Length == 1, 5, "the store's goods");
		Assert.Equal("240", Text(store.uiStoreTable.GetComponentInChildren<StoreListItemController>().priceTrans));
		run_.AssertCleanLog();
	}

	// P4: a tier of a kind of its own (a nonzero subtype, 2 of event type 6) shows the title of
	// that kind of that event.
	[Fact]
	public void ATierOfAKindOfItsOwnShowsThatKindsTitle()
	{
		run_.ReplyConfigs(Config("GameConfigPayEvent", "[{\"payActivityId\":6,\"activityType\":0,\"jumpPage\":\"PAGE_SHOP\"}]"),
			Config("Language_en", "{\"dialog_pay_evnet_littletitle_6_2\":\"First pay doubled\"}"));
		run_.Reply(23002, "{\"sc\":0,\"eventList\":[{\"id\":2,\"type\":6,\"name_en\":\"Big spender\",\"eventTime\":1400086400,\"receiveTime\":1400172800,"
			+ "\"value\":\"0\",\"events\":[{\"id\":1,\"type\":2,\"targetValue\":\"100\",\"addMoney\":5}]}]}");
		run_.ToShip();

		Tap("WonActButton");
		Tap("PayActivityItem(Clone)");
		PayEventController page = Panel<PayEventController>("PayEventPanel");
		PayEventListItemController tier = page.uiGrid.GetComponentInChildren<PayEventListItemController>();
		Assert.Equal("First pay doubled", Text(tier.titleTrans));
		run_.AssertCleanLog();
	}

	// BG3: on board the guide shows its steps: the hand of a tap step is tapped, and the drag step
	// after it is skipped, which ends the whole guide and keeps that it is done.
	[Fact]
	public void TheGuideIsFollowedThenSkipped()
	{
		run_.ReplyConfigs(Config("GameConfigGuide", "[{\"id\":1,\"level\":1,\"action\":1,\"transactionId\":1,\"desc\":\"Tap here\"},"
			+ "{\"id\":2,\"level\":1,\"action\":2,\"transactionId\":2},{\"id\":3,\"level\":1,\"action\":1,\"transactionId\":3}]"));
		run_.ToShip();

		Tap("GuideTouchPanel(Clone)/Hand");
		Panel<GuideDragController>("GuideDragPanel");
		Assert.Null(GameObject.Find("GuideTouchPanel(Clone)"));
		Tap("GuideDragPanel(Clone)/SkipButton");
		StepFor(0.5);
		Assert.Null(GameObject.Find("GuideDragPanel(Clone)"));
		Assert.Null(GameObject.Find("GuideTouchPanel(Clone)"));
		Assert.False(GuideManager.GetInstance().IsPureWorking());
		Assert.Equal(3, PlayerPrefs.GetInt("guide_finished_transaction_7001", 0));
		run_.AssertCleanLog();
	}
}

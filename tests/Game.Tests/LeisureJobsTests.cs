using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Leisure jobs played from the ship as at the console, through the HUD's buttons and the feature cabins' pages:
// shop, VIP, gifts, tasks, sign-in, cheese store, slot, fishing, maze, adventure, divine.
public class LeisureJobsTests : IDisposable
{
    readonly GameRun run_ = new GameRun();

    public void Dispose()
    {
        run_.Dispose();
    }

    // What the run printed: the server's "-> request" and "<- reply" lines among it.
    string[] Log()
    {
        return run_.LogLines();
    }

    string Request(int code)
    {
        return run_.Requests(code).LastOrDefault();
    }

    // The shipped player's profile (20004), with more fields of its gameProfile.
    static string Profile(string fields)
    {
        return "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1,"
            + fields + "},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}";
    }

    static BaseUIPanelController Ship()
    {
        return (BaseUIPanelController)UIManager.GetInstance().GetBasePanel();
    }

    // P1: the goods list (301) shows its rows; the second row tapped orders its good (302) and hands the
    // order to the platform's billing, which answers unpaid: no diamond is granted. The shop then
    // leads to the VIP page (P2), which is closed.
    [Fact]
    public void TheShopListsGoodsAndAnUnpaidPurchaseGrantsNothing()
    {
        run_.Reply(301, "{\"sc\":0,\"goods\":[{\"id\":4,\"name\":\"Pouch\",\"desc\":\"\",\"price\":0.99,\"money\":20,\"icon\":1,\"iapId\":\"gem20\"},"
            + "{\"id\":5,\"name\":\"Chest\",\"desc\":\"\",\"price\":4.99,\"money\":100,\"icon\":1,\"iapId\":\"gem100\"}]}");
        run_.Reply(302, "{\"sc\":0,\"orderNo\":\"A1\",\"price\":4.99}");
        run_.ToShip();
        int money = PlayerInfo.GetInstance().GetMoney();

        Tap("ShopButton");
        ShopController shop = Panel<ShopController>("ShopPanel");
        StepUntil(() => shop.uiTable.GetComponentsInChildren<ShopItemController>().Length == 2, 5, "the goods rows");
        ShopItemController row = shop.uiTable.GetComponentsInChildren<ShopItemController>()[1];
        Assert.Equal("100", row.moneyTrans.GetComponent<UILabel>().text);
        Assert.Equal("US$ 4.99", row.priceTrans.GetComponent<UILabel>().text);
        Tap("ShopItem(Clone)#2");
        StepFor(2);
        Assert.Contains("\"goodId\":5", Request(302));
        Assert.Contains("[MobileAndroidSDK] Pay", Log());
        // Billing never confirms: no receipt goes to be checked (305), no diamond comes.
        Assert.Null(Request(305));
        Assert.Equal(money, PlayerInfo.GetInstance().GetMoney());

        Tap("ShopPanel(Clone)/VIPButton");
        Panel<VIPController>("VIPPanel");
        Assert.Null(Find<ShopController>("ShopPanel(Clone)"));
        Tap("VIPPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<VIPController>("VIPPanel(Clone)"));
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
        run_.AssertCleanLog();
    }

    // P2: the VIP gifts by level: the player's VIP 1 gift (repute and books) is claimed (20007) and the
    // profile synced again (20004) shows it claimed, with its repute; VIP 2's gift is still to be bought.
    [Fact]
    public void AVipGiftIsClaimed()
    {
        run_.Reply(20000, Configs("{\"configId\":\"GameConfigVip_en\",\"configVersion\":1,\"configMD5\":\"vip-1\",\"configContent\":{\"root\":[{\"level\":1,\"start\":1,\"end\":99},{\"level\":2,\"start\":100,\"end\":999}]}},"
            + "{\"configId\":\"GameConfigVipItem\",\"configVersion\":1,\"configMD5\":\"vipitem-1\",\"configContent\":{\"root\":[{\"itemId\":1,\"level\":1,\"type\":10001,\"value\":100},{\"itemId\":3,\"level\":1,\"type\":10003,\"value\":2},{\"itemId\":2,\"level\":2,\"type\":10001,\"value\":300}]}}"));
        run_.Reply(20004, "[" + Profile("\"vipLevel\":1,\"vipScore\":60") + "," + Profile("\"vipLevel\":1,\"vipScore\":60,\"vipReward\":[1],\"repute\":100") + "]");
        run_.Reply(20007, "{\"sc\":0}");
        run_.ToShip();

        Tap("VipButton");
        VIPRewardController panel = Panel<VIPRewardController>("VIPRewardPanel");
        StepUntil(() => panel.uiGrid.GetComponentsInChildren<VIPRewardListItemController>().Length == 2, 5, "the gifts");
        VIPRewardListItemController[] gifts = panel.uiGrid.GetComponentsInChildren<VIPRewardListItemController>();
        Assert.Equal(Text("dialog_button_get_reward"), gifts[0].buttonLabel.text);
        Assert.Equal(Text("dialog_vip_button_pay_title"), gifts[1].buttonLabel.text);
        Assert.Equal(2, gifts[0].GetComponentsInChildren<StoryRewardController>().Length);

        Tap("VIPRewardListItem(Clone)/RewardButton");
        StepUntil(() => gifts[0].buttonLabel.text == Text("dialog_label_got_reward"), 5, "the gift claimed");
        Assert.Contains("\"vipLevel\":1", Request(20007));
        Assert.Equal(100, PlayerInfo.GetInstance().GetRepute());
        Assert.True(gifts[0].buttonOffObj.activeSelf);
        run_.AssertCleanLog();
    }

    // P2: VIP levels whose rows list no perks (the player's VIP 2, and VIP 3): the player still boards, and the
    // profile's VIP overview lists every level.
    [Fact]
    public void TheVipOverviewListsLevelsWithoutPerks()
    {
        run_.Reply(20000, Configs("{\"configId\":\"GameConfigVip_en\",\"configVersion\":1,\"configMD5\":\"vip-1\",\"configContent\":{\"root\":[{\"level\":1,\"start\":1,\"end\":99},{\"level\":2,\"start\":100,\"end\":999},{\"level\":3,\"start\":1000,\"end\":0}]}},"
            + "{\"configId\":\"GameConfigVipItem\",\"configVersion\":1,\"configMD5\":\"vipitem-1\",\"configContent\":{\"root\":[{\"itemId\":1,\"level\":1,\"type\":10001,\"value\":100}]}}"));
        run_.Reply(20004, Profile("\"vipLevel\":2,\"vipScore\":200"));
        run_.ToShip();

        Tap("UserInfoButton");
        Tap("UserInfoPanel(Clone)/VIPButton");
        VIPController panel = Panel<VIPController>("VIPPanel");
        StepFor(0.5);
        Assert.Equal(3, panel.uiGrid.GetComponentsInChildren<VIPListItemController>().Length);
        run_.AssertCleanLog();
    }

    // P3: a player who has bought diamonds claims the first-purchase reward (21400 with its task);
    // the ship's first-purchase button goes.
    [Fact]
    public void APayingPlayerClaimsTheFirstPurchaseReward()
    {
        run_.Reply(20000, Configs("").Replace("{\"taskId\":1,\"type\":14}", "{\"taskId\":1,\"type\":14,\"addMoney\":50}"));
        run_.Reply(20004, Profile("\"vipScore\":60,\"coinCapacity\":5000"));
        run_.Reply(21400, "{\"sc\":0,\"addMoney\":50}");
        run_.ToShip();
        Assert.True(Ship().firstPayButtonObj.activeSelf);

        Tap("FirstPayButton");
        FirstPayController panel = Panel<FirstPayController>("FirstPayPanel");
        Assert.Equal(Text("arena_reward_btn"), panel.enterLabelTrans.GetComponent<UILabel>().text);
        Assert.NotNull(panel.slotObjs[0].GetComponentInChildren<StoryRewardController>());
        Tap("FirstPayPanel(Clone)/EnterButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 50, 5, "the reward");
        Assert.Contains("\"taskId\":1", Request(21400));
        StepFor(1);
        Assert.Null(Find<FirstPayController>("FirstPayPanel(Clone)"));
        Assert.False(Ship().firstPayButtonObj.activeSelf);
        run_.AssertCleanLog();
    }

    // P5: gifts pulled after sign-in (20009), two in the bag and one of power, show the ship's gift
    // buttons. The first bag gift is claimed (20010): its diamonds come and the panel shows the next,
    // which is left for later: the panel closed, its button stays. The power gift is looked at and left.
    [Fact]
    public void APulledGiftIsClaimed()
    {
        run_.Reply(20009, "{\"sc\":0,\"gifts\":[{\"giftId\":5,\"type\":1,\"title\":\"Fair winds\",\"desc\":\"For a new captain.\",\"addMoney\":40},"
            + "{\"giftId\":7,\"type\":1,\"title\":\"Calm seas\",\"addMoney\":10},{\"giftId\":6,\"type\":2,\"title\":\"Rum\",\"addPp\":20}]}");
        run_.Reply(20010, "{\"sc\":0,\"addMoney\":40}");
        run_.ToShip();
        StepUntil(() => Ship().giftButtonObj.activeSelf && Ship().giftEngButtonObj.activeSelf && Request(20009) != null, 5, "the gift buttons");

        Tap("GiftButton");
        GiftController panel = Panel<GiftController>("GiftPanel");
        Assert.Equal("Fair winds", panel.titleLabelTrans.GetComponent<UILabel>().text);
        Assert.Equal("For a new captain.", panel.descLabelTrans.GetComponent<UILabel>().text);
        int money = PlayerInfo.GetInstance().GetMoney();
        Tap("GiftPanel(Clone)/EnterButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == money + 40, 5, "the gift");
        Assert.Contains("\"giftId\":5", Request(20010));
        StepUntil(() => panel.titleLabelTrans.GetComponent<UILabel>().text == "Calm seas", 5, "the next gift");
        Tap("GiftPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<GiftController>("GiftPanel(Clone)"));
        Assert.True(Ship().giftButtonObj.activeSelf);

        Tap("GiftEngButton");
        GiftEngController eng = Panel<GiftEngController>("GiftEngPanel");
        Assert.Equal("+ 20", eng.engValueTrans.GetComponent<UILabel>().text);
        Tap("GiftEngPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<GiftEngController>("GiftEngPanel(Clone)"));
        Assert.Single(run_.Requests(20010));
        run_.AssertCleanLog();
    }

    // P6: the cheese cabin's store lists its goods (22500); one is bought with coins
    // (22501): the coins go and the row shows it bought; then the goods are refreshed (22502) and
    // the store closed.
    [Fact]
    public void AStoreItemIsBoughtWithCoins()
    {
        run_.Reply(20000, Configs(CabinConfigs(2002, "Cheese")));
        run_.Reply(20004, WithCabin(Profile("\"coin\":1000,\"coinCapacity\":5000"), 2002));
        run_.Reply(22500, "{\"sc\":0,\"refreshTime\":3600,\"data\":[{\"id\":9,\"type\":1,\"num\":2,\"currency\":300,\"currencyType\":1,\"isBuy\":0}]}");
        run_.Reply(22501, "{\"sc\":0,\"costCoin\":300}");
        run_.Reply(22502, "{\"sc\":0,\"refreshStoreCount\":1,\"refreshTime\":3600,\"data\":[{\"id\":10,\"type\":1,\"num\":1,\"currency\":200,\"currencyType\":1,\"isBuy\":0}]}");
        run_.ToShip();

        OpenCabinPage();
        StepUntil(() => Find<StoreController>("StorePanel(Clone)") != null && Find<StoreController>("StorePanel(Clone)").uiStoreTable.GetComponentsInChildren<StoreListItemController>().Length == 1, 5, "the goods");
        StoreController store = Find<StoreController>("StorePanel(Clone)");
        StoreListItemController row = store.uiStoreTable.GetComponentsInChildren<StoreListItemController>()[0];
        Assert.Equal("300", row.priceTrans.GetComponent<UILabel>().text);
        Assert.Equal(Text("dialog_button_buy"), row.buyLabelTrans.GetComponent<UILabel>().text);
        Assert.Equal("1000", store.totalCoinLabelTrans.GetComponent<UILabel>().text);

        Tap("BuyButton");
        StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 700, 5, "the purchase");
        Assert.Contains("\"id\":9,\"type\":1", Request(22501));
        Assert.Equal(Text("dialog_label_has_bought"), row.buyLabelTrans.GetComponent<UILabel>().text);
        Assert.False(row.buyButtonObj.activeSelf);
        Assert.Equal("700", store.totalCoinLabelTrans.GetComponent<UILabel>().text);

        // The goods are refreshed (22502), once confirmed: new goods, the count of refreshes kept.
        Tap("RefreshButton");
        Tap("UIMoneyConfirmPanel(Clone)/ConfirmButton");
        StepUntil(() => PlayerInfo.GetInstance().GetRefreshStoreCount() == 1, 5, "the refresh");
        StepFor(0.2);
        StoreListItemController[] rows = store.uiStoreTable.GetComponentsInChildren<StoreListItemController>();
        Assert.Equal(new[] { 10 }, rows.Select(r => r.GetItem().GetID()));
        Assert.Equal(Text("dialog_button_buy"), rows[0].buyLabelTrans.GetComponent<UILabel>().text);
        Tap("StoreTabPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<StoreTabController>("StoreTabPanel(Clone)"));
        run_.AssertCleanLog();
    }

    // T1: the task list shows the tasks in progress and those done, done first; a done task's row is
    // tapped and its reward claimed (21400), then the first row's by the panel's "top task" button;
    // each claimed task leaves the list.
    [Fact]
    public void ADoneTaskIsClaimedFromTheTaskList()
    {
        run_.Reply(20000, Configs("").Replace("{\"taskId\":4,\"type\":100004}",
            "{\"taskId\":4,\"type\":100004},{\"taskId\":11,\"type\":1,\"targetValue\":5},{\"taskId\":10,\"type\":1,\"targetValue\":1,\"addMoney\":7},{\"taskId\":13,\"type\":1,\"targetValue\":1,\"addMoney\":4}"));
        run_.Reply(21400, "[{\"sc\":0,\"addMoney\":4},{\"sc\":0,\"addMoney\":7}]");
        run_.ToShip();

        Tap("TaskButton");
        TaskController panel = Panel<TaskController>("TaskPanel");
        StepUntil(() => panel.uiGrid.GetComponentsInChildren<TaskItemController>().Length > 0, 5, "the tasks");
        TaskItemController[] rows = panel.uiGrid.GetComponentsInChildren<TaskItemController>();
        Assert.Equal(new[] { 10, 13, 11 }, rows.Select(r => r.GetTask().GetID()));
        Assert.True(rows[1].finishObj.activeSelf);
        Assert.False(rows[2].finishObj.activeSelf);

        int money = PlayerInfo.GetInstance().GetMoney();
        Tap("TaskItem(Clone)#2");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == money + 4, 5, "the row's reward");
        Assert.Contains("\"taskId\":13", Request(21400));
        StepFor(0.5);
        Assert.Equal(new[] { 10, 11 }, panel.uiGrid.GetComponentsInChildren<TaskItemController>().Select(r => r.GetTask().GetID()));

        // The panel's "top task" button claims the first row.
        Tap("TopTaskButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == money + 11, 5, "the top task's reward");
        Assert.Contains("\"taskId\":10", Request(21400));
        StepFor(0.5);
        Assert.Equal(new[] { 11 }, panel.uiGrid.GetComponentsInChildren<TaskItemController>().Select(r => r.GetTask().GetID()));
        run_.AssertCleanLog();
    }

    // T3: the newbie gifts by login day: day 1 (3 diamonds) is open to the player who logged in once
    // and is claimed (21400); day 2 waits for the next login, and the panel is closed.
    [Fact]
    public void TheFirstNewbieGiftIsClaimed()
    {
        run_.Reply(20000, Configs("").Replace("{\"taskId\":2,\"type\":12,\"targetValue\":1}", "{\"taskId\":2,\"type\":12,\"targetValue\":1,\"addMoney\":3},{\"taskId\":12,\"type\":12,\"targetValue\":2}"));
        run_.Reply(20004, Profile("\"totalLoginCount\":1"));
        run_.Reply(21400, "{\"sc\":0,\"addMoney\":3}");
        run_.ToShip();

        Tap("NewbieTaskButton");
        NewbieTaskController panel = Panel<NewbieTaskController>("NewbieTaskPanel");
        StepUntil(() => panel.uiGrid.GetComponentsInChildren<NewbieTaskListItemController>().Length == 2, 5, "the gifts");
        NewbieTaskListItemController[] days = panel.uiGrid.GetComponentsInChildren<NewbieTaskListItemController>();
        Assert.Equal(Text("dialog_button_get_reward"), days[0].buttonLabelTrans.GetComponent<UILabel>().text);
        Assert.False(days[1].buttonObj.activeSelf);
        Assert.Single(days[0].rewardObj[0].GetComponentsInChildren<TaskRewardItemController>());

        Tap("HuntButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 3, 5, "the gift");
        Assert.Contains("\"taskId\":2", Request(21400));
        Assert.Equal(Text("dialog_label_got_reward"), days[0].buttonLabelTrans.GetComponent<UILabel>().text);
        Assert.False(days[0].buttonObj.activeSelf);
        Assert.True(PlayerInfo.GetInstance().HasFinishedTask(2));
        Tap("NewbieTaskPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<NewbieTaskController>("NewbieTaskPanel(Clone)"));
        run_.AssertCleanLog();
    }

    // T4: day 1 of the sign-in cycle is signed (21400 with its task): the diamonds come, the day
    // shows signed, and the 1-sign-in box becomes claimable and is claimed; the panel is closed.
    [Fact]
    public void TheDailySignInIsSignedAndItsBoxClaimed()
    {
        run_.Reply(21400, "{\"sc\":0,\"addMoney\":10}");
        // The newbie-login gift (task 2) is already claimed.
        run_.Reply(20004, Profile("\"finishTaskIds\":[2]"));
        run_.ToShip();

        Tap("SignInTaskButton");
        SignInTaskController panel = Panel<SignInTaskController>("SignInTaskPanel");
        StepUntil(() => panel.uiGrid.GetComponentsInChildren<NewbieTaskListItemController>().Length == 1, 5, "the day's row");
        NewbieTaskListItemController day = panel.uiGrid.GetComponentsInChildren<NewbieTaskListItemController>()[0];
        Assert.Equal(Text("dialog_button_sign_in"), day.buttonLabelTrans.GetComponent<UILabel>().text);
        Tap("HuntButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 10, 5, "the sign-in's reward");
        Assert.Contains("\"taskId\":4", Request(21400));
        Assert.False(day.buttonObj.activeSelf);
        Assert.Equal(1, PlayerInfo.GetInstance().GetContinuitySignInCount());
        Assert.Equal(1, PlayerInfo.GetInstance().GetTotalSignInCount());

        Tap("Box_0");
        StepUntil(() => PlayerInfo.GetInstance().HasFinishedTask(3), 5, "the box claimed");
        Assert.Equal(20, PlayerInfo.GetInstance().GetMoney());
        Tap("SignInTaskPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<SignInTaskController>("SignInTaskPanel(Clone)"));
        run_.AssertCleanLog();
    }

    static string Text(string key)
    {
        return LanguageManager.GetInstance().GetText(key);
    }

    // T2: the day's bounty (22600) is accepted (22601) and, done on the sea, claimed (22603).
    [Fact]
    public void ADailyBountyIsAcceptedAndClaimed()
    {
        run_.Reply(20000, Configs("{\"configId\":\"GameConfigDailyTask\",\"configVersion\":1,\"configMD5\":\"daily-1\",\"configContent\":"
            + "{\"root\":[{\"taskId\":7,\"type\":1,\"targetValue\":3,\"taskTarget\":\"Sink ships\",\"taskContent\":\"Sink three pirate ships.\"}]}}"));
        run_.Reply(20004, Profile("\"availDailyTaskCount\":3"));
        run_.Reply(22600, "[{\"sc\":0,\"dailyTask\":7,\"dtv\":0,\"dailyTaskStatus\":0},{\"sc\":0,\"dailyTask\":7,\"dtv\":3,\"dailyTaskStatus\":1}]");
        run_.Reply(22601, "{\"sc\":0,\"dailyTask\":7,\"dtv\":0,\"dailyTaskStatus\":1,\"availDailyTaskCount\":2}");
        run_.Reply(22603, "{\"sc\":0,\"addMoney\":5,\"dailyTask\":0,\"dtv\":0,\"dailyTaskStatus\":0}");
        run_.ToShip();

        Tap("DailyTaskButton");
        DailyTaskController panel = Panel<DailyTaskController>("DailyTaskPanel");
        StepUntil(() => panel.taskTitleTrans.GetComponent<UILabel>().text == "Sink ships[0/3]", 5, "the bounty");
        Assert.Equal("Sink three pirate ships.", panel.contentTrans.GetComponent<UILabel>().text);
        Assert.Equal(Text("dialog_button_accept_task"), panel.buttonLabelTrans.GetComponent<UILabel>().text);
        Tap("HuntButton");
        StepUntil(() => panel.buttonLabelTrans.GetComponent<UILabel>().text == Text("dialog_button_give_up_task"), 5, "the bounty accepted");
        Assert.Equal(2, PlayerInfo.GetInstance().GetDailyTaskTimes());
        Tap("DailyTaskPanel(Clone)/CloseButton");
        StepFor(1);

        // Three ships later the bounty is done: the panel offers the reward.
        Tap("DailyTaskButton");
        panel = Panel<DailyTaskController>("DailyTaskPanel");
        StepUntil(() => panel.taskTitleTrans.GetComponent<UILabel>().text == "Sink ships[3/3]", 5, "the bounty done");
        Assert.Equal(Text("arena_reward_btn"), panel.buttonLabelTrans.GetComponent<UILabel>().text);
        Tap("HuntButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 5, 5, "the bounty's reward");
        Assert.NotNull(Request(22603));
        Assert.False(DailyTaskManager.GetInstance().HasTask());
        run_.AssertCleanLog();
    }

    // SL1: the casino cabin's page opens with a free spin (23103); the free spin (23100) turns the
    // reels and, once they stop and the big reward's lights have run, pays its 20 slot score; the fee
    // shows the stake's cost again. The score is then exchanged for diamonds (23101); the exchange
    // and the slot machine are closed.
    [Fact]
    public void TheSlotMachineSpinsAndPaysItsScore()
    {
        run_.Reply(20000, Configs(CabinConfigs(2007, "Casino") + "," + Config("GameConfigSlotMachine", "[{\"id\":1,\"score\":20,\"target\":\"1,1,1\"}]")
            + "," + Config("GameConfigSlotReward", "[{\"score\":20,\"knapsackType\":100002,\"dropNum\":10}]")));
        run_.Reply(20004, WithCabin(Profile("\"coin\":1000,\"coinCapacity\":5000"), 2007));
        run_.Reply(23103, "{\"sc\":0,\"freeTimes\":1}");
        run_.Reply(23100, "{\"sc\":0,\"id\":1,\"freeTimes\":0,\"addScore\":20,\"nums\":[1,1,1]}");
        run_.Reply(23101, "{\"sc\":0,\"costScore\":20,\"addMoney\":10}");
        run_.ToShip();

        OpenCabinPage();
        SlotController slot = Panel<SlotController>("SlotPanel");
        StepUntil(() => slot.feeTxt.label.text == Text("dialog_slot_free_slot_coin"), 5, "the free spin");
        Assert.Equal("1,000", slot.coinTxt.text);
        Tap("SpinButton");
        StepUntil(() => slot.slotScoreTxt.text == "20", 15, "the spin's score");
        Assert.Contains("\"scale\":1", Request(23100));
        Assert.Equal(string.Format(Text("slot_cost_coin"), 0), slot.feeTxt.label.text);
        Assert.Equal(20, PlayerInfo.GetInstance().GetSlotScore());

        // The score buys the exchange's 10 diamonds (23101).
        Tap("ScoreExchangeButton");
        SlotExchangeController exchange = Panel<SlotExchangeController>("SlotExchangePanel");
        SlotExchangeItem offer = exchange.exchangeTable.GetComponentsInChildren<SlotExchangeItem>()[0];
        Assert.True(offer.exchangeButtonObj.activeSelf);
        Tap("SlotExchangeItem(Clone)/ExchangeButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 10, 5, "the exchange");
        Assert.Contains("\"type\":100002,\"num\":10", Request(23101));
        Assert.Equal("0", exchange.scoreLabel.text);
        Assert.False(offer.exchangeButtonObj.activeSelf);
        Tap("SlotExchangePanel(Clone)/CloseButton");
        Tap("SlotPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<SlotExchangeController>("SlotExchangePanel(Clone)"));
        Assert.Null(Find<SlotController>("SlotPanel(Clone)"));
        run_.AssertCleanLog();
    }

    // FI1: the fishing spots show this week's ranks (22200); last week's champion claims the first
    // spot's reward (22205), then starts fishing at the second spot (22201) and sails to the fishing scene.
    [Fact]
    public void AFishingSpotPaysItsChampionAndStartsFishing()
    {
        run_.Reply(22205, "{\"sc\":0,\"addMoney\":20}");
        FishSceneItemController spot = OpenFishingSpots(5);
        Assert.Equal("120", spot.center.bestScoreTxt.text);
        Assert.Equal("80", spot.center.myScoreTxt.text);

        Tap("RewardButton");
        StepUntil(() => PlayerInfo.GetInstance().GetMoney() == 20, 5, "the champion's reward");
        Assert.Contains("\"sceneId\":1", Request(22205));

        Tap("StartButton#2");
        StepUntil(() => Application.loadedLevelName == "Fish" && FishManager.GetInstance() != null && FishManager.GetInstance().GetFishInfo() != null, 10, "the fishing scene");
        Assert.Contains("\"sceneId\":2", Request(22201));
        Assert.Equal(1, PlayerInfo.GetInstance().GetAvailableFishTimes());
        Assert.Equal(5, FishManager.GetInstance().GetFishInfo().GetRemainBullet());
        run_.AssertCleanLog();
    }

    // FI2: in the fishing scene the cannon fires the round's bullets; the last one ends the round,
    // whose score is submitted (22203) and paid in coins, and the result leads back to the ship, where
    // the fishing spots open again and are closed.
    [Fact]
    public void AFishingRoundIsShotAndItsScoreSubmitted()
    {
        run_.Reply(22203, "{\"sc\":0,\"score\":30}");
        FishSceneItemController spot = OpenFishingSpots(2);
        Tap("StartButton");
        StepUntil(() => Application.loadedLevelName == "Fish" && FishManager.GetInstance() != null && FishManager.GetInstance().GetFishInfo() != null, 10, "the fishing scene");

        // A tap shoots once: its release comes within the cannon's cooldown.
        Tap("FishPanel");
        Assert.Equal(1, FishManager.GetInstance().GetFishInfo().GetRemainBullet());
        StepFor(1);
        Tap("FishPanel");
        StepUntil(() => Find<FishResultPanel>("FishResultPanel(Clone)") != null, 5, "the round's result");
        Assert.Contains("\"usedBullet\":2", Request(22203));
        Assert.Equal(1030, PlayerInfo.GetInstance().GetCoin());

        Tap("FishResultPanel(Clone)/ConfirmButton");
        StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 10, "the ship");
        Panel<FishUIPanelController>("FishPanel");
        Tap("FishPanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Null(Find<FishUIPanelController>("FishPanel(Clone)"));
        run_.AssertCleanLog();
    }

    // A player whose coins are near the cap (a fifth of a spot's cost would pass it) is warned at the
    // second spot and closes the warning; at the first spot a round left unfinished on the phone is
    // resumed with its bullets left, without the warning or a new paid round (22201).
    [Fact]
    public void ASavedFishingRoundIsResumedNearTheCoinCap()
    {
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllText(Application.persistentDataPath + "/FishMsg_7001_1.bjs", "{\"root\":{\"id\":\"F0\",\"sceneId\":1,\"score\":20,\"remainBullet\":3,\"usedBullet\":2,\"maxFishTime\":40,\"usedFishTime\":20}}");
        OpenFishingSpots(5, "\"coin\":4995,\"coinCapacity\":5000");
        Tap("StartButton#2");
        Panel<UIConfirmController>("UIConfirmPanel");
        Tap("UIConfirmPanel(Clone)/CancelButton");

        Tap("StartButton");
        StepUntil(() => Application.loadedLevelName == "Fish" && FishManager.GetInstance() != null && FishManager.GetInstance().GetFishInfo() != null, 10, "the saved round");
        Assert.Equal(3, FishManager.GetInstance().GetFishInfo().GetRemainBullet());
        Assert.Null(Request(22201));
        run_.AssertCleanLog();
    }

    // M1: the maze cabin's page shows today's runs (23904) and the sailors who can go; one is picked
    // and the run started (23900). In the maze scene the sailor sprints on a rush item (27003), turns
    // and walks the maze's row: its box is opened (27002) and the sailor goes on to the end; the run
    // ends (27004), the result shows the reward and leads back to the ship.
    [Fact]
    public void AMazeRunIsWalkedToItsEnd()
    {
        run_.Reply(23904, "{\"sc\":0,\"availCount\":2,\"hasBuyCount\":0}");
        run_.Reply(23900, "{\"sc\":0,\"availCount\":1,\"treasureIds\":[\"t1\"]}");
        run_.Reply(27002, "{\"sc\":0,\"addCoin\":30}");
        run_.Reply(27003, "{\"sc\":0,\"costInfo\":[{\"type\":30,\"num\":1}]}");
        run_.Reply(27004, "{\"sc\":0,\"addCoin\":50,\"addSailorExp\":20}");
        OpenMazePage(",\"knapsacks\":[{\"type\":30,\"num\":2}]");
        UIMazePanel maze = Find<UIMazePanel>("UIMazePanel(Clone)");
        StepUntil(() => maze.grid.GetComponentsInChildren<UIMazePlayerIcon>().Length == 1 && MazeManager.Instance.AvailCount == 2, 5, "the maze info");
        Assert.Equal("50", maze.labContents[0].text);
        Tap("SailorGrid/0");
        Tap("StartButton");
        StepUntil(() => Application.loadedLevelName == "MazePlay" && MazeSceneBuilder.Instance != null, 10, "the maze scene");
        Assert.Contains("\"mazeId\":1", Request(23900));
        Assert.Equal(501, MazeManager.Instance.CurSailorID);
        StepFor(0.5);
        MazeControlPanel panel = MazeDocSaver.Instance.controller;
        MazePlayer sailor = MazeSceneBuilder.Instance.playerNode;

        Tap("RushButton");
        StepUntil(() => KnapsackManager.GetInstance().Get(KnapsackType.MazeRushItem).GetNum() == 1, 5, "the rush item used");
        Assert.Contains("\"type\":30", Request(27003));
        Assert.Equal(string.Format(Text("maze_rush_tag_desc"), 1), panel.btnRush.transform.Find("speedup_num").GetComponent<UILabel>().text);
        StepFor(0.1);
        Assert.Equal(2f, sailor.MoveSpeed);

        // The sailor starts facing off the maze's one row; a right turn faces its box and its end.
        Tap("RightButton");
        StepFor(0.5);
        Tap("ForwardButton");
        StepUntil(() => sailor.CurStatus == MazePlayer.Status.normal && Mathf.RoundToInt(sailor.curPosIndex.y) == 1, 5, "the box's cell");
        // The box touched (a trigger contact, which needs physics) opens and gives its coins.
        GameObject box = GameObject.Find("box");
        box.SendMessage("OnTriggerEnter", sailor.GetComponent<BoxCollider>());
        StepUntil(() => PlayerInfo.GetInstance().GetCoin() == 1030, 5, "the box opened");
        Assert.Contains("\"treasureId\":\"t1\"", Request(27002));
        StepUntil(() => panel.tipPanel.gameObject.activeSelf, 5, "the run's result");
        Assert.False(box);
        Assert.True(MazeSceneBuilder.Instance.mapInfo.IsEnd(sailor.curPosIndex));
        Assert.Equal(MazePlayer.Status.happy, sailor.CurStatus);
        Assert.Contains("\"mazeId\":1,\"sailorId\":501", Request(27004));
        Assert.Equal(Text("maze_success_title_tag"), panel.tipPanel.titleName.text);
        // The run's coins with the box's.
        Assert.Equal("80", panel.tipPanel.labMoney.text);
        Assert.Equal("20", panel.tipPanel.labExp.text);
        Assert.Equal(1080, PlayerInfo.GetInstance().GetCoin());
        Assert.Equal(20, MazeManager.Instance.Sailors[501].GetExp());

        Tap("ResultPanel/ReturnButton");
        StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 15, "the ship");
        Assert.Equal(-1, MazeManager.Instance.CurSailorID);
        run_.AssertCleanLog();
    }

    // A run in a square maze whose end is two cells off down the start's column and six round its
    // wall: the nav item used (27003), the arrow over the sailor points down the short way.
    [Fact]
    public void AMazeNavArrowPointsAlongTheShortWay()
    {
        run_.Reply(23904, "{\"sc\":0,\"availCount\":2,\"hasBuyCount\":0}");
        run_.Reply(23900, "{\"sc\":0,\"availCount\":1,\"treasureIds\":[]}");
        run_.Reply(27003, "{\"sc\":0,\"costInfo\":[{\"type\":32,\"num\":1}]}");
        OpenMazePage(",\"knapsacks\":[{\"type\":32,\"num\":1}]", "", "\"row\":3,\"column\":3,\"data\":\"[[0,0,0],[4,1,0],[0,5,0]]\"");
        StepUntil(() => MazeManager.Instance.AvailCount == 2, 5, "the maze info");
        Tap("SailorGrid/0");
        Tap("StartButton");
        StepUntil(() => Application.loadedLevelName == "MazePlay" && MazeSceneBuilder.Instance != null, 10, "the maze scene");
        StepFor(0.5);
        Tap("NavButton");
        StepUntil(() => KnapsackManager.GetInstance().Get(KnapsackType.MazNavItem).GetNum() == 0, 5, "the nav item used");
        StepFor(0.1);
        Transform arrow = MazeSceneBuilder.Instance.playerNode.transform.Find("MazeArrow");
        Assert.True(arrow.gameObject.activeSelf);
        // Down the column is -Z; up, round the wall, would be +Z.
        Assert.Equal(-1, Mathf.RoundToInt(arrow.forward.z));
        run_.AssertCleanLog();
    }

    // A run of the hard maze (2) left unfinished is saved on the phone: the maze page opens on it, its
    // difficulty and rewards shown.
    [Fact]
    public void ASavedMazeRunIsShownWhenTheMazePageOpens()
    {
        run_.Reply(23904, "{\"sc\":0,\"availCount\":2,\"hasBuyCount\":0}");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        System.IO.File.WriteAllText(Application.persistentDataPath + "/MazeMsg_7001.bjs", "{\"root\":{\"isEmpty\":0,\"curMazeID\":2,\"curSailorID\":501}}");
        OpenMazePage();
        UIMazePanel maze = Find<UIMazePanel>("UIMazePanel(Clone)");
        StepUntil(() => maze.grid.GetComponentsInChildren<UIMazePlayerIcon>().Length == 1 && MazeManager.Instance.AvailCount == 2, 5, "the maze info");
        Assert.Equal(Text("maze_diff_hard"), maze.labDiff.text);
        Assert.Equal("90", maze.labContents[0].text);
        run_.AssertCleanLog();
    }

    // M2: on the maze cabin page's adventure tab (31003: runs left, the log), the sailors' list of slot 1
    // is closed unchosen, then the second of two sailors is sent out from it, its cost read and confirmed (31000):
    // the slot shows him away, and a run is spent; the page is closed.
    [Fact]
    public void ASailorIsSentOnAnAdventure()
    {
        run_.Reply(31003, "{\"sc\":0,\"availCount\":3,\"riskInfo\":[]}");
        run_.Reply(31000, "{\"sc\":0,\"availCount\":2,\"isRisking\":1,\"riskEndTime\":1400003600,\"riskSlot\":1}");
        OpenMazePage("", ",{\"id\":502,\"name\":\"Will\",\"icon\":1,\"star\":1,\"dreamWork\":99}");
        Tap("AdventureTab");
        AdventureController adventure = Find<AdventureController>("AdventurePanel(Clone)");
        StepUntil(() => Request(31003) != null && AdventureManager.GetInstance().GetAvailCount() == 3, 5, "the adventures");
        AdventureSailorItem slot = adventure.slots[0].GetComponentInChildren<AdventureSailorItem>();
        Assert.Equal(Text("dialog_choose_sailor"), slot.lbAdventure.GetComponent<UILabel>().text);

        Tap("AddSailorButton");
        Tap("AdventureSailorListPanel(Clone)/CloseButton");
        StepUntil(() => Find<AdventureSailorListController>("AdventureSailorListPanel(Clone)") == null, 5, "the sailors' list closed");
        Assert.Equal(Text("dialog_choose_sailor"), slot.lbAdventure.GetComponent<UILabel>().text);
        Tap("AddSailorButton");
        Tap("AdventureSailorListItem(Clone)/SendButton#2");
        Assert.Equal(Text("dialog_start_adventure"), slot.lbAdventure.GetComponent<UILabel>().text);
        Tap("AdventureButton");
        Panel<ConfirmDlg>("ConfirmDlg");
        StepFor(0.2);
        Assert.Contains("Html/Label = " + Text("dialog_spend_pp_adventure"), Program.Read("ConfirmDlg(Clone)"));
        Tap("ConfirmDlg(Clone)/ConfirmButton");
        StepUntil(() => AdventureManager.GetInstance().GetAvailCount() == 2, 5, "the sailor sent");
        Assert.Contains("\"sailorId\":502,\"riskSlot\":1", Request(31000));
        Assert.Equal(Text("dialog_cancle_adventure"), slot.lbAdventure.GetComponent<UILabel>().text);
        Assert.True(slot.TimeObj.activeSelf);
        Tap("UIMazeTabPanel(Clone)/CloseButton");
        StepUntil(() => UIManager.GetInstance().GetUICount() == 1, 5, "the maze page closed");
        run_.AssertCleanLog();
    }

    // M2: a sailor's adventure ends while the page is open; its reward's collect (31002) fails on the server:
    // the slot shows the adventure over, to be collected by hand.
    [Fact]
    public void AnAdventureWhoseCollectFailsShowsItselfOver()
    {
        run_.Reply(31003, "{\"sc\":0,\"availCount\":3,\"riskInfo\":[]}");
        run_.Reply(31002, "{\"sc\":1}");
        OpenMazePage();
        Tap("AdventureTab");
        AdventureController adventure = Find<AdventureController>("AdventurePanel(Clone)");
        StepUntil(() => Request(31003) != null && AdventureManager.GetInstance().GetAvailCount() == 3, 5, "the adventures");
        AdventureSailorItem slot = adventure.slots[0].GetComponentInChildren<AdventureSailorItem>();
        Tap("AddSailorButton");
        Tap("AdventureSailorListItem(Clone)/SendButton");
        Tap("AdventureButton");
        // The adventure lasts two seconds.
        run_.Reply(31000, "{\"sc\":0,\"availCount\":2,\"isRisking\":1,\"riskEndTime\":" + (GameManager.GetInstance().GetCurrentTime() + 2) + ",\"riskSlot\":1}");
        Tap("ConfirmDlg(Clone)/ConfirmButton");
        StepUntil(() => AdventureManager.GetInstance().GetAvailCount() == 2, 5, "the sailor sent");
        Assert.Equal(Text("dialog_cancle_adventure"), slot.lbAdventure.GetComponent<UILabel>().text);
        StepUntil(() => Request(31002) != null, 5, "the collect");
        Assert.Contains("\"sailorId\":501", Request(31002));
        StepFor(0.5);
        Assert.Equal(Text("dialog_over_adventure"), slot.lbAdventure.GetComponent<UILabel>().text);
        run_.AssertCleanLog();
    }

    // D1: the divine cabin's page lists the star signs; the player's sign opens its star
    // map, the current star shows its enemy, and its battle is fought (23800): the win opens the
    // next star and the battle plays to its result. Back on board the divine page opens again on the
    // sign's map, whose next star, an elite one, shows its two enemies; the pages are closed.
    [Fact]
    public void TheCurrentStarIsFought()
    {
        run_.Reply(20000, Configs(CabinConfigs(2013, "Divine") + ",{\"configId\":\"GameConfigStarSign\",\"configVersion\":1,\"configMD5\":\"sign-1\",\"configContent\":{\"root\":[{\"id\":100,\"astrologyId\":1,\"name\":\"Ram\"}]}},"
            + "{\"configId\":\"GameConfigStar\",\"configVersion\":1,\"configMD5\":\"star-1\",\"configContent\":{\"root\":[{\"id\":101,\"levelType\":0,\"costCoin\":100},{\"id\":102,\"levelType\":1,\"costCoin\":200}]}},"
            + "{\"configId\":\"GameConfigStarEnemy\",\"configVersion\":1,\"configMD5\":\"enemy-1\",\"configContent\":{\"root\":[{\"enemyId\":1,\"starId\":101,\"star\":1,\"level\":3},"
            + "{\"enemyId\":2,\"starId\":102,\"star\":1,\"level\":4},{\"enemyId\":3,\"starId\":102,\"star\":2,\"level\":5}]}}"));
        run_.Reply(20004, WithCabin(Profile("\"coin\":1000,\"coinCapacity\":5000,\"starId\":101"), 2013));
        run_.Reply(23800, "{\"sc\":0,\"isWin\":1,\"costCoin\":100,\"log\":[{\"isWin\":1}]}");
        run_.ToShip();

        OpenCabinPage();
        DivineController divine = Panel<DivineController>("DivinePanel");
        SignListItemController ram = divine.uiGrid.GetComponentInChildren<SignListItemController>();
        Assert.Equal("100", ram.name);
        Assert.True(ram.currentObj.activeSelf);
        Tap("SignGrid/100");
        MapStarController map = Panel<MapStarController>("MapStarPanel");
        GameObject star1 = map.transform.Find("Sign_100(Clone)/StarNode_100_101").gameObject;
        Assert.True(star1.transform.Find("Node").gameObject.activeSelf);
        Assert.False(star1.transform.Find("Passed").gameObject.activeSelf);

        Tap("StarNode_100_101");
        NormalStarController fight = Panel<NormalStarController>("NormalStarPanel");
        Assert.Equal("3", fight.levelLabel.text);
        Tap("BattleButton");
        StepUntil(() => Application.loadedLevelName == "Loading" && HTSceneManager.GetInstance().GetWaitScene().GetName() == "OnBattle", 10, "the star battle");
        Assert.Contains("\"starId\":101", Request(23800));
        Assert.Equal(102, PlayerInfo.GetInstance().GetStarId());
        Assert.Equal(900, PlayerInfo.GetInstance().GetCoin());
        StepUntil(() => Find<StarWarPrizeController>("StarWarPrizePanel(Clone)") != null, 15, "the battle's result");
        StarWarPrizeController prize = Find<StarWarPrizeController>("StarWarPrizePanel(Clone)");
        Assert.True(prize.winBgObj.activeSelf);
        Assert.True(prize.nextButtonObj.activeSelf);

        Tap("StarWarPrizePanel(Clone)/BackButton");
        StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<MapStarController>("MapStarPanel(Clone)") != null, 15, "the sign's map on board");
        Assert.NotNull(Find<DivineController>("DivinePanel(Clone)"));
        Tap("StarNode_100_102");
        EliteStarController elite = Panel<EliteStarController>("EliteStarPanel");
        Assert.Equal(2, elite.GetComponentsInChildren<EliteStarPlayerItem>().Length);
        Tap("EliteStarPanel(Clone)/CloseButton");
        Tap("MapStarPanel(Clone)/CloseButton");
        Tap("DivinePanel(Clone)/CloseButton");
        StepFor(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
        run_.AssertCleanLog();
    }

    // The maze cabin's page of a player with one sailor, Jack (501), more sailors and profile fields
    // if given, and two mazes; the first, the one a new run goes to, is a row of three cells, from its
    // start to its end, or the grid given.
    void OpenMazePage(string fields = "", string sailors = "", string grid = "\"row\":1,\"column\":3,\"data\":\"[[4,7,5]]\"")
    {
        run_.Reply(20000, Configs(CabinConfigs(2012, "Maze") + ",{\"configId\":\"GameConfigMazeLevel\",\"configVersion\":1,\"configMD5\":\"mazelevel-1\",\"configContent\":{\"root\":[{\"level\":\"1\",\"row\":3,\"column\":3}]}},"
            + "{\"configId\":\"GameConfigMaze\",\"configVersion\":1,\"configMD5\":\"maze-1\",\"configContent\":{\"root\":["
            + "{\"id\":1,\"type\":1,\"addCoin\":50,\"addExp\":20,\"timeLimit\":120," + grid + "},"
            + "{\"id\":2,\"type\":2,\"addCoin\":90,\"addExp\":40,\"timeLimit\":90,\"row\":1,\"column\":3,\"data\":\"[[4,1,5]]\"}]}}"));
        run_.Reply(20004, WithCabin(Profile("\"coin\":1000,\"coinCapacity\":5000" + fields), 2012).Replace("\"sailors\":[]", "\"sailors\":[{\"id\":501,\"name\":\"Jack\",\"icon\":1,\"star\":1,\"dreamWork\":99}" + sailors + "]"));
        run_.ToShip();

        OpenCabinPage();
        StepUntil(() => Find<UIMazePanel>("UIMazePanel(Clone)") != null, 5, "the maze page");
    }

    // The fish cabin's fishing spots with their ranks, for a player with these profile fields; spot 1's
    // champion last week is the player, and a round at spot 1 or 2 costs 50 coins and has that many bullets.
    FishSceneItemController OpenFishingSpots(int bullets, string profile = "\"coin\":1000,\"coinCapacity\":5000")
    {
        run_.Reply(20000, Configs(CabinConfigs(2006, "Fish") + ",{\"configId\":\"GameConfigFish\",\"configVersion\":1,\"configMD5\":\"fish-1\",\"configContent\":{\"root\":[{\"sceneId\":1,\"id\":2,\"score\":10,\"genRate\":1,\"caughtRate\":1},{\"sceneId\":2,\"id\":2,\"score\":10,\"genRate\":1,\"caughtRate\":1}]}}")
            .Replace("{\"sceneId\":1}", "{\"sceneId\":1,\"costCoin\":50,\"bulletMaxCount\":" + bullets + ",\"maxFishTime\":60,\"generateTime\":30,\"cannonCd\":0.5}")
            .Replace("{\"sceneId\":2}", "{\"sceneId\":2,\"costCoin\":50,\"bulletMaxCount\":" + bullets + ",\"maxFishTime\":60,\"generateTime\":30,\"cannonCd\":0.5}"));
        run_.Reply(20004, WithCabin(Profile(profile), 2006));
        string infos = "", rewards = "";
        for (int id = 1; id <= 4; id++)
        {
            infos += (id > 1 ? "," : "") + "{\"sceneId\":" + id + ",\"score\":120,\"myScore\":80,\"availableCount\":2,\"gpId\":\"7005\",\"name\":\"Bess\",\"icon\":1}";
            rewards += (id > 1 ? "," : "") + "{\"sceneId\":" + id + ",\"score\":150,\"gpId\":\"" + (id == 1 ? "7001" : "7005") + "\",\"isReceived\":0}";
        }
        run_.Reply(22200, "{\"sc\":0,\"infos\":[" + infos + "],\"rewards\":[" + rewards + "]}");
        run_.Reply(22201, "{\"sc\":0,\"id\":\"F1\",\"availableFishTimes\":1}");
        run_.ToShip();

        OpenCabinPage();
        FishUIPanelController panel = Panel<FishUIPanelController>("FishPanel");
        StepUntil(() => Request(22200) != null && panel.container_.GetComponentsInChildren<FishSceneItemController>().Length == 4, 5, "the spots");
        FishSceneItemController spot = panel.container_.GetComponentsInChildren<FishSceneItemController>()[0];
        StepUntil(() => spot.center.bestScoreTxt.text == "120", 5, "the spot's ranks");
        return spot;
    }

    // A feature cabin of that name id and model (the shipped area's version opens every page).
    string CabinConfigs(int id, string model)
    {
        return Config("GameConfigCabinName", "[{\"id\":" + id + ",\"type\":201,\"name\":\"" + model + "\",\"level\":1}]")
            + "," + Config("GameConfigCabin", "[{\"type\":201,\"level\":1,\"coinCapacity\":1000},{\"type\":201,\"level\":2,\"coinCapacity\":2000}]");
    }

    // The player's profile with that feature cabin in the first business slot, its coins just collected.
    static string WithCabin(string profile, int id)
    {
        return profile.Replace("\"cabins\":[{\"index\":0,\"state\":4}]", "\"cabins\":[{\"index\":0,\"state\":4},{\"index\":100,\"state\":4,\"cabinNameId\":" + id
            + ",\"level\":1,\"profitsStatTime\":1400000000}]");
    }

    // A tap on the feature cabin (the first business slot), then on its panel's feature button.
    static void OpenCabinPage()
    {
        Tap("Business0");
        Tap("BusinessCabinPanel(Clone)/ExtraButton");
    }

    // The config sync's reply (20000): the shipped configs and these.
    string Configs(string configs)
    {
        string dir = run_.DataDir;
        string shipped = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "20000.json")).TrimEnd();
        return configs == "" ? shipped : shipped.Substring(0, shipped.Length - 2).TrimEnd() + "," + configs + "]}";
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Jobs of story, arena and pillage: each fight goes through BattlePlayerScene into the OnBattle
// scene, where the battle manager plays the reply's battle and shows its result.
public class BattleJobsTests : IDisposable
{
    readonly GameRun run_ = new GameRun();

    public void Dispose()
    {
        run_.Dispose();
    }

    // The story tables: two chapters (100, 200) of a stage each (101 and 201, 50 power) against one
    // enemy, and chapter 100's elite chapter (3 fights a day) against a fleet of two; how long pillage
    // info and a found convoy ship stay fresh; the most arena attempts one may hold (5); an escort's
    // inspire bonus (10%).
    const string STORY_CONFIGS =
        "{\"configId\":\"GameConfigStoryBigMap\",\"configVersion\":1,\"configMD5\":\"bigmap-1\",\"configContent\":{\"root\":[{\"chapterId\":100,\"name\":\"chapter_100\",\"mapX\":0,\"mapY\":0},{\"chapterId\":200,\"name\":\"chapter_200\",\"mapX\":0,\"mapY\":0}]}}," +
        "{\"configId\":\"GameConfigStorySmallMap\",\"configVersion\":1,\"configMD5\":\"smallmap-1\",\"configContent\":{\"root\":[{\"chapterId\":100,\"storyId\":101,\"name\":\"story_101\",\"desc\":\"story_101_desc\",\"costPp\":50,\"mapX\":10,\"mapY\":20},{\"chapterId\":200,\"storyId\":201,\"name\":\"story_201\",\"desc\":\"story_201_desc\",\"costPp\":50,\"mapX\":10,\"mapY\":20}]}}," +
        "{\"configId\":\"GameConfigStoryEnemy\",\"configVersion\":1,\"configMD5\":\"enemy-1\",\"configContent\":{\"root\":[{\"enemyId\":1,\"storyId\":101,\"star\":3,\"order\":1},{\"enemyId\":2,\"storyId\":201,\"star\":3,\"order\":1}]}}," +
        "{\"configId\":\"ClientConfigEliteStory\",\"configVersion\":1,\"configMD5\":\"elite-1\",\"configContent\":{\"root\":[{\"chapterId\":100,\"availableCount\":3}]}}," +
        "{\"configId\":\"GameConfigEliteStoryEnemy\",\"configVersion\":1,\"configMD5\":\"eliteenemy-1\",\"configContent\":{\"root\":[{\"enemyId\":11,\"chapterId\":100,\"star\":4,\"order\":1},{\"enemyId\":12,\"chapterId\":100,\"star\":4,\"order\":2}]}}," +
        "{\"configId\":\"GameConfigGlobal\",\"configVersion\":1,\"configMD5\":\"global-1\",\"configContent\":{\"root\":{\"limit_rob_fetch_time\":600,\"limit_convoy_query_time\":120,\"max_pillage_times_of_arena\":5,\"convoy_add_rate_per_inspires\":[100]}}}";

    // The shipped configs and profile, with the tables above and a player at a stage (101, the
    // first) holding power, coins, money and raids.
    void ToShipWithStory(int pp = 60, int storyId = 101, int raids = 3, string more = "")
    {
        // The daily tasks take the daily stamina task (type DailyPhysicalPower) too.
        string configs = File.ReadAllText(Path.Combine(run_.DataDir, "20000.json")).Replace("{\"taskId\":4,\"type\":100004}", "{\"taskId\":4,\"type\":100004},{\"taskId\":5,\"type\":100007}").TrimEnd();
        run_.Reply(20000, configs.Substring(0, configs.LastIndexOf(']')) + "," + STORY_CONFIGS + "]}");
        run_.ReplyProfile("\"storyId\":" + storyId + ",\"pp\":" + pp + ",\"buyPpTimes\":2,\"money\":100,\"coin\":100,\"coinCapacity\":10000,\"availablePillageCount\":" + raids + more);
        run_.StartToShip();
        // The ship's loading screen goes away before the player acts.
        StepFor(1.5);
    }

    // The requests of that code the server received, as the run's log shows them.
    string ServerGot(int code)
    {
        return string.Join("\n", run_.Requests(code));
    }

    // The reply's battle plays in the OnBattle scene to its result screen.
    static WarPrizeController PlayBattle()
    {
        StepUntil(() => Application.loadedLevelName == "OnBattle", 5, "the battle scene");
        StepUntil(() => Find<WarPrizeController>("WarPrizePanel(Clone)") != null, 10, "the battle's result");
        Assert.True(BattleManager.GetInstance().GetBattleParams().isWin_);
        // The loading screen goes away while the player reads the result.
        StepFor(1.5);
        return Find<WarPrizeController>("WarPrizePanel(Clone)");
    }

    // The result's "back" leads to the ship.
    static void BackToShip(WarPrizeController prize)
    {
        Tap("BackButton");
        StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 10, "the ship");
    }

    // The story map from the ship, its chapter, then its stage's panel.
    StoryController ToStage(int pp = 60, int storyId = 101)
    {
        ToShipWithStory(pp, storyId);
        Tap("StoryButton");
        Tap("ChapterNode(Clone)");
        Tap("StoryNode_100_101");
        return Panel<StoryController>("StoryPanel");
    }

    [Fact]
    public void StoryMapOpensAChapterAndFightsAStage()
    {
        ToStage();
        run_.Reply(21500, "{\"sc\":0,\"pp\":10,\"isWin\":1,\"addCoin\":50,\"log\":[{\"isWin\":1}]}");
        Tap("AttackButton");
        WarPrizeController prize = PlayBattle();
        // The win took the power; the chapter's last stage won, the next chapter opened (its first
        // stage). The result shows the coins won, on a line of its own panel.
        Assert.Equal(BattleSourceType.story, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal(10, PlayerInfo.GetInstance().GetPhysicalPower());
        Assert.Equal(201, PlayerInfo.GetInstance().GetStoryId());
        Assert.Equal(prize.transform, prize.contentObjs[0].transform.parent);
        Assert.Equal("50", prize.contentObjs[0].transform.Find("Value").GetComponent<UILabel>().text);
        BackToShip(prize);
        // Back on the map, the chapter opened is its second node: its stage is chosen.
        Tap("ChapterNode(Clone)#2");
        Tap("StoryNode_200_201");
        StepUntil(() => Find<StoryController>("StoryPanel(Clone)") != null, 5, "the stage of chapter 200");
        run_.AssertCleanLog();
    }

    // In-battle treasure pickup: a chest of the reply's battle ("treasures") floats up in the OnBattle
    // scene on its turn; a tap on it sends 20011 (its id), and what it holds is added and shown.
    [Fact]
    public void AChestFloatingUpInTheBattleIsPickedUp()
    {
        ToStage();
        // Four turns, the player's ship holding chest 77; two shots are played.
        string shot = "{\"type\":0,\"cast\":1,\"target\":101,\"hp\":-10,\"turnCount\":";
        run_.Reply(21500, "{\"sc\":0,\"pp\":10,\"isWin\":1,\"log\":[{\"isWin\":1,\"count\":4,\"attack\":{\"treasures\":[\"77\"]},\"turns\":[" + shot + "0}," + shot + "1}]}]}");
        run_.Reply(20011, "{\"sc\":0,\"addCoin\":30}");
        int coins = PlayerInfo.GetInstance().GetCoin();
        Tap("AttackButton");
        StepUntil(() => Find<BattleTreasureBehavior>("TreasureBox(Clone)") != null, 10, "the chest");
        Assert.Equal("OnBattle", Application.loadedLevelName);
        BattleTreasureBehavior chest = Find<BattleTreasureBehavior>("TreasureBox(Clone)");
        Tap("TreasureBox(Clone)");
        StepUntil(() => PlayerInfo.GetInstance().GetCoin() == coins + 30, 5, "the chest's coins");
        Assert.Contains("\"id\":\"77\"", ServerGot(20011));
        Assert.Equal("+ 30", Find<CurrencyTipController>("CurrencyTipPanel(Clone)").labelSprite.text);
        StepUntil(() => !chest, 5, "the chest opened and gone");
        BackToShip(PlayBattle());
        Assert.Equal(coins + 30, PlayerInfo.GetInstance().GetCoin());
        run_.AssertCleanLog();
    }

    // A shot of the log cast by neither ship (cast 5) is passed over: the battle still plays to its result.
    [Fact]
    public void AShotCastByNeitherShipStillLetsTheBattleEnd()
    {
        ToStage();
        run_.Reply(21500, "{\"sc\":0,\"pp\":10,\"isWin\":1,\"log\":[{\"isWin\":1,\"count\":2,\"turns\":[{\"type\":0,\"cast\":5,\"target\":101,\"hp\":-10,\"turnCount\":0}]}]}");
        Tap("AttackButton");
        BackToShip(PlayBattle());
        run_.AssertCleanLog();
    }

    [Fact]
    public void ArenaListsOpponentsAndChallengesOne()
    {
        ToShipWithStory();
        run_.Reply(21300, "{\"sc\":0,\"rank\":40,\"battleTimes\":5,\"remaindTime\":1400003600,\"ranks\":[{\"gpId\":\"7002\",\"name\":\"Red Bess\",\"rank\":12,\"fame\":300},{\"gpId\":\"7010\",\"name\":\"Sea Wolf\",\"rank\":14,\"fame\":250}]}");
        Tap("ArenaButton");
        StepUntil(() => Find<ArenaEnemyItemController>("ArenaEnemyItem(Clone)") != null, 5, "the opponents");
        ArenaEnemyItemController enemy = Find<ArenaEnemyItemController>("ArenaEnemyItem(Clone)");
        Assert.Equal("Red Bess", enemy.nameTxt_.GetComponent<UILabel>().text);
        Assert.Equal("300", enemy.fameTxt_.text);
        Assert.Equal(40, PlayerInfo.GetInstance().GetRank());

        // The second opponent is attacked, confirmed: the fight against him plays under the arena's
        // No.1 banner, and the better rank is kept.
        run_.Reply(21303, "{\"sc\":0,\"infos\":[{\"gpId\":\"7009\",\"name\":\"Grey Morgan\",\"rank\":1}]}");
        run_.Reply(21301, "{\"sc\":0,\"arenaTodayNum\":1,\"rank\":12,\"battleTimes\":4,\"isWin\":1,\"id\":9,\"log\":[{\"isWin\":1}]}");
        Tap("ArenaEnemyItem(Clone)/AttackButton#2");
        Tap("ConfirmButton");
        WarPrizeController prize = PlayBattle();
        Assert.Contains("\"targetGpId\":\"7010\"", ServerGot(21301));
        Assert.Equal(BattleSourceType.arena, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal("Grey Morgan", BattleManager.GetInstance().GetBattleParams().leaderJson_.Get("name").GetString());
        Assert.True(BattleManager.GetInstance().GetSceneManager().banner.gameObject.activeSelf);
        Assert.Equal(12, PlayerInfo.GetInstance().GetRank());
        Assert.Equal(4, ArenaManager.GetInstance().GetBattleTimes());
        Assert.Equal(1, PlayerInfo.GetInstance().GetArenaTodayNum());
        // Back on board, the arena opens again.
        BackToShip(prize);
        StepUntil(() => Find<ArenaController>("ArenaPanel(Clone)") != null, 5, "the arena again");
        run_.AssertCleanLog();
    }

    // The pillage page from the ship, its own pillage info (21904, with those logs and the escort's
    // fields) pulled.
    RobController ToPillagePage(string logs = "", int raids = 3, string more = "", string convoy = "")
    {
        // The ship's head pulls the pillage info when the ship shows.
        run_.Reply(21904, "{\"sc\":0,\"pillageLogs\":[" + logs + "]" + convoy + "}");
        ToShipWithStory(60, 101, raids, more);
        StepUntil(() => RobManager.GetInstance().GetMyRobPlayerInfo() != null, 5, "the pillage info");
        Tap("RobButton");
        return Panel<RobController>("RobPanel");
    }

    [Fact]
    public void PillageFindsATargetAndRobsIt()
    {
        RobController rob = ToPillagePage();
        StepUntil(() => rob.state_ == RobController.RobState.noCandidate, 5, "the pillage tab's logs");
        // The captain's skills, from the page, and back.
        Tap("RobPanel(Clone)/SkillButton");
        Panel<SkillController>("SkillPanel");
        Tap("SkillPanel(Clone)/CloseButton");
        StepUntil(() => Find<SkillController>("SkillPanel(Clone)") == null, 5, "the skills closed");

        // The search finds a target holding 900 coins.
        run_.Reply(21901, "{\"sc\":0,\"player\":{\"gpId\":\"7003\",\"name\":\"Old Rook\",\"rank\":8,\"coin\":900}}");
        Tap("QueryButton");
        StepUntil(() => rob.state_ == RobController.RobState.hasCandidate, 5, "the target");
        Assert.Equal("900", rob.enemyRobPlayerView_.ownCoinTxt.GetComponent<UILabel>().text);

        // The raid: the fight plays, one raid is spent.
        run_.Reply(21902, "{\"sc\":0,\"addCoin\":120,\"availableCount\":2,\"recoverTime\":1400003600,\"isWin\":1,\"log\":[{\"isWin\":1}]}");
        Tap("RaidButton");
        WarPrizeController prize = PlayBattle();
        Assert.Contains("\"targetGpId\":\"7003\"", ServerGot(21902));
        Assert.Equal(BattleSourceType.rob, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal(2, PlayerInfo.GetInstance().GetRobAvailableCount());
        Assert.Equal("120", prize.contentObjs[0].transform.Find("Value").GetComponent<UILabel>().text);
        // Back on board, the pillage page opens again.
        BackToShip(prize);
        StepUntil(() => Find<RobTabController>("RobTabPanel(Clone)") != null, 5, "the pillage page again");
        run_.AssertCleanLog();
    }

    [Fact]
    public void ConvoyBuysAttemptsFindsAShipEscortsAndInspiresIt()
    {
        ToPillagePage();
        Tap("ConvoyTab");
        ConvoyController convoy = Panel<ConvoyController>("ConvoyPanel");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.noAvailCount, 5, "the convoy tab's state");

        // No attempts yet: two are bought.
        run_.Reply(21911, "{\"sc\":0,\"availCount\":2,\"buyCount\":1}");
        Tap("BuyConvoyButton");
        Tap("ConfirmButton");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.noCandidate, 5, "the attempts bought");
        Assert.Equal(2, RobManager.GetInstance().GetConvoyCount());

        // The search finds a ship to escort; the escort starts and spends an attempt.
        run_.Reply(21907, "{\"sc\":0,\"player\":{\"gpId\":\"7004\",\"name\":\"Swift Gull\",\"addCoin\":300}}");
        Tap("QueryShipButton");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.hasCandidate, 5, "the ship found");
        run_.Reply(21909, "{\"sc\":0,\"endTime\":1900000000,\"availCount\":1}");
        Tap("EscortButton");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.convoying, 5, "the escort");
        Assert.Contains("\"bGpId\":\"7004\"", ServerGot(21909));
        Assert.Equal(1, RobManager.GetInstance().GetConvoyCount());
        Assert.Equal("7004", RobManager.GetInstance().GetConvoyInfo().GetPlayer().GetUserId());

        // The escort is inspired.
        run_.Reply(21910, "{\"sc\":0,\"inspireCount\":1}");
        Tap("InspireButton");
        Tap("ConfirmButton");
        StepUntil(() => RobManager.GetInstance().GetConvoyInfo().GetInspireCount() == 1, 5, "the inspire");
        Assert.Contains("\"bGpId\":\"7004\"", ServerGot(21910));
        run_.AssertCleanLog();
    }

    // The pillage info pulled on board holds the escort counters and an escort that ended while
    // the player was away: the convoy tab shows it ended, and its reward is collected (21908).
    [Fact]
    public void AnEscortEndedWhileAwayIsRestoredAndItsRewardCollected()
    {
        ToPillagePage("", 3, "", ",\"convoyAvailableCount\":2,\"convoyBuyCount\":1,\"convoyEndTime\":1399990000," +
            "\"convoyInfo\":{\"gpId\":\"7004\",\"name\":\"Swift Gull\",\"addCoin\":300,\"successCount\":1}");
        Assert.Equal(2, RobManager.GetInstance().GetConvoyCount());
        Assert.Equal(1, RobManager.GetInstance().GetConvoyBuyCount());
        Tap("ConvoyTab");
        ConvoyController convoy = Panel<ConvoyController>("ConvoyPanel");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.convoyFinish, 5, "the escort ended");

        run_.Reply(21908, "{\"sc\":0,\"addCoin\":300}");
        int coins = PlayerInfo.GetInstance().GetCoin();
        Tap("ConvoyRewardButton");
        StepUntil(() => convoy.state_ == ConvoyController.ConvoyState.noCandidate, 5, "the reward collected");
        Assert.Contains("\"bGpId\":\"7004\"", ServerGot(21908));
        Assert.Equal(coins + 300, PlayerInfo.GetInstance().GetCoin());
        Assert.True(RobManager.GetInstance().GetConvoyInfo().IsClose());
        run_.AssertCleanLog();
    }

    [Fact]
    public void ArenaBuysAttemptsAndClaimsTheRankReward()
    {
        ToShipWithStory();
        run_.Reply(21300, "{\"sc\":0,\"rank\":3,\"battleTimes\":0,\"ranks\":[],\"reward\":{\"rank\":3,\"addCoin\":200}}");
        Tap("ArenaButton");
        StepUntil(() => ArenaManager.GetInstance().IsReward(), 5, "the arena's reward");
        ArenaController arena = Find<ArenaController>("ArenaPanel(Clone)");
        Assert.True(arena.rewardBar_.activeSelf);
        Assert.Equal("200", arena.rewardCoinTxt_.GetComponent<UILabel>().text);

        // Out of attempts: more are bought, confirmed.
        run_.Reply(21305, "{\"sc\":0,\"battleTimes\":5}");
        Tap("BuyButton");
        Tap("ConfirmButton");
        StepUntil(() => ArenaManager.GetInstance().GetBattleTimes() == 5, 5, "the attempts bought");
        Assert.Equal(1, PlayerInfo.GetInstance().GetBuyArenaCount());

        // The rank reward is claimed: its coins come in and the reward bar goes.
        int coins = PlayerInfo.GetInstance().GetCoin();
        run_.Reply(21304, "{\"sc\":0,\"remaindTime\":1400086400,\"addCoin\":200}");
        Tap("RewardButton");
        StepUntil(() => !ArenaManager.GetInstance().IsReward(), 5, "the reward claimed");
        Assert.Equal(coins + 200, PlayerInfo.GetInstance().GetCoin());
        Assert.False(arena.rewardBar_.activeSelf);
        run_.AssertCleanLog();
    }

    [Fact]
    public void ArenaRankListAndALogReplayed()
    {
        ToShipWithStory();
        run_.Reply(21300, "{\"sc\":0,\"rank\":40,\"battleTimes\":5,\"remaindTime\":1400003600,\"ranks\":[]," +
            "\"arenaLogs\":[{\"id\":9,\"battleGpId\":\"7002\",\"battleName\":\"Red Bess\",\"battleRank\":12,\"targetGpId\":\"7001\",\"targetName\":\"Captain Finn\",\"targetRank\":40,\"isWin\":0,\"createdAt\":1399999000,\"log\":\"\"}," +
            "{\"id\":10,\"battleGpId\":\"7010\",\"battleName\":\"Sea Wolf\",\"battleRank\":14,\"targetGpId\":\"7001\",\"targetName\":\"Captain Finn\",\"targetRank\":40,\"isWin\":0,\"createdAt\":1399999500,\"log\":\"\"}]}");
        Tap("ArenaButton");
        StepUntil(() => ArenaManager.GetInstance().GetArenaInfoCount() == 2, 5, "the arena's log");

        // The rank list shows the top of the arena.
        run_.Reply(21303, "{\"sc\":0,\"infos\":[{\"gpId\":\"7009\",\"name\":\"Grey Morgan\",\"rank\":1}]}");
        Tap("RankButton");
        StepUntil(() => Find<RankListController>("RankListPanel(Clone)") != null && ServerGot(21303) != "", 5, "the rank list");
        StepUntil(() => GameObject.Find("First") != null, 5, "the rank list's first");
        Assert.Equal("Grey Morgan", Find<RankListItemController>("First").nameTxt_.text);
        Tap("RankListCloseButton");

        // The battle log.
        Tap("MoreInfoButton");

        // Replay of the older fight (the second row, the newest first): its log is fetched and
        // played as a video, the player (who defended and held) on the attacking side.
        run_.Reply(21302, "{\"sc\":0,\"log\":\"{\\\"log\\\":[{\\\"isWin\\\":1}]}\"}");
        Tap("ReplayButton#2");
        WarPrizeController prize = PlayBattle();
        Assert.Contains("\"id\":\"9\"", ServerGot(21302));
        BattleParams battle = BattleManager.GetInstance().GetBattleParams();
        Assert.True(battle.isVideo_);
        Assert.True(battle.isRevert_);
        BackToShip(prize);
        StepUntil(() => Find<ArenaController>("ArenaPanel(Clone)") != null, 5, "the arena again");
        run_.AssertCleanLog();
    }

    [Fact]
    public void ShortOfPowerThePlayerClaimsTheDailyStaminaThenBuysSome()
    {
        ToStage(0);
        // First the free daily stamina is offered.
        run_.Reply(21400, "{\"sc\":0,\"addPp\":30}");
        Tap("AttackButton");
        Tap("ConfirmButton");
        StepUntil(() => PlayerInfo.GetInstance().IsGetDailyPpTask(), 5, "the daily stamina");
        Assert.Contains("\"taskId\":5", ServerGot(21400));
        Assert.Equal(30, PlayerInfo.GetInstance().GetPhysicalPower());

        // Still short of the stage's 50: stamina is bought.
        run_.Reply(20008, "{\"sc\":0,\"pp\":80,\"buyTimes\":1}");
        Tap("AttackButton");
        Tap("ConfirmButton");
        StepUntil(() => PlayerInfo.GetInstance().GetPhysicalPower() == 80, 5, "the stamina bought");
        Assert.Equal(1, PlayerInfo.GetInstance().GetBuyPpTimes());
        Assert.Equal("", ServerGot(21500));
        run_.AssertCleanLog();
    }

    [Fact]
    public void AClearedStageIsSweptForItsReward()
    {
        StoryController stage = ToStage(60, 102);
        Assert.True(stage.quickAttackObj.activeSelf);
        // The sweep costs money: the player confirms it.
        run_.Reply(21502, "{\"sc\":0,\"pp\":10,\"costMoney\":2,\"addCoin\":50}");
        Tap("SweepButton");
        Tap("ConfirmButton");
        BattleSweepRewardController reward = Panel<BattleSweepRewardController>("BattleSweepRewardPanel");
        Assert.Contains("\"storyId\":101", ServerGot(21502));
        Assert.Equal(10, PlayerInfo.GetInstance().GetPhysicalPower());
        Assert.Equal(reward.transform, reward.contentObjs[0].parent);
        Assert.EndsWith("50", reward.contentObjs[0].GetComponent<UILabel>().text);
        // No battle is played.
        Tap("SweepCloseButton");
        StepFor(1);
        Assert.Equal("ShipInside", Application.loadedLevelName);
        Assert.NotNull(Find<StoryController>("StoryPanel(Clone)"));
        run_.AssertCleanLog();
    }

    [Fact]
    public void APillageLogLeadsToRevenge()
    {
        // Iron Hawk, then Black Tom robbed the player; the player raided Old Rook.
        string me = "{\"gpId\":\"7001\",\"name\":\"Captain Finn\"}";
        ToPillagePage("{\"id\":21,\"isWin\":1,\"lossCoin\":80,\"createdAt\":1399999000,\"battlePlayer\":{\"gpId\":\"7005\",\"name\":\"Iron Hawk\"},\"targetPlayer\":" + me + "}," +
            "{\"id\":22,\"isWin\":1,\"lossCoin\":50,\"createdAt\":1399999500,\"battlePlayer\":{\"gpId\":\"7008\",\"name\":\"Black Tom\"},\"targetPlayer\":" + me + "}," +
            "{\"id\":23,\"isWin\":1,\"lossCoin\":90,\"createdAt\":1399999700,\"battlePlayer\":" + me + ",\"targetPlayer\":{\"gpId\":\"7003\",\"name\":\"Old Rook\"}}");
        Tap("RobLogButton");
        RobInfoListController list = Panel<RobInfoListController>("RobInfoPanel");
        StepUntil(() => list.infoCount_ == 2, 5, "the robbers' log");

        // The player's own raids' tab shows that raid, with no revenge; then back to the robbers.
        Tap("AttackLogTab");
        StepUntil(() => list.infoCount_ == 1, 5, "the player's raids' log");
        Assert.Null(GameObject.Find("RevengeButton"));
        Tap("DefendLogTab");
        StepUntil(() => list.infoCount_ == 2, 5, "the robbers' log again");

        // Revenge on the first robber (the second row, the newest first): the fight plays, one
        // raid is spent.
        run_.Reply(21902, "{\"sc\":0,\"addCoin\":60,\"availableCount\":2,\"recoverTime\":1400003600,\"isWin\":1,\"log\":[{\"isWin\":1}]}");
        Tap("RevengeButton#2");
        WarPrizeController prize = PlayBattle();
        string request = ServerGot(21902);
        Assert.Contains("\"targetGpId\":\"7005\"", request);
        Assert.Contains("\"isRevenge\":1", request);
        Assert.Contains("\"logId\":\"21\"", request);
        Assert.Equal(BattleSourceType.rob, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal(2, PlayerInfo.GetInstance().GetRobAvailableCount());
        BackToShip(prize);
        run_.AssertCleanLog();
    }

    [Fact]
    public void AnEliteChapterIsFoughtWithAHelper()
    {
        // The player is past chapter 100: its elite chapter is open.
        // The player is in chapter 200: both chapters show, the path between them too.
        ToShipWithStory(60, 201);
        Tap("StoryButton");
        StepUntil(() => Find<MapPathController>("Path0") != null, 5, "the path to chapter 200");
        Tap("ChapterNode(Clone)");
        run_.Reply(22300, "{\"sc\":0,\"members\":[{\"gpId\":\"7007\",\"name\":\"Salty Bill\",\"level\":4},{\"gpId\":\"7006\",\"name\":\"Lucky Anne\",\"level\":5}]}");
        Tap("EliteNode(Clone)");
        StepUntil(() => Find<EliteStoryController>("ElitePanel(Clone)") != null
            && Find<EliteStoryController>("ElitePanel(Clone)").GetMemberInfos().Count == 2, 5, "the elite panel's members");
        EliteStoryController elite = Find<EliteStoryController>("ElitePanel(Clone)");
        Assert.Contains("\"chapterId\":100", ServerGot(22300));

        // The enemy fleet's two ships show. The second helper offered is picked, in a free place.
        Assert.NotNull(GameObject.Find("EnemySlot1/ElitePlayerItem(Clone)"));
        Tap("PlayerSlot1/EliteAddItem(Clone)");
        Tap("EliteMemberItem(Clone)#2");
        Assert.Equal("7006", elite.GetSelectMemberInfos()[1].GetUserId());
        Tap("MembersOkButton");

        // The fight with the helper plays; an elite fight of the day is spent.
        run_.Reply(22301, "{\"sc\":0,\"pp\":40,\"isWin\":1,\"availCount\":2,\"log\":[{\"isWin\":1}]}");
        Tap("EliteFightButton");
        WarPrizeController prize = PlayBattle();
        Assert.Contains("\"gpIds\":[\"7001\",\"7006\"]", ServerGot(22301));
        Assert.Equal(BattleSourceType.story, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal(2, EliteStoryManager.GetInstance().GetEliteStory(100).GetAvailableCount());
        Assert.Equal(40, PlayerInfo.GetInstance().GetPhysicalPower());
        // Back on board, the elite chapter opens again and the helper may be added as a friend.
        run_.Reply(22003, "{\"sc\":0}");
        BackToShip(prize);
        StepUntil(() => Find<InquireFriendController>("InquireFriendPanel(Clone)") != null, 5, "the friend question");
        Assert.NotNull(Find<EliteStoryController>("ElitePanel(Clone)"));
        Tap("InquireConfirmButton");
        StepUntil(() => ServerGot(22003) != "", 5, "the friend request");
        Assert.Contains("\"fGpId\":\"7006\"", ServerGot(22003));
        run_.AssertCleanLog();
    }

    [Fact]
    public void PillageCooldownIsSpedUp()
    {
        RobController rob = ToPillagePage("", 0);
        StepUntil(() => rob.state_ == RobController.RobState.noTime, 5, "no raids left");
        run_.Reply(21906, "{\"sc\":0,\"availableCount\":3,\"recoverTime\":1400003600}");
        Tap("SpeedUpButton");
        Tap("ConfirmButton");
        StepUntil(() => rob.state_ == RobController.RobState.noCandidate, 5, "the raids back");
        Assert.Equal(3, PlayerInfo.GetInstance().GetRobAvailableCount());
        Assert.Equal(1, PlayerInfo.GetInstance().GetSpeedUpOfPillageCount());
        run_.AssertCleanLog();
    }

    // A shield from the bag: the pillage page's shield button shows the bronze, silver and gold
    // shields, the first held (silver) picked; the gold one (the third row) is picked instead and
    // used (21912, its type), and its end time kept.
    [Fact]
    public void APillageShieldFromTheBagIsUsed()
    {
        ToPillagePage("", 3, ",\"knapsacks\":[{\"type\":2302,\"num\":1},{\"type\":2303,\"num\":1}]");
        run_.Reply(21912, "{\"sc\":0,\"shieldTime\":1400028800}");
        Tap("UseShieldButton");
        Tap("Shield(Clone)#3");
        Tap("ShieldConfirmButton");
        StepUntil(() => PlayerInfo.GetInstance().GetShiledTime() == 1400028800, 5, "the shield");
        Assert.Contains("\"type\":2303", ServerGot(21912));
        StepUntil(() => GameObject.Find("RobShieldPanel(Clone)") == null, 5, "the shields closed");
        run_.AssertCleanLog();
    }

    // Treasure hunt: from the story map a treasure map of the bag is hunted (22700, its type); the
    // hunt's battle plays, and back on board the map's treasure panel opens again.
    [Fact]
    public void ATreasureMapIsHuntedFromTheStoryMap()
    {
        ToShipWithStory(60, 101, 3, ",\"availTreasureCount\":3,\"treasureCount\":5,\"knapsacks\":[{\"type\":1501,\"num\":2}]");
        Tap("StoryButton");
        Tap("TreasureButton");
        StepUntil(() => GameObject.Find("TreasureListItem(Clone)") != null, 5, "the treasure maps");
        TreasureListItemController item = Find<TreasureListItemController>("TreasureListItem(Clone)");
        Assert.EndsWith("x2[-]", Text(item.nameTrans));

        run_.Reply(22700, "{\"sc\":0,\"availCount\":2,\"addCoin\":300,\"costInfo\":[{\"type\":1501,\"num\":1}],\"isWin\":1,\"log\":[{\"isWin\":1}]}");
        int coins = PlayerInfo.GetInstance().GetCoin();
        Tap("TreasureListItem(Clone)");
        WarPrizeController prize = PlayBattle();
        Assert.Contains("\"type\":1501", ServerGot(22700));
        Assert.Equal(BattleSourceType.treasure, BattleManager.GetInstance().GetBattleParams().GetBattleType());
        Assert.Equal(2, TranscriptManager.GetInstance().GetAvailableTreasureCount());
        Assert.Equal(coins + 300, PlayerInfo.GetInstance().GetCoin());
        Assert.Equal(1, KnapsackManager.GetInstance().GetItemNum((KnapsackType)1501));
        BackToShip(prize);
        StepUntil(() => Find<TreasureController>("TreasurePanel(Clone)") != null, 5, "the treasure panel again");
        run_.AssertCleanLog();
    }
}

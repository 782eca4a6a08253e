using System;
using System.IO;
using UnityEngine;
using Xunit;
using static GameRun;

// The start as the program runs it, to the login screen and on to the ship.
public class StartTests : IDisposable
{
    readonly GameRun run_ = new GameRun();

    public void Dispose()
    {
        run_.Dispose();
    }

    [Fact]
    public void TheStartReachesTheLoginScreen()
    {
        EnterGamePanelUI panel = run_.StartToLoginScreen();

        Assert.True(LoginManager.GetInstance().IsIdleState());
        AreaServerInfo server = SessionManager.GetInstance().GetCurrentServer();
        Assert.NotNull(server);
        Assert.Equal(AREA_ID, server.GetID());
        Assert.Equal("127.0.0.1", server.GetHost());
        Assert.Equal(run_.server_.Port, server.GetPort());
        Assert.False(server.IsMaintain());
        Assert.Equal(AREA_ID, SessionManager.GetInstance().GetLastAreaId());
        Assert.True(GamePlatform.GetInstance().IsInitSDK());
        Assert.Equal("Server", panel.serverLabelTrans.GetComponent<UILabel>().text);
        // Without a tap it stays there, waiting for the player.
        StepFor(3);
        Assert.Equal("LoadScene", Application.loadedLevelName);
        Assert.True(LoginManager.GetInstance().IsIdleState());
        Assert.False(SessionManager.GetInstance().HasLoginId());
        run_.AssertCleanLog();
        // Escape (the back key), as Main reads it, ends the program.
        Engine.KeysDown.Add(KeyCode.Escape);
        StepFor(0.1f);
        Assert.True(Engine.QuitRequested);
    }

    // S2's hidden wipe: more than ten taps on the hidden button within three seconds of the first (the console's
    // RemoveConfigButton*12) remove the synced configs and say so; five taps leave them.
    [Fact]
    public void QuickTapsOnTheHiddenButtonWipeTheConfigs()
    {
        run_.StartToLoginScreen();
        HTUtility.SaveJsonConfig("GameConfigCabin", MiniJson.JsonUtility.ToObject("{\"root\":[]}"));
        Line("RemoveConfigButton*5");
        StepFor(3.5);
        Assert.Null(GameObject.Find("WeakTipPanel(Clone)"));
        Assert.False(HTUtility.LoadJsonConfig("GameConfigCabin").IsNull());

        Line("RemoveConfigButton*12");
        Assert.Equal("Local game data cleared.", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
        Assert.True(HTUtility.LoadJsonConfig("GameConfigCabin").IsNull());
        run_.AssertCleanLog();
    }

    // Someone without a captain on the server (20004 answers exist 0) creates one.
    [Fact]
    public void ANewPlayerIsTakenToCharacterCreation()
    {
        // It offers a name of the language's random names.
        GameCreateUI create = run_.ToCharacterCreation();
        Assert.Matches("^(Red|Old|Grey|Salty|Brave|Iron|Lucky|Swift)(Anne|Jack|Finn|Rook|Bess|Hawk|Gull|Morgan)$", create.nameUIInput.label.text);
        // The dice offers another.
        Tap("DiceButton");
        Assert.Matches("^(Red|Old|Grey|Salty|Brave|Iron|Lucky|Swift)(Anne|Jack|Finn|Rook|Bess|Hawk|Gull|Morgan)$", create.nameUIInput.label.text);
        StepFor(3);
        Assert.Equal("LoadScene", Application.loadedLevelName);
        Assert.NotNull(Find<GameCreateUI>("GameCreate"));
        Assert.Equal(AREA_ID, SessionManager.GetInstance().GetLastAreaId());
        Assert.False(GameManager.GetInstance().IsModelFinishedImpl());
        run_.AssertCleanLog();
    }

    // A player the server knows (20004 answers exist 1 with a profile and a ship) goes on board.
    [Fact]
    public void AKnownPlayerIsTakenToTheShip()
    {
        run_.ReplyProfile("\"exp\":120,\"money\":48");
        EnterGamePanelUI panel = run_.StartToLoginScreen();
        run_.SignInByQuickPlay(panel);

        TapEnter(panel);
        StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<BaseUIPanelController>("BaseUIPanel") != null, 10, "the ship");
        Assert.True(GameManager.GetInstance().IsModelFinishedImpl());
        Assert.Equal("7001", PlayerInfo.GetInstance().GetUserId());
        Assert.Equal("Captain Finn", PlayerInfo.GetInstance().GetUserName());
        // The ship is built: its cabin group, the living cabin in it, and the ship's panel on top.
        StepUntil(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 5, "the ship's panel");
        Assert.Equal(1, CabinManager.GetInstance().GetCabinGroup());
        Assert.NotNull(CabinManager.GetInstance().GetCabin(0));
        // The HUD shows the player's name, level (exp 120: level 2 of GameConfigPlayer) and diamonds.
        PlayerInfoController hud = Find<PlayerInfoController>("BaseUIPanel");
        Assert.Equal(2, PlayerInfo.GetInstance().GetLevel());
        Assert.Equal(48, PlayerInfo.GetInstance().GetMoney());
        Assert.Equal("Captain Finn", Text(hud.playerNameText));
        Assert.Equal("2", Text(hud.levelText));
        Assert.Equal("48", Text(hud.moneyText));
        StepFor(10);
        Assert.Equal("ShipInside", Application.loadedLevelName);
        run_.AssertCleanLog();
    }

    // The new captain is made: a name typed, "play" tapped (20005, then 453 to the balancer); the
    // plot plays (the player skips it) and the ship follows.
    [Fact]
    public void ANewCaptainSailsAfterThePlot()
    {
        GameCreateUI create = run_.ToCharacterCreation();

        // The portraits offered: the third is taken. S6: the name offered emptied, "play" asks for a name.
        Tap("Grid/3");
        Type("NameInput", "");
        Tap("PlayButton");
        Assert.Equal("Please enter a name.", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
        StepFor(1.5);
        Assert.Empty(run_.Requests(20005));
        // Then the name is typed.
        Type("NameInput", "Anne");
        Assert.Equal("Anne", create.nameUIInput.label.text);
        Tap("PlayButton");

        StepUntil(() => Application.loadedLevelName == "PlotScene" && Find<PlotController>("PlotController") != null, 10, "the plot");
        Assert.True(GameManager.GetInstance().IsModelFinishedImpl());
        Assert.Equal("7002", PlayerInfo.GetInstance().GetUserId());
        Assert.Equal("Anne", PlayerInfo.GetInstance().GetUserName());
        Assert.Contains("\"name\":\"Anne\"", run_.Requests(20005)[0]);
        Assert.Contains("\"icon\":3", run_.Requests(20005)[0]);
        PlotController plot = Find<PlotController>("PlotController");
        StepUntil(() => plot.scriptLabel.text != "", 5, "the plot's caption");
        Assert.Equal("The sea calls.", plot.scriptLabel.text);
        Tap("SkipButton");

        StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<BaseUIPanelController>("BaseUIPanel") != null, 10, "the ship");
        StepUntil(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 5, "the ship's panel");
        StepFor(5);
        Assert.Equal("ShipInside", Application.loadedLevelName);
        run_.AssertCleanLog();
    }

    // S10: the phone's home button (the console's :background and :foreground); back, the game asks the server's
    // time (20001), the player's data (20004) and the gifts (20009) again, and takes touches once they are in.
    [Fact]
    public void BackFromTheBackgroundTheTimeAndThePlayerAreSynced()
    {
        run_.ToShip();
        run_.Reply(20001, "{\"sc\":0,\"tc\":1400003600}");
        run_.ReplyProfile("\"money\":60");
        int gifts = run_.Requests(20009).Length;
        Line(":background");
        Line(":foreground");
        StepUntil(() => !GameManager.GetInstance().IsInPause(), 5, "the player synced");
        Assert.Equal(60, PlayerInfo.GetInstance().GetMoney());
        Assert.Single(run_.Requests(20001));
        Assert.Equal(2, run_.Requests(20004).Length);
        StepUntil(() => run_.Requests(20009).Length > gifts, 5, "the gifts pulled again");
        run_.AssertCleanLog();
    }

    // S4 on VelneVia (PlatformMetaData's platformType): "login" with no account asks for one; a player
    // signs up (401 with the account typed) and is signed in; switching account, the sign-in panel offers the account kept, and signs in
    // with it (401 again); the player enters as that account.
    [Fact]
    public void AVelneViaPlayerSignsUpAndSignsInAgain()
    {
        PlatformMetaData.Instance.platformType = PlatformType.VelneVia;
        run_.StartToLoginScreen();
        Tap("EnterGameButton");
        // "login" with the account left empty (its hint shown) asks for it and sends nothing.
        Type("PasswordInput", "anchor77");
        Tap("LoginButton");
        Assert.Equal("dialog_input_email_need_notify", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
        StepFor(1);
        Assert.Empty(run_.Requests(401));
        Tap("SignUpButton");
        StepUntil(() => GameObject.Find("VelneViaLoginPanel(Clone)") == null, 5, "the sign-in panel closed");
        Type("AccountInput", "finn@sea.test");
        Type("PasswordInput", "anchor77");
        Type("ConfirmInput", "anchor77");
        Tap("SignUpButton");
        StepUntil(() => SessionManager.GetInstance().HasLoginId() && LoginManager.GetInstance().IsIdleState(), 5, "the sign-up");
        Assert.Contains("\"account\":\"finn@sea.test\",\"password\":\"anchor77\",\"accountType\":" + AccountType.Velnevia, run_.Requests(401)[0]);
        Assert.Equal("50001", SessionManager.GetInstance().GetLoginId());

        Tap("AccountSwitchButton");
        Tap("LoginButton");
        StepUntil(() => run_.RequestCount(401, "finn@sea.test") == 2 && LoginManager.GetInstance().IsIdleState(), 5, "the sign-in");
        Assert.Equal(AccountType.Velnevia, SessionManager.GetInstance().GetAccountType());
        Tap("EnterGameButton");
        StepUntil(() => Application.loadedLevelName == "ShipInside", 15, "the ship");
        Assert.Contains("\"loginId\":\"50001\"", run_.Requests(20004)[0]);
        run_.AssertCleanLog();
    }

    // S4, S11 on Garvofen: VK signs in through the phone's SDK, whose answer (kNdCPLoginNotification)
    // signs the VK user in to the game (450 with the VK account); then, switching account, an own
    // account typed is checked (401) and signs in by its id (450 again).
    [Fact]
    public void AGarvofenPlayerSignsInWithVKThenWithAnOwnAccount()
    {
        run_.StartToLoginScreen();
        Tap("EnterGameButton");
        Tap("VKButton");
        StepUntil(() => SessionManager.GetInstance().HasLoginId() && LoginManager.GetInstance().IsIdleState(), 5, "the VK sign-in");
        Assert.Contains("\"account\":\"1000001\",\"accountType\":" + AccountType.VK, run_.Requests(450)[0]);
        Assert.Equal(AccountType.VK, SessionManager.GetInstance().GetAccountType());
        StepUntil(() => GameObject.Find("GarvofenLoginPanel(Clone)") == null, 5, "the sign-in panel closed");

        Tap("AccountSwitchButton");
        Tap("AccountButton");
        Type("AccountInput", "finn@sea.test");
        Type("PasswordInput", "anchor77");
        Tap("LoginButton");
        StepUntil(() => run_.RequestCount(450) == 2 && LoginManager.GetInstance().IsIdleState(), 5, "the own account's sign-in");
        Assert.Contains("\"account\":\"finn@sea.test\",\"password\":\"anchor77\",\"accountType\":" + AccountType.GalroTra, run_.Requests(401)[0]);
        Assert.Contains("\"account\":\"50001\",\"accountType\":" + AccountType.GalroTra, run_.Requests(450)[1]);
        Assert.Equal(AccountType.GalroTra, SessionManager.GetInstance().GetAccountType());
        run_.AssertCleanLog();
    }

    // S5 on Garvofen: a quick-play player binds an own account from the options (binding, own
    // account): the account is made (401) and the player's id bound to it (451), and kept.
    [Fact]
    public void AGarvofenGuestBindsAnOwnAccount()
    {
        run_.ToShip();
        Tap("OptionButton");
        Tap("BindingButton");
        Tap("AccountButton");
        StepUntil(() => GameObject.Find("GarvofenLoginBindingPanel(Clone)") == null, 5, "the binding choice closed");
        Type("AccountInput", "finn@sea.test");
        Type("PasswordInput", "anchor77");
        Type("ConfirmInput", "anchor77");
        Tap("SignUpButton");
        StepUntil(() => PlayerPrefs.GetInt("session_account_type") == AccountType.GalroTra, 5, "the account bound");
        Assert.Contains("\"account\":\"finn@sea.test\",\"password\":\"anchor77\",\"accountType\":" + AccountType.GalroTra, run_.Requests(401)[0]);
        Assert.Contains("\"uid\":\"20417\",\"account\":\"50001\",\"accountType\":" + AccountType.GalroTra, run_.Requests(451)[0]);
        run_.AssertCleanLog();
    }

    // Each shown button of the HUD (C1) opens its panel with the shipped data, and the panel's close
    // button closes it (a light tip goes when tapped). The task and gift buttons are hidden for the
    // shipped player; the notice button opens nothing.
    [Fact]
    public void EachHudButtonOpensItsPanel()
    {
        // The help panel reads the fish and casino cabins' names (the rows the shipped data gets for every cabin kind).
        string configs = File.ReadAllText(Path.Combine(run_.DataDir, "20000.json"));
        run_.Reply(20000, configs.Replace("{\"configId\":\"GameConfigCabinName\",\"configVersion\":1,\"configMD5\":\"c0d81d9c44b0a44f651486aaf13d9d51\",\"configContent\":{\"root\":[]}}",
            Config("GameConfigCabinName", "[{\"id\":2006,\"type\":201,\"name\":\"Fish\",\"level\":1},{\"id\":2007,\"type\":201,\"name\":\"Casino\",\"level\":1}]")));
        run_.ToShip();
        foreach (string[] hud in new[]
        {
            new[] { "StoryButton", "MapController", "MapCloseButton" }, new[] { "UserInfoButton", "UserInfoPanel" }, new[] { "TaskButton", "TaskPanel" },
            new[] { "SkillButton", "SkillPanel" }, new[] { "ArenaButton", "ArenaPanel", "ArenaCloseButton" }, new[] { "ChapterButton", "MapController", "MapCloseButton" },
            new[] { "FriendButton", "FriendTabPanel" }, new[] { "VipButton", "VIPRewardPanel" }, new[] { "SocietyButton", "UISociety" },
            new[] { "RobButton", "RobTabPanel", "RobCloseButton" }, new[] { "ChatButton", "ChatPanel" }, new[] { "ShopButton", "ShopPanel" },
            new[] { "FirstPayButton", "FirstPayPanel" }, new[] { "MoneyToCoinButton", "MoneyToCoinPanel" }, new[] { "WonActButton", "WonderfulActivityPanel" },
            new[] { "HelpButton", "HelpPanel" }, new[] { "OptionButton", "VelneViaOptionPanel" },
        })
        {
            Tap(hud[0]);
            // (the console's player taps a second after the panel shows)
            StepFor(1);
            Tap(hud[1] + "(Clone)/" + (hud.Length > 2 ? hud[2] : "CloseButton"));
            StepUntil(() => GameObject.Find(hud[1] + "(Clone)") == null, 5, hud[1] + " closed");
        }
        foreach (string detail in new[] { "CoinButton", "MoneyButton", "ReputeButton", "FameButton", "WorkerButton", "ShieldButton" })
        {
            Tap(detail);
            Tap("LightTipPanel(Clone)");
            StepUntil(() => GameObject.Find("LightTipPanel(Clone)") == null, 5, detail + "'s tip closed");
        }
        run_.AssertCleanLog();
    }
}

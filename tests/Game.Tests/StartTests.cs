using System;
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

    // Someone without a captain on the server (20004 answers exist 0) creates one.
    [Fact]
    public void ANewPlayerIsTakenToCharacterCreation()
    {
        run_.Reply(20004, "{\"sc\":0,\"exist\":0}");
        EnterGamePanelUI panel = run_.StartToLoginScreen();
        run_.SignInByQuickPlay(panel);

        TapEnter(panel);
        StepUntil(() => Find<GameCreateUI>("GameCreate") != null, 10, "the character creation");
        GameCreateUI create = Find<GameCreateUI>("GameCreate");
        // It offers a name of the language's random names.
        StepUntil(() => create.nameUIInput.label.text != "", 5, "a name offered");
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
        run_.Reply(20004, "{\"sc\":0,\"exist\":0}");
        EnterGamePanelUI panel = run_.StartToLoginScreen();
        run_.SignInByQuickPlay(panel);
        TapEnter(panel);
        StepUntil(() => Find<GameCreateUI>("GameCreate") != null, 10, "the character creation");
        GameCreateUI create = Find<GameCreateUI>("GameCreate");
        StepUntil(() => create.nameUIInput.label.text != "", 5, "a name offered");

        create.nameUIInput.gameObject.SendMessage("OnSelect", true);
        create.nameUIInput.gameObject.SendMessage("OnInput", "\b\b\b\b\b\b\b\b\b\b\b\b\b\bAnne");
        create.nameUIInput.gameObject.SendMessage("OnSelect", false);
        Assert.Equal("Anne", create.nameUIInput.label.text);
        create.playButtonTrans.gameObject.SendMessage("OnClick");

        StepUntil(() => Application.loadedLevelName == "PlotScene" && Find<PlotController>("PlotController") != null, 10, "the plot");
        Assert.True(GameManager.GetInstance().IsModelFinishedImpl());
        Assert.Equal("7002", PlayerInfo.GetInstance().GetUserId());
        Assert.Equal("Anne", PlayerInfo.GetInstance().GetUserName());
        PlotController plot = Find<PlotController>("PlotController");
        StepUntil(() => plot.scriptLabel.text != "", 5, "the plot's caption");
        Assert.Equal("The sea calls.", plot.scriptLabel.text);
        plot.clickObj.SendMessage("OnClick");

        StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<BaseUIPanelController>("BaseUIPanel") != null, 10, "the ship");
        StepUntil(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 5, "the ship's panel");
        StepFor(5);
        Assert.Equal("ShipInside", Application.loadedLevelName);
        run_.AssertCleanLog();
    }

    // Back from the background (the engine's OnApplicationPause), the game asks the server's time
    // (20001) and the player's data (20004) again, and takes touches once they are in.
    [Fact]
    public void BackFromTheBackgroundTheTimeAndThePlayerAreSynced()
    {
        run_.ToShip();
        run_.Reply(20001, "{\"sc\":0,\"tc\":1400003600}");
        run_.ReplyProfile("\"money\":60");
        GameObject scenes = GameObject.Find("HTSceneManager");
        scenes.SendMessage("OnApplicationPause", true);
        scenes.SendMessage("OnApplicationPause", false);
        Assert.True(GameManager.GetInstance().IsInPause());
        StepUntil(() => !GameManager.GetInstance().IsInPause(), 5, "the player synced");
        Assert.Equal(60, PlayerInfo.GetInstance().GetMoney());
        Assert.Single(run_.Requests(20001));
        Assert.Equal(2, run_.Requests(20004).Length);
        run_.AssertCleanLog();
    }
}

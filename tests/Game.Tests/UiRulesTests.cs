using System;
using System.IO;
using MiniJson;
using UnityEngine;
using Xunit;

// The rules the UI framework and the configs hold, through the panels, rows and managers that rest on them.
public class UiRulesTests : IDisposable
{
    readonly string writable_ = Path.Combine(Path.GetTempPath(), "ui-test-" + Guid.NewGuid().ToString("N"));

    public UiRulesTests()
    {
        Engine.Reset();
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        Program.Setup(Path.Combine(dir, "src", "Resources"), writable_);
        PlayerInfo.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(writable_, true);
    }

    // A scene of the host's that holds only the UIManager.
    static void SceneUIManager()
    {
        Application.LoadLevel("PlotScene");
        Frames(1);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(0.05f);
        }
    }

    // The login's profile: the player's money and id.
    static void Login(int money)
    {
        PlayerInfo.GetInstance().LoadBasic(JsonUtility.ToObject("{\"gameProfile\":{\"gpId\":\"p1\",\"name\":\"a\",\"money\":" + money + "}}"));
    }

    static UITabItem Tab(GameObject host, string name)
    {
        return new UITabItem
        {
            title = new LanguageTitlesTextPair(),
            collider = host.transform.Find(name).gameObject,
            preTabItemObj = (GameObject)Resources.Load("GUI/Test/" + name),
        };
    }

    // The dock's tab panel: while the shown tab forbids the switch (as the warship tabs do during
    // their animation), a tap on the other tab keeps it; once it allows it, the tap switches.
    [Fact]
    public void TabSwitchWaitsForTheTabsPermit()
    {
        SceneUIManager();
        // The warship tab host on a prefab that holds nothing else: its two tabs are the test's.
        const string HOST_PATH = "GUI/Test/ShipTabsPanel";
        GameObject prefab = (GameObject)Resources.Load(HOST_PATH);
        prefab.GetComponent<ShipTabsPanel>().tabs = new[] { Tab(prefab, "Cloth"), Tab(prefab, "Build") };
        UITabsComponent panel = UITabsComponent.Create(HOST_PATH);
        Frames(5);
        TabItemController cloth = panel.tabs[0].controller;
        Assert.True(cloth.gameObject.activeSelf);

        bool isAnim = true;
        cloth.AddEventListener("preChangeTab", go => cloth.SetPermiteSwitch(!isAnim), "test");
        panel.tabs[1].collider.SendMessage("OnClick");
        Assert.True(cloth.gameObject.activeSelf);
        Assert.False(panel.tabs[1].controller.gameObject.activeSelf);

        isAnim = false;
        panel.tabs[1].collider.SendMessage("OnClick");
        Assert.False(cloth.gameObject.activeSelf);
        Assert.True(panel.tabs[1].controller.gameObject.activeSelf);
    }

    // The store cabin's page id (BusinessCabinController.OnExtra) opens the store panel.
    [Fact]
    public void CabinPageOpensItsPanel()
    {
        SceneUIManager();
        NavigatorManager.GetInstance().Clear();
        NavigatorManager.GetInstance().OpenPage(130000);
        Frames(1);
        Assert.IsType<StoreTabController>(UIManager.GetInstance().PeakUIComponent());
    }

    // Two steps of one transaction: ending the first runs the second; ending that saves the
    // transaction for the player, so the next login does not start it again.
    [Fact]
    public void GuideStepAdvancesAndSavesProgress()
    {
        Login(0);
        HTUtility.SaveJsonConfig("GameConfigGuide", JsonUtility.ToObject("{\"root\":[{\"id\":2,\"level\":1,\"action\":51,\"transactionId\":1},{\"id\":1,\"level\":1,\"action\":1,\"transactionId\":1}]}"));
        GuideManager guide = GuideManager.GetInstance();
        guide.Clear();
        guide.InitConfig();
        guide.LoginPostInit();
        guide.SetLock(false);
        guide.PrepareGuide();
        guide.NextAction();
        Assert.True(guide.IsClickAction());
        Assert.False(guide.IsCollectCoinAction());

        guide.EndAction();
        Assert.True(guide.IsCollectCoinAction());

        guide.EndAction();
        Assert.False(guide.IsWorking());

        Engine.Reset();
        guide.Clear();
        guide.InitConfig();
        guide.LoginPostInit();
        guide.PrepareGuide();
        Assert.False(guide.IsPureWorking());
    }

    // A row's button hands the row to the callback its list set (EliteStoryController's member slots).
    [Fact]
    public void RowButtonReachesTheListCallback()
    {
        EliteAddItem row = EliteAddItem.Create((GameObject)Resources.Load("GUI/Test/EliteAddItem"), new GameObject("slot").transform);
        ListItemController got = null;
        row.SetCallback(item => got = item);
        row.gameObject.SendMessage("OnButtonDown", row.gameObject);
        Assert.Same(row, got);
    }

    static IconConfig Icon(int level, int currencyType)
    {
        IconConfig icon = new IconConfig();
        icon.Init(JsonUtility.ToObject("{\"id\":7,\"level\":" + level + ",\"currencyType\":" + currencyType + ",\"currency\":60}"));
        return icon;
    }

    // An icon priced in diamonds is bought, not used, once the player's level reaches it; below
    // that level neither; the buy then needs the diamonds. A free icon is used, not bought.
    [Fact]
    public void RequirePermitFollowsLevelAndMoney()
    {
        Login(50);
        IconConfigHelper helper = new IconConfigHelper();
        IconConfig priced = Icon(1, 2);
        Assert.True(helper.IsPermitBuy(priced));
        Assert.False(helper.IsPermitUse(priced));
        Assert.False(MoneyTypeHelper.CheckEnough(priced.GetCurrencyType(), priced.GetCurrencyCount()));
        Login(60);
        Assert.True(MoneyTypeHelper.CheckEnough(priced.GetCurrencyType(), priced.GetCurrencyCount()));

        Assert.False(helper.IsPermitBuy(Icon(2, 2)));
        Assert.True(helper.IsPermitUse(Icon(1, 0)));
        Assert.False(helper.IsPermitBuy(Icon(1, 0)));
        Assert.False(helper.IsPermitUse(Icon(2, 0)));
    }
}

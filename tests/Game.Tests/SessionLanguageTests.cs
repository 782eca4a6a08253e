using System;
using System.IO;
using MiniJson;
using UnityEngine;
using Xunit;

public class SessionLanguageTests : IDisposable
{
    readonly string dir_ = NewDir();

    public SessionLanguageTests()
    {
        Engine.Reset();
        Engine.WritablePath = dir_;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dir_, true);
    }

    static string NewDir()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    // The session saved is the one read back after a restart; another install holds none, and its
    // stored game version 0 is what makes SystemStartup bump the version and drop the old configs.
    [Fact]
    public void SessionSurvivesARestart()
    {
        SessionManager session = SessionManager.GetInstance();
        session.Init();
        session.SetGameVersion(SystemConstant.GAME_VERSION);
        session.SetLoginId("acc-7");
        session.SetAccountType(AccountType.VelneviaFacebook);
        session.SetLastAreaId(3);
        session.SetMusicOn(false);
        session.SetBattleInfoOpen(false, false);
        session.SetMoneyNotifyTime("buy_pp", GameManager.GetInstance().GetCurrentTime());
        session.Save();

        string other = NewDir();
        Engine.WritablePath = other;
        Engine.Reset();
        session.Init();
        Directory.Delete(other, true);
        Assert.Equal(0, session.GetGameVersion());
        Assert.False(session.HasLoginId());
        Assert.True(session.IsMusicOn());
        Assert.True(session.IsMoneyNotify("buy_pp"));

        Engine.WritablePath = dir_;
        Engine.Reset();
        session.Init();
        Assert.Equal(SystemConstant.GAME_VERSION, session.GetGameVersion());
        Assert.Equal("acc-7", session.GetLoginId());
        Assert.Equal(AccountType.VelneviaFacebook, session.GetAccountType());
        Assert.Equal(3, session.GetLastAreaId());
        Assert.False(session.IsMusicOn());
        Assert.False(session.IsBattleInfoOpen(false));
        Assert.True(session.IsBattleInfoOpen(true));
        Assert.False(session.IsMoneyNotify("buy_pp"));
    }

    // Loaded as SystemStartup does: a key of Language_en gives its text, a missing key shows the
    // key, and a synced Language config replaces the bundled table.
    [Fact]
    public void TextsComeFromTheLanguageTable()
    {
        Engine.ResourcesPath = Path.Combine(GameRun.FindRoot(), "src", "Resources");
        LanguageManager language = LanguageManager.GetInstance();
        language.FetchLanguage();
        language.InitConfig();
        Assert.Equal("Account", language.GetText("dialog_label_user_name"));
        Assert.Equal("no_such_text", language.GetText("no_such_text"));

        HTUtility.SaveJsonConfig("Language" + language.GetLanguageSuffix(), JsonUtility.ToObject("{\"root\":{\"dialog_label_user_name\":\"Konto\"}}"));
        language.InitConfig();
        Assert.Equal("Konto", language.GetText("dialog_label_user_name"));
    }
}

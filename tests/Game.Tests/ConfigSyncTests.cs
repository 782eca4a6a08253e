using System;
using System.IO;
using MiniJson;
using UnityEngine;
using Xunit;

public class ConfigSyncTests : IDisposable
{
    readonly string dir_ = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "configs-" + Guid.NewGuid().ToString("N"))).FullName;

    public ConfigSyncTests()
    {
        Engine.Reset();
        Engine.WritablePath = dir_;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dir_, true);
    }

    static JsonValue Item(string md5, string content)
    {
        return JsonUtility.ToObject("{\"configId\":\"GameConfigCabin\",\"configVersion\":2,\"configMD5\":\"" + md5 + "\",\"configContent\":" + content + "}");
    }

    // The MD5 that the sync request (all known configs) carries for GameConfigCabin; null if none.
    static string RequestedMd5(ConfigFileManager configs)
    {
        JsonValue items = configs.ToRequestJsonValue(0, configs.GetConfigConut()).Get("configs");
        for (int i = 0; i < items.GetLength(); ++i)
        {
            if (items.Get(i).Get("configId").GetString() == "GameConfigCabin")
            {
                return items.Get(i).Get("configMD5").GetString();
            }
        }
        return null;
    }

    // Run as GameModuleLoadController does: a config of the reply is stored with its MD5, one
    // offered again with the same MD5 is not rewritten, a new MD5 replaces it; after a restart the
    // request carries the stored MD5, and once the stored configs are removed (the version bump)
    // an empty one, so the server sends them again.
    [Fact]
    public void StoresConfigsAndSkipsAnUnchangedOne()
    {
        Engine.ResourcesPath = Path.Combine(GameRun.FindRoot(), "src", "Resources");
        ConfigFileManager configs = ConfigFileManager.GetInstance();
        configs.Init();
        configs.UpdateConfig(Item("m1", "{\"root\":{\"a\":1}}"));
        Assert.Equal(1, HTUtility.LoadJsonConfig("GameConfigCabin").Get("root").Get("a").GetInt());
        configs.UpdateConfig(Item("m1", "{\"root\":{\"a\":2}}"));
        Assert.Equal(1, HTUtility.LoadJsonConfig("GameConfigCabin").Get("root").Get("a").GetInt());
        configs.UpdateConfig(Item("m2", "\"{\\\"root\\\":{\\\"a\\\":3}}\""));
        Assert.Equal(3, HTUtility.LoadJsonConfig("GameConfigCabin").Get("root").Get("a").GetInt());

        Engine.Reset();
        configs.Init();
        configs.UpdateConfigMD5();
        Assert.Equal("m2", RequestedMd5(configs));

        HTUtility.RemoveConfigs();
        configs.UpdateConfigMD5();
        Assert.Equal("", RequestedMd5(configs));
    }

    // GamePlatform takes its verify and push addresses from the synced global config when
    // GlobalConfigManager.Load raises the two init events, and hears them no more once destroyed.
    [Fact]
    public void GamePlatformHearsTheGlobalConfigUntilDestroyed()
    {
        bool develop = SystemConstant.DEVELOP_MODE;
        string resources = Engine.ResourcesPath;
        Engine.ResourcesPath = dir_;
        // A build without the settings asset, on the live servers.
        PlatformMetaData.Clear();
        PlatformMetaData.Instance.isTestServer = false;
        PlatformMetaData.Instance.slbProps = new[] { new HostProp() };
        GamePlatform platform = new GameObject("Main").AddComponent<GamePlatform>();
        Engine.Step(0.05f); // the SDK's init answer

        HTUtility.SaveJsonConfig("GameConfigGlobal", JsonUtility.ToObject("{\"root\":{\"verify_server_android_tw\":\"http://v/1\",\"push_url_tw\":\"tcp://p:1\"}}"));
        GlobalConfigManager.Load();
        Assert.Equal("http://v/1", platform.GetVerifyServer());
        Assert.Equal("tcp://p:1", platform.GetPushUrl());

        UnityEngine.Object.DestroyImmediate(platform.gameObject);
        HTUtility.SaveJsonConfig("GameConfigGlobal", JsonUtility.ToObject("{\"root\":{\"verify_server_android_tw\":\"x\",\"push_url_tw\":\"x\"}}"));
        GlobalConfigManager.Load();
        Assert.Equal("http://v/1", platform.GetVerifyServer());
        Assert.Equal("tcp://p:1", platform.GetPushUrl());

        PlatformMetaData.Clear();
        Engine.ResourcesPath = resources;
        SystemConstant.DEVELOP_MODE = develop;
    }

    // Event keys are numbers as text: PetManager's hatch and free replies reach UIPetScroller
    // (listening to "23400" and "23403"), MazeManager's end reaches MazeControlPanel.
    [Fact]
    public void PetAndMazeEventKeysAgree()
    {
        Assert.Equal("23400", CommandNumber.pet_hatch.ToString());
        Assert.Equal("23400", ((short)PetBreedCS.PetBreedHatchRS).ToString());
        Assert.Equal("23403", CommandNumber.pet_free.ToString());
        Assert.Equal(((short)SFSCmd.END_MAZE).ToString(), EventMiscDefine.GM_GAME_END_MSG.ToString());
    }
}

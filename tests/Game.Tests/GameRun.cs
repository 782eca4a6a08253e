using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine;
using Xunit;

// A run of the program as the host starts it: the host's scene table, StartupScene, Engine.Step,
// against the game server stand-in run in-process on a free port with the run's own copy of the
// shipped data (stubs/GameServer/data). The player acts as at the host's console: a tap finds the shown
// object by its name or path and touches it as NGUI's camera does; typing goes into the shown field.
public sealed class GameRun : IDisposable
{
    public const int AREA_ID = 1;
    public const string LOGIN_ID = "20417";

    readonly string root_;
    readonly string writable_;
    readonly string dataDir_;
    public readonly GameServer server_;
    readonly TextWriter console_ = Console.Out;
    readonly string resourcesPath_ = Engine.ResourcesPath;
    readonly string writablePath_ = Engine.WritablePath;
    readonly Log log_;

    public GameRun()
    {
        log_ = new Log(console_);
        Console.SetOut(log_);
        ResetGame();
        Engine.Reset();
        root_ = FindRoot();
        string dir = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        writable_ = Path.Combine(dir, "writable");
        dataDir_ = Path.Combine(dir, "data");
        Directory.CreateDirectory(dataDir_);
        foreach (string file in Directory.GetFiles(Path.Combine(root_, "stubs", "GameServer", "data"), "*.json"))
        {
            File.Copy(file, Path.Combine(dataDir_, Path.GetFileName(file)));
        }
        server_ = new GameServer(0, dataDir_);
        server_.Start();
        // The area list points at the server's own port.
        string areas = File.ReadAllText(Path.Combine(dataDir_, "300.json")).Replace("9100", server_.Port.ToString());
        File.WriteAllText(Path.Combine(dataDir_, "300.json"), areas);

        Program.Setup(Path.Combine(root_, "src", "Resources"), writable_);
        PlatformMetaData.Instance.testSlbProp[PlatformMetaData.Instance.testSlbHostIndex].port = server_.Port;
    }

    public void Dispose()
    {
        Engine.Reset();
        ResetGame();
        server_.Stop();
        Console.SetOut(console_);
        Engine.ResourcesPath = resourcesPath_;
        Engine.WritablePath = writablePath_;
        try
        {
            Directory.Delete(Path.GetDirectoryName(writable_), true);
        }
        catch (IOException)
        {
        }
    }

    // What the program and the server print (the engine's log among it), kept to be read.
    sealed class Log : StringWriter
    {
        readonly TextWriter echo_;

        public Log(TextWriter echo)
        {
            echo_ = echo;
        }

        public override void Write(char value)
        {
            lock (this)
            {
                base.Write(value);
                echo_.Write(value);
            }
        }

        public override void Write(char[] buffer, int index, int count)
        {
            lock (this)
            {
                base.Write(buffer, index, count);
                echo_.Write(buffer, index, count);
            }
        }

        public override void Write(string value)
        {
            lock (this)
            {
                base.Write(value);
                echo_.Write(value);
            }
        }

        public string[] Lines()
        {
            lock (this)
            {
                return ToString().Split('\n');
            }
        }
    }

    // What the program and the server printed so far, a line each.
    public string[] LogLines()
    {
        return log_.Lines();
    }

    public string DataDir
    {
        get { return dataDir_; }
    }

    // Nothing went wrong on the way: no exception and no error in the engine's log.
    public void AssertCleanLog()
    {
        foreach (string line in log_.Lines())
        {
            Assert.False(line.StartsWith("Exception:") || line.StartsWith("Error:"), line);
        }
    }

    // The program starts from nothing: the game's and the phone services' static state (singletons,
    // caches, sign-ins) is as at a fresh start of the process.
    static void ResetGame()
    {
        foreach (Type type in typeof(GamePlatform).Assembly.GetTypes().Concat(typeof(FB).Assembly.GetTypes()))
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                // The field initializers run again: a plain call of the type's static constructor.
                DynamicMethod rerun = new DynamicMethod("Rerun", null, System.Type.EmptyTypes, typeof(GameRun).Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }

    internal static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public void Reply(int code, string json)
    {
        File.WriteAllText(Path.Combine(dataDir_, code + ".json"), json);
    }

    // Steps frames as the host does until done, or fails at the deadline (real seconds).
    public static void StepUntil(Func<bool> done, double seconds, string what)
    {
        DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < deadline, "not reached in time: " + what);
            Engine.Step(0.05f);
            Thread.Sleep(5);
        }
    }

    public static void StepFor(double seconds)
    {
        for (int i = 0; i < seconds / 0.05; i++)
        {
            Engine.Step(0.05f);
            Thread.Sleep(2);
        }
    }

    // The component on the shown object of that name (NAME#N: the Nth of them, as the console counts).
    public static T Find<T>(string name) where T : Component
    {
        GameObject go = Program.Find(name);
        return go != null ? go.GetComponent(typeof(T).Name) as T : null;
    }

    // StartupScene to the start screen of LoadScene, the balancer's replies applied.
    public EnterGamePanelUI StartToLoginScreen()
    {
        Application.LoadLevel("StartupScene");
        StepUntil(() => Application.loadedLevelName == "LoadScene" && Find<EnterGamePanelUI>("EnterGamePanel") != null
            && Find<SystemStartup>("SystemStartup") == null, 10, "the start screen");
        EnterGamePanelUI panel = Find<EnterGamePanelUI>("EnterGamePanel");
        // The panel's own version request (304) is answered: its labels are set.
        StepUntil(() => panel.nameLabelTrans.GetComponent<UILabel>().text == "Account", 5, "the start screen's labels");
        return panel;
    }

    // A line of the host's console that taps: once the object of that name or path shows, it is touched as the
    // console touches it. Fails when it doesn't show, or nothing on it answers the touch.
    public static void Tap(string name)
    {
        StepUntil(() => Program.Find(name) != null, 5, name + " shown");
        Assert.True(Program.Tap(name), "nothing answers a tap on " + name);
        Engine.Step(0.05f);
    }

    // Any other line of the host's console (a key, the home button, ?NAME), once what it names shows.
    public static void Line(string line)
    {
        StepUntil(() => Program.Enter(line), 5, line);
        Engine.Step(0.05f);
    }

    // A line of the host's console that types the text into the shown field of that name or path.
    public static void Type(string name, string text)
    {
        StepUntil(() => Program.Find(name) != null, 5, name + " shown");
        Assert.True(Program.Type(name, text), name + " takes no text");
    }

    // The tap on "enter", as the host's console taps it; then the fade-in runs.
    public static void TapEnter(EnterGamePanelUI panel)
    {
        Tap("EnterGameButton");
    }

    // The sign-in the platform offers (Garvofen: its account panel), by quick play; the start
    // screen is armed again.
    public void SignInByQuickPlay(EnterGamePanelUI panel)
    {
        TapEnter(panel);
        StepUntil(() => GameObject.Find("GarvofenLoginPanel(Clone)") != null, 5, "the sign-in panel");
        Tap("QuickGameButton");
        StepUntil(() => SessionManager.GetInstance().HasLoginId() && LoginManager.GetInstance().IsIdleState(), 5, "the sign-in");
        Assert.Equal(LOGIN_ID, SessionManager.GetInstance().GetLoginId());
        Assert.Equal(AccountType.QuickGame, SessionManager.GetInstance().GetAccountType());
    }

    // The shipped data's player (20004 answers exist 1 with a profile and a ship) goes on board.
    public void StartToShip()
    {
        EnterGamePanelUI panel = StartToLoginScreen();
        SignInByQuickPlay(panel);
        TapEnter(panel);
        StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance() != null && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 15, "the ship");
    }

    // A player without a captain (20004 answers exist 0) signs in and enters: the character creation, a name offered.
    public GameCreateUI ToCharacterCreation()
    {
        Reply(20004, "{\"sc\":0,\"exist\":0}");
        EnterGamePanelUI panel = StartToLoginScreen();
        SignInByQuickPlay(panel);
        TapEnter(panel);
        StepUntil(() => Find<GameCreateUI>("GameCreate") != null, 10, "the character creation");
        GameCreateUI create = Find<GameCreateUI>("GameCreate");
        StepUntil(() => create.nameUIInput.label.text != "", 5, "a name offered");
        return create;
    }

    // On board, once the ship takes taps (a moment after it is there): the ship's HUD.
    public BaseUIPanelController ToShip()
    {
        StartToShip();
        StepUntil(() => GameManager.GetInstance().CanTouch(), 5, "the ship taking taps");
        return (BaseUIPanelController)UIManager.GetInstance().GetBasePanel();
    }

    // What the server got of that code: its printed requests, from the run's log.
    public string[] Requests(int code)
    {
        return LogLines().Where(l => l.StartsWith("-> {\"code\":" + code + ",")).ToArray();
    }

    // How many of those requests hold the part.
    public int RequestCount(int code, string part = "")
    {
        return Requests(code).Count(l => l.Contains(part));
    }

    // The shipped player's profile (20004), with more fields in its gameProfile.
    public void ReplyProfile(string fields)
    {
        Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1," + fields + "},\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
    }

    // The shipped config sync reply (20000), with more configs in it.
    public void ReplyConfigs(params string[] configs)
    {
        string shipped = File.ReadAllText(Path.Combine(dataDir_, "20000.json"));
        int end = shipped.LastIndexOf(']');
        Reply(20000, shipped.Substring(0, end) + string.Concat(configs.Select(c => ",\n" + c)) + shipped.Substring(end));
    }

    // One config of a config sync reply.
    public static string Config(string id, string root)
    {
        return "{\"configId\":\"" + id + "\",\"configVersion\":1,\"configMD5\":\"" + id + "-1\",\"configContent\":{\"root\":" + root + "}}";
    }

    // The language table as the config sync gives it (Language_en), with the texts that the code writes as HTML: a
    // price in colour, a currency's icon.
    public static readonly string HTML_TEXTS = Config("Language_en", "{\"dialog_product_buy_confirm_outline\":\"Buy {2} for <img src={0}> <font color=#ffcc00>{1}</font>?\","
        + "\"warship_buy_html\":\"<font color=#ffcc00>{0}</font> <img src={1}>\",\"dialog_sailor_token_switch_consume_coin_notify\":\"Costs <font color=#ffcc00>{0}</font> coins\"}");

    // The panel made from that prefab, once it is there.
    public static T Panel<T>(string prefab) where T : Component
    {
        StepUntil(() => Find<T>(prefab + "(Clone)") != null, 5, prefab);
        return Find<T>(prefab + "(Clone)");
    }

    public static string Text(Transform trans)
    {
        return trans.GetComponent<UILabel>().text;
    }
}

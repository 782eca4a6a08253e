// The start: does what Unity does for the game. It points the engine stand-in at src/Resources and a
// writable folder, registers what each scene holds (the scenes themselves are not written: each is a
// list of objects and the components on them, named as a scene names its scripts), loads StartupScene
// and steps frames at a fixed delta until the program quits, or for the given number of frames. The console is
// the phone's screen and keys: each line typed is a key pressed for a frame (a KeyCode name: Escape, Q), or the
// home button (:background, then :foreground), or FIELD=text, the text typed into the shown field (a UIInput) of that
// name, or ?NAME, the shown labels of that object printed, or else the object tapped, by its name or its path
// (Parent/Child, as GameObject.Find takes it; NAME#2 for the second of that name), as NGUI's camera taps it (OnPress,
// OnClick); NAME*N taps it N times in a row, as quick fingers do. Input comes at a player's pace: a line a second
// after the one before it, and a tap a second after its object shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float DELTA_TIME = 0.05f;
    const float INPUT_INTERVAL = 1f;
    // The lines of the phone's home button: the game goes to the background, and comes back.
    const string BACKGROUND = ":background";
    const string FOREGROUND = ":foreground";

    static readonly ConcurrentQueue<string> typed_ = new ConcurrentQueue<string>();
    static float nextInput_;

    // Objects a scene holds inactive, until the code shows them.
    static readonly HashSet<string> INACTIVE = new HashSet<string> { "GameCreate" };

    // Scene name -> objects it holds (a path: parent/child) -> the components on each object.
    public static readonly Dictionary<string, Dictionary<string, string[]>> SCENES = new Dictionary<string, Dictionary<string, string[]>>
    {
        ["StartupScene"] = new Dictionary<string, string[]>
        {
            ["Main"] = new[] { "Main", "GamePlatform", "StatSystem", "MessageManager", "WeakTipManager", "ScreenshotManager", "SailFactory",
                "SailorTokenManager", "KnapsackManager", "GUIHelpManager", "DailyTaskManager", "ChatManager", "SocietyManager", "PetManager",
                "MazeManager", "BudoManager", "GVGManager", "DivineManager", "RecipeTaskManager", "EndlessSeaManager", "AdventureManager",
                "SuitManager", "MetallManager", "SocietySkillManager", "PlayerManager", "SlotManager",
                "ShipFactoryImpl", "CabinFactory", "ColorsFactory", "SailColorFactory", "SailorModelFactory", "ArtifactFactory", "BossFactory",
                "SkillEffectFactory", "BattleSceneFactory" },
            ["HTSceneManager"] = new[] { "HTSceneManager" },
            ["SystemStartup"] = new[] { "SystemStartup" },
            ["MobileSDKPlatformMsgHandler"] = new[] { "MobileSDKPlatformMsgHandler" },
            ["AudioManager"] = new[] { "AudioManager" },
        },
        ["Loading"] = new Dictionary<string, string[]>
        {
            ["LoadingSync"] = new[] { "LoadingSync" },
            ["LoadingCharacterFactory"] = new[] { "LoadingCharacterFactory" },
        },
        ["LoadScene"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["UIManager/anchor_/EnterGamePanel"] = new[] { "EnterGamePanelUI" },
            ["UIManager/anchor_/GameCreate"] = new[] { "GameCreateUI" },
        },
        ["ShipInside"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["BaseUIPanel"] = new[] { "BaseUIPanelController", "PlayerInfoController" },
            ["CabinManager"] = new[] { "CabinManager" },
            ["DriftBottle"] = new[] { "ShipDriftBottleEvent" },
        },
        ["OnBattle"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["StartUpManager"] = new[] { "StartUpManager" },
        },
        ["Fish"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["FishManager"] = new[] { "FishManager" },
        },
        ["MazePlay"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["MazeSceneBuilder"] = new[] { "MazeSceneBuilder", "MazeDocSaver", "MazePrefabs" },
            ["MazeNav"] = new[] { "MazeNav" },
        },
        ["FriendPeep"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["FriendPeepUIPanel"] = new[] { "FriendPeepUIPanelController" },
            ["FriendPlayerInfo"] = new[] { "FriendPlayerInfoController" },
            ["CabinManager"] = new[] { "CabinManager" },
            ["DriftBottle"] = new[] { "ShipDriftBottleEvent" },
        },
        ["PlotScene"] = new Dictionary<string, string[]>
        {
            ["UIManager"] = new[] { "UIManager" },
            ["PlotController"] = new[] { "PlotController" },
        },
    };

    public static void Setup(string resourcesPath, string writablePath)
    {
        Engine.ResourcesPath = resourcesPath;
        Engine.WritablePath = writablePath;
        Directory.CreateDirectory(writablePath);
        foreach (KeyValuePair<string, Dictionary<string, string[]>> scene in SCENES)
        {
            Dictionary<string, string[]> objects = scene.Value;
            Engine.Scenes[scene.Key] = () => Build(objects);
        }
    }

    // Each object of a scene is a blank placeholder (the scene file is not here), holding the named components;
    // the object is woken once all its components are on it, as a loaded scene is.
    static void Build(Dictionary<string, string[]> objects)
    {
        List<GameObject> made = new List<GameObject>();
        Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
        foreach (KeyValuePair<string, string[]> obj in objects)
        {
            string name = Path.GetFileName(obj.Key);
            // Scenes/NAME holds what the scene saved for the object (a prefab view), if anything:
            // it is made asleep, like the rest of the scene.
            GameObject saved = (GameObject)Resources.Load("Scenes/" + name);
            bool active = saved.activeSelf;
            saved.SetActive(false);
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(saved);
            saved.SetActive(active);
            go.name = name;
            int slash = obj.Key.IndexOf('/');
            if (slash > 0)
            {
                go.transform.parent = roots[obj.Key.Substring(0, slash)].transform.Find(Path.GetDirectoryName(obj.Key.Substring(slash + 1)));
            }
            else
            {
                roots[name] = go;
            }
            foreach (string component in obj.Value)
            {
                Type type = typeof(HTScene).Assembly.GetType(component);
                if (type == null)
                {
                    Debug.LogWarning("The referenced script " + component + " on " + obj.Key + " is missing!");
                    continue;
                }
                if (go.GetComponent(type.Name) == null)
                {
                    go.AddComponent(type);
                }
            }
            made.Add(go);
        }
        foreach (GameObject go in made)
        {
            go.SetActive(!INACTIVE.Contains(go.name));
        }
    }

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        string root = FindRoot();
        Setup(Path.Combine(root, "src", "Resources"), Path.Combine(root, "host", "bin", "writable"));
        Application.LoadLevel("StartupScene");
        new Thread(ReadConsole) { IsBackground = true }.Start();
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            TakeInput();
            Engine.Step(DELTA_TIME);
            Thread.Sleep((int)(DELTA_TIME * 1000));
        }
        return 0;
    }

    static void ReadConsole()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0)
            {
                typed_.Enqueue(line);
            }
        }
    }

    static void TakeInput()
    {
        string line;
        if (Time.time < nextInput_ || !typed_.TryPeek(out line))
        {
            return;
        }
        if (Enter(line))
        {
            typed_.TryDequeue(out line);
        }
        nextInput_ = Time.time + INPUT_INTERVAL;
    }

    // One line of the console, taken now: false when the object it names doesn't show (yet).
    public static bool Enter(string line)
    {
        KeyCode key;
        if (!char.IsDigit(line[0]) && Enum.TryParse(line, out key) && Enum.IsDefined(typeof(KeyCode), key))
        {
            Engine.KeysDown.Add(key);
            return true;
        }
        if (line == BACKGROUND || line == FOREGROUND)
        {
            Engine.Pause(line == BACKGROUND);
            return true;
        }
        int eq = line.IndexOf('=');
        bool read = line[0] == '?';
        // NAME*N: the object tapped N times in a row.
        int star = eq > 0 || read ? -1 : line.LastIndexOf('*');
        int times;
        if (star <= 0 || !int.TryParse(line.Substring(star + 1), out times))
        {
            star = line.Length;
            times = 1;
        }
        string name = eq > 0 ? line.Substring(0, eq).Trim() : read ? line.Substring(1).Trim() : line.Substring(0, star);
        if (Find(name) == null)
        {
            return false;
        }
        if (read)
        {
            Console.Write(Read(name));
        }
        else if (!(eq > 0 ? Type(name, line.Substring(eq + 1)) : Tap(name, times)))
        {
            Console.WriteLine("(nothing answers " + line + ")");
        }
        return true;
    }

    // The shown object of that name or path, as GameObject.Find takes it; NAME#N is the Nth of them (from 1), counted
    // in the order they are laid out: down, then across, then as their parent holds them.
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        int nth;
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out nth))
        {
            return GameObject.Find(name);
        }
        List<GameObject> shown = Engine.FindAll(name.Substring(0, hash));
        shown = shown.OrderBy(go => go.transform, Comparer<Transform>.Create(LaidOut)).ToList();
        return nth >= 1 && nth <= shown.Count ? shown[nth - 1] : null;
    }

    static int LaidOut(Transform a, Transform b)
    {
        List<Transform> left = Ancestry(a);
        List<Transform> right = Ancestry(b);
        for (int i = 0; i < left.Count && i < right.Count; i++)
        {
            if (left[i] != right[i])
            {
                int order = (-left[i].localPosition.y).CompareTo(-right[i].localPosition.y);
                order = order != 0 ? order : left[i].localPosition.x.CompareTo(right[i].localPosition.x);
                return order != 0 ? order : Index(left[i]).CompareTo(Index(right[i]));
            }
        }
        return left.Count.CompareTo(right.Count);
    }

    static List<Transform> Ancestry(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (; t != null; t = t.parent)
        {
            list.Insert(0, t);
        }
        return list;
    }

    static int Index(Transform t)
    {
        for (int i = 0; t.parent != null && i < t.parent.childCount; i++)
        {
            if (t.parent.GetChild(i) == t)
            {
                return i;
            }
        }
        return 0;
    }

    // What the player reads on the shown object of that name or path: each shown label in it, a line each (path = text).
    public static string Read(string name)
    {
        StringBuilder text = new StringBuilder();
        Read(Find(name).transform, "", text);
        return text.ToString();
    }

    static void Read(Transform t, string path, StringBuilder text)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        path += (path.Length > 0 ? "/" : "") + t.name;
        UILabel label = t.GetComponent("UILabel") as UILabel;
        if (label != null)
        {
            text.Append(path).Append(" = ").Append(label.text).Append('\n');
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Read(t.GetChild(i), path, text);
        }
    }

    // A touch on the shown object of that name or path, as NGUI's camera sends it: hit (its collider), pressed (and
    // selected), released, clicked; as many times as given, in a row. False when nothing on the object takes any of it.
    public static bool Tap(string name, int times = 1)
    {
        GameObject tapped = Find(name);
        if (tapped == null)
        {
            return false;
        }
        bool answers = Engine.HasReceiver(tapped, "OnPress") || Engine.HasReceiver(tapped, "OnClick");
        UICamera.lastHit = new RaycastHit { collider = tapped.GetComponent<Collider>() };
        for (int i = 0; i < times; i++)
        {
            tapped.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            UICamera.selectedObject = tapped;
            tapped.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            tapped.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        return answers;
    }

    // The phone's keyboard: the shown field of that name is selected, takes the text in place of what it held and is
    // left. False when it is no field.
    public static bool Type(string name, string text)
    {
        GameObject field = Find(name);
        UIInput input = field != null ? field.GetComponent("UIInput") as UIInput : null;
        if (input == null)
        {
            return false;
        }
        UICamera.selectedObject = field;
        field.SendMessage("OnInput", new string('\b', input.text.Length) + text);
        UICamera.selectedObject = null;
        return true;
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir ?? Directory.GetCurrentDirectory();
    }
}

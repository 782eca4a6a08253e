using UnityEngine;
using System.Collections.Generic;
using MiniJson;

// Opens feature pages by page id, runs commands by id (a method sent to the base panel or to the
// top panel), keeps the positions the guide arrows point at, and the panels opened during the guide.
public class NavigatorManager
{
	private const string CONFIG_FILE = "GameConfigNavigator";
	private const string CONFIG_ROOT = "root";
	private const string TARGET_BASE = "base";

	// Cabin pages, the ids BusinessCabinController.OnExtra opens; NavigatorPage names some of them.
	private const int PAGE_PRISON = 20000;
	private const int PAGE_BAR = 21000;
	private const int PAGE_SAILOR_TOKEN = 23000;
	private const int PAGE_SAILOR_ILLUSTRATED = 24000;
	private const int PAGE_ENDLESS_SEA = 31000;
	private const int PAGE_TAILOR = 80000;
	private const int PAGE_FISH = 100000;
	private const int PAGE_ARMAMENT = 120000;
	private const int PAGE_STORE = 130000;
	private const int PAGE_SLOT = 140000;
	private const int PAGE_WAR_SHIP = 150000;
	private const int PAGE_PET = 160000;
	private const int PAGE_DIVINE = 170000;
	private const int PAGE_MAZE = 180000;
	private const int PAGE_METALL = 190000;
	private const int PAGE_BUDO = 320000;
	private const int PAGE_ARTIFACT = 330000;

	private class Command
	{
		public string method_;
		public bool isBase_;

		public Command(string method, bool isBase)
		{
			method_ = method;
			isBase_ = isBase;
		}
	}

	private static NavigatorManager instance_;

	// The commands of the main panel's icons; the config may add more (the guide's) or replace them.
	private static Dictionary<int, Command> baseCommands_ = CreateBaseCommands();

	private Dictionary<int, Command> commands_ = new Dictionary<int, Command>();
	private Dictionary<int, Vector3> positions_ = new Dictionary<int, Vector3>();
	private List<GameObject> uiStack_ = new List<GameObject>();

	public static NavigatorManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new NavigatorManager();
		}
		return instance_;
	}

	private static Dictionary<int, Command> CreateBaseCommands()
	{
		Dictionary<int, Command> commands = new Dictionary<int, Command>();
		commands[301] = new Command("DisplayGiftButton", true);
		commands[302] = new Command("HideGiftButton", true);
		commands[303] = new Command("DisplayGiftEngButton", true);
		commands[304] = new Command("HideGiftEngButton", true);
		commands[305] = new Command("DisplayNewbieTaskButton", true);
		commands[306] = new Command("HideNewbieTaskButton", true);
		commands[307] = new Command("DisplaySignInTaskButton", true);
		commands[308] = new Command("HideSignInTaskButton", true);
		commands[309] = new Command("DisplayDailyTaskButton", true);
		commands[310] = new Command("HideDailyTaskButton", true);
		commands[311] = new Command("DisplayDailyTaskUnStartState", true);
		commands[312] = new Command("DisplayDailyTaskStartState", true);
		commands[313] = new Command("DisplayDailyTaskFinishState", true);
		commands[314] = new Command("DisplayFirstPayButton", true);
		commands[315] = new Command("HideFirstPayButton", true);
		// The chat panel opened from the main panel hides the main panel's chat while it is open.
		commands[CommandType.QUEST_CMD_WATCH_ON] = new Command("ShowChat", true);
		commands[CommandType.QUEST_CMD_WATCH_OFF] = new Command("HideChat", true);
		return commands;
	}

	// Each entry: id, method, and target ("base" for the main panel; otherwise the top panel).
	public void InitConfig()
	{
		commands_.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
		for (int i = 0; i < root.GetLength(); ++i)
		{
			JsonValue item = root.Get(i);
			commands_[item.Get("id").GetInt()] = new Command(item.Get("method").GetString(),
				item.Get("target").GetString() == TARGET_BASE);
		}
	}

	public void Clear()
	{
		commands_.Clear();
		positions_.Clear();
		uiStack_.Clear();
	}

	public void RunCommand(int commandId)
	{
		Command command;
		if (!commands_.TryGetValue(commandId, out command) && !baseCommands_.TryGetValue(commandId, out command))
		{
			Debug.Log("[NavigatorManager] no command " + commandId);
			return;
		}

		GameObject target = command.isBase_ ? GetBasePanel() : GetTopUI();
		if (target == null)
		{
			return;
		}
		target.SendMessage(command.method_, SendMessageOptions.DontRequireReceiver);
	}

	public void AddPos(int key, Vector3 pos)
	{
		positions_[key] = pos;
	}

	public bool HasPos(int key)
	{
		return positions_.ContainsKey(key);
	}

	public Vector3 GetPos(int key)
	{
		Vector3 pos;
		positions_.TryGetValue(key, out pos);
		return pos;
	}

	// A panel opened while the guide runs; opening one is what a tap step of the guide waits for.
	public void PushUI(GameObject ui)
	{
		if (ui == null)
		{
			return;
		}
		uiStack_.Add(ui);
		if (GuideManager.GetInstance().IsWorking() && GuideManager.GetInstance().IsClickAction())
		{
			GuideManager.GetInstance().EndAction();
		}
	}

	public void ClearUIStatck()
	{
		uiStack_.Clear();
	}

	public void OpenPage(int pageId)
	{
		Component page = null;
		GameObject pageObj = null;
		switch (pageId)
		{
		case (int)NavigatorPage.Arena:
			page = ArenaController.Create();
			break;
		case (int)NavigatorPage.Rob:
			page = RobTabController.Create();
			break;
		case (int)NavigatorPage.Friend:
			page = FriendTabController.Create(FriendTabController.TabEnum.Friend);
			break;
		case (int)NavigatorPage.Fame:
			page = FameRankListController.Create();
			break;
		case PAGE_PRISON:
			page = PrisonController.Create();
			break;
		case PAGE_BAR:
			page = BarController.Create();
			break;
		case PAGE_SAILOR_TOKEN:
			page = SailorTokenController.Create();
			break;
		case PAGE_SAILOR_ILLUSTRATED:
			page = SailorIllustratedController.Create();
			break;
		case PAGE_ENDLESS_SEA:
			page = EndlessSeaController.Create();
			break;
		case PAGE_FISH:
			page = FishUIPanelController.Create();
			break;
		case PAGE_ARMAMENT:
			page = ArmamentTabController.Create();
			break;
		case PAGE_STORE:
			page = StoreTabController.Create();
			break;
		case PAGE_SLOT:
			page = SlotController.Create();
			break;
		case PAGE_TAILOR:
		case PAGE_WAR_SHIP:
			// The dock, where the ship's cloth is also made, needs a warship.
			if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
				return;
			}
			page = UITabsComponent.Create(PayEventCell.WAR_SHIP_PANEL_PATH);
			break;
		case PAGE_PET:
			pageObj = (GameObject)Object.Instantiate(Resources.Load(PayEventCell.UI_PET_PATH));
			break;
		case PAGE_DIVINE:
			page = DivineController.Create();
			break;
		case PAGE_MAZE:
			page = UITabsComponent.Create(PayEventCell.UI_MAZE_PATH);
			break;
		case PAGE_METALL:
			page = UITabsComponent.Create(PayEventCell.UI_METALL_PATH);
			break;
		case PAGE_BUDO:
			page = UITabsComponent.Create(PayEventCell.UI_BUDO_PATH);
			break;
		case PAGE_ARTIFACT:
			page = ArtifactController.Create();
			break;
		default:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing"));
			return;
		}

		if (page != null)
		{
			pageObj = page.gameObject;
		}
		if (pageObj != null && GuideManager.GetInstance().IsWorking())
		{
			PushUI(pageObj);
		}
	}

	private GameObject GetBasePanel()
	{
		if (UIManager.GetInstance() == null)
		{
			return null;
		}
		return UIManager.GetInstance().GetBasePanelObj();
	}

	// The last panel pushed that is still open, else the top of the UI stack.
	private GameObject GetTopUI()
	{
		while (uiStack_.Count > 0)
		{
			GameObject top = uiStack_[uiStack_.Count - 1];
			if (top != null)
			{
				return top;
			}
			uiStack_.RemoveAt(uiStack_.Count - 1);
		}
		if (UIManager.GetInstance() == null || UIManager.GetInstance().PeakUIComponent() == null)
		{
			return null;
		}
		return UIManager.GetInstance().PeakUIComponent().gameObject;
	}
}

using UnityEngine;
using System.Collections.Generic;
using MiniJson;

// The tutorial: the steps of config GameConfigGuide, in id order, grouped into transactions. A
// transaction starts when the player's level reaches its first step's level; the last finished
// transaction is saved per player, so a guide left halfway starts that transaction again.
public class GuideManager
{
	// The coins a business cabin shows as collected during the guide; no request is sent.
	public const int ASSIST_COLLECT_COIN = 100;

	private const string CONFIG_FILE = "GameConfigGuide";
	private const string CONFIG_ROOT = "root";
	private const string PROGRESS_KEY_FORMAT = "guide_finished_transaction_{0}";
	private const string BATTLE_SETTING_FORMAT = "GuideBattle{0}";

	private static GuideManager instance_;

	private List<GuideItem> items_ = new List<GuideItem>();
	private int index_;
	private int finishedTransaction_;
	private string progressKey_ = string.Empty;
	private bool isWorking_;
	private bool isLock_ = true;
	private GameObject actionObj_;

	public static GuideManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new GuideManager();
		}
		return instance_;
	}

	public void InitConfig()
	{
		items_.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
		for (int i = 0; i < root.GetLength(); ++i)
		{
			GuideItem item = new GuideItem();
			item.Init(root.Get(i));
			items_.Add(item);
		}
		items_.Sort(delegate(GuideItem a, GuideItem b) { return a.GetID().CompareTo(b.GetID()); });
	}

	public void LoginPostInit()
	{
		progressKey_ = string.Format(PROGRESS_KEY_FORMAT, PlayerInfo.GetInstance().GetUserId());
		finishedTransaction_ = PlayerPrefs.GetInt(progressKey_, 0);
		isWorking_ = false;
		index_ = items_.Count;
	}

	public void Clear()
	{
		CloseAction();
		items_.Clear();
		index_ = 0;
		finishedTransaction_ = 0;
		progressKey_ = string.Empty;
		isWorking_ = false;
		isLock_ = true;
	}

	// While locked (off the ship scene) no step runs and IsWorking is false; IsPureWorking is not.
	public void SetLock(bool isLock)
	{
		isLock_ = isLock;
		if (isLock_)
		{
			CloseAction();
		}
	}

	// Starts the next transaction the player's level allows, unless one is running.
	public void PrepareGuide()
	{
		if (isWorking_)
		{
			return;
		}
		int first = FindTransactionStart(finishedTransaction_);
		if (first < items_.Count && PlayerInfo.GetInstance().GetLevel() >= items_[first].GetLevel())
		{
			index_ = first;
			isWorking_ = true;
		}
	}

	public bool IsWorking()
	{
		return isWorking_ && !isLock_;
	}

	public bool IsPureWorking()
	{
		return isWorking_;
	}

	// Runs the step at the cursor.
	public void NextAction()
	{
		if (!IsWorking())
		{
			return;
		}
		if (index_ >= items_.Count)
		{
			isWorking_ = false;
			return;
		}

		CloseAction();
		GuideItem item = items_[index_];
		if (item.IsTalkAction())
		{
			actionObj_ = UIConfirmController.CreateRootPanel(OnTalkConfirm, item.GetLocalDesc()).gameObject;
		}
		else if (item.IsClick())
		{
			actionObj_ = GuideTouchController.Create(item).gameObject;
		}
		else if (item.IsDragAction())
		{
			actionObj_ = GuideDragController.Create(item).gameObject;
		}
		else if (item.IsDelayAction())
		{
			actionObj_ = GuideDelayController.Create(item).gameObject;
		}
		else if (item.IsAutoRunCMDAction() || item.IsGetRewardAction() || item.IsGetRewardForTranscriptAction())
		{
			GuideEventHandler.Process(item);
			EndAction();
		}
		else if (item.IsPauseAction() || item.IsWaitNetAction() || item.IsWaitNetSuccessAction())
		{
			// Waits for the next NextAction, when the player is back on the ship.
			Advance();
		}
		else if (item.IsCloseAllWinAction())
		{
			UIManager.GetInstance().CloseAllUI();
			EndAction();
		}
		else if (item.IsRelocateCameraAction())
		{
			UIManager.GetInstance().ReLocateCamera3D();
			EndAction();
		}
		else if (item.IsPlayBattleAction())
		{
			PlayBattle(item);
		}
		else if (item.IsFinishNewPlayerGuideAction())
		{
			SaveProgress(item.GetTransactionId());
			isWorking_ = false;
			index_ = items_.Count;
		}
		else
		{
			EndAction();
		}
	}

	// Ends the step at the cursor and runs the next one.
	public void EndAction()
	{
		if (!isWorking_)
		{
			return;
		}
		CloseAction();
		Advance();
		NextAction();
	}

	public void SkipCurrentTransaction()
	{
		if (!isWorking_ || index_ >= items_.Count)
		{
			return;
		}
		CloseAction();
		int transaction = items_[index_].GetTransactionId();
		SaveProgress(transaction);
		index_ = FindTransactionStart(transaction);
		ContinueOrStop();
		NextAction();
	}

	public void SkipAllGuide()
	{
		CloseAction();
		if (items_.Count > 0)
		{
			SaveProgress(items_[items_.Count - 1].GetTransactionId());
		}
		index_ = items_.Count;
		isWorking_ = false;
	}

	public bool IsClickAction()
	{
		GuideItem item = GetCurrentItem();
		return item != null && item.IsClick();
	}

	public bool IsCollectCoinAction()
	{
		GuideItem item = GetCurrentItem();
		return item != null && item.IsCollectCoinAction();
	}

	public bool IsDragAction()
	{
		GuideItem item = GetCurrentItem();
		return item != null && item.IsDragAction();
	}

	public bool IsSelectCabinAction()
	{
		GuideItem item = GetCurrentItem();
		return item != null && item.IsSelectCabinAction();
	}

	public bool IsSpeedUpAction()
	{
		GuideItem item = GetCurrentItem();
		return item != null && item.IsSpeedUpAction();
	}

	private GuideItem GetCurrentItem()
	{
		if (!isWorking_ || index_ < 0 || index_ >= items_.Count)
		{
			return null;
		}
		return items_[index_];
	}

	private void OnTalkConfirm(GameObject go)
	{
		// The dialog closes itself after this callback.
		actionObj_ = null;
		EndAction();
	}

	// A recorded battle shipped as a setting; the guide goes on with the next step when the
	// player is back on the ship.
	private void PlayBattle(GuideItem item)
	{
		JsonValue battle = HTUtility.LoadJsonSetting(string.Format(BATTLE_SETTING_FORMAT, item.GetEventId()));
		if (battle.IsNull())
		{
			EndAction();
			return;
		}
		Advance();
		HTScene scene = HTSceneManager.GetInstance().LoadBattleScene((int)BattleSourceType.guide, battle,
			false, true, battle.Get("isWin").GetInt() > 0);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	// Moves the cursor one step; a finished transaction is saved.
	private void Advance()
	{
		if (index_ >= items_.Count)
		{
			return;
		}
		int transaction = items_[index_].GetTransactionId();
		++index_;
		if (index_ >= items_.Count || items_[index_].GetTransactionId() != transaction)
		{
			SaveProgress(transaction);
			ContinueOrStop();
		}
	}

	// At a transaction's first step: the guide goes on only if the player's level allows it.
	private void ContinueOrStop()
	{
		if (index_ >= items_.Count || PlayerInfo.GetInstance().GetLevel() < items_[index_].GetLevel())
		{
			isWorking_ = false;
		}
	}

	private int FindTransactionStart(int finishedTransaction)
	{
		int i = 0;
		while (i < items_.Count && items_[i].GetTransactionId() <= finishedTransaction)
		{
			++i;
		}
		return i;
	}

	private void SaveProgress(int transaction)
	{
		if (transaction <= finishedTransaction_)
		{
			return;
		}
		finishedTransaction_ = transaction;
		if (progressKey_ != string.Empty)
		{
			PlayerPrefs.SetInt(progressKey_, finishedTransaction_);
			PlayerPrefs.Save();
		}
	}

	private void CloseAction()
	{
		if (actionObj_ != null)
		{
			UIComponent component = actionObj_.GetComponent<UIComponent>();
			if (component != null)
			{
				component.End();
			}
		}
		actionObj_ = null;
	}
}

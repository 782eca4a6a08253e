/*
 * Keeps a key-to-text table loaded from a JSON setting and offers helper calls for building UI:
 * confirm panels, reward item displays, name and icon forwarding, and coroutines that open map,
 * story and divine pages over several frames. The component registers itself as the shared
 * instance in Awake, so GetInstance returns null until a GUIHelpManager has awakened. It also runs
 * the physical power flow: ShowBuyPhysicalPowerDialog opens a confirm panel, the confirm callback
 * sends a socket command, and the success or failure handler updates PlayerInfo. One piece of
 * state is shared across calls: fun_ holds the callback for the most recent root confirm panel
 * built from a GameObjectCallbackFun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJson;

public class GUIHelpManager : MonoBehaviour 
{
    /// <summary>
    /// Resource name that Init passes to HTUtility.LoadJsonSetting.
    /// </summary>
    private const string SETTING_PATH = "GUIHelpSetting";

    /// <summary>
    /// Assigned in Awake, so the most recently awakened component wins; a second one logs an error
    /// and then replaces the first.
    /// </summary>
    private static GUIHelpManager instance_;

    /// <summary>
    /// Only the newest CreateRootConfirmPanel(GameObjectCallbackFun, ...) call is kept here, so if
    /// two such panels are open, confirming either one invokes the newer callback.
    /// </summary>
    private GameObjectCallbackFun fun_;

	/// <summary>
	/// Stored and handed back as-is by SetMapController and GetMapController; nothing else in this
	/// class reads it.
	/// </summary>
	private MapController mapControler_;
	
    /// <summary>
    /// Filled by Init and emptied by Clear; repeated loads overwrite entries with the same key
    /// instead of failing.
    /// </summary>
    private Dictionary<string, string> data_ = new Dictionary<string, string> ( );
	
	public GUIHelpManager() {
	}
    
    public void Awake()
    {
        // Uses UnityEngine.Object's bool conversion, which is false both for null and for a
        // destroyed component.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }
    
    public static GUIHelpManager GetInstance()
    {
        return instance_;
    }
	
    /// <summary>
    /// Times Init with wall-clock ticks and logs the elapsed seconds only in develop mode.
    /// GameModule.LoadD calls this through GetInstance, so a GUIHelpManager must have run Awake
    /// first.
    /// </summary>
    public virtual void InitConfig ( ) 
	{
		DateTime someDateTimeOne = new DateTime(DateTime.Now.Ticks);
		Init ( );
		DateTime someDateTimeTwo = new DateTime(DateTime.Now.Ticks);
		// Duration() keeps the span non-negative even if the system clock moved backwards between
		// the two reads.
		TimeSpan someTimeTotal = someDateTimeTwo.Subtract(someDateTimeOne).Duration();
		string timeTotal = someTimeTotal.TotalSeconds.ToString ( );
		if(SystemConstant.DEVELOP_MODE)
			Debug.Log ( GetType().Name + " : " + timeTotal ) ;
	}
	
	public void Init ( ) 
	{
		JsonValue js = HTUtility.LoadJsonSetting( SETTING_PATH );
		// When the loaded value reports null, the table is left exactly as it was.
		if ( !js.IsNull ( ) )
		{
			foreach ( string key in js.GetKeys ( ) ) 
			{
				JsonValue single = js.Get ( key );
				// Indexer assignment rather than Add, so a key already present is overwritten
				// instead of throwing.
				data_[ key ] = single.GetString ( );
			}
		}
		Debug.Log ( "init it " );
	}
	
	public void Clear ( ) 
	{
		data_.Clear();
	}
	
	public void ShowHelp(UIComponent ui)
	{}
	
	public void SetMapController( MapController mapControler)
	{
		mapControler_  = mapControler;
	}
	
    public MapController GetMapController()
    {
        return mapControler_;
    }

    /// <summary>
    /// Returns quietly when UIManager or its base panel is missing. DontRequireReceiver means no
    /// error is raised if no component on the panel has an AddCurrency method.
    /// </summary>
    public void SendCurrencyMessage(CurrencyPack pack)
    {
        if (UIManager.GetInstance() == null)
        {
            return;
        }

        GameObject basePanel = UIManager.GetInstance().GetBasePanelObj();
        if (basePanel == null)
        {
            return;
        }

        basePanel.SendMessage("AddCurrency", pack, SendMessageOptions.DontRequireReceiver);
    }

    #region Buy Physical Power

    /// <summary>
    /// Has three outcomes. If the daily physical power task has not been taken, it offers the task.
    /// If purchases remain, it offers a purchase. Otherwise it shows a weak tip. ProcessAllTask
    /// runs before the daily task flag is read.
    /// </summary>
    public void ShowBuyPhysicalPowerDialog()
    {
        TaskManager.GetInstance().ProcessAllTask();
        if (!PlayerInfo.GetInstance().IsGetDailyPpTask())
        {
            GUIHelpManager.GetInstance().CreateTextConfirmPanel(
                new SystemDelegate.GoDelegate(GetPhysicalPowerTaskCallback),
                null,
                string.Format(LanguageManager.GetInstance().GetText("dialog_can_get_physical_power_task_notify"),
                PlayerInfo.GetInstance().GetPhysicalPower()));
        }
        else
        {
            if (PlayerInfo.GetInstance().GetBuyPpTimes() > 0)
            {
                // The price comes from GlobalConfigManager using the total and remaining purchase
                // counts, then passes through the money discount. The format string receives three
                // values: discounted price, remaining purchases and current physical power.
                int buyPpTimes = PlayerInfo.GetInstance().GetBuyPpTimes();
                int buyPpTotalTimes = PlayerInfo.GetInstance().GetBuyPpTotalTimes();
                GUIHelpManager.GetInstance().CreateTextConfirmPanel(
                    new SystemDelegate.GoDelegate(BuyPhysicalPowerCallback), null,
                    string.Format(LanguageManager.GetInstance().GetText("dialog_can_buy_physical_power_notify"),
                        SessionManager.GetInstance().GetDiscountResult(CurrencyType.Money,
                            GlobalConfigManager.GetBuyPhysicalPowerMoney(buyPpTotalTimes, buyPpTimes)),
                        PlayerInfo.GetInstance().GetBuyPpTimes(), PlayerInfo.GetInstance().GetPhysicalPower()));
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cant_buy_physical_power_notify"));
            }
        }
    }

    /// <summary>
    /// Sends command 21400 carrying the physical power task's ID. The reply goes to the success or
    /// the failure handler below.
    /// </summary>
    private void GetPhysicalPowerTaskCallback(GameObject go)
    {
        SocketNetCommand command = new SocketNetCommand(21400,
            new SystemDelegate.NetDelegate(GetPhysicalPowerTaskSuccess),
            new SystemDelegate.NetDelegate(GetPhysicalPowerTaskFail));
        command.AddField("taskId", TaskManager.GetInstance().GetPpTask().GetID());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Applies the currency changes in the reply, then marks the daily task as taken and records
    /// its task type as finished.
    /// </summary>
    private void GetPhysicalPowerTaskSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        PlayerInfo.GetInstance().SetGetDailyPpTask(true);
        PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)TaskManager.GetInstance().GetPpTask().GetTaskType());
    }

    private static void GetPhysicalPowerTaskFail(JsonValue jsonData)
    {
        // Only the HasGottenTask status is handled. It updates local state the same way as
        // success, but without currency processing. Every other failure code is ignored.
        if (NetUtility.GetStatusCode(jsonData) == (int)StatusCodeType.HasGottenTask)
        {
            PlayerInfo.GetInstance().SetGetDailyPpTask(true);
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)TaskManager.GetInstance().GetPpTask().GetTaskType());
        }
    }

    private static void BuyPhysicalPowerCallback(GameObject go)
    {
        // Recomputes the price when the player confirms, using the same formula as the dialog, so
        // the money check uses the current purchase counts.
        int buyPpTimes = PlayerInfo.GetInstance().GetBuyPpTimes();
        int buyPpTotalTimes = PlayerInfo.GetInstance().GetBuyPpTotalTimes();
        if (!PlayerInfo.GetInstance().IsMoneyEnough(SessionManager.GetInstance().GetDiscountResult(CurrencyType.Money,
            GlobalConfigManager.GetBuyPhysicalPowerMoney(buyPpTotalTimes, buyPpTimes))))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
        }
        else
        {
            // Only a success handler is registered for command 20008, so a failed purchase
            // triggers nothing here.
            SocketNetCommand command = new SocketNetCommand(20008, new SystemDelegate.NetDelegate(BuyPhysicalPowerSuccess));
            SocketManager.GetInstance().Send(command);
        }
    }

    private static void BuyPhysicalPowerSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        // Shows the maximum physical power amount through WeakTipManager, then overwrites the
        // local power and purchase count with the reply's "pp" and "buyTimes" fields.
        WeakTipManager.GetInstance().AddPhysicalPower(GlobalConfigManager.MaxPhysicalPower);
        PlayerInfo.GetInstance().SetPhysicalPower(jsonData.Get("pp").GetInt());
        PlayerInfo.GetInstance().SetBuyPpTimes(jsonData.Get("buyTimes").GetInt());
    }

    #endregion

    public GameObject CreateRootConfirmPanel ( SystemDelegate.GoDelegate confirmFun, string text , int depth) 
	{
		UIConfirmController controller = UIConfirmController.CreateRootPanel ( confirmFun , text );
        // The depth is applied after creation, so it overrides whatever depth CreateRootPanel
        // assigned.
        controller.SetFinalDepth(depth);
        Debug.Log("create root panel ");

		return controller.gameObject;
	}
	
	public GameObject CreateTextConfirmPanel ( SystemDelegate.GoDelegate confirmFun , SystemDelegate.GoDelegate cancelFun , string text ) 
	{
		UIConfirmController controller = UIConfirmController.CreateWithText ( confirmFun , cancelFun , text ) ;
		return controller.gameObject;
	}
	
    public GameObject CreateRootConfirmPanel(GameObjectCallbackFun confirmFun, string text, bool hideMask) 
    {
        // Stored before the panel is created; ConfirmFun forwards the panel's GoDelegate call to
        // this callback.
        fun_ = confirmFun;
        UIConfirmController controller = UIConfirmController.CreateRootPanel(new SystemDelegate.GoDelegate ( ConfirmFun ), text);
        controller.SetIsHideMaskLayer(hideMask);
        return controller.gameObject;
    }

    private void ConfirmFun(GameObject go)
    {
        // A null callback makes confirming a no-op.
        if (fun_ != null)
        {
            fun_.Call(go);
        }
    }

    public GameObject CreateKnapsackDetailPanel(KnapsackGroupType type)
    {
        KnapsackDetailController controller = KnapsackDetailController.Create(type);

        return controller.gameObject;
    }

    public BaseCustomPage CreateStory(int chapterId)
    {
        StoryPage page = new StoryPage(chapterId);
        return page;
    }
    
    public void SetSoundOn(bool val)
    {
        Debug.Log("SetSoundOn root panel ");
        // Volume is switched between 1 and 0 only; no level in between is set here.
        if (val)
        {
            NGUITools.soundVolume = 1.0f;
        }
        else {
            NGUITools.soundVolume = 0.0f;
        }
    }

    #region Rewards

    /// <summary>
    /// Fills slots in a fixed order: coin, money, repute, physical power (each only when greater
    /// than 0), then the extra items, each taking the next index. Extra rewards past the last slot
    /// stack into the last slot. Example with 3 slots, coin, money and two items: coin goes to slot
    /// 0, money to slot 1, and both items to slot 2.
    /// </summary>
    public void CreateTaskRewards(RewardInfo rewardInfo, GameObject[] slotObjs, GameObject preItemObj, bool isRemove)
    {
        if (isRemove)
        {
            for (int i = 0; i < slotObjs.Length; ++i)
            {
                HTUtility.ClearChildren(slotObjs[i]);
            }
        }

        int currentIndex = 0;
        if (rewardInfo.GetCoin() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.Coin, rewardInfo.GetCoin()),
                GetSlotObjs(slotObjs, currentIndex++));
        }

        if (rewardInfo.GetMoney() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.Money, rewardInfo.GetMoney()),
                GetSlotObjs(slotObjs, currentIndex++));
        }

        if (rewardInfo.GetRepute() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.Repute, rewardInfo.GetRepute()),
                GetSlotObjs(slotObjs, currentIndex++));
        }

        if (rewardInfo.GetPhysicalPower() > 0)
        {
            AddTaskRewardItem(preItemObj, KnapsackItem.Create(KnapsackType.PhysicalPower, rewardInfo.GetPhysicalPower()),
                GetSlotObjs(slotObjs, currentIndex++));
        }

        if (rewardInfo.HasExtraItems())
        {
            foreach (KnapsackItem item in rewardInfo.GetItems())
            {
                AddTaskRewardItem(preItemObj, item, GetSlotObjs(slotObjs, currentIndex++));
            }
        }
    }

    private void AddTaskRewardItem(GameObject preItemObj, KnapsackItem k, GameObject slotObj)
    {
        TaskRewardItemController taskRewardItem = TaskRewardItemController.Create(preItemObj, k);
        NGUIUtility.SetParent(taskRewardItem.gameObject, slotObj);
    }

    private GameObject GetSlotObjs(GameObject[] slotObjs, int index)
    {
        // Clamps any index past the end to the last slot. With an empty array, slotObjs.Length - 1
        // is -1 and the access throws.
        if (index >= slotObjs.Length)
        {
            return slotObjs[slotObjs.Length - 1];
        }

        return slotObjs[index];
    }
    
    /// <summary>
    /// Creates the item prefab and add to slotObject.
    /// You should call HTUtility.ClearChildren(slotObj); first.
    /// Invoker must manage the life cycle of slotObjs.
    /// </summary>
    /// <param name="reward">Reward.</param>
    public void CreateRewards(RewardInfo reward, GameObject[] slotObjs, bool isRemove)
    {
        // A child named "Replaced" is destroyed in every slot whether or not isRemove is set;
        // other children are cleared only when isRemove is true.
        foreach (GameObject item in slotObjs)
        {
            Transform replaceObj = item.transform.Find("Replaced");
            if (replaceObj != null)
            {
                GameObject.Destroy(replaceObj.gameObject);
            }

            if (isRemove)
            {
                HTUtility.ClearChildren(item);
            }
            
        }

        //我们会保证显示的时候，总会从第一个slot开始。
        if (reward.HasExtraItems())
        {
            // Only the extra items are shown; coin, money, repute and physical power are ignored
            // here. Items beyond the slot count are skipped by AddRewardSlot instead of stacking
            // into the last slot.
            int index = 0;
            foreach (KnapsackItem item in reward.GetItems())
            {
                AddRewardSlot(item, slotObjs,  index);
                ++index;
            }
        }
    }

    public GameObject CreateKnapsackInfoItem(KnapsackItem k, GameObject slotObj)
    {
        // The slot is cleared first, so it ends up holding only the new item.
        HTUtility.ClearChildren(slotObj);
        StoryRewardController staff = StoryRewardController.Create(k);
        NGUIUtility.SetParent(staff.gameObject, slotObj);
         
         return staff.gameObject;
         
    }

    public GameObject CreateKnapsackInfoItem(KnapsackItem k, Transform numTrans, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        // numTrans is handed to CreateWithNum along with the item.
        StoryRewardController staff = StoryRewardController.CreateWithNum(k, numTrans);
        NGUIUtility.SetParent(staff.gameObject, slotObj);

        return staff.gameObject;

    }

    public GameObject CreateKnapsackInfoItemByPrefab(KnapsackItem k,GameObject preObj, GameObject slotObj)
    {
        HTUtility.ClearChildren(slotObj);
        StoryRewardController staff = StoryRewardController.CreateByPrefab(preObj, k);
        NGUIUtility.SetParent(staff.gameObject, slotObj);

        return staff.gameObject;

    }

    public string CreateKnapsackItemName(KnapsackItem k)
    {
        // A helper is built just to read the item's display name.
        KnapsackItemHelper helper = KnapsackItemHelper.Create(k);
        return helper.GetName();
    }

    public void CreateStoryRewardController(KnapsackItem item, GameObject obj)
    {
        HTUtility.ClearChildren(obj);
        // Builds the reward view with the CreateForBudo factory after clearing the target.
        StoryRewardController staff = StoryRewardController.CreateForBudo( item);
        NGUIUtility.SetParent(staff.gameObject, obj);
    }

    private void AddRewardSlot(KnapsackItem k, GameObject[] slotObjs, int currentSloatIndex)
    {
        // An out-of-range index logs and drops the item instead of throwing.
        if (currentSloatIndex >= slotObjs.Length)
        {
            Debug.Log("[StoryController] out of range slot");
            return;
        }

        StoryRewardController rewardItem = StoryRewardController.Create(k);
        NGUIUtility.SetParent(rewardItem.gameObject, slotObjs[currentSloatIndex]);
   }

    #endregion

    #region Icon name level
    public void SetIcon(int icon, Transform iconTrans, bool isSailor = false)
    {
        CSNameIconHelper.GetInstance().SetIcon(icon, iconTrans, isSailor);
    }

    public void SetName(string name, int colorVar, Transform nameTrans, bool isSailor = false)
    {
        CSNameIconHelper.GetInstance().SetName(name, colorVar, nameTrans, isSailor);
    }

    public string GetName(string name, int colorVar, bool isSailor = false)
    {
        return CSNameIconHelper.GetInstance().GetName(name, colorVar, isSailor);
    }
    #endregion

    public void LazyOpenSteps(StepsPage stepsPage)
    {
        // StartCoroutine needs this component's GameObject to be active.
        StartCoroutine(LazyOpenStepsImpl(stepsPage));
    }

    /// <summary>
    /// Each loop pass waits one frame and then calls CallNextSteps, so the steps are spread over
    /// frames until HasStep returns false. The final yield of 1 is treated by Unity as another
    /// one-frame wait.
    /// </summary>
    private IEnumerator LazyOpenStepsImpl(StepsPage stepsPage)
    {
        while (stepsPage.HasStep())
        {
            yield return null;
            stepsPage.CallNextSteps();
        }
        yield return 1;
    }

    public void LazyOpenTranscript(int chapterId, bool isElite, SystemDelegate.VoidDelegate callback)
    {
        StartCoroutine(LazyOpenTranscriptStep(chapterId, isElite, callback));
    }

    /// <summary>
    /// Waits a frame, creates the MapController, and waits again. When chapterId is greater than 0,
    /// it opens the history chapter (or an elite story if isElite) and waits one more frame. The
    /// callback runs in every case, including chapterId &lt;= 0; a null callback throws.
    /// </summary>
    private IEnumerator LazyOpenTranscriptStep(int chapterId, bool isElite, SystemDelegate.VoidDelegate callback)
    {
        yield return null;
        MapController controller = MapController.Create(); // yield here, so wait for a frame.
        yield return null;
        if (chapterId > 0)
        {
            if (!isElite)
            {
                controller.OpenHistory(chapterId);
            }
            else
            {
                EliteStoryController.Create(chapterId);
            }
            yield return null;
        }
        callback();
    }

    public void LazyOpenOccupy()
    {
        StartCoroutine(LazyOpenOccupyStep());
    }

    public GameObject CreateSocialSharePanel(Texture2D shareTex, string defaultText)
    {
        return SocialShareController.Create(shareTex, defaultText).gameObject;
    }
    
    private IEnumerator LazyOpenOccupyStep()
    {
        yield return null;
        MapController controller = MapController.Create(); // yield here, so wait for a frame.
        yield return null;
        // The chapter ID is read from SocietyManager twice, after the controller exists; a value
        // of 0 or less leaves only the map open.
        if (SocietyManager.GetInstance().GetOccupyChapterId() > 0)
        {
            controller.OpenHistory(SocietyManager.GetInstance().GetOccupyChapterId());
        }
    }

    public void LazyOpenStar(int signId)
    {
        StartCoroutine(LazyOpenStarStep(signId));
    }

    private IEnumerator LazyOpenStarStep(int signId)
    {
        yield return null;
        // The map star controller is created only for a positive signId, one frame after the
        // divine controller.
        DivineController controller = DivineController.Create(); // yield here, so wait for a frame.
        yield return null;
        if (signId > 0)
        {
            MapStarController starController = MapStarController.Create(signId);
        }
    }
}

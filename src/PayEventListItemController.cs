/*
 * Builds one row of a pay-event list. Create instantiates the row prefab under a parent, and Init
 * fills the title, the diamond icon and up to six reward slots from the PayEvent, then calls
 * Refresh to set the buttons from the event's state. A reward claim starts in OnGetReward, may
 * pass through a coin-cap tip or a confirmation, and is sent by OnRequset. On success the cell
 * records the reward and reprocesses its events before the caller's callback runs. The row keeps
 * the PayEvent, its PayEventCell and that callback for its lifetime.
 */
using UnityEngine;
using static SystemDelegate;

public class PayEventListItemController : ListItemController
{
    private static string GUI_PATH = "GUI/Shop/PayEventListItem";
    private static int MAX_SLOT = 6;

    /// <summary>
    /// Next free index into slotObjs; AddItem ignores further rewards once it reaches MAX_SLOT.
    /// </summary>
    private int currentSloatIndex_;
    public GameObject[] slotObjs = new GameObject[MAX_SLOT];
    public Transform titleTrans;
    public UISprite sptDiamond;
    public WidgetsSequence widgetsSequence;
    public Transform buttonLabel;
    public GameObject rewardButtonObj;
    public GameObject buttonObj;

    private PayEvent payEvent_;
    private VoidDelegate finalCallback_;
    private PayEventCell cell_;

    public static PayEventListItemController Create(PayEvent payEvent, VoidDelegate callback, PayEventCell cell, GameObject parent)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(go, parent);
		// Only the z component of the prefab's local position is adjusted, with -1; x and y stay
		// as the prefab set them.
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		PayEventListItemController payEventListItemController = go.GetComponent<PayEventListItemController>();
        // Init does not read cell_. OnRequset and the success handler use it for the event id and
        // the reward bookkeeping.
        payEventListItemController.cell_ = cell;
		payEventListItemController.Init(payEvent, callback);
		return payEventListItemController;
	}

    private void Init(PayEvent payEvent, VoidDelegate callback)
    {
        payEvent_ = payEvent;
        finalCallback_ = callback;

        NGUIUtility.SetLabelText(payEvent_.GetName(), titleTrans);
        payEvent_.SetDiamondSpriteName(sptDiamond);

        // When no diamond is shown, the title moves to local x = 0.
        if (!payEvent_.IsDiamondShow())
        {
            titleTrans.localPosition = NGUIUtility.GetRefineVec(titleTrans.localPosition, Vector3Flag.x, 0);
        }

        widgetsSequence.Refresh();

        // Rewards fill slots in a fixed order: coin, money, repute, physical power, then extra
        // items, and zero amounts take no slot. For example, coin 100 plus seven extra items puts
        // coin in slot 0 and the first five items in slots 1 to 5, and the last two get no slot.
        if (payEvent_.GetReward().GetCoin() > 0)
        {
            AddItem(KnapsackItem.Create(KnapsackType.Coin, payEvent_.GetReward().GetCoin()));
        }
        if (payEvent_.GetReward().GetMoney() > 0)
        {
            AddItem(KnapsackItem.Create(KnapsackType.Money, payEvent_.GetReward().GetMoney()));
        }
        if (payEvent_.GetReward().GetRepute() > 0)
        {
            AddItem(KnapsackItem.Create(KnapsackType.Repute, payEvent_.GetReward().GetRepute()));
        }
        if (payEvent_.GetReward().GetPhysicalPower() > 0)
        {
            AddItem(KnapsackItem.Create(KnapsackType.PhysicalPower, payEvent_.GetReward().GetPhysicalPower()));
        }
        if (payEvent_.GetReward().HasExtraItems())
        {
            foreach (KnapsackItem k in payEvent_.GetReward().GetItems())
            {
                AddItem(k);
            }
        }
        Refresh();
    }

    public void Refresh()
    {
        switch (payEvent_.GetState())
        {
            case PayEventState.None:
                NGUITools.SetActive(buttonObj, false);
                NGUITools.SetActive(rewardButtonObj, false);
                break;
            // Finish sets buttonObj from IsShowBtnReward and the get-reward text, and does not
            // change rewardButtonObj.
            case PayEventState.Finish:
                NGUITools.SetActive(buttonObj, payEvent_.IsShowBtnReward());
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), buttonLabel);
                break;
            case PayEventState.End:
                NGUITools.SetActive(buttonObj, true);
                NGUITools.SetActive(rewardButtonObj, false);
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_got_reward"), buttonLabel);
                break;
            default:
                break;
        }
    }

    private void AddItem(KnapsackItem k)
    {
        if (currentSloatIndex_ >= MAX_SLOT)
        {
            return;
        }

        StoryRewardController storyRewardController = StoryRewardController.Create(k);
        NGUIUtility.SetParent(storyRewardController.gameObject, slotObjs[currentSloatIndex_]);
        currentSloatIndex_++;
    }

    public void OnGetReward()
    {
        // Only a coin reward is checked against the cap. A full purse stops the claim with a tip,
        // and a reward that would fill it opens a confirmation whose accept path calls OnRequset.
        // All other claims are requested at once.
        if (payEvent_.GetReward().GetCoin() > 0)
        {
            if (PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }
            if (PlayerInfo.GetInstance().IsCoinWillFull(payEvent_.GetReward().GetCoin()))
            {
                UIConfirmController.CreateWithText(OnRequset, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                return;
            }
        }
        OnRequset(gameObject);
    }

    private void OnRequset(GameObject go)
    {
        SocketNetCommand command = new SocketNetCommand(23003, OnGetRewardSuccess, OnGetRewardFail);
        // The request carries two ids: eventId from the cell and id from this pay event.
        command.AddField("eventId", cell_.GetId());
        command.AddField("id", payEvent_.GetID());
        SocketManager.GetInstance().Send(command);
    }

    private void OnGetRewardSuccess(MiniJson.JsonValue jsonData)
    {
        // Currency from the reply is applied first, then the cell records the reward and
        // reprocesses events, and the caller's callback runs last.
        NetUtility.ProcessCurrency(jsonData, true);
        cell_.GetEventReward(payEvent_);
        cell_.ProcessEvents();
        if (finalCallback_ != null)
        {
            finalCallback_();
        }
    }

    private void OnGetRewardFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // Only status 2801 shows a tip; any other failure code does nothing here.
        if (statusCode == 2801)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_event_fetched_error_notify"));
        }
    }
}

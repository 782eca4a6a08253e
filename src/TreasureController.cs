/*
 * Drives the treasure-map selection dialog. It lists each treasure map in the knapsack as a row
 * and shows how many treasure attempts remain. When a row is used, a series of checks runs before
 * the fight request is sent. A successful reply applies the rewards, stores the new remaining
 * count, hands the reply to the map controller to play the treasure game, and closes the dialog.
 * isFighting blocks further requests from the moment one is sent until a failure reply clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class TreasureController : UIMaskComponent
{
    private const string GUI_PATH = "GUI/Transcript/Treasure/TreasurePanel";

    public Transform titleTrans;
    public Transform remainTrans;
    public UITable uiTable;

    private List<TreasureListItemController> items_ = new List<TreasureListItemController>();
    private bool isFighting = false;

    private MapController mapController_;

    private TreasureListItemController selectItemController_;

    public static TreasureController Create(MapController mapController)
    {
        GameObject go = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        TreasureController treasureController = go.GetComponent<TreasureController>();
        treasureController.Init(mapController);
        return treasureController;
    }

    public void Init(MapController mapController)
    {
        mapController_ = mapController;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_treasure_title"), titleTrans);

        RequireRefresh();
    }

    public override void NextFrame()
    {
        RefreshUI();
    }

    public void RequireRefresh()
    {
        NGUIUtility.SetLabelText(
            string.Format(LanguageManager.GetInstance().GetText("dialog_treasure_remain_notify"),
                TranscriptManager.GetInstance().GetAvailableTreasureCount()), remainTrans);
    }

    /// <summary>
    /// The rows are rebuilt from scratch. The old row controllers are ended and the list is cleared
    /// before new rows are created, so repeated refreshes do not stack rows. The table is
    /// repositioned once, after all rows exist.
    /// </summary>
    public void RefreshUI()
    {
        foreach (TreasureListItemController itemController in items_)
        {
            itemController.End();
        }
        items_.Clear();

        List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(
            KnapsackGroupType.TreasureMap);
        foreach (KnapsackItem item in items)
        {
            TreasureListItemController itemController = TreasureListItemController.Create(
                item, uiTable.gameObject);
            itemController.SetCallback(OnFight);
            items_.Add(itemController);
        }
        uiTable.Reposition();
    }

    public void OnFight(ListItemController itemController)
    {
        if(isFighting)
        {
            return;
        }

        // The selection is stored before the checks because the near-full coin confirmation calls
        // JumpToRequest later, and JumpToRequest reads it.
        selectItemController_ = itemController as TreasureListItemController;

        // The checks run in order, and the first one that fails stops the request: no attempts
        // left, a scene load in progress (no message), none of that map left, or coins already
        // full. When coins are close to full, the player is asked to confirm instead of being
        // refused.
        if (TranscriptManager.GetInstance().GetAvailableTreasureCount() <= 0)
        {
            WeakTipController.Create(
                LanguageManager.GetInstance().GetText("dialog_treasure_time_not_enough"));
            return;
        }

        if(HTSceneManager.GetInstance().IsLoadingScene())
        {
            return;
        }

        if(selectItemController_.GetItem().GetNum() <= 0)
        {
            WeakTipController.Create(
                string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"),
                KnapsackManager.GetInstance().GetItemName((KnapsackType)selectItemController_.GetItem().
                GetID())));
            return;
        }

        if(PlayerInfo.GetInstance().IsCoinFull())
        {
            string text = LanguageManager.GetInstance().GetText("dialog_coin_full_notify");
            WeakTipController.Create(text);
            return;
        }

        if(PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.TreasureFullCoinDiff))
        {
            string text = LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull");
            UIConfirmController.CreateWithText(JumpToRequest, null, text);
            return;
        }

        JumpToRequest(base.gameObject);
    }

    public void JumpToRequest(GameObject go)
    {
        OnRequest(selectItemController_);
    }

    public void OnRequest(TreasureListItemController itemController)
    {
        isFighting = true;
        // The request carries the map's item ID as "type". isFighting is set before sending, so
        // taps during the round trip are ignored.
        SocketNetCommand command = new SocketNetCommand((short)22700,
            OnFightSuccess, OnFightFail);
        command.AddField("type", itemController.GetItem().GetID());
        SocketManager.GetInstance().Send(command);        
    }

    private void OnFightSuccess(JsonValue json)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(json);
        PlayerInfo.GetInstance().ReceiveRewardForTreasure(reward);
        // The server's "availCount" replaces the local remaining count.
        TranscriptManager.GetInstance().SetAvailableTreasureCount(json.Get("availCount").GetInt());

        TreasurePage page = new TreasurePage();
        // The steps page is recorded only when no guide is running.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(page);
        }
        mapController_.PlayTreasureGame(json);

        EndWithMask();
    }

    private void OnFightFail(JsonValue json)
    {
        // This is the only place the flag is reset, which lets the player try again after a failed
        // request. On success the dialog closes instead.
        isFighting = false;
    }

    public void OnClose()
    {
        EndWithMask();
    }
}

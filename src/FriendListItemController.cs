/*
 * One row of the friend list. Init writes the friend's name, level, icon, ranks and stats into
 * labels, and the buttons send socket commands for pp, fights and deletion. Outcomes that remove
 * the friend, namely a successful delete or a not-found status from a pp or delete request, hand
 * the row back through the callback given to Init so that the owner can drop it. The pp button
 * changes role with HTSceneManager's peep mode, where it opens the friend's ship instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static SystemDelegate;
using MiniJson;
using UnityEngine;

public class FriendListItemController : MonoBehaviour {
    private static string GUI_PATH = "GUI/Friend/FriendListItem";
	private static string LABEL_FORMAT = "{0}: ";

	public Transform nameTrans;
	public Transform levelTrans;
	public Transform iconTrans;

	public Transform arenaLabelTrans;
	public Transform arenaTrans;
	public Transform robLabelTrans;
	public Transform robTrans;

	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;

	public Transform getPpLabelTrans;
	public Transform fightLabelTrans;
	public Transform sendMsgLabelTrans;
	public Transform deleteLabelTrans;

    public delegate void FriendDelegate(FriendListItemController item);
    private FriendInfo data_;

    /// <summary>
    /// Instantiates the prefab under parent, sets its local z to -1, then runs Init.
    /// </summary>
    public static FriendListItemController Create(FriendInfo data, FriendDelegate callback , GameObject parent) {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;

        NGUIUtility.SetParent(go, parent);
        Vector3 lPos = go.transform.localPosition;
        lPos.z = -1;
        go.transform.localPosition = lPos;

        FriendListItemController cnt = go.GetComponent<FriendListItemController>();
        cnt.Init(data, callback);

        return cnt;
    }

    /// <summary>
    /// Blocks repeat fight requests while one is pending. It is cleared only when the fight request
    /// fails, because on success a battle scene loads.
    /// </summary>
    private bool isLockFight_ = false;

    /// <summary>
    /// Called with this row when the friend should be removed from the list.
    /// </summary>
    private FriendDelegate finalCallback_;
    public void Init(FriendInfo data, FriendDelegate callback) {

        data_ = data;
        finalCallback_ = callback;

        CSNameIconHelper.GetInstance().SetName(data_.GetName(), data_.GetNobility(), nameTrans, false);
		NGUIUtility.SetLabelText(data_.GetLevel().ToString(), levelTrans);
		NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(data_.GetIcon()), iconTrans);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT , LanguageManager.GetInstance().GetText("arena_rank_name")), arenaLabelTrans);
        NGUIUtility.SetLabelText(data_.GetArenaRank().ToString(), arenaTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_rank_name")), robLabelTrans);
        NGUIUtility.SetLabelText(data_.GetPillageRank().ToString(), robTrans);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);

        NGUIUtility.SetLabelText(data_.GetHp().ToString(), hpTrans);
        NGUIUtility.SetLabelText(data_.GetArmor().ToString(), armorTrans);
        NGUIUtility.SetLabelText(data_.GetMotion().ToString(), motionTrans);
        NGUIUtility.SetLabelText(data_.GetAttack().ToString(), attackTrans);

        RefreshPpButton();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_fight_friend"), fightLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_send_msg"), sendMsgLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_delete_friend"), deleteLabelTrans);
    }

    /// <summary>
    /// In peep mode the label offers peeping; otherwise it offers claiming when a gift is pending
    /// and sending when none is.
    /// </summary>
    public void RefreshPpButton() {
        if (!HTSceneManager.GetInstance().isPeepMode) {
            if (data_.HasGiftPp()) {
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_pp"), getPpLabelTrans);
            } else {
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_send_pp"), getPpLabelTrans);
            }
        }
        else {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_peep_ship"), getPpLabelTrans);
        }
        
    }

    /// <summary>
    /// In peep mode, fetches this friend's data unless FriendManager is already in friend peep
    /// mode, first storing the return page outside the guide. Outside peep mode the button acts as
    /// the pp button.
    /// </summary>
    public void OnPeep() {
        if (HTSceneManager.GetInstance().isPeepMode) {
            if (!FriendManager.GetInstance().IsFriendPeepMode()) {
                if (!GuideManager.GetInstance().IsWorking()) {
                    SessionManager.GetInstance().SetStepsPage(new FriendTabPage(FriendTabController.TabEnum.Friend));
                }
                FriendManager.GetInstance().FetchFriendData(data_.GetGpID());
            }
        }
        else {
            OnGetPp();
        }
    }

    public void OnGetPp() {
        // A pending gift is claimed with 22008; with none pending, pp is sent with 22007.
        if (data_.HasGiftPp()) {
            GetGiftPp();
        } else {
            SendPp();
        }
    }

    private void GetGiftPp() {
        GetGiftPpCallback();
    }

    private void GetGiftPpCallback() {
        SocketNetCommand lNetCommand = new SocketNetCommand(22008
            , GetGiftPpSuccess, GetGiftPpFail);

        lNetCommand.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(lNetCommand);
    }

    private void GetGiftPpSuccess(JsonValue jsonData) {
        NetUtility.ProcessCurrency(jsonData, true);

        data_.ResetGiftPp();
        RefreshPpButton();
    }

    private void GetGiftPpFail(JsonValue jsonData) {
        // The gift is cleared and the label refreshed even when the claim fails, before the status
        // code is checked.
        data_.ResetGiftPp();
        RefreshPpButton();

        int lStatusCode = NetUtility.GetStatusCode(jsonData);
        switch (lStatusCode) {
            case (int) SystemStatusCode.FRIEND_RECEIVE_PP_COUNT_LIMIT:
                {
                    // The limit is the maximum friend count divided by the multiplier in integer
                    // division: a cap of 30 with a multiplier of 4 shows 7.
                    WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_receive_pp_count_limit_notify") ,
                        PlayerInfo.GetInstance().GetMaxFriendCount() / GlobalConfigManager.FriendReceivePpMul));
                }
                break;
            case (int)SystemStatusCode.FRIEND_NOT_FOUND: {
                    // Not found means the friend is gone, so the row is handed to the owner for
                    // removal.
                    finalCallback_.Invoke(this);
                }
                break;
        }
    }

    private void SendPp() {
        SocketNetCommand lNetCommand = new SocketNetCommand(22007
            , SendPpSuccess, SendPpFail);

        lNetCommand.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(lNetCommand);
    }

    private void SendPpSuccess(JsonValue jsonData) {
        WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_pp_notify"), data_.GetName()));
        // Setting pp1_ makes HasSendPp true. The label depends only on the gift flag, so it does
        // not change.
        data_.SendPp();
        RefreshPpButton();
    }

    private void SendPpFail(JsonValue jsonData) {
        // Status codes other than the send limit and not found produce no tip.
        int lStatusCode = NetUtility.GetStatusCode(jsonData);
        switch (lStatusCode) {
            case (int)SystemStatusCode.FRIEND_SEND_PP_COUNT_LIMIT:
                {
                    WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_pp_count_limit_notify"),
                        data_.GetName(), GlobalConfigManager.SendFriendPpMaxCount));
                }
                break;
            case (int)SystemStatusCode.FRIEND_NOT_FOUND: {
                    finalCallback_.Invoke(this);
                }
                break;
        }
    }

    public void OnFight() {
        if (isLockFight_) {
            return;
        }
        // The lock is set before sending, so a second tap cannot send another 22009 while the
        // first is pending.
        isLockFight_ = true;
        SocketNetCommand lNetCommand = new SocketNetCommand(22009
            , FightSuccess, FightFail);
        lNetCommand.AddField("fGpId", data_.GetGpID());
        SocketManager.GetInstance().Send(lNetCommand);
    }

    private void FightFail(JsonValue jsonData) {
        isLockFight_ = false;
    }

    private void FightSuccess(JsonValue jsonData) {
        // Currency is applied first. The round count is read from the params for a friend battle
        // and set back before the scene is built, and the scene loads half a second later.
        NetUtility.ProcessCurrency(jsonData, true);

        if (!GuideManager.GetInstance().IsWorking()) {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Friend);
        }
        BattleParams lParams = new BattleParams(BattleSourceType.friend, jsonData);
        int lRoundCount = lParams.GetRoundCount(BattleSourceType.friend);
        lParams.SetRoundCount(lRoundCount);
        BattlePlayerScene lScene = BattlePlayerScene.Create(lParams);
        StartCoroutine(FightStep(lScene));
    }

    public IEnumerator FightStep(HTScene battlePlayerScene) {
        yield return new WaitForSeconds(0.5f);

        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }
    
    public void OnSend() {
        FriendSendMsgController.Create(data_);
    }

    public void OnDelete() {
        // Asks first; only OnDeleteConfirm sends the 22006 delete request.
        UIConfirmController.CreateWithText(OnDeleteConfirm, null, string.Format(LanguageManager.GetInstance().GetText("dialog_friend_delete_confirm_notify"), data_.GetName()));
    }

    public void OnDeleteConfirm(GameObject target) {
        SocketNetCommand lNetCommand = new SocketNetCommand(22006
            , DeleteFriendSuccess, DeleteFriendFail);

        lNetCommand.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(lNetCommand);
    }

    /// <summary>
    /// On success the tip names the friend, then the owner removes the row.
    /// </summary>
    private void DeleteFriendSuccess(JsonValue jsonData) {
        WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_delete_notify"),
                    data_.GetName()));
        finalCallback_.Invoke(this);
    }

    private void DeleteFriendFail(JsonValue jsonData) {
        int lStatusCode = NetUtility.GetStatusCode(jsonData);
        // Only not found leads to removal; other failures leave the row in place.
        switch (lStatusCode) {
            case (int)SystemStatusCode.FRIEND_NOT_FOUND: {
                    finalCallback_.Invoke(this);
                }
                break;
        }
    }

    public FriendInfo GetData() {
        return data_;
    }

    /// <summary>
    /// Detaches the row from its parent before Destroy, which takes effect at frame end, so layout
    /// code that walks the parent's children in the same frame no longer sees this row.
    /// </summary>
    public void End() {
        transform.parent = null;
        Destroy(gameObject);
    }
}

/*
 * Renders one pending join request and lets the player visit, accept or reject the applicant.
 * Create loads the row prefab and calls Init, which stores the request data and a refresh callback
 * before ReGUI writes the labels. Accept and reject send socket commands with the same three
 * fields. On success the request is marked handled, the row is destroyed, the callback runs, and
 * the player's society info is pulled again; failures show a tip chosen by status code.
 */
using UnityEngine;

public class SocietyJoinItemListController : MonoBehaviour
{
    private static string GUI_PATH = "Society/SocietyJoinItemList";
    
    // ui
    public UILabel lbLv;
    public UILabel lbHonor;
    public UILabel lbName;
    public UILabel lbDot;
    public UILabel lbVIP;
    public UISprite sptIcon;

    public UILabel lbVisit;
    public UILabel lbAgree;
    public UILabel lbRefuse;

    // logic
    private SocietyAuditInfo data_;
    /// <summary>
    /// Runs after a request is marked handled; may be null, so each call is guarded.
    /// </summary>
    private SystemDelegate.VoidDelegate refreshFunc_;

    public static SocietyJoinItemListController Create(SocietyAuditInfo data, SystemDelegate.VoidDelegate refreshFunc)
    {
        GameObject obj = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SocietyJoinItemListController item = obj.GetComponent<SocietyJoinItemListController>();
        item.Init(data, refreshFunc);
        return item;
    }

    public void Init(SocietyAuditInfo data, SystemDelegate.VoidDelegate refreshFunc)
    {
        data_ = data;
        refreshFunc_ = refreshFunc;
        ReGUI();
    }

    public void ReGUI()
    {
        lbLv.text = string.Format("{0}", data_.GetLv());
        lbHonor.text = string.Format("{0}", data_.GetHonor());
        // A VIP level of 0 hides the VIP text and its separator dot; level 3 shows "VIP3".
        if (data_.GetVipLv() == 0)
        {
            lbVIP.text = string.Empty;
            lbDot.gameObject.SetActive(false);
        }
        else
        {
            lbDot.gameObject.SetActive(true);
            lbVIP.text = string.Format("VIP{0}", data_.GetVipLv());
        }
        
        lbName.text = data_.GetName();
        sptIcon.spriteName = data_.GetIcon();

        lbVisit.text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
        lbAgree.text = LanguageManager.GetInstance().GetText("dialog_button_agree");
        lbRefuse.text = LanguageManager.GetInstance().GetText("dialog_button_rate_app_cancel");
    }

    public void OnVisit()
    {
        // A visit happens only in peep mode and only when not already peeping a friend; otherwise
        // the click does nothing.
        if (HTSceneManager.GetInstance().isPeepMode)
        {
            if (!FriendManager.GetInstance().IsFriendPeepMode())
            {
                if (!GuideManager.GetInstance().IsWorking())
                {
                    SessionManager.GetInstance().SetStepsPage(new SocietyEditPage());
                }
                FriendManager.GetInstance().FetchFriendData(data_.GetGpId());
            }
        }
    }

    public void OnAgree()
    {
        OnRequestAgree();
    }

    public void OnRefuse()
    {
        OnRequestRefuse();
    }

    //同意入社
    public void OnRequestAgree()
    {
        // Accepting sends the player's ID, the player's society ID and the applicant's ID.
        SocketNetCommand cmd = new SocketNetCommand((short)Constants.NetCommand.SocietyCmd.OpenSocietyJoin, OnRequsetSuccess, OnRequsetAgreeFail);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        cmd.AddField("applyGpId", data_.GetGpId());
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnRequsetSuccess(MiniJson.JsonValue jsonData)
    {
        data_.SetIsDisposed(true);
        // End detaches and destroys this row; the callback then runs with the request already
        // marked as handled.
        End();
        if(refreshFunc_!=null)
        {
            refreshFunc_();
        }
        SocietyManager.GetInstance().PullMySocietyInfo();//重新拉取軍團信息
    }

    private void OnRequsetAgreeFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == (int)ErrorCode.SOCIETY_OP_JOIN_USER_EXIST)
        {
            // An applicant who is already in a society is marked handled and the list is
            // refreshed, but End is not called here.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_player_has_join"));
            data_.SetIsDisposed(true);
            if (refreshFunc_ != null)
            {
                refreshFunc_();
            }
        }
        else
        if(statusCode == (int)ErrorCode.SOCIETY_OP_JOIN_FULL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_members_full"));
        }
        else
        if(statusCode == (int)ErrorCode.SOCIETY_OP_JOIN_NO_PERMISSION)
        {
            // This is the last branch, so a status code that matches none of these shows nothing.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
    }

    //拒絕入社
    public void OnRequestRefuse()
    {
        // Rejecting sends the same fields with the close command and shares the success and
        // failure handlers used for accepting.
        SocketNetCommand cmd = new SocketNetCommand((short)Constants.NetCommand.SocietyCmd.CloseSocietyJoin, OnRequsetSuccess, OnRequsetAgreeFail);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        cmd.AddField("applyGpId", data_.GetGpId());
        SocketManager.GetInstance().Send(cmd);
    }

    public void End()
    {
        // The row is detached first because Destroy only takes effect at the end of the frame;
        // until then the parent no longer lists it as a child.
        transform.parent = null;
        Destroy(gameObject);
    }

    private void OnRequsetRefuseFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == (int)ErrorCode.SOCIETY_OP_JOIN_NO_PERMISSION)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
    }
}

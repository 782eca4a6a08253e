/*
 * One row in the friend request list. Create instantiates the prefab under the grid, pulls it
 * forward on z, and fills the name, level, avatar and stats. The agree and delete buttons send
 * socket commands keyed by the request id. On success, or on a failure code with no tip, the row
 * passes itself to the callback given at creation, which removes and destroys it. Peep opens the
 * requester's base by gp id.
 */
using UnityEngine;
using MiniJson;

public class FriendRequestListItemController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Friend/FriendRequestListItem";
    private static string LABEL_FORMAT = "{0}:";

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
    public Transform enterLabelTrans;
    public Transform deleteLabelTrans;
    public Transform peepLaberlTrans;


	public delegate void FriendRequestDelegate(FriendRequestListItemController item);

	private FriendInfo data_;
	/// <summary>
	/// Called without a null check, so Create needs a non-null callback; FriendRequestController
	/// passes OnDeleteItem.
	/// </summary>
	private FriendRequestDelegate finalCallback_;


	public static FriendRequestListItemController Create(FriendInfo data, FriendRequestDelegate callback, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);

        // Set after parenting, so z is local to the grid; x and y are left for the grid's
        // Reposition.
        Vector3 temp = obj.transform.localPosition;
        temp.z = -1f;
        obj.transform.localPosition = temp;

        FriendRequestListItemController controller = obj.GetComponent<FriendRequestListItemController>();
		controller.Init(data, callback);

        return controller;
    }

	private void Init(FriendInfo data, FriendRequestDelegate callback)
	{
		data_ = data;
		finalCallback_ = callback;

        CSNameIconHelper.GetInstance().SetName(data_.GetName(), data_.GetNobility(), nameTrans, false);

		NGUIUtility.SetLabelText(data_.GetLevel().ToString(), levelTrans);

        NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(data_.GetIcon()), iconTrans);

		// Each stat title is the language text with a trailing colon, via LABEL_FORMAT.
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("arena_rank_name")), arenaLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_rank_name")), robLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);

        NGUIUtility.SetLabelText(data_.GetArenaRank().ToString(), arenaTrans);
        NGUIUtility.SetLabelText(data_.GetPillageRank().ToString(), robTrans);
        NGUIUtility.SetLabelText(data_.GetHp().ToString(), hpTrans);
        NGUIUtility.SetLabelText(data_.GetArmor().ToString(), armorTrans);
        NGUIUtility.SetLabelText(data_.GetMotion().ToString(), motionTrans);
        NGUIUtility.SetLabelText(data_.GetAttack().ToString(), attackTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_agree"), enterLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_delete"), deleteLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_peep_ship"), peepLaberlTrans);
	}

	public void OnEnter()
	{
		SocketNetCommand command = new SocketNetCommand((short)22004, RequestAgreeSuccess, RequestFail);
		// Agree and delete send the request id from GetID, while OnPeep uses GetGpID.
		command.AddField("id", data_.GetID());

        SocketManager.GetInstance().Send(command);
	}

    void RequestAgreeSuccess(MiniJson.JsonValue jsonData)
	{
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_agree_notify"), data_.GetName()));
        // The callback destroys this row, so it is the last step.
        finalCallback_(this);
    }

	public void OnDelete()
	{
		SocketNetCommand command = new SocketNetCommand((short)22005, RequestRejectSuccess, RequestFail);
		command.AddField("id", data_.GetID());

		SocketManager.GetInstance().Send(command);
	}

    public void OnPeep()
    {
        // Acts only in peep mode and when no friend peep is already active; otherwise the tap does
        // nothing. It records the Request tab as the return page unless a guide is running.
        if (HTSceneManager.GetInstance().isPeepMode && !FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (!GuideManager.GetInstance().IsWorking())
            {
                SessionManager.GetInstance().SetStepsPage(new FriendTabPage(FriendTabController.TabEnum.Request));
            }

            FriendManager.GetInstance().FetchFriendData(data_.GetGpID());
        }
    }

	private void RequestRejectSuccess(MiniJson.JsonValue jsonData)
	{
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_reject_notify"), data_.GetName()));
        finalCallback_(this);
	}

	private void RequestFail(MiniJson.JsonValue jsonData)
	{
		// Codes 2000, 2002 and 2004 show a tip and keep the row. Any other code removes the row
		// through the callback without a tip.
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == 2000)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), data_.GetName()));
		}
        else if (statusCode == 2002)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), data_.GetName()));
		}
        else if (statusCode == 2004)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
		}
		else
		{
			finalCallback_(this);
		}
	}

	public FriendInfo GetData()
	{
		return data_;
	}

	public void End()
	{
		// Detaching first matters because Destroy takes effect only at the end of the frame. A
		// grid Reposition run right after End would otherwise still lay out this row.
		transform.parent = null;
		Destroy(gameObject);
	}
}

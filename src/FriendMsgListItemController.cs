/*
 * Displays one FriendMsgInfo as a list row and handles its reply and delete buttons. Create
 * instantiates the prefab under the grid, then Init fills the labels. Every delete path ends by
 * calling the callback passed to Create, which lets the owning list drop the row. Friend messages
 * first go through a confirm dialog and a server delete.
 */
using UnityEngine;

public class FriendMsgListItemController : MonoBehaviour {
    
    public Transform nameLabelTrans;
    public Transform nameTrans;
    public Transform timeTrans;
    public Transform contentTrans;
    //btn
    public GameObject replyObj;
    public Transform replyLabelTrans;
    public Transform deleteLabelTrans;

    private FriendMsgInfo data_;
    private FriendMsgDelegate finalCallback_;

    private static string GUI_PATH = "GUI/Friend/FriendMsgListItem";
    private static string LABEL_FORMAT = "{0}: ";

    public static FriendMsgListItemController Create(FriendMsgInfo data, FriendMsgDelegate callback, GameObject parent) {
        GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        Vector3 pos = go.transform.localPosition;
        // Sets the row's local z to -1 after parenting.
        pos.z = -1.0f;
        go.transform.localPosition = pos;
        FriendMsgListItemController ctrl = go.GetComponent<FriendMsgListItemController>();
        ctrl.Init(data, callback);
        return ctrl;
    }

    private void Init(FriendMsgInfo data, FriendMsgDelegate callback) {
        data_ = data;
        finalCallback_ = callback;
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_from")), nameLabelTrans);
        CSNameIconHelper.GetInstance().SetName(data_.GetName(), data_.GetNobility(), nameTrans,false);
        NGUIUtility.SetLabelText(data_.GetTimeStr(), timeTrans);
        NGUIUtility.SetLabelText(data_.GetContent(), contentTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_reply"), replyLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_delete"), deleteLabelTrans);
        //only friend and system has reply
        NGUITools.SetActive(replyObj, data_.IsFriendType() || data_.IsSystemType());

    }

    /// <summary>
    /// Friend messages reply to their sender. Any other type replies to the fixed id "10000" under
    /// the system nickname.
    /// </summary>
    public void OnReply() {
        FriendInfo info = new FriendInfo();
        if (data_.IsFriendType()) {
            info.SetGpID(data_.GetGpID());
            info.SetName(data_.GetName());
        } else {
            info.SetGpID("10000");
            info.SetName(LanguageManager.GetInstance().GetText("system_nickname"));
        }
        FriendSendMsgController.Create(info);
    }

    public void OnDelete() {
        // Non-friend messages are removed locally, without asking the server or the user.
        if (!data_.IsFriendType()) {
            finalCallback_(this);
            return;
        }
        UIConfirmController.CreateWithText(OnDeleteConfirm, null, LanguageManager.GetInstance().GetText("dialog_friend_delete_msg_confirm_notify"));
    }

    public void OnDeleteConfirm(GameObject target) {
        SocketNetCommand cmd = new SocketNetCommand((short)NetUtility.ClientRequstApiCode.CMD_DELETE_FRIEND_MESSAGE,DeleteMsgSuccess,DeleteMsgFail);
        cmd.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(cmd);
    }

    private void DeleteMsgSuccess(MiniJson.JsonValue jsonData) {
        finalCallback_(this);
    }

    /// <summary>
    /// Failure also calls the callback, so the row and the cached message are removed whatever the
    /// server did.
    /// </summary>
    private void DeleteMsgFail(MiniJson.JsonValue jsonData) {
        finalCallback_(this);
    }

    public FriendMsgInfo GetData() {
        return data_;
    }

    /// <summary>
    /// Detaching comes first because Unity's Destroy is deferred to the end of the frame. Without
    /// it, a grid Reposition run straight after would still lay out the dying row.
    /// </summary>
    public void End() {
        transform.parent = null;
        Destroy(gameObject);
    }

    public delegate void FriendMsgDelegate(FriendMsgListItemController item);
}

/*
 * Shows the friend message list as a tab. Activating it asks the server for messages newer than
 * FriendManager's last time, then merges and saves the reply. It then rebuilds one list item per
 * stored message. Deleting an item removes it from FriendManager, saves the cache and updates the
 * count label and empty-state panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendMsgController : TabItemController {

    public Transform countLabelTrans;
    public UIGrid uiGrid;

    private List<FriendMsgListItemController> items_ = new List<FriendMsgListItemController>();
        
    private static string GUI_PATH = "GUI/Friend/FriendMsgPanel";
    private static string COUNT_LABEL_FORMAT = "{0}: {1}/{2}";

    /// <summary>
    /// Instantiates the panel prefab from Resources and blanks the count label before any data
    /// arrives.
    /// </summary>
    public static FriendMsgController Create() {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        FriendMsgController ctrl = go.GetComponent<FriendMsgController>();
        ctrl.Init();
        return ctrl;
    }

    private void Init() {
        NGUIUtility.SetLabelText(string.Empty, countLabelTrans);
    }

    public override void ActiveTab() {
        NGUITools.SetActive(gameObject, true);
        base.ActiveTab();
        LoadFriendMsgs();
    }

    public void LoadFriendMsgs() {
        SocketNetCommand cmd = new SocketNetCommand(this, (short)NetUtility.ClientRequstApiCode.CMD_GET_NEW_FRIEND_MESSAGES,LoadFriendMsgsSuccess);
        cmd.AddField("lastTime", FriendManager.GetInstance().GetLastTime());
        SocketManager.GetInstance().Send(cmd);
    }
    
    /// <summary>
    /// The new-message flag is cleared only after the reply has been merged and saved.
    /// </summary>
    private void LoadFriendMsgsSuccess(MiniJson.JsonValue jsonData) {
        FriendManager.GetInstance().AddMsgs(jsonData.Get("msgList"),true);
        FriendManager.GetInstance().SetHasNewMsg(false);
        RefreshList();
    }

    /// <summary>
    /// Destroys every existing item, then creates one per message in FriendManager's order, newest
    /// first. Reposition runs after creation so the grid lays out the new children.
    /// </summary>
    public void RefreshList() {
        foreach (FriendMsgListItemController item in items_) {
            item.End();
        }
        items_.Clear();
        foreach (FriendMsgInfo data in FriendManager.GetInstance().GetMsgData()) {
            FriendMsgListItemController ctrl = FriendMsgListItemController.Create(data, OnDeleteItem, uiGrid.gameObject);
            items_.Add(ctrl);
        }
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    /// <summary>
    /// finalCallback
    /// </summary>
    public void OnDeleteItem(FriendMsgListItemController item) {
        // The data is removed from FriendManager before SaveMsgData, so the written cache no
        // longer holds the message.
        FriendManager.GetInstance().RemoveMsg(item.GetData());
        items_.Remove(item);
        item.End();
        FriendManager.GetInstance().SaveMsgData();
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    private void RefreshDataPanel() {
        if (items_.Count == 0) {
            AddNoDataPanel();
        } else {
            RemoveNoDataPanel();
        }
    }

    public void RefreshCountLabel() {
        // Shows the live item count against GlobalConfigManager.MsgMaxCount, for example "label:
        // 12/50".
        NGUIUtility.SetLabelText(string.Format(COUNT_LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_msg"),items_.Count,GlobalConfigManager.MsgMaxCount),countLabelTrans);
    }

    public override void InActiveTab() {
        NGUITools.SetActive(gameObject, false);
    }
}

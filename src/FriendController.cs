/*
 * Shows the friend list tab. Create clears the count label, NextFrame fetches friends through
 * FriendFetchHelper, and RefreshList binds FriendManager's data to the infinite scroller. Deleting
 * an item updates the manager, the scroller total and the count, and the no-data panel appears
 * once the count reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendController : TabItemController {
    private static string GUI_PATH = "GUI/Friend/FriendPanel";
    private static string COUNT_LABEL_FORMAT = "{0}: {1}/{2}";

    public Transform countLabelTrans;

    public UIGrid uiGrid;
    public UIInfiniteScroller scroller;

    /// <summary>
    /// Mirrors the number of listed friends and drives both the count label and the no-data panel.
    /// </summary>
    private int friendCount_;

    public static FriendController Create() {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;

        FriendController cnt = go.GetComponent<FriendController>();
        cnt.Init();

        return cnt;
    }

    private void Init() {
        NGUIUtility.SetLabelText(string.Empty, countLabelTrans);
    }

    public override void ActiveTab() {
        NGUITools.SetActive(gameObject, true);
        base.ActiveTab();
    }

    public override void NextFrame() {
        LoadFriends();
    }

    public void LoadFriends() {
        FriendFetchHelper.LoadFriends(this, RefreshList);
    }

    public void RefreshList() {
        List<FriendInfo> infoList = FriendManager.GetInstance().GetData();

        int count = infoList.Count;
        friendCount_ = count;
        scroller.total = count;
        // The closure keeps this call's list and count; indexes at or past count are left
        // untouched.
        scroller.onAddItemEventHandler = delegate(GameObject go, int index) {
            if (index >= count) {
                return;
            }
            FriendListItemController cnt = go.GetComponent<FriendListItemController>();
            cnt.Init(infoList[index], OnDeleteItem);
        };
        scroller.onDragDelItemEventHandler = delegate(GameObject go, int index) {
        };
        scroller.Reposition();

        RefreshCountLabel();
        RefreshDataPanel();
    }

    public void OnDeleteItem(FriendListItemController item) {
        FriendManager.GetInstance().Remove(item.GetData());

        // The scroller total and friendCount_ drop by one together, so the label and the no-data
        // check match the list.
        scroller.total--;
        friendCount_--;
        scroller.Reposition(false);

        item.End();
        RefreshCountLabel();
        uiGrid.Reposition();
        RefreshDataPanel();
    }

    private void RefreshDataPanel() {
        if (friendCount_ == 0) {
            AddNoDataPanel();
        } else {
            RemoveNoDataPanel();
        }
    }

    public void RefreshCountLabel() {
        // With 12 friends and a cap of 30, the label reads the localized word, a colon, then
        // 12/30.
        NGUIUtility.SetLabelText(string.Format(COUNT_LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_friends"),
            friendCount_, PlayerInfo.GetInstance().GetMaxFriendCount()) , countLabelTrans);

    }

    public override void InActiveTab() {
        NGUITools.SetActive(gameObject, false);
    }
}

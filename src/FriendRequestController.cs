/*
 * A tab that lists incoming friend requests and has an input box for adding a friend by player id.
 * Create instantiates the panel prefab and fills its labels. When the tab framework calls
 * NextFrame, the pending list is requested, data_ and items_ are rebuilt together, and a no-data
 * panel is shown or hidden based on the item count. Each row reports back through OnDeleteItem,
 * which removes it from both lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class FriendRequestController : TabItemController
{
    private static string GUI_PATH = "GUI/Friend/FriendRequestPanel";
    private static string LABEL_FORMAT = "{0}:";

    public Transform gpIdLabelTrans;
    public Transform gpIdTrans;
    public UIInput gpIdUIInput;

    public Transform addLabelTrans;

    public UIGrid uiGrid;

    /// <summary>
    /// Kept parallel with items_: each row is built from one entry here, and OnDeleteItem removes
    /// an entry from both lists.
    /// </summary>
    private List<FriendInfo> data_ = new List<FriendInfo>();

    private List<FriendRequestListItemController> items_ = new List<FriendRequestListItemController>();

    public static FriendRequestController Create()
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        FriendRequestController controller = obj.GetComponent<FriendRequestController>();
        controller.Init();

        return controller;
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_your_player_id")), gpIdLabelTrans);
        NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetUserId().ToString(), gpIdTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_add_friend"), addLabelTrans);

        ResetGpIdInput();
    }

    /// <summary>
    /// The hint text doubles as a marker for an untouched field: OnAdd compares against it. The
    /// lowered alpha makes it look faded until OnTouchInput restores full alpha.
    /// </summary>
    private void ResetGpIdInput()
    {
        gpIdUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_friend_add_input_notify");
        Color color = gpIdUIInput.label.color;
        color.a = 0.8f;
        gpIdUIInput.label.color = color;
    }

    public void OnTouchInput()
    {
        Color color = gpIdUIInput.label.color;
        color.a = 1f;
        gpIdUIInput.label.color = color;
    }

    public void OnAdd()
    {
        // The checks run in this order: unchanged hint text returns silently, the player's own id
        // shows a tip, and empty text returns silently. Only after all three does a request go out
        // with the trimmed text.
        string textContent = gpIdUIInput.label.text.Trim();
        if (LanguageManager.GetInstance().GetText("dialog_friend_add_input_notify").Equals(textContent))
        {
            return;
        }

        if (PlayerInfo.GetInstance().GetUserId().ToString().Equals(textContent))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_add_cant_add_self_notify"));
            return;
        }

        if (String.IsNullOrEmpty(textContent))
        {
            return;
        }

        SocketNetCommand command = new SocketNetCommand((short)22003, AddFriendSuccess, AddFriendFail);
        command.AddField("fGpId", textContent);

        SocketManager.GetInstance().Send(command);
    }

    void AddFriendSuccess(MiniJson.JsonValue jsonData)
    {
        // The tip reads the label while it still holds the entered id, so ResetGpIdInput has to
        // come after it.
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"),gpIdUIInput.label.text));
        ResetGpIdInput();
    }

    void AddFriendFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // Uses the same status mapping as the player-info add: 2001 counts as success, and any
        // code not listed shows nothing.
        if (statusCode == 2001)
        {
            AddFriendSuccess(jsonData);
        }
        else if(statusCode == 2000)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), gpIdUIInput.label.text));
        }
        else if(statusCode == 2002)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), gpIdUIInput.label.text));
        }
        else if (statusCode == 2004)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
        }
    }

    override public void ActiveTab()
    {
        NGUITools.SetActive(gameObject, true);

        base.ActiveTab();
    }

    override public void NextFrame()
    {
        // Every activation of the tab reloads the list from the server.
        LoadFriendRequests();
    }

    public void LoadFriendRequests()
    {
        SocketNetCommand command = new SocketNetCommand(this, (short)22000, LoadFriendRequestsSuccess);

        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Replaces data_ entirely. A null "friends" value leaves it empty, which leads to the no-data
    /// panel. The new-request flag is cleared either way.
    /// </summary>
    void LoadFriendRequestsSuccess(MiniJson.JsonValue jsonData)
    {
        JsonValue dataJson = jsonData.Get("friends");
        data_.Clear();

        if (!dataJson.IsNull())
        {
            for (int i = 0; i < dataJson.GetLength(); ++i)
            {
                FriendInfo info = new FriendInfo();
                info.Init(dataJson.Get(i));

                data_.Add(info);
            }
        }

        FriendManager.GetInstance().SetHasNewRequest(false);

        RefreshList();
    }

    public void RefreshList()
    {
        // Destroys every existing row before building new ones, so repeated loads do not stack
        // duplicate rows.
        foreach (FriendRequestListItemController control in items_)
        {
            control.End();
        }

        items_.Clear();

        foreach (FriendInfo info in data_)
        {
            FriendRequestListItemController requestListItemController = FriendRequestListItemController.Create(info, OnDeleteItem, uiGrid.gameObject);
            items_.Add(requestListItemController);
        }

        uiGrid.Reposition();

        RefreshDataPanel();
    }

    /// <summary>
    /// Called by a row after the server handles it. Removing the last row switches to the no-data
    /// panel.
    /// </summary>
    public void OnDeleteItem(FriendRequestListItemController item)
    {
        data_.Remove(item.GetData());
        items_.Remove(item);

        item.End();

        uiGrid.Reposition();

        RefreshDataPanel();
    }

    private void RefreshDataPanel()
    {
        // Decided from items_, which always matches data_ after RefreshList or OnDeleteItem.
        if (items_.Count == 0)
        {
            AddNoDataPanel();
        }
        else
        {
            RemoveNoDataPanel();
        }
    }

    override public void InActiveTab()
    {
        // Unlike ActiveTab, this does not call the base method.
        NGUITools.SetActive(gameObject, false);
    }
}

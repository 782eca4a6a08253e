/*
 * Fetches the friend list with command 22001. Each static call makes a new helper that keeps the
 * callback; on success it stores the friends array in FriendManager and then calls the callback.
 */
using UnityEngine;
using MiniJson;

public class FriendFetchHelper {
    public static SocketNetCommand LoadFriends(MonoBehaviour mono, SystemDelegate.VoidDelegate callback) {
        FriendFetchHelper lHelper = new FriendFetchHelper();
        // The plain delegate is wrapped in a CSharpEventCallback, so both overloads share Load.
        return lHelper.Load(mono, new CSharpEventCallback(callback));
    }

    public static SocketNetCommand LoadFriends(MonoBehaviour mono, EventCallback callback) {
        FriendFetchHelper lHelper = new FriendFetchHelper();
        return lHelper.Load(mono, callback);
    }

    private SystemDelegate.VoidDelegate callback_;
    private EventCallback fetchInfoCallback_ = new CSharpEventCallback(null);

    private SocketNetCommand Load(MonoBehaviour mono, EventCallback callback) {
        fetchInfoCallback_ = callback;
        SocketNetCommand lNetCommand = new SocketNetCommand(mono, 22001
            , LoadFriendsSuccess);
        lNetCommand.UseSign();
        SocketManager.GetInstance().Send(lNetCommand);
        return lNetCommand;
    }

    public void LoadFriendsSuccess(JsonValue jsonData) {
        FriendManager.GetInstance().SetData(jsonData.Get("friends"));
        // The data is stored before the callback runs, so the callback can read it from
        // FriendManager.
        if (fetchInfoCallback_ != null) {
            fetchInfoCallback_.Call();
        }
    }
}

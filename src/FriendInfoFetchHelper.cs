/*
 * Loads another player's full data by gp id with command 22900. On success it fills the given
 * FriendPlayerInfo and opens FriendPeepScene; on failure it shows a tip and clears the friend
 * player info in FriendManager.
 */
using static SystemDelegate;
using MiniJson;
using UnityEngine;

public class FriendInfoFetchHelper {
    private FriendPlayerInfo friendPlayerInfo_;
    private string friendId_;

    public FriendInfoFetchHelper(FriendPlayerInfo friendPlayerInfo, string friendId) {
        friendId_ = friendId;
        friendPlayerInfo_ = friendPlayerInfo;
    }

    public void FetchFriendData() {
        SocketNetCommand lNetCommand = new SocketNetCommand(22900
            , SyncAllDataSuccess, FailGetFriend);
        lNetCommand.AddField("fGpId", friendId_);
        SocketManager.GetInstance().Send(lNetCommand);
    }

    private void SyncAllDataSuccess(JsonValue json) {
        Debug.Log("jsonData:" + JsonUtility.ToString(json));

        // Basic data and its post-init step come first. Sailors and cabins are cleared before
        // loading so that entries from an earlier friend do not remain, then PostLoad runs over
        // the filled state.
        friendPlayerInfo_.LoadBasic(json);
        friendPlayerInfo_.LoadedPostInit();

        friendPlayerInfo_.GetCurShip().ClearSailors();
        friendPlayerInfo_.LoadSailors(json.Get("sailors"));
        friendPlayerInfo_.GetCurShip().ClearCabin();
        friendPlayerInfo_.GetCurShip().LoadCabins(json.Get("cabins"));
        friendPlayerInfo_.PostLoad();

        friendPlayerInfo_.LoadRobHeadMsg(json.Get("pillaged"));

        // The scene opens only after all data is loaded.
        FriendPeepScene scene = new FriendPeepScene();
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    /// <summary>
    /// Fails the get friend.
    /// </summary>
    /// <param name="json">JsonData.</param>
    private void FailGetFriend(JsonValue json) {
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_fetch_friend_error.ToString()));
        FriendManager.GetInstance().SetNullFriendPlayerInfo();
    }
}

/*
 * One row in the chatter list, built from a prefab under a parent and filled with the chatter's
 * name, level and icon. Tapping the row opens a ChatterWidgetController popup whose buttons call
 * back into OnPrivateChat, OnAddFriend and OnVisite here. Adding a friend sends socket command
 * 22003 and shows a short tip that depends on the reply's status code.
 */
using UnityEngine;

public class ChatterListItemController : MonoBehaviour {

  public delegate void ChatterDelegate(ChatterInfo chatter);

  public Transform nameTrans;
  public Transform levelTrans;
  public Transform iconTrans;

  private const string GUI_PATH = "GUI/Chat/ChatterListItem";

  private ChatterInfo chatter_;
  private ChatterDelegate chatCallback_;

  /// <summary>
  /// Parents the object first and then sets local z to -1, so the depth is relative to the new
  /// parent.
  /// </summary>
  public static ChatterListItemController Create(ChatterInfo chatter, ChatterDelegate callback, GameObject parent) {
    GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
    NGUIUtility.SetParent(obj, parent);
    Vector3 localPos = obj.transform.localPosition;
    localPos.z = -1;
    obj.transform.localPosition = localPos;
    ChatterListItemController controller = obj.GetComponent<ChatterListItemController>();
    controller.Init(chatter, callback);
    return controller;
  }

  private void Init(ChatterInfo chatter, ChatterDelegate callback) {
    chatter_ = chatter;
    chatCallback_ = callback;
    NGUIUtility.SetLabelText(chatter_.GetName(), nameTrans);
    NGUIUtility.SetLabelText(chatter_.GetLevel().ToString(), levelTrans);
    NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(chatter_.GetIcon()), iconTrans, false);
  }

  public void OnShow(GameObject target) {
    ChatterWidgetController.Create(this, target.transform.position);
  }

  public void OnPrivateChat() {
    // Hands the stored chatter to the delegate given to Create. That delegate must not be null.
    chatCallback_(chatter_);
  }

  public void OnAddFriend() {
    SocketNetCommand command = new SocketNetCommand(this, 22003, AddFriendSuccess, AddFriendFail);
    // The server is told which player to add through the "fGpId" field.
    command.AddField("fGpId", chatter_.GetGpId());
    SocketManager.GetInstance().Send(command);
  }

  void AddFriendSuccess(MiniJson.JsonValue jsonData) {
    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"), chatter_.GetGpId()));
  }

  void AddFriendFail(MiniJson.JsonValue jsonData) {
    int code = NetUtility.GetStatusCode(jsonData);
    // Status 2001 is shown as a success. 2000, 2002 and 2004 each show their own text. Any other
    // code shows nothing.
    if (code == 2001) {
      AddFriendSuccess(jsonData);
    } else if (code == 2000) {
      WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), chatter_.GetGpId()));
    } else if (code == 2002) {
      WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), chatter_.GetGpId()));
    } else if (code == 2004) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
    }
  }
  public void OnVisite() {
    // Fetches friend data only in peep mode when friend peep mode is not already on. Otherwise the
    // tap does nothing.
    if (HTSceneManager.GetInstance().isPeepMode && !FriendManager.GetInstance().IsFriendPeepMode()) {
      FriendManager.GetInstance().FetchFriendData(chatter_.GetGpId());
    }
  }

  public void End() {
    transform.parent = null;
    Destroy(gameObject);
  }
}

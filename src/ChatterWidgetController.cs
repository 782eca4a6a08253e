/*
 * A popup menu with private chat, add friend and visit buttons, shown at a touch point for one
 * chatter row. It starts fully transparent. In NextFrame it is moved fully onto the screen and
 * then faded in over half a second with HOTween. Each button forwards to the chatter row and then
 * destroys the popup, and a tap anywhere else just closes it.
 */
using Holoville.HOTween;
using UnityEngine;

public class ChatterWidgetController : UIComponent {

  private const string GUI_PATH = "GUI/Chat/ChatterWidgetPanel";

  public Transform privateChatTrans;
  public Transform addFriendTrans;
  public Transform visiteTrans;
  public Transform backgroundTrans;
  public Transform targetTrans;
  public UIPanel rootPanel;

  private ChatterListItemController chatterItem_;
  private Vector3 point_;
  private Camera camera_;

  public static ChatterWidgetController Create(ChatterListItemController chatterItem, Vector3 point) {
    GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
    ChatterWidgetController controller = obj.GetComponent<ChatterWidgetController>();
    controller.Init(chatterItem, point);
    return controller;
  }

  public void Init(ChatterListItemController chatterItem, Vector3 point) {
    chatterItem_ = chatterItem;
    point_ = point;

    camera_ = UIManager.GetInstance().GetUICamera().camera;

    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_private_chat"), privateChatTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_add_friend"), addFriendTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_peep_ship"), visiteTrans);
    // Stays hidden until NextFrame has positioned it, so it never shows off-screen or jumps.
    rootPanel.alpha = 0;
  }

  override public void Start() {
    UIManager.GetInstance().CreateTopLayer(transform);
    NextFrameCoroutine();
  }

  public override void NextFrame() {
    // 保证弹出框出现在屏幕上
    Vector3 position = targetTrans.position;
    position.x = point_.x;
    position.y = point_.y;
    targetTrans.position = position;
    // Turns the camera's pixel size into UI units by dividing by the UI scale.
    float width = camera_.pixelWidth / UIManager.GetInstance().GetScale();
    float height = camera_.pixelHeight / UIManager.GetInstance().GetScale();
    Vector3 localPosition = targetTrans.localPosition;
    // checkX is how far the popup's edge goes past the screen's half-width. For example, with
    // width 960, background 300 and local x 400, it is 400+150-480 = 70.
    float checkX = Mathf.Abs(localPosition.x) + backgroundTrans.localScale.x / 2 - width / 2;
    float checkY = Mathf.Abs(localPosition.y) + backgroundTrans.localScale.y / 2 - height / 2;
    // Moves the popup back toward the centre by the overflow, so in the example above x becomes
    // 330. When the overflow is 0 or less, the popup is not moved.
    if (checkX > 0) {
      if (localPosition.x > 0) {
        localPosition.x -= checkX;
      } else {
        localPosition.x += checkX;
      }
    } 
    if (checkY > 0) {
      if (localPosition.y > 0) {
        localPosition.y -= checkY;
      } else {
        localPosition.y += checkY;
      }
    }
    targetTrans.localPosition = localPosition;

    // 动画开始
    HOTween.To(rootPanel, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
  }

  public void OnPrivateChat() {
    chatterItem_.OnPrivateChat();
    End();
  }

  public void OnAddFriend() {
    chatterItem_.OnAddFriend();
    End();
  }

  public void OnVisite() {
    chatterItem_.OnVisite();
    End();
  }

  public void OnClick() {
    End();
  }

  override public void End() {
    transform.parent = null;
    Destroy(gameObject);
  }
}

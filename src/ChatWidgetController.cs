/*
 * A chat button widget, created from a prefab, that sits in one of four screen corners and opens
 * the chat window when pressed. Start places the target by flipping the signs of leftUpX/leftUpY
 * for the chosen corner. OnChat is blocked by a static open-window count shared by every instance
 * and by a per-instance flag that a coroutine clears after two seconds.
 */
using System.Collections;
using UnityEngine;

public class ChatWidgetController : UIComponent {

  private const string GUI_PATH = "GUI/Chat/ChatWidgetPanel";

  public const int LEFT_UP = 0; // 左上
  public const int RIGHT_UP = 1; // 右上
  public const int RIGHT_DOWN = 2; // 右下
  public const int LEFT_DOWN = 3; // 左下

  /// <summary>
  /// Shared by all instances: Init resets it to 0 and OnChat raises it. While it is above 0, OnChat
  /// does nothing.
  /// </summary>
  public static int ChatWinCount = 0;

  public int leftUpX;
  public int leftUpY;
  public Transform targetTrans;
  private int direction_;
  private bool isOpenChat_ = false;

  public static ChatWidgetController Create(int direction) {
    GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH) as GameObject);

    ChatWidgetController controller = obj.GetComponent<ChatWidgetController>();
    controller.Init(direction);
    return controller;
  }

  public void Init(int direction) {
    direction_ = direction;
    ChatWinCount = 0;
  }

  override public void Start() {
    UIManager.GetInstance().CreateTopLayer(transform);
    Vector3 localPosition = transform.localPosition;
    // Moves the widget onto the chat widget layer depth. The chat window opened later is placed 2
    // below this.
    localPosition.z = UIManager.CHATWIDGET_LAYER_Z;
    transform.localPosition = localPosition;
    localPosition = targetTrans.localPosition;
    // The signs change with the corner. For example, with leftUpX 100 and leftUpY 50, RIGHT_DOWN
    // gives (-100, -50). Any other direction value leaves the target position as it was.
    switch (direction_) {
      case LEFT_UP:
        localPosition.x = leftUpX;
        localPosition.y = leftUpY;
        break;
      case RIGHT_UP:
        localPosition.x = -leftUpX;
        localPosition.y = leftUpY;
        break;
      case RIGHT_DOWN:
        localPosition.x = -leftUpX;
        localPosition.y = -leftUpY;
        break;
      case LEFT_DOWN:
        localPosition.x = leftUpX;
        localPosition.y = -leftUpY;
        break;
    }
    targetTrans.localPosition = localPosition;
  }

  public void OnChat() {
    if (ChatWinCount > 0) {
      return;
    }

    if (isOpenChat_) {
      return;
    }

    // The flag is set before the window opens and cleared two seconds later by RecoverChatStep, so
    // repeated taps within that time are ignored.
    isOpenChat_ = true;

    OnChatCallabck();
    ChatController controller = ChatController.Create(false);
    controller.SetFinalDepth(UIManager.CHATWIDGET_LAYER_Z - 2f);
    ChatWinCount++;
  }

  void OnChatCallabck() {
    StartCoroutine(RecoverChatStep());
  }

  public IEnumerator RecoverChatStep() {
    yield return new WaitForSeconds(2);
    isOpenChat_ = false;
  }

  override public void End() {
    transform.parent = null;
    Destroy(gameObject);
  }
}

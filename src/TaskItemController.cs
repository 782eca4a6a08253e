/*
 * Builds and drives one row of the task list from a TaskInfo: Create instantiates the row prefab
 * under a parent, and Init fills icon, texts, progress and state visuals once. A tap arrives in
 * OnButtonDown and is handed back to the owner through the delegate given at creation, and End
 * removes the row.
 */
using UnityEngine;

using Holoville.HOTween;

public class TaskItemController : MonoBehaviour {
  private static string GUI_PATH = "GUI/Task/TaskItem";
  private static string START_STATE = "task_bg_start";
  private static string FINISH_STATE = "task_bg_finish";
  /// <summary>
  /// NGUI color markup: [15506c] sets the color and [-] restores the previous one.
  /// </summary>
  private static string TITLE_NUM_FORMAT = " [15506c]{0}[-]";
  private static string PROGRESS_FORMAT = "[15506c]{0}: {1}/{2}[-]";

  public delegate void ItemDelegate(TaskItemController item);

  public Transform iconTrans;
  public Transform titleTrans;
  public Transform rewardTrans;
  public Transform contentTrans;
  public Transform bgTrans;
  public GameObject finishObj;
  public GameObject processingObj;

  // for daily task
  public GameObject progressObj;
  public Transform progressLabelTrans;

  // for daily login task start
  public WidgetsSequence widgetsSequence;

  public GameObject tokenObj;
  public Transform tokenIconTrans;
  public GameObject tokenStarPointObj;

  public GameObject fishBorder;
  public float effectTime;
  public float effectTargetValue;
  public ImageWordsShift wordsShift;
  // for daily login task end

  private TaskInfo task_;
  private Tweener tweener_;

  private ItemDelegate callback_;

  public static TaskItemController Create(TaskInfo task, ItemDelegate callback, GameObject parent) {
    var obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
    NGUIUtility.SetParent(obj, parent);
    obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);
    var ctrl = obj.GetComponent<TaskItemController>();
    ctrl.Init(task, callback);
    return ctrl;
  }

  private void Init(TaskInfo task, ItemDelegate callback) {
    task_ = task;
    callback_ = callback;

    // Token-level tasks show the reward sailor's icon and a star prefab chosen by its star count
    // instead of the task icon.
    if (task_.IsRewardTokenLevelTask()) {
      NGUITools.SetActive(tokenObj, true);
      SailorInfo tokenSailor = task_.GetTokenSailor();
      NGUIUtility.SetSprite(tokenSailor.GetIconImage(), tokenIconTrans);
      GameObject obj_star = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(tokenSailor.GetStar())));
      NGUIUtility.SetParent(obj_star, tokenStarPointObj);
    }
    else {
      NGUIUtility.SetSprite(task_.GetIconName(), iconTrans);
      NGUITools.SetActive(tokenObj, false);
    }

    NGUIUtility.SetLabelText(task.GetLocalTitle(), titleTrans);
    NGUIUtility.SetLabelText(string.Format(TITLE_NUM_FORMAT, task.GetRewardText()), rewardTrans);
    NGUIUtility.SetLabelText(task.GetLocalContent(), contentTrans);
    // for progress
    if (task.IsDisplayProgress()) {
      NGUITools.SetActive(progressObj, true);
      // Shows, e.g., "label: 3/10" for current value 3 of target 10.
      NGUIUtility.SetLabelText(string.Format(PROGRESS_FORMAT,
        LanguageManager.GetInstance().GetText("dialog_task_progress_notify"),
        task_.GetCurrentValue(),
        task_.GetTargetValue()),
        progressLabelTrans);
    }
    else {
      NGUITools.SetActive(progressObj, false);
    }
    // for fenvevia task
    if (task.GetTaskType() == TaskType.RegisterFenveviaReward) {
      // Runs after the progress branch, so this type never shows progress even when progress
      // display is on.
      NGUITools.SetActive(progressObj, false);
    }

    // for state
    if (task.IsStart()) {
      fishBorder.gameObject.SetActive(false);
      NGUIUtility.SetSprite(START_STATE, bgTrans);
      NGUITools.SetActive(finishObj, false);
      NGUITools.SetActive(processingObj, true);
      // remove collider
      NGUIUtility.RemoveBoxCollider(transform);
    }
    else {
      fishBorder.gameObject.SetActive(true);
      if (tweener_ == null) {
        // Loops forever (-1) in yoyo mode, moving the border's alpha to effectTargetValue and back
        // over effectTime each way; created once per row.
        tweener_ = HOTween.To(fishBorder.GetComponent<UISprite>(), effectTime,
            new TweenParms()
             .Prop("alpha", effectTargetValue)
             .Loops(-1, LoopType.Yoyo));
      }
      tweener_.Play();

      NGUIUtility.SetSprite(FINISH_STATE, bgTrans);
      NGUITools.SetActive(finishObj, true);
      NGUITools.SetActive(processingObj, false);
    }

    // for daily login task
    if (wordsShift != null) {
      wordsShift.Refresh();
    }
    // widgetsSequence must be assigned on the prefab, whereas wordsShift is optional.
    widgetsSequence.Refresh();

  }


  public TaskInfo GetTask() {
    return task_;
  }

  public void OnButtonDown(GameObject sender) {
    if (callback_ == null) {
      return;
    }
    callback_(this);
  }

  /// <summary>
  /// Detaching first removes the row from its parent at once, since Destroy only takes effect at
  /// the end of the frame; a Reposition in the same frame therefore skips it.
  /// </summary>
  public void End() {
    transform.parent = null;
    Destroy(gameObject);
  }
}

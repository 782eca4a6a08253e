/*
 * Shows the task panel: each refresh asks the task manager to reprocess tasks, then rebuilds one
 * row per visible task in priority order and lets the player claim a finished task. A claim runs
 * from OnSelectItem through optional confirm dialogs to RequestReward, which sends a socket
 * request. The reply handlers read currentItem_, so it must be set before the request goes out.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJson;

public class TaskController : UIRootComponent {
  private static string GUI_PATH = "GUI/Task/TaskPanel";
  private static string SORTED_NAME_FORMAT_HIGH = "a{0:000000}";
  private static string SORTED_NAME_FORMAT_LOW = "b{0:000000}";

  public Transform titleTrans;
  public UIGrid uiGrid;
  public Transform closeTrans;

  /// <summary>
  /// Row whose reward is being claimed; set in OnSelectItem before any dialog and cleared after a
  /// handled reply.
  /// </summary>
  private TaskItemController currentItem_;
  /// <summary>
  /// First row after sorting, so a finished task whenever one is shown; null when the list is
  /// empty.
  /// </summary>
  private TaskItemController topItem_;
  private List<TaskItemController> taskItems_ = new List<TaskItemController>();
  private SocketNetCommand loadCommand_;

  /// <summary>
  /// Fills only the title and close labels; the task rows are built by RefreshList, which this does
  /// not call.
  /// </summary>
  public static TaskController Create() {
    var obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
    var ctrl = obj.GetComponent<TaskController>();
    ctrl.Init();
    return ctrl;
  }

  private void Init() {
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_task_title"), titleTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
  }

  public override void NextFrame() {
    // process all
    TaskManager.GetInstance().ProcessAllTask();
    // show
    RefreshList();
  }

  private void RefreshList() {
    // remove all
    foreach (var iter in taskItems_) {
      iter.End();
    }
    taskItems_.Clear();
    topItem_ = null;
    // add all
    List<TaskInfo> infoList = TaskManager.GetInstance().GetCurrentTasks();
    // sorted
    infoList.Sort();
    // fill the item
    foreach (var info in infoList) {
      // invite task only when social is open
      if (info.IsDailyFBInviteTask() && !SessionManager.GetInstance().IsOpenSocial()) {
        continue;
      }
      // register reward task only on its own platform
      if (!GamePlatform.GetInstance().IsGarvofenPlatform() && info.GetTaskType() == TaskType.RegisterFenveviaReward) {
        continue;
      }
      // Rows are added in sorted order, e.g. a finished daily task comes before an unfinished one,
      // and each row reports taps to OnSelectItem.
      var item = TaskItemController.Create(info, OnSelectItem, uiGrid.gameObject);
      taskItems_.Add(item);
    }
    // find top task
    if (taskItems_.Count > 0) {
      topItem_ = taskItems_[0];
    }

    // Old rows were detached from the grid in End, so only the new rows take a slot here.
    uiGrid.Reposition();
  }

  public void OnGetTopTask() {
    if (topItem_ != null) {
      OnSelectItem(topItem_);
    }
  }

  private void OnSelectItem(TaskItemController target) {
    var task = target.GetTask();
    // Only finished tasks can be claimed; tapping any other row does nothing.
    if (task.IsFinish()) {
      // With coin already full a tip is shown and currentItem_ is left unchanged, so no request is
      // made.
      if (task.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull()) {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
        return;
      }
      // Stored before any dialog because RequestReward, run later as the confirm callback, reads
      // the task from here.
      currentItem_ = target;

      if (task.IsDailyNobilityPpTask() || task.IsDailyPhysicalPowerTask()) {
        UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
        return;
      }
      if (task.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(task.GetReward().GetCoin())) {
        UIConfirmController.CreateWithText(
          RequestReward,
          null,
          LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
        return;
      }
      // No warning applies, so the claim is sent at once; RequestReward does not read its
      // GameObject argument.
      RequestReward(gameObject);
    }
  }

  public void RequestReward(GameObject go) {
    loadCommand_ = new SocketNetCommand((short)21400, OnReceiveRewardSuccess, OnReceiveRewardFail);
    loadCommand_.AddField("taskId", currentItem_.GetTask().GetID());
    SocketManager.GetInstance().Send(loadCommand_);
  }


  private void OnReceiveRewardSuccess(JsonValue jsonData) {
    NetUtility.ProcessCurrency(jsonData, true);
    var task = currentItem_.GetTask();
    if (task.IsDailyTask()) {
      // Daily tasks are recorded as done by their type, all others by their id.
      PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task.GetTaskType());
    }
    else {
      PlayerInfo.GetInstance().AddFinishedTask(task.GetID());
    }
    currentItem_ = null;
    // process all
    TaskManager.GetInstance().ProcessAllTask();
    // show
    RefreshList();
  }

  public void OnReceiveRewardFail(JsonValue jsonData) {
    int statusCode = NetUtility.GetStatusCode(jsonData);
    // Status 1023 is handled like success except that no currency is applied; any other failure
    // leaves currentItem_ set and the list unchanged.
    if (statusCode == 1023) {
      var task = currentItem_.GetTask();
      if (task.IsDailyTask()) {
        PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task.GetTaskType());
      }
      else {
        PlayerInfo.GetInstance().AddFinishedTask(task.GetID());
      }
      currentItem_ = null;
      // process all
      TaskManager.GetInstance().ProcessAllTask();
      // show
      RefreshList();
    }
  }

  public void OnClose() {
    End();
  }
}

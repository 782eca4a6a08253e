/*
 * Shows the daily sign-in panel with a progress bar toward cumulative rewards. Init sets the
 * labels, caches the TotalSignInReward tasks and animates the slider. NextFrame processes daily
 * and total sign-in tasks, rebuilds one row per DailySignIn task, updates the reward boxes and may
 * scroll the list. Rows report their claims to HandleTotalSignIn, while the reward boxes claim
 * through GetTask, which stores the task in currentTask_ for the reply handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using MiniJson;

public class SignInTaskController : UIRootComponent {
	private const string GUI_PATH = "GUI/Task/SignInTaskPanel";
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	public Transform totalLabelTrans;
	public SignInBoxController[] rewardBoxControllers;
	public UISlider totalSlider;
	public UIDraggablePanel movePanel;
	
	private List<NewbieTaskListItemController> taskItems_ = new List<NewbieTaskListItemController>();
	private List<TaskInfo> totalSignInTasks_;
	/// <summary>
	/// This is the number of sign-in days each cumulative reward box stands for, so box i is
	/// labelled (i + 1) * 5 days.
	/// </summary>
	private static int DAY_INTERNAL = 5;

    private TaskInfo currentTask_;
    private int moveNum_;
	
	public static SignInTaskController Create() {
		GameObject gameObj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH));
		SignInTaskController controller = gameObj.GetComponent<SignInTaskController>();
		controller.Init();
		return controller;
	}
	
	private void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sign_in_task_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		totalSignInTasks_= TaskManager.GetInstance().GetTasksByType(TaskType.TotalSignInReward);
		RefreshTotalSignIn();
	}
	
	public override void NextFrame() {
		TaskManager.GetInstance().ProcessDailySignInTasks();
		TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
		RefreshList();
		RefreshUI();
		MoveToCurrentReward();
	}
	
	private void MoveToCurrentReward() {
		// moveNum_ is the 1-based position of the last finished row from RefreshList. Past the
		// third row, the panel tweens up by a fixed three cell heights, so moveNum_ 6 still moves
		// only 3 * cellHeight.
		if(moveNum_ > 3) {
			float moveHeight = uiGrid.cellHeight * 3;
			HOTween.To(movePanel, 0.5f, new TweenParms().Prop("Move", new Vector3(0, moveHeight, 0))).Play();
		}
	}
	
	public void OnGetTotal(GameObject target) {
		// Box objects must be named like prefix_N, where N is a zero-based index into
		// totalSignInTasks_. A finished box is claimed, and any other box only shows its reward
		// details.
		string[] nameArr = target.name.Split(new char[]{'_'});
		int index = int.Parse(nameArr[1]);
		TaskInfo task = totalSignInTasks_[index];
		
		if (task.IsFinish()) {
			GetTask(task);
		} else {
		    KnapsackDetailController controller = KnapsackDetailController.Create(task.GetReward());
	        controller.SetTitle(LanguageManager.GetInstance().GetText("dialog_knapscak_detail_title_reward"));
        }
	}
	
	private void RefreshTotalSignIn() {
		// Resetting to 0 makes the bar animate up from empty each time. For example, 3 reward
		// tasks and 7 sign-ins give 7 / (3 * 5) ≈ 0.47.
		totalSlider.sliderValue = 0;
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sign_in_task_total_notify"), PlayerInfo.GetInstance().GetTotalSignInCount()), totalLabelTrans);
		HOTween.To(totalSlider, 0.5f, new TweenParms().Prop("sliderValue", (1.0f * PlayerInfo.GetInstance().GetTotalSignInCount())/(1.0f * totalSignInTasks_.Count * DAY_INTERNAL))).Play();
	}
	
	private void HandleTotalSignIn() {
		TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
    	TaskManager.GetInstance().ShowNewbieIcon();
    	RefreshTotalSignIn();
    	RefreshUI();
	}
	
	private void RefreshList() {
		foreach(NewbieTaskListItemController taskItem in taskItems_) {
			taskItem.End();
		}
		taskItems_.Clear();
		
		List<TaskInfo> taskInfos = TaskManager.GetInstance().GetTasksByType(TaskType.DailySignIn);
		int index = 1;
		foreach(TaskInfo taskInfo in taskInfos) {
			NewbieTaskListItemController taskItem = NewbieTaskListItemController.Create(index, taskInfo, HandleTotalSignIn, uiGrid.gameObject);
			taskItems_.Add(taskItem);

            // This is overwritten for each finished task, so the last finished row wins.
            if (taskInfo.IsFinish()) {
                moveNum_ = index;
            }
			index++;
		}
		
		uiGrid.Reposition();
	}
	
	private void RefreshUI() {
		int index = 0;
		foreach(TaskInfo task in totalSignInTasks_) {
			// rewardBoxControllers must have at least as many entries as totalSignInTasks_. Each
			// box stays grey until its task is finished.
			rewardBoxControllers[index].DisplayBox(task.IsFinish());
			rewardBoxControllers[index].SetLabel(string.Format(LanguageManager.GetInstance().GetText("dialog_label_n_day"), (index + 1) * DAY_INTERNAL));
			index++;
		}
	}
	
	public void OnClose() {
		End();
	}
	
	private void GetTask(TaskInfo task) {
        currentTask_ = task;
        // The checks run in order. Full physical power blocks physical power tasks, and a full
        // coin purse blocks coin rewards. After that, physical power tasks and coin rewards that
        // would fill the purse ask for confirmation before RequestReward runs.
        if (currentTask_.IsFinish()) {
			if (currentTask_.IsDailyNobilityPpTask() || currentTask_.IsDailyPhysicalPowerTask()) {
				if (PlayerInfo.GetInstance().IsPhysicalPowerFull()) {
					WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_physical_power"));
					return;
				}
			}
			if (currentTask_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull()) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}
			if (currentTask_.IsDailyNobilityPpTask() || currentTask_.IsDailyPhysicalPowerTask()) {
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
				return;
			}
			if (currentTask_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(currentTask_.GetReward().GetCoin())) {
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}
			
            RequestReward(gameObject);
		}
	}
	
	private void RequestReward(GameObject go) {
		SocketNetCommand task = new SocketNetCommand (21400, OnReceiveRewardSuccess, OnReceiveRewardFail);
		task.AddField("taskId", currentTask_.GetID());
		SocketManager.GetInstance().Send(task);
	}
	
	private void OnReceiveRewardSuccess(JsonValue jsonData) {
        NetUtility.ProcessCurrency(jsonData, true);
        // Unlike the row's handler, this one does not touch the sign-in counters or rebuild the
        // list. It reprocesses total rewards and recolours the boxes.
        if(currentTask_.IsDailySignInTask()) {
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)currentTask_.GetTaskType());
        } else {
            PlayerInfo.GetInstance().AddFinishedTask(currentTask_.GetID());
        }
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();
        RefreshUI();
	}
	
	private void OnReceiveRewardFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		// Status 1023 is treated as success, and other failures are dropped.
		if (1023 == statusCode) {
			OnReceiveRewardSuccess(jsonData);
		}
	}
}

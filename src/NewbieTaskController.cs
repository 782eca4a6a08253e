/*
 * Shows the newbie login reward panel. Create loads the prefab and Init sets the title and close
 * labels. NextFrame asks TaskManager to process newbie reward tasks, then rebuilds one
 * NewbieTaskListItemController row per NewbieLoginReward task under uiGrid. Each row reports a
 * successful claim through OnRewardCallback, which closes the panel once no newbie reward is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewbieTaskController : UIRootComponent {
	private const string GUI_PATH = "GUI/Task/NewbieTaskPanel";
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	
	private NewbieTaskListItemController currentItem_;
	private List<NewbieTaskListItemController> taskItems_ = new List<NewbieTaskListItemController>();
	
	public static NewbieTaskController Create() {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NewbieTaskController controller = gameObj.GetComponent<NewbieTaskController>();
		controller.Init();
		return controller;
	}
	
	private void Init() {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_newbie_task_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
	}
	
	public override void NextFrame() {
		TaskManager.GetInstance().ProcessNewbieRewardTasks();
		RefreshList();
	}
	
	/// <summary>
	/// Old rows are ended first so repeated refreshes do not stack rows. Rows are numbered from 1,
	/// so the first task shows as day 1.
	/// </summary>
	private void RefreshList() {
		foreach(NewbieTaskListItemController taskItem in taskItems_) {
			taskItem.End();
		}
		taskItems_.Clear();
		
		List<TaskInfo> taskInfos = TaskManager.GetInstance().GetTasksByType(TaskType.NewbieLoginReward);
		int index = 1;
		foreach(TaskInfo taskInfo in taskInfos) {
			NewbieTaskListItemController taskItem = NewbieTaskListItemController.Create(index, taskInfo, OnRewardCallback, uiGrid.gameObject);
			taskItems_.Add(taskItem);
			index++;
		}
		
		uiGrid.Reposition();
	}
	
	private void OnRewardCallback() {
		// Once the last newbie reward is claimed, daily and total sign-in tasks are processed, the
		// newbie icon is updated and the panel ends itself.
		if(!TaskManager.GetInstance().HasNewbieReward()) {
			TaskManager.GetInstance().ProcessDailySignInTasks();
			TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
			TaskManager.GetInstance().ShowNewbieIcon();
			
			End();
		}
	}
	
	public void OnClose() {
		End();
	}
}

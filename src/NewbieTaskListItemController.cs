/*
 * Drives one task row used by both the newbie panel and the sign-in panel. Create parents the
 * prefab under the given grid object, refines its local z with -1 and fills it from a TaskInfo.
 * Refresh maps the task state to the button and its label, and OnHunt runs the pre-claim checks.
 * RequestReward sends the claim, whose reply updates PlayerInfo and TaskManager, refreshes the row
 * and then calls the owning panel's callback.
 */
using UnityEngine;
using MiniJson;

public class NewbieTaskListItemController : MonoBehaviour {
	/// <summary>
	/// These slots are handed to CreateTaskRewards together with the preTaskRewardItem template to
	/// show the task's rewards.
	/// </summary>
	public GameObject[] rewardObj = new GameObject[MAX_SIZE];
	public GameObject preTaskRewardItem;
	public Transform dayLabelTrans;
	public GameObject buttonObj;
	public Transform buttonLabelTrans;
	
	private TaskInfo task_;
	private int day_;
	
	private static string GUI_PATH = "GUI/Task/NewbieTaskListItem";
	private static int MAX_SIZE = 4;
	
	private int currentIndex_;
	
	private SystemDelegate.VoidDelegate listCallback_;
	
	public static NewbieTaskListItemController Create(int day, TaskInfo task, SystemDelegate.VoidDelegate callback, GameObject parent) {
		GameObject gameObj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(gameObj, parent);
		gameObj.transform.localPosition = NGUIUtility.GetRefineVec(gameObj.transform.localPosition, Vector3Flag.z, -1);
		
		NewbieTaskListItemController controller = gameObj.GetComponent<NewbieTaskListItemController>();
		controller.Init(day, task, callback);
		return controller;
	}
	
	private void Init(int day, TaskInfo task, SystemDelegate.VoidDelegate callback) {
		day_ = day;
		task_ = task;
		listCallback_ = callback;
		
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_label_the_n_day"), day_), dayLabelTrans);
		GUIHelpManager.GetInstance().CreateTaskRewards(task_.GetReward(), rewardObj, preTaskRewardItem, false);
        Refresh();
	}
	
	private void Refresh() {
		// A finished task is claimable and shows the button. An ended task is already claimed and
		// hides the button behind a done text. Any other state hides the button and clears its
		// label.
		if(task_.IsFinish()) {
			NGUITools.SetActive(buttonObj, true);
			if(task_.IsDailySignInTask()) {
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_sign_in"), buttonLabelTrans);
            } else {
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), buttonLabelTrans);
            }

        } else if(task_.IsEnd()) {
            NGUITools.SetActive(buttonObj, false);
            if(task_.IsDailySignInTask()) {
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_sign_in"), buttonLabelTrans);
            } else {
            	NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_got_reward"), buttonLabelTrans);
            }
        }
        else {
			NGUITools.SetActive(buttonObj, false);
			NGUIUtility.SetLabelText(string.Empty, buttonLabelTrans);
		}
	}
	
	public void OnHunt() {
		// Checks run in order. A full coin purse blocks a coin reward outright, physical power
		// tasks ask for confirmation, and a coin reward that would fill the purse asks too. Only
		// when none of these applies is the claim sent at once.
		if(task_.IsFinish()) {
			if (task_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull()) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}
			if (task_.IsDailyNobilityPpTask() || task_.IsDailyPhysicalPowerTask()) {
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
				return;
			}
			if (task_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(task_.GetReward().GetCoin())) {
				UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}
			
            RequestReward(gameObject);
		}
	}
	
	/// <summary>
	/// The GameObject argument lets this method serve as the confirm dialog's callback. The request
	/// itself carries only the task id.
	/// </summary>
	private void RequestReward(GameObject go) {
		SocketNetCommand task = new SocketNetCommand (21400, OnReceiveRewardSuccess, OnReceiveRewardFail);
		task.AddField("taskId", task_.GetID());
		SocketManager.GetInstance().Send(task);
	}
	
	private void OnReceiveRewardSuccess(JsonValue jsonData) {
        NetUtility.ProcessCurrency(jsonData, true);
        // A daily sign-in claim records its task type and increments both the continuity and the
        // total sign-in counts. Any other task is recorded by its id.
        if(task_.IsDailySignInTask()) {
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task_.GetTaskType());
            PlayerInfo.GetInstance().IncContinuitySignInCount();
            PlayerInfo.GetInstance().IncTotalSignInCount();
        } else {
            PlayerInfo.GetInstance().AddFinishedTask(task_.GetID());
        }
        if (TaskManager.GetInstance().HasNewbieReward()) {
		    TaskManager.GetInstance().ProcessNewbieRewardTasks();
		    TaskManager.GetInstance().ShowNewbieIcon();
		} else {
			TaskManager.GetInstance().ProcessDailySignInTasks();
		}
        // Refresh runs before the callback, and in the newbie panel that callback can end the
        // whole panel.
        Refresh();
		if (listCallback_ != null) {
			listCallback_();
		}
	}
	
	private void OnReceiveRewardFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		// Status 1023 is handled exactly like a successful reply, and every other failure is
		// ignored.
		if (1023 == statusCode) {
			OnReceiveRewardSuccess(jsonData);
		}
	}
	
	public TaskInfo GetItem() {
		return task_;
	}
	
	public void End() {
        // Destroy takes effect only at frame end. Detaching first stops a grid that is
        // repositioned in the same frame from still laying out this row.
        transform.parent = null;
		Destroy(gameObject);
	}
}

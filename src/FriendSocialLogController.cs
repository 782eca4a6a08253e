/*
 * Shows a scrolling list of social log entries. On the frame after setup it asks the server for
 * logs newer than FriendManager's last log time, passes the reply to FriendManager, and then
 * rebuilds or extends the rows from FriendManager's stored array. Rows are added in batches: a
 * first batch on refresh, and further batches from Update whenever the scroll panel is pulled past
 * its bottom by more than one row height. The size of logItems_ records how many array entries
 * already have rows, so each later batch continues where the last one stopped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class FriendSocialLogController : TabItemController {

	public UIGrid container;
	public GameObject preItem;
	public GameObject innerBg;
	private Bounds bound_;
	private Vector2 max_;
	private Vector3 offset_;
	private SocketNetCommand netCommand_;
	
	public int itemHeight = 50;
	public int limitItemCount1 = 30;
	public int limitItemCount2 = 30;
	private List<FriendSocialLogItem> logItems_ = new List<FriendSocialLogItem>();
	
	private static string GUI_PATH = "GUI/Friend/FriendSocialLogPanel";
	
	public static FriendSocialLogController Create() {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		FriendSocialLogController friendSocialLogController = obj.GetComponent<FriendSocialLogController>();
		friendSocialLogController.Init();
		return friendSocialLogController;
	}
	
	private void Init() {
		innerBg.SetActive(false);
	}
	
	public override void NextFrame() {
		// Skips both the base step and the request until the tab base class reports that it is
		// initialised.
		if (!isInit_) {
			return;
		}
		base.NextFrame();
		RequestLog();
	}
	
	public void RequestLog() {
		netCommand_ = new SocketNetCommand(this, 22904, RequestLogSuccess);
		netCommand_.AddField("lastLogTime", FriendManager.GetInstance().GetSocialLastTime().ToString());
		SocketManager.GetInstance().Send(netCommand_);
	}
	
	private void RequestLogSuccess(JsonValue logJson) {
		bool isUpdatedSuccess = FriendManager.GetInstance().AddSocialLogs(logJson.Get("logs"));
		// With no rows yet, the list is always built, so the empty-state panel appears even when
		// nothing new arrived. Otherwise the list is rebuilt only when FriendManager reports that
		// its logs changed.
		if (logItems_.Count <= 0) {
			RefreshLogs();
			return ;
		}
		else {
			if (isUpdatedSuccess) {
				RefreshLogs();
			}
		}
	}
	
	public void RefreshLogs() {
		foreach (FriendSocialLogItem logItem in logItems_) {
			DestroyImmediate(logItem.gameObject);
		}
		logItems_.Clear();
		// Spring is cleared here and is set again in AddLogInfo only once every log has a row.
		dragPanel.isSpringPositive = false;
		AddLogInfo(limitItemCount1);
	}
	
	public void AddLogInfo(int limitItemCount) {
		FriendSocialLog[] logs = FriendManager.GetInstance().GetFriendSocialLogs();
		
		if (logs.Length > logItems_.Count) {
			int count = 0;
			// Walks the array from its end towards index 0, skipping entries that already have
			// rows. Because the break comes after the increment, a batch adds limitItemCount + 1
			// rows. For example, 100 logs, 0 rows and a limit of 30 create rows for indices 99
			// down to 69.
			for (int i = logs.Length - 1 - logItems_.Count; i >= 0; i--) {
				logItems_.Add(FriendSocialLogItem.Create(preItem, logs[i], container.gameObject));
				count++;
				if (count > limitItemCount) {
					break;
				}
			}
			container.Reposition();
			
			if (logs.Length <= logItems_.Count) {
				dragPanel.isSpringPositive = true;
			}
		}
		
		if (logs.Length == 0) {
			innerBg.SetActive(false);
			AddNoDataPanel();
		} else {
			innerBg.SetActive(true);
			RemoveNoDataPanel();
		}
	}
	
	public void Update() {
		bound_ = dragPanel.bounds;
		max_ = bound_.max;
		max_.y -= itemHeight;
		// A negative y offset means the content's bottom edge, raised by itemHeight, has moved
		// above the panel's clip area, so the next batch is appended.
		offset_ = dragPanel.panel.CalculateConstrainOffset(bound_.min, max_);
		if (offset_.y < 0f) {
			AddLogInfo(limitItemCount2);
		}
	}
	
	public override void InActiveTab () {
		base.InActiveTab ();		
		gameObject.SetActive(false);
	}
	
	public override void ActiveTab () {
		gameObject.SetActive(true);
		base.ActiveTab ();
	}
}

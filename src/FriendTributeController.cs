/*
 * Tribute list tab that works in two modes. With isFriend set, it requests the tribute list of the
 * friend being visited and shows how many helps remain. Otherwise it requests the local player's
 * own list and reports the number of helped items to FriendManager. Each reply replaces the stored
 * TributeInfo data, rebuilds every row and updates the count label; rows call back through
 * IsHelpTaAvailable and HelpTaFinish to spend the help count.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
	
public class FriendTributeController : TabItemController {

	public UITable uiTable;
	public LanguageFriendSocialTextPair countLabel;
	public GameObject countObj;
	private bool isFriend_;
	private int helpTaCount_;
	
	private List<TributeInfo> itemsData_ = new List<TributeInfo>();
	private List<FriendTributeItem> items_ = new List<FriendTributeItem>();
	
	private static string GUI_PATH = "GUI/Friend/FriendTributePanel";
	
	public static FriendTributeController Create(bool isFriend) {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		FriendTributeController friendTributeController = obj.GetComponent<FriendTributeController>();
		friendTributeController.Init(isFriend);
		return friendTributeController;
	}
	
	private void Init(bool isFriend) {
		isFriend_ = isFriend;
		countObj.SetActive(false);
	}
	
	public override void NextFrame() {
		base.NextFrame();
		RequestTribute();
	}
	
	public void RequestTribute() {
		FriendPlayerInfo friend = FriendManager.GetInstance().GetFriendPlayerInfo();
		SocketNetCommand netCommand = new SocketNetCommand(this, 22906, RequestTributeSuccess);
		// The friend's id is sent only in friend mode; without it, the request is for the player's
		// own tributes.
		if (isFriend_) {
			netCommand.AddField("fGpId", friend.GetUserId());
		}
		SocketManager.GetInstance().Send(netCommand);
	}
	
	public void RequestTributeSuccess(JsonValue json) {
		helpTaCount_ = json.Get("availHelpTaCount").GetInt();
		LoadTributeDatas(json);
		RefreshData();
		RefreshCountLabel();
	}
	
	
	
	private void LoadTributeDatas(JsonValue jsonData) {
		JsonValue dataJson = jsonData.Get("data");
		int helpedCount = 0;
		// A null or empty data array leaves the previous itemsData_ in place, so the rows are
		// rebuilt from the old list. helpedCount then stays 0, and in own mode 0 is stored.
		if (!dataJson.IsNull() && dataJson.GetLength() > 0) {
			itemsData_.Clear();
			for(int i = 0; i < dataJson.GetLength(); i ++) {
				TributeInfo item = new TributeInfo();
				item.Init(dataJson.Get(i));
				itemsData_.Add(item);
				if (item.IsHelped()) {
					helpedCount++;
				}
			}
		}
		if (!isFriend_) {
			FriendManager.GetInstance().SetTributeCount(helpedCount);
		}
	}
	
	private void RefreshData() {
		// Every row is ended and recreated on each reply, including rows whose data did not
		// change.
		foreach (FriendTributeItem item in items_) {
			item.End();
		}
		items_.Clear();
		foreach (TributeInfo itemData in itemsData_) {
			items_.Add(FriendTributeItem.Create(itemData, null, this));
		}
		uiTable.Reposition();
	}
	
	private void RefreshCountLabel() {

		if (isFriend_) {
			countObj.SetActive(true);
		} else {
			countObj.SetActive(false);
		}
		countLabel.Refresh(helpTaCount_.ToString());
	}

	
	public bool IsHelpTaAvailable() {
		// For example, an availHelpTaCount of 2 allows two helps. After two HelpTaFinish calls the
		// count is 0, and further help clicks only show a tip.
		return helpTaCount_ > 0;
	}
	
	public void HelpTaFinish() {
		DecHelpTaCount();
		RefreshCountLabel();
	}
	
	public void DecHelpTaCount() {
		helpTaCount_--;
	}
	
	public override void InActiveTab () {
		base.InActiveTab ();		
		gameObject.SetActive(false);
	}
	
	public override void ActiveTab () {
		gameObject.SetActive(true);
		base.ActiveTab ();
	}
	
	public GameObject GetTributesTableObj() {
		return uiTable.gameObject;
	}
	
	public bool IsFriend() {
		return isFriend_;
	}
	
}

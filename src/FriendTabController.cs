/*
 * Three-tab friend panel for messages, the friend list and requests. Tab controllers are
 * registered in tabs_, keyed by their header button object. The message tab is built in Init, the
 * friend tab in a coroutine started from Init, and the request tab in a second coroutine chained
 * from the first, so each later tab is created on a later frame. The tab matching the requested
 * TabEnum is activated as soon as it exists. ActiveTab hides every other registered tab and
 * switches the header sprites, and currentTab_ is the tab that receives OnResume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendTabController : UIRootComponent {

	public GameObject msgObj;
	public GameObject friendObj;
	public GameObject requestObj;
	public GameObject inviteButtonObj;
	public Transform inviteButtonLabel;
	
	public GameObject velneviaInvite;
	public GameObject garvofenInvite;
	
	public Transform closeTrans;
	
	public enum TabEnum {
		Msg = 0,
		Friend,
		Request,
	}
	
	private static string GUI_PATH = "GUI/Friend/FriendTabPanel";
	
	private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();
	private TabEnum tabEnum_;
	private TabItemController currentTab_;
	
	public static FriendTabController Create(TabEnum tabEnum) {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		FriendTabController friendTabController = obj.GetComponent<FriendTabController>();
		friendTabController.Init(tabEnum);
		return friendTabController;
	}

	public void Init(TabEnum tabEnum) {
		garvofenInvite.active = false;
		// Only one of the two invite objects is shown; the other is hidden.
		velneviaInvite.active = true;
		
		tabEnum_ = tabEnum;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_msg_title"), msgObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_list_title"), friendObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_request_title"), requestObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		// The invite button appears only when SessionManager reports that social features are
		// open.
		NGUITools.SetActive(inviteButtonObj, SessionManager.GetInstance().IsOpenSocial());
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_invite_friends"), inviteButtonLabel);
		AddTab(msgObj, FriendMsgController.Create());
		
		StartCoroutine(LoadStep());
		if (tabEnum_ == TabEnum.Msg) {
			ActiveTab(msgObj);
		}
	}
	
	public IEnumerator LoadStep() {
		// Yielding an int in a Unity coroutine waits one frame, so the friend tab is created one
		// frame after Init and the request tab one frame after that.
		yield return 5;
		AddTab(friendObj, FriendController.Create());
		if (tabEnum_ == TabEnum.Friend) {
			ActiveTab(friendObj);
		}
		StartCoroutine(LoadSecStep());
	}
	
	public IEnumerator LoadSecStep() {
		yield return 5;
		AddTab(requestObj, FriendRequestController.Create());
		if (tabEnum_ == TabEnum.Request) {
			ActiveTab(requestObj);
		}
	}
	
	public void OnTab(GameObject target) {
		ActiveTab(target);
	}
	
	public void OnClose(GameObject target) {
		foreach (TabItemController tab in tabs_.Values) {
			tab.Unactive();
		}
		End();
	}
	
	public void OnInvite() {
		SocialManager.GetInstance().InviteFriends();
	}
	
	public override void OnResume() {
		base.OnResume();
		// Relies on ActiveTab having already set currentTab_.
		currentTab_.OnResume();
	}
	
	private void ActiveTab(GameObject tabObj) {
		// TryGetValue sets currentTab_ to null when the header has no registered tab yet. Clicking
		// such a header therefore clears currentTab_ and changes nothing else.
		if(tabs_.TryGetValue(tabObj, out currentTab_)) {
			foreach(KeyValuePair<GameObject, TabItemController> kvp in tabs_) {
				if(kvp.Key != tabObj) {
					kvp.Value.InActiveTab();
					SelectTab(kvp.Key, false);
				}
			}
			currentTab_.ActiveTab();
			SelectTab(tabObj, true);
		}	
	}
	
	private void AddTab(GameObject tabObj, TabItemController tabItem) {
		// Dictionary.Add throws on a duplicate key, so each header object can be registered only
		// once.
		tabs_.Add(tabObj, tabItem);
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		Vector3 pos = tabItem.transform.localPosition;
		pos.z = -1f;
		tabItem.transform.localPosition = pos;
		tabItem.InActiveTab();
	}
	
	private void SelectTab(GameObject tabObj, bool isSelect) {
		// Re-skins the first UISprite found under the header; headers without one are left
		// unchanged.
		UISprite uiSprite = tabObj.GetComponentInChildren<UISprite>();
		if (uiSprite != null) {
			uiSprite.spriteName = isSelect ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL;
		}
	}
}

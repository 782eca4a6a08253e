/*
 * Fills the notice tab. On Awake it subscribes to the NextFrame and ActiveTab events of its
 * TabItemController and requests the server list from the load-balancer host. The reply stores the
 * notice text and area list in SessionManager and refreshes the view. Init, run on NextFrame,
 * shows whatever notice SessionManager already holds, so text can appear both before and after the
 * reply. A failed request changes nothing.
 */
using UnityEngine;

[RequireComponent(typeof(TabItemController))]
public class NoticeController : MonoBehaviour {

	private const string GUI_PATH = "GUI/Help/NoticePanel";

	private const short REQUEST_GAME_SERVER = 300;

	public Transform contentTrans;

	public UIDraggablePanel contentDragPanel;
	public BJHtml html;

	private SocketNetCommand loadCommand_;
	
	private TabItemController root_;

	private void Awake () {
		root_ = gameObject.GetComponent<TabItemController>();
		// Listeners are registered under this instance's id.
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString ());
		root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString ());

		GetServerList();
	}

	public void NextFrame(GameObject go) {
		Init();
	}

	private void ActiveTab(GameObject go) {
		
	}

	public void Init() {
		RefreshUI();
	}

	private void RefreshUI() {
		
		NGUIUtility.SetLabelText(SessionManager.GetInstance().GetNotice(), contentTrans);
		// The same notice text goes to both the plain label and the HTML view, and the drag panel
		// scroll is reset afterwards.
		html.SetHtml(SessionManager.GetInstance().GetNotice());
		contentDragPanel.ResetPosition();
	}
	
	private void GetServerList() {
		loadCommand_ = new SocketNetCommand(REQUEST_GAME_SERVER, GetServerSuccess, GetServerFail);
		loadCommand_.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		loadCommand_.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		loadCommand_.UnAddGID();

		loadCommand_.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
		loadCommand_.AddField("lang", LanguageManager.GetInstance().GetLanguage());
		loadCommand_.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
		
		// loginId is sent only when the session has one.
		if(SessionManager.GetInstance().HasLoginId()) {
			loadCommand_.AddField("loginId", SessionManager.GetInstance().GetLoginId());
		}
		
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void GetServerSuccess(MiniJson.JsonValue jsonData) {
		// A null notice leaves the stored notice unchanged, but the area list is always replaced.
		if(!jsonData.Get("notice").IsNull()) {
			SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
		}

		SessionManager.GetInstance().SetServers(jsonData.Get("areaList"));
		
		RefreshUI();
	}
	
	private void GetServerFail(MiniJson.JsonValue jsonData) {
	}
}

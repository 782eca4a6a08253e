/*
 * Create loads the panel prefab and calls Init, which sets the title and sends request 300 to the
 * host and port from GamePlatform's SLB properties, carrying the last area id, language, version
 * and, if one exists, the login id. The reply's notice and areaList go to SessionManager; then the
 * old rows are destroyed and one row is built per area, each mapped in rows_ to its own
 * AreaServerInfo. Tapping a row makes that server current, copies its version into the cut version
 * and ends the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

// Server list of the start screen: fetches the area list again, one row a server with its name and
// status; tapping a row makes that server the current one.
public class SelectServerController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/Login/SelectServerPanel";
	private const short REQUEST_GAME_SERVER = 300;
	private const string NAME_LABEL = "Name";
	private const string STATUS_LABEL = "Status";
	private const string STATUS_ICON = "StatusIcon";
	private const string SELECT_OBJ = "Select";

	public Transform titleTrans;
	public UIGrid serverGrid;
	public GameObject preServerItem;

	private SocketNetCommand loadCommand_;
	/// <summary>
	/// Maps each row object to the server it shows, so a click finds its server and a rebuild finds
	/// the rows to destroy.
	/// </summary>
	private Dictionary<GameObject, AreaServerInfo> rows_ = new Dictionary<GameObject, AreaServerInfo>();

	public static SelectServerController Create()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		SelectServerController controller = go.GetComponent<SelectServerController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_server_select"), titleTrans);
		GetServerList();
	}

	private void GetServerList()
	{
		loadCommand_ = new SocketNetCommand(REQUEST_GAME_SERVER, GetServerSuccess);
		loadCommand_.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		loadCommand_.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		loadCommand_.UnAddGID();
		loadCommand_.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
		loadCommand_.AddField("lang", LanguageManager.GetInstance().GetLanguage());
		loadCommand_.AddField("versionCode", GamePlatform.GetInstance().GetVersion());
		if (SessionManager.GetInstance().HasLoginId())
		{
			loadCommand_.AddField("loginId", SessionManager.GetInstance().GetLoginId());
		}
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void GetServerSuccess(JsonValue jsonData)
	{
		if (!jsonData.Get("notice").IsNull())
		{
			SessionManager.GetInstance().SetNotice(jsonData.Get("notice").GetString());
		}
		JsonValue areaList = jsonData.Get("areaList");
		// SessionManager parses its own copy of the list; the loop below parses it again, so the
		// rows hold AreaServerInfo objects separate from SessionManager's.
		SessionManager.GetInstance().SetServers(areaList);

		// Each row is unparented before Destroy because Destroy takes effect only at the end of
		// the frame, and the grid's Reposition below would still lay out children left under it.
		foreach (GameObject row in rows_.Keys)
		{
			row.transform.parent = null;
			Destroy(row);
		}
		rows_.Clear();

		for (int i = 0; i < areaList.GetLength(); ++i)
		{
			AreaServerInfo server = new AreaServerInfo();
			server.Init(areaList.Get(i));
			AddRow(server);
		}
		serverGrid.Reposition();
	}

	private void AddRow(AreaServerInfo server)
	{
		GameObject row = (GameObject)Instantiate(preServerItem);
		NGUIUtility.SetParent(row, serverGrid.gameObject);
		row.transform.localPosition = NGUIUtility.GetRefineVec(row.transform.localPosition, Vector3Flag.z, -1);
		// Named by server id, as the grid lays its children out by name.
		row.name = server.GetID().ToString();

		NGUIUtility.SetLabelText(server.GetName(), row.transform.Find(NAME_LABEL));
		NGUIUtility.SetLabelText(server.GetStatusText(), row.transform.Find(STATUS_LABEL));
		NGUIUtility.SetSprite(server.GetStatusIcon(), row.transform.Find(STATUS_ICON));
		// The select marker shows on the row whose id equals the current server id, which falls
		// back to the last area id when no server is chosen yet.
		NGUITools.SetActive(row.transform.Find(SELECT_OBJ).gameObject,
			SessionManager.GetInstance().GetCurrentServerId() == server.GetID());

		UIEventListener.Get(row).onClick = OnSelectServer;
		rows_[row] = server;
	}

	public void OnSelectServer(GameObject row)
	{
		AreaServerInfo server;
		// A click from an object not built by AddRow does nothing.
		if (!rows_.TryGetValue(row, out server))
		{
			return;
		}
		SessionManager.GetInstance().SetCurrentServer(server);
		// The cut version lives in memory until SessionManager.Save writes it.
		SessionManager.GetInstance().SetCutVersion(server.GetVersion());
		End();
	}

	public void OnClose()
	{
		End();
	}
}

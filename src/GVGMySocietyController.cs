/*
 * Drives the tab that lists the player's guild's battle logs. When the tab becomes active, it
 * rebuilds the list from the shared GVGSocietyLogs cache. On each NextFrame event it asks the
 * server for logs from the cache's last time, loads the reply into the cache and redraws. The
 * reply's nextStartTime schedules one further request, fired from Update once the game clock
 * passes it. IsRequest_ allows only one request at a time: a failure or the scheduled
 * RefreshRequest clears it, while a success leaves it set.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

[RequireComponent (typeof(TabItemController))]
public class GVGMySocietyController : MonoBehaviour
{
	private TabItemController tabroot_;

	private bool IsRequest_ = false;

	private List<GameObject> itemList_ = new List<GameObject> ();

	private List<GVGSocietyLogInfo> infoList_ = new List<GVGSocietyLogInfo> ();

	private int curCup_;

	private RewardInfo reward_ = new RewardInfo ();

	public GameObject btnReceiveObj;

	public UILabel lbTotal;

	public UILabel rewardNum;

	public LanguageGVGTextPair rewardTxt;

	public GameObject headObj;

	public UIInfiniteScroller scroller;

	public WidgetsSequence sequence;

	private long nextStartTime_ = 0;

	private RefreshRequestDelegate refreshRequestFunc;

	public delegate void RefreshRequestDelegate ();

	private void Awake ()
	{
		tabroot_ = gameObject.GetComponent<TabItemController> ();
		// The instance ID serves as the listener key for all three events.
		tabroot_.AddEventListener ("ActiveTab", new GUIEvent.FrameDelegate (ActiveTab), GetInstanceID ().ToString ());
		tabroot_.AddEventListener ("InActiveTab", new GUIEvent.FrameDelegate (InActiveTab), GetInstanceID ().ToString ());
		tabroot_.AddEventListener ("NextFrame", new GUIEvent.FrameDelegate (NextFrame), GetInstanceID ().ToString ());
		Init ();
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		// Fires the stored request once and clears it. Another request is scheduled only by a
		// later successful reply.
		if (nextStartTime_ > 0 && GameManager.GetInstance ().GetCurrentTime () > nextStartTime_ && refreshRequestFunc != null) {
            Debug.Log("nextStartTime_  " + nextStartTime_);
			refreshRequestFunc ();
			refreshRequestFunc = null;
		}

	}

	private void RefreshRequest ()
	{
		IsRequest_ = false;
		OnRequest ();
	}

	private GVGSocietyLogs logCache_;

	public void Init ()
	{
		logCache_ = GVGManager.GetInstance ().GetGVGSocietyLogs ();
		logCache_.Read ();
	}

	public void InitGUI ()
	{
		// The totals and the unclaimed count are for curCup_, the session from the last reply.
		int count = logCache_.GetNoReceiveCount (curCup_);
		lbTotal.text = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_total_games_count.ToString ()), logCache_.GetCurCupCount (curCup_).ToString ());
		rewardTxt.Refresh ();
		if (count > 0) {
			rewardNum.text = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.can_get_reward_num.ToString ()), count);
		} else {
			rewardNum.text = LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_reward.ToString ());
		}
		sequence.Refresh ();
	}

	public void ActiveTab (GameObject go)
	{
		// Old rows are destroyed before the list is rebuilt.
		foreach (Transform tran in scroller.transform) {
			Destroy (tran.gameObject);
		}
		Init ();
		infoList_.Clear ();
		foreach (JsonValue json in logCache_.GetLogQueue()) {
			GVGSocietyLogInfo info = new GVGSocietyLogInfo ();
			info.Load (json);
			// Before any reply, curCup_ is 0, so only entries with Cup 0 or below are listed.
			// Later, entries from sessions after curCup_ are skipped. OnRequestSucceess does not
			// apply this filter.
			if (info.Myself.Cup <= curCup_)
				infoList_.Add (info);
		}
		RefreshScrollView ();
	}

	private void RefreshScrollView ()
	{
		InitGUI ();
		CheckNoDataPanel ();
		// With no entries, the scroller keeps its previous total and handler.
		if (infoList_.Count == 0) {
			return;
		}

		scroller.total = infoList_.Count;
		// Rows run in reverse list order: with 5 entries, row 0 shows infoList_[4] and row 4 shows
		// infoList_[0]. ActiveTab is passed as the callback a row calls after a claimed reward,
		// which rebuilds the list.
		scroller.onAddItemEventHandler = delegate(GameObject sender, int index) {
            if(index >= scroller.total)
            {
                return;
            }
			sender.GetComponent<GVGSocietyItem> ().UpdateItem (infoList_ [infoList_.Count - 1 - index], infoList_.Count - 1 - index, new UIEventListener.VoidDelegate (ActiveTab));
		};
		scroller.Reposition ();
	}

	public void InActiveTab (GameObject go)
	{
	}

	public void NextFrame (GameObject go)
	{
		OnRequest ();
	}

	public void CheckNoDataPanel ()
	{
		if (infoList_.Count == 0) {
			tabroot_.AddNoDataPanel ();
			headObj.SetActive (false);
		} else {
			tabroot_.RemoveNoDataPanel ();
			headObj.SetActive (true);
		}
	}

	public void OnRequest ()
	{
		// A second call while a request is pending sends nothing.
		if (IsRequest_) {
            Debug.Log("OnRequested");
			return;
		}
		IsRequest_ = !IsRequest_;
		SocketNetCommand command = new SocketNetCommand (this, (short)GVGUrlConfig.UrlEnum.GET_GVG_LOG_LIST, new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestSucceess)), new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestFail)));
		// The cache's last time is sent as the timestamp.
		command.AddField ("timestamp", logCache_.GetLastTime ());
		SocketManager.GetInstance ().Send (command);
	}

	public void OnRequestSucceess (JsonValue json)
	{
		curCup_ = json.Get ("currentSession").GetInt ();
        GVGManager.GetInstance().SetJoinStatus(json.Get("joinStatus").GetBoolean());
		reward_.Init (json);
		logCache_.Load (json);

		infoList_.Clear ();
		foreach (JsonValue logJson in logCache_.GetLogQueue()) {
			GVGSocietyLogInfo info = new GVGSocietyLogInfo ();
			info.Load (logJson);
			infoList_.Add (info);
		}
		RefreshScrollView ();
		// A new nextStartTime is kept only when it is later than the stored one and still in the
		// future. Otherwise no refresh is scheduled.
		if (json.Get ("nextStartTime").GetLong () > nextStartTime_ && json.Get ("nextStartTime").GetLong () > GameManager.GetInstance ().GetCurrentTime ()) {
			nextStartTime_ = json.Get ("nextStartTime").GetLong ();
			refreshRequestFunc = new RefreshRequestDelegate (RefreshRequest);
		}
	}

	public void OnRequestFail (JsonValue json)
	{
		IsRequest_ = false;
		int statuCode = NetUtility.GetStatusCode (json);
		// Status 3904 shows the "no society" tip, and other codes show nothing.
		if (statuCode == 3904) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_society.ToString ()));
		}
	}
}

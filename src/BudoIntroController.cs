/*
 * Runs the budo intro tab. On the tab's NextFrame event it fills the rules text, requests the
 * current info from the server and wires three buttons. The info reply fills the last champion
 * panel, the session title, the update time, the sign-up count, and which of the apply and
 * get-attribute buttons shows. View asks for confirmation, then fetches the champion's friend
 * record. When availPraisedCount is not above zero it first sends a second request and keeps that
 * reply. It then opens the live page and loads the champion's friend data, with isView_ blocking
 * another view until that chain ends. Apply and get-attribute each send one request and show tips
 * for known failure codes.
 */
using UnityEngine;
using MiniJson;

public class BudoIntroController : MonoBehaviour
{
	public UILabel levelLabel;
	
	public UISprite headIcon;
	
	public UILabel nameLabel;
	
	public UILabel societyNameLabel;
	
	public UILabel enterTimeLabel;
	
	public UILabel applyNum;
	
	public LanguageBudoTextPair titleTxt;
	
	public LanguageBudoTextPair lastKingTxt;
	
	public LanguageBudoTextPair enterTimeTxt;
	
	public LanguageBudoTextPair societyTxt;
	
	public LanguageBudoTextPair viewTxt;
	
	public LanguageBudoTextPair rulesTxt;
	
	public LanguageBudoTextPair updateTimeTxt;
	
	public LanguageBudoTextPair applyTxt;
	
	public LanguageBudoTextPair getAttrTxt;
	
	public LanguageBudoTextPair applyNumTxt;
	
	public WidgetsSequence applyNumSeq;
	
	public UIDraggablePanel contentDragPanel;
	
	public UITable uiGrid;
	
	public UILabel ruleContentLabel;
	
	public GameObject viewBtnObj;
	
	public GameObject applyBtnObj;
	
	public GameObject getAttrBtnObj;
	
	public GameObject leftContentObj;
	
	public GameObject leftNullObj;

	public GameObject societyObj;

	public GameObject enterTimeObj;

	public GameObject NullObj;

	private TabItemController root_;

	/// <summary>
	/// Champion gpId from the last info reply. OnView compares it with the player's id, and it is
	/// sent as fGpId. It stays unchanged when a reply has no champion or has session 2.
	/// </summary>
	private string kingId_;

	private bool signUpState_;

	private int signUpCount_;

	/// <summary>
	/// True from a confirmed view until the friend chain finishes or fails; ActiveTab also clears
	/// it.
	/// </summary>
	private bool isView_;

	/// <summary>
	/// Reply to the second view request. When set, its praiseCount is copied into the friend info.
	/// Only ActiveTab clears it, not its use.
	/// </summary>
	private JsonValue likeJson_;

	void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
	}

	public void NextFrame(GameObject go)
	{
		ruleContentLabel.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_rules.ToString());
		uiGrid.Reposition();
		OnInfoRequest();
		// Click handlers are assigned, not added, so repeated NextFrame events replace them rather
		// than stacking them.
		UIEventListener.Get(viewBtnObj).onClick = OnView;
		UIEventListener.Get(applyBtnObj).onClick = OnApply;
		UIEventListener.Get(getAttrBtnObj).onClick = OnGetAttr;
	}

	void ActiveTab(GameObject go)
	{
		isView_ = false;
		likeJson_ = null;
	}

	public void OnInfoRequest()
	{
		// The text pairs refresh before the request is sent, whatever its outcome.
		lastKingTxt.Refresh();
		rulesTxt.Refresh();
		viewTxt.Refresh();
		applyTxt.Refresh();
		getAttrTxt.Refresh();
		enterTimeTxt.Refresh();
		societyTxt.Refresh();
		applyNumTxt.Refresh();
		SocketNetCommand loadCommand = new SocketNetCommand(this,24002, new CSharpCallbackFun(OnInfoSuccess), new CSharpCallbackFun(OnInfoFailed));
		loadCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(loadCommand);
	}

	private void RefreshChampion(JsonValue json)
	{
		JsonValue jv = json.Get("champion");
		// A missing or JSON-null champion shows the empty panel and hides the view button and head
		// icon, leaving kingId_ as it was.
		if((jv == null) || (jv.IsNull()))
		{
			leftNullObj.SetActive(true);
			leftContentObj.SetActive(false);
			viewBtnObj.SetActive(false);
			headIcon.gameObject.SetActive(false);
			return;
		}
		leftNullObj.SetActive(false);
		leftContentObj.SetActive(true);
		levelLabel.text = jv.Get("level").GetInt().ToString();
		nameLabel.text = jv.Get("name").GetString();
		nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(jv.Get("nobility").GetInt());
		// An icon value of 0 hides the head icon instead of setting one.
		if(jv.Get("icon").GetInt() == 0)
		{
			headIcon.gameObject.SetActive(false);
		}
		else
		{
			headIcon.gameObject.SetActive(true);
			GUIHelpManager.GetInstance().SetIcon(jv.Get("icon").GetInt(), headIcon.transform, false);
		}
		// In session 2, the champion's name, level and icon still show, but the society, entry
		// count and view button are hidden and the null placeholder is shown. kingId_ is not
		// updated in this case.
		if (json.Get("session").GetInt() == 2)
		{
			societyObj.SetActive(false);
			enterTimeObj.SetActive(false);
			viewBtnObj.SetActive(false);
			NullObj.SetActive(true);
			return;
		}
		NullObj.SetActive(false);
		enterTimeLabel.text = jv.Get("16StrongerCount").GetInt().ToString();
		// A null or empty society name shows the not-available text.
		if((jv.Get("societyName").GetString() == null) || (jv.Get("societyName").GetString() == string.Empty))
		{
			societyNameLabel.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString());
		}
		else
		{
			societyNameLabel.text = jv.Get("societyName").GetString();
		}
		kingId_ = jv.Get("gpId").GetString();
		viewBtnObj.SetActive(true);
	}

	private void OnInfoSuccess(JsonValue json)
	{
		RefreshChampion(json);
		titleTxt.Refresh(json.Get("session").GetInt().ToString());
		// An updatedAt of 0 leaves the update time untouched. Otherwise the value is stored in
		// BudoManager so UpdateAttrTime can reuse it.
		long at = json.Get("updatedAt").GetLong();
		if(at != 0L)
		{
			updateTimeTxt.Active(true);
			BudoManager.GetInstance().SetUpdateAt(at);
			updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(at, GameManager.GetInstance().GetCurrentTime()));
		}
		// Being signed up shows get-attribute, otherwise apply. This branch also overrides the
		// update-time visibility set just above, so a non-zero updatedAt stays hidden when not
		// signed up. Once begin is true, both buttons hide, e.g. signUp false with begin true
		// hides apply too.
		signUpState_ = json.Get("signUp").GetBoolean();
		signUpCount_ = json.Get("signUpCount").GetInt();
		applyNum.text = signUpCount_.ToString();
		applyNumSeq.Refresh();
		if(signUpState_)
		{
			applyBtnObj.SetActive(false);
			getAttrBtnObj.SetActive(true);
			updateTimeTxt.Active(true);
		}
		else
		{
			applyBtnObj.SetActive(true);
			getAttrBtnObj.SetActive(false);
			updateTimeTxt.Active(false);
		}
		if(json.Get("begin").GetBoolean())
		{
			applyBtnObj.SetActive(false);
			getAttrBtnObj.SetActive(false);
		}
	}
	
	private void OnInfoFailed(JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);
		// Failure always shows the empty champion panel; only status 3703 adds a tip.
		leftNullObj.SetActive(true);
		leftContentObj.SetActive(false);
		viewBtnObj.SetActive(false);
		headIcon.gameObject.SetActive(false);
		if(status == 3703)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_info.ToString()));
		}

    }

    public void OnView(GameObject go)
	{
		// Ignored while a view chain is running, and viewing oneself shows a tip instead of the
		// confirm dialog.
		if(isView_)
			return;
		if(PlayerInfo.GetInstance().GetUserId() == kingId_)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_view_last_king_dialog1.ToString()));
			return;
		}
		string title = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_view_last_king_dialog2.ToString());
		ConfirmDlg dlg = ConfirmDlg.CreateConfirm(OnViewSuccess, null, title, true);
		dlg.SetIsHideMaskLayer(false);
	}

	private void OnViewSuccess(GameObject go)
	{
		// Set before sending, so further confirms are ignored. FailGetFriend clears it, as does
		// the end of OnPeep's loaded branch or LoadFriendsSuccess.
		isView_ = true;
		SocketNetCommand loadCommand = new SocketNetCommand(this, 22900, new CSharpCallbackFun(GetFriendsSuccess), new CSharpCallbackFun(FailGetFriend));
		loadCommand.AddField("fGpId", kingId_);
		SocketManager.GetInstance().Send(loadCommand);
	}

	private void GetFriendsSuccess(JsonValue json)
	{
		// A positive availPraisedCount goes straight to OnPeep. Zero or less first sends request
		// 22903 for the champion, whose reply is kept in likeJson_ before OnPeep runs.
		bool isLike = (json.Get("availPraisedCount").GetInt()) > 0;
		if(isLike)
		{
			Debug.Log("isLike = true");
			OnPeep();
		}
		else
		{
			Debug.Log("isLike = false");
			SocketNetCommand loadCommand = new SocketNetCommand(this, 22903, new CSharpCallbackFun(OnLikeSuccess));
			loadCommand.AddField("fGpId", kingId_);
			SocketManager.GetInstance().Send(loadCommand);
		}
	}

	private void FailGetFriend(JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_fetch_friend_error.ToString()));
		isView_ = false;
	}
	
	private void OnLikeSuccess(JsonValue likeJson)
	{
		likeJson_ = likeJson;
		OnPeep();
	}
	
	private void OnPeep()
	{
		// The live page is set only when no guide is working; the friend data is fetched either
		// way.
		if(!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new BudoLivePage(0));
		}
		
		// If friend data is not loaded yet, the fetch and the like update wait for
		// LoadFriendsSuccess, which repeats the else branch's steps.
		if (!FriendManager.GetInstance().IsLoadFriendData())
		{
			FriendFetchHelper.LoadFriends(this,new CSharpEventCallback(LoadFriendsSuccess));
		}
		
		else
		{
			FriendManager.GetInstance().FetchFriendData(kingId_);
			if(likeJson_ != null)
			{
				FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
				FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson_.Get("praiseCount").GetInt());
			}
			isView_ = false;
		}
	}

	private void LoadFriendsSuccess()
	{
		FriendManager.GetInstance().FetchFriendData(kingId_);
		if(likeJson_ != null)
		{
			FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
			FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson_.Get("praiseCount").GetInt());
		}
		isView_ = false;
	}

	public void OnApply(GameObject go)
	{
		// The cost appears in the confirm text through CutDownNum. The coin check happens only
		// after confirmation, in ApplyRequest.
		string tip = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.apply_cost.ToString()), CurrencyUtility.CutDownNum(GlobalConfigManager.BudoSignUpCostCoin));
		ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(ApplyRequest, null, tip, true);
		dlg.SetIsHideMaskLayer(false);
	}

	private void ApplyRequest(GameObject go)
	{
		// The configured cost is checked locally before any request is sent.
		if(PlayerInfo.GetInstance().GetCoin() < GlobalConfigManager.BudoSignUpCostCoin)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		SocketNetCommand loadCommand = new SocketNetCommand(this,24000, new CSharpCallbackFun(OnApplySuccess), new CSharpCallbackFun(OnApplyFailed));
		loadCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(loadCommand);
	}

	private void OnApplySuccess(JsonValue json)
	{
		// On success the buttons switch to get-attribute without checking begin, and the count
		// comes from this reply.
		NetUtility.ProcessCurrency(json, true);
		applyBtnObj.SetActive(false);
		getAttrBtnObj.SetActive(true);
		long at = json.Get("updatedAt").GetLong();
		if(at != 0L)
		{
			updateTimeTxt.Active(true);
			BudoManager.GetInstance().SetUpdateAt(at);
			updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(at, GameManager.GetInstance().GetCurrentTime()));
		}
		signUpCount_ = json.Get("signUpCount").GetInt();
		applyNum.text = signUpCount_.ToString();
		applyNumSeq.Refresh();

	}

	private void OnApplyFailed(JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);
		
		// Each known status code shows its own tip; any other code shows nothing.
		if(status == 1005)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.player_not_enough_level.ToString()));
		}
		
		if(status == 3700)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_apply_stop.ToString()));
		}
		
		if(status == 3701)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_apply.ToString()));
		}

		if(status == 3707)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_stop.ToString()));
		}
	}

	public void OnGetAttr(GameObject go)
	{
		SocketNetCommand loadCommand = new SocketNetCommand(this,24001, new CSharpCallbackFun(OnGetSuccess), new CSharpCallbackFun(OnGetFailed));
		loadCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(loadCommand);
	}

	private void OnGetSuccess(JsonValue json)
	{
		ViewPropController control = ViewPropController.Create(json);
		// When the attribute view finishes, the update time is redrawn from the value BudoManager
		// stored.
		control.SetFinishCallback(UpdateAttrTime);
	}

	private void OnGetFailed(JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);
		if(status == 3702)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_apply.ToString()));
		}
	}

	private void UpdateAttrTime()
	{
		// Pairs the last value passed to SetUpdateAt with the current game time, so the text
		// reflects the time since the last info or apply reply.
		updateTimeTxt.Refresh(TimeUtility.GetTimeInfoText(BudoManager.GetInstance().GetUpdateAt(), GameManager.GetInstance().GetCurrentTime()));
	}
}

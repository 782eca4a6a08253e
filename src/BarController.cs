/*
 * Runs the bar screen, where the player sees up to four offered sailors, recruits one, and
 * refreshes the offer normally or in advanced mode. Every server request goes through the shared
 * loadCommand_ field, and its success callback updates SailorManager and redraws the slots.
 * refreshTime_ holds the next free refresh time from the server. UpdateState switches the refresh
 * button between a countdown with a cost icon (Timing) and a free label (Avaliable). Update ticks
 * the countdown each frame. Slots are child objects named SailorPanel0 to SailorPanel3, swapped in
 * place by ReplaceSailorPanel.
 */
using System;
using MiniJson;
using UnityEngine;

public class BarController : UIRootComponent
{
	public enum State {
		Timing,
		Avaliable
	};
	
	private static string GUI_PATH = "GUI/Sailor/BarPanel";
	private static string MONEY_NOTIFY_KEY = "Bar";
	private static string SAILOR_PANEL_NAME_PREFIX = "SailorPanel";

	public Transform titleLabelTrans;
	public Transform refreshButtonLabel;
	public Transform refreshButtonNotify;
	
	public Transform advancedRefreshLabelTrans;
	public Transform advancedIconTrans;
	
	public GameObject moneyObj;
	public Transform normalIconTrans;
	public Transform closeTrans;

	private SailorInfo[] sailorArray_;
	private State state_;
	/// <summary>
	/// Next free refresh time, compared with GameManager's current time. It is 0 until the first
	/// server reply.
	/// </summary>
	private long refreshTime_;
	/// <summary>
	/// The slot picked by OnSelectSailor. OnConfirmRecruit and OnRecruitSuccess read it, so it must
	/// be set first.
	/// </summary>
	private BarSailorController currentItem_;
	private SocketNetCommand loadCommand_;

	public static BarController Create ()
	{
		GameObject obj = Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		BarController controller = obj.GetComponent<BarController> ();
		controller.Init ();
		return controller;
	}

	private void Init ()
	{
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_bar_title"), titleLabelTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_close"), closeTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_bar_advanced_refresh"), advancedRefreshLabelTrans);
		// Starts out as free (Avaliable) before the server replies. LoadSailorsSuccess then picks
		// the real state.
		refreshTime_ = 0;
		UpdateState (State.Avaliable);
		LoadSailors ();
		RefreshAdvancedIcon ();
	}

	private void LoadSailors ()
	{
		loadCommand_ = new SocketNetCommand (21201, LoadSailorsSuccess);
		if (GuideManager.GetInstance ().IsWorking ()) {
			// Sent only while the guide is running.
			loadCommand_.AddField ("isGuide", 1);
		}
		SocketManager.GetInstance ().Send (loadCommand_);
	}
	
	private void LoadSailorsSuccess (JsonValue jsonData)
	{
		SailorManager.GetInstance ().SetBarSailors (jsonData.Get ("sailors"));
		refreshTime_ = jsonData.Get ("nextRefreshTime").GetLong ();
		// Any time left means Timing. Zero or less means a free refresh is available.
		if (refreshTime_ - GameManager.GetInstance ().GetCurrentTime () > 0) {
			UpdateState (State.Timing);
		} else {
			UpdateState (State.Avaliable);
		}
		ShowSailorList ();
	}

	public void Update ()
	{
		UpdateTime ();
	}

	private void UpdateTime ()
	{
		// Only Timing shows a countdown. Once it reaches zero it switches to Avaliable, which
		// stops the per-frame work.
		if (state_ != State.Timing) {
			return;
		}
		long leftTime = refreshTime_ - GameManager.GetInstance ().GetCurrentTime ();
		if (leftTime <= 0) {
			UpdateState (State.Avaliable);
			return;
		}
		// Treats the difference as seconds. Example: refreshTime_ 1000 and current time 900 leave
		// 100, shown as "00:01:40".
		NGUIUtility.SetLabelText (TimeSpan.FromSeconds (leftTime) .ToString (), refreshButtonLabel);
	}

	public void OnClose ()
	{
		// Resets the session's living-cabin recruit flag, which RequestRecruit reads, so it
		// doesn't carry over to later recruits.
		SessionManager.GetInstance ().SetLivingCabinRecruit (false);
		End ();
	}
	
	public void OnKnapsack ()
	{
		KnapsackDetailController.Create (KnapsackGroupType.Card);
	}
	
	public void OnRecruitFirst ()
	{
		// Needs the child SailorPanel0 to exist and to have a BarSailorController.
		GameObject panel = transform.FindChild (SAILOR_PANEL_NAME_PREFIX + 0).gameObject;
		OnSelectSailor (panel.GetComponent<BarSailorController> ());
	}

	public void OnSelectSailor (BarSailorController item)
	{
		currentItem_ = item;
		OnConfirmRecruit ();
	}

	public void OnRefreshBtn ()
	{
		// When a high-star sailor is on offer, the player confirms first and RefreshBar runs only
		// after they accept.
		if (SailorManager.GetInstance ().DoBarHasHightStarSailor ()) {
			UIConfirmController.CreateWithText (RefreshBar, null, string.Format (LanguageManager.GetInstance ().GetText ("dialog_bar_refresh_hight_sailor_notify"), 4));
		} else {
			RefreshBar (null);
		}
	}

	public void RefreshBar (GameObject go)
	{
		// Money is asked for only while the timer is running and there is no normal refresh card.
		// Otherwise the refresh is free or uses the card.
		if (refreshTime_ - GameManager.GetInstance ().GetCurrentTime () > 0 
			&& !KnapsackManager.GetInstance().HasItem(KnapsackType.BarNormalRefreshCard)) {
			UIMoneyConfirmController.Create (MONEY_NOTIFY_KEY, OnConfirmMoneyRefresh, null, string.Format (LanguageManager.GetInstance ().GetText ("dialog_bar_manual_refresh_notify"), GlobalConfigManager.RefreshGameBarMoneyNum));
		} else {
			RequestManualRefreshSailors ();
		}
	}
	
	public void OnConfirmMoneyRefresh (GameObject go)
	{
		// Checks the balance on the client before sending, so a short balance shows a tip and no
		// request is sent.
		if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.RefreshGameBarMoneyNum)) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("basic_no_enough_money"));
			return;
		}
		RequestManualRefreshSailors ();
	}

	public void RequestManualRefreshSailors ()
	{
		loadCommand_ = new SocketNetCommand (21209, OnManualRefreshSailorsSuccess);
		// Marks the request as using a card under the same conditions that skipped the money
		// dialog in RefreshBar.
		if (refreshTime_ - GameManager.GetInstance ().GetCurrentTime () > 0 
			&& KnapsackManager.GetInstance().HasItem(KnapsackType.BarNormalRefreshCard)) {
			loadCommand_.AddField ("card", 1);
		}
		SocketManager.GetInstance ().Send (loadCommand_);
	}

	private void OnManualRefreshSailorsSuccess (JsonValue jsonData)
	{
		// Applies the currency changes returned by the server before the new sailors and timer are
		// stored.
		NetUtility.ProcessCurrency (jsonData, true);
		SailorManager.GetInstance ().SetBarSailors (jsonData.Get ("sailors"));
		refreshTime_ = jsonData.Get ("nextRefreshTime").GetLong ();
		if (refreshTime_ - GameManager.GetInstance ().GetCurrentTime () > 0) {
			UpdateState (State.Timing);
		} else {
			UpdateState (State.Avaliable);
		}
		ShowSailorList ();
	}

	public void OnAdvancedRefresh ()
	{
		if (KnapsackManager.GetInstance().HasItem(KnapsackType.BarAdvancedRefreshCard)) {
			// With a card in the knapsack, the dialog shows 1 card used and how many are held.
			// Without one, it shows the money price.
			UIConfirmController.CreateWithText (OnConfirmAdvancedRefresh, null, string.Format (LanguageManager.GetInstance ().GetText 
				("dialog_advanced_refresh_bar_using_card_notify"), 1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.BarAdvancedRefreshCard)));
		} else {
			int times = PlayerInfo.GetInstance().GetAdvancedRefreshBarTimes();	
			// The price depends on how many advanced refreshes were done. GetDiscountResult
			// applies the session discount with argument 3.
			UIConfirmController.CreateWithText (OnConfirmAdvancedRefresh, null, string.Format (LanguageManager.GetInstance ().GetText ("dialog_advanced_refresh_bar_notify"), SessionManager.GetInstance().GetDiscountResult(3, GlobalConfigManager.GetAdvancedRefreshMoney(times))));
		}
	}

	public void OnConfirmAdvancedRefresh (GameObject go)
	{
		int times = PlayerInfo.GetInstance().GetAdvancedRefreshBarTimes();	
		// Rechecks at confirm time. The request is blocked only if there is no card and the
		// discounted price is more than the player's money.
		if (!KnapsackManager.GetInstance().HasItem(KnapsackType.BarAdvancedRefreshCard) && !PlayerInfo.GetInstance ().IsMoneyEnough (SessionManager.GetInstance().GetDiscountResult(3, GlobalConfigManager.GetAdvancedRefreshMoney(times)))) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("basic_no_enough_money"));
			return;
		}
		loadCommand_ = new SocketNetCommand (21212, OnAdvancedRefreshSuccess, OnAdvancedRefreshFail);
		if (KnapsackManager.GetInstance().HasItem(KnapsackType.BarAdvancedRefreshCard)) {
			loadCommand_.AddField ("card", 1);
		}
		SocketManager.GetInstance ().Send (loadCommand_);
	}

	public void OnAdvancedRefreshSuccess (JsonValue jsonData)
	{
		// The currency result also serves as the reward that the result panel lists.
		RewardInfo reward = NetUtility.ProcessCurrency (jsonData, true);
		// Stores the server's refresh count, which sets the next advanced refresh price.
		PlayerInfo.GetInstance().SetAdvancedRefreshBarTimes(jsonData.Get("advanceRefreshBarCount").GetInt());
		RefreshAdvancedIcon();
		BarAdvancedResultController.Create(reward);
	}
	
	public void OnAdvancedRefreshFail (JsonValue jsonData)
	{
		// On failure only the icon is updated, since the card count may have changed.
		RefreshAdvancedIcon();
	}

	public void OnConfirmRecruit ()
	{
		// Checks ship living space first and coins second, and shows a tip for the first check
		// that fails.
		if (!PlayerInfo.GetInstance().GetCurShip().CanEmploy()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_no_living_room"));
		} else if (!PlayerInfo.GetInstance ().IsCoinEnough (currentItem_.GetSailor ().GetCostCoin ())) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("basic_no_coin"));
		} else {
			RequestRecruit ();
		}
	}

	private void RequestRecruit ()
	{
		loadCommand_ = new SocketNetCommand (21204, OnRecruitSuccess);
		loadCommand_.AddField ("id", currentItem_.GetSailor ().GetID ());
		loadCommand_.AddField ("type", 0);
		if (SessionManager.GetInstance().IsLivingCabinRecruit()) {
			// Added only when the session marks this as a living-cabin recruit.
			loadCommand_.AddField ("sailorCabinId", 0);
		}
		SocketManager.GetInstance ().Send (loadCommand_);
	}

	private void OnRecruitSuccess (JsonValue jsonData)
	{
		NetUtility.ProcessCurrency (jsonData, true);
		SailorInfo sailor = new SailorInfo ();
		sailor.Init (jsonData.Get ("sailor"));
		SailorManager.GetInstance ().RecruitSailor (sailor);
		// Clears the recruited slot in the local array and puts an empty placeholder panel at the
		// same index.
		sailorArray_ [currentItem_.GetIndex ()] = null;
		SailorShareHelper.Share (sailor);
		ReplaceSailorPanel (currentItem_.GetIndex (), BarSailorController.Create (gameObject));
	}

	private void UpdateState (State state)
	{
		state_ = state;
		if (state_ == State.Timing) {
			NGUITools.SetActive (refreshButtonNotify.gameObject, false);
			NGUITools.SetActive (moneyObj, true);
			// The icon shows the normal refresh card when one is held, and otherwise shows money
			// as the cost.
			if (KnapsackManager.GetInstance().HasItem(KnapsackType.BarNormalRefreshCard)) {
				NGUIUtility.SetSprite (KnapsackManager.GetInstance().GetIcon(KnapsackType.BarNormalRefreshCard), normalIconTrans);
			} else {
				NGUIUtility.SetSprite (KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), normalIconTrans);
			}
		} else if (state_ == State.Avaliable) {
			NGUITools.SetActive (refreshButtonNotify.gameObject, true);
			NGUITools.SetActive (moneyObj, false);
			// Resets the label that UpdateTime overwrote with the countdown while in Timing.
			NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_bar_refresh"), refreshButtonLabel);
			NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_free"), refreshButtonNotify);
		}
	}

	private void ReplaceSailorPanel (int i, BarSailorController sailorPanel)
	{
		string panelName = SAILOR_PANEL_NAME_PREFIX + i;
		// The child named SailorPanel{i} must exist. The new panel already has this object as its
		// parent because the Create calls pass gameObject.
		GameObject obj = transform.FindChild (panelName).gameObject;
		Vector3 pos = obj.transform.localPosition;
		// Detaches before Destroy. Unity destroys at the end of the frame, so without the detach a
		// later FindChild in the same frame could still find the old panel.
		obj.transform.parent = null;
		Destroy (obj);
		sailorPanel.transform.localPosition = pos;
		// The new panel takes the old name, so the next lookup for this index finds it.
		sailorPanel.name = panelName;
	}

	private void ShowSailorList ()
	{
		// Resets all four slots to empty first, so slots beyond the array length, or every slot
		// when the array is null, stay empty.
		ClearSailorList ();
		sailorArray_ = SailorManager.GetInstance ().GetBarSailors ();
		if (sailorArray_ == null) {
			return;
		}
		for (int i = 0; i < sailorArray_.Length; i++) {
			SailorInfo sailor = sailorArray_ [i];
			BarSailorController item;
			if (sailor != null) {
				item = BarSailorController.Create (sailor, OnSelectSailor, gameObject);
				// Only filled slots get an index. OnRecruitSuccess uses it to find the slot.
				item.SetIndex (i); 
			} else {
				item = BarSailorController.Create (gameObject);
			}
			ReplaceSailorPanel (i, item);
		}
	}

	private void ClearSailorList ()
	{
		// Replaces exactly four slots, SailorPanel0 to SailorPanel3.
		for (int i = 0; i < 4; i++) {
			ReplaceSailorPanel (i, BarSailorController.Create (gameObject));
		}
	}
	
	private void RefreshAdvancedIcon ()
	{
		if (KnapsackManager.GetInstance().HasItem(KnapsackType.BarAdvancedRefreshCard)) {
			NGUIUtility.SetSprite (KnapsackManager.GetInstance().GetIcon(KnapsackType.BarAdvancedRefreshCard), advancedIconTrans);
		} else {
			NGUIUtility.SetSprite (KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), advancedIconTrans);
		}
	}
}

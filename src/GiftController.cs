/*
 * Runs the claim panel for bag gifts. It shows the first gift in GiftManager's bag list, lists
 * that gift's rewards, and claims it through the server. Init labels the buttons, starts an
 * endless shine pulse, loads the top bag gift and subscribes to GiftManager's refresh event, which
 * OnDestroy unsubscribes. OnEnter may ask for confirmation when coins are full or nearly full.
 * EnterCallback sends the claim; on success the gift is removed and the next one is shown, or the
 * panel closes when none remain.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class GiftController : UIRootComponent
{	
	private const string GUI_PATH = "GUI/Gift/GiftPanel";

    public Transform enterLabelTrans;
    public Transform closeLabelTrans;
	public Transform titleLabelTrans;
	public Transform descLabelTrans;
	public UIGrid uiGrid;
	public UISprite shineSprite;

	/// <summary>
	/// The gift on display. RefreshUI and OnEnter read it without a null check, so a bag gift must
	/// exist when the panel opens.
	/// </summary>
	private GiftInfo currentGift_ = null;
	/// <summary>
	/// Reward rows currently in the grid. RefreshUI destroys them and rebuilds them for each gift.
	/// </summary>
	private List<GiftItemController> items_ = new List<GiftItemController>();
	
	public static GiftController Create()
	{
		GameObject obj = Object.Instantiate(Resources.Load(GUI_PATH) as GameObject) as GameObject;
		GiftController controller = obj.GetComponent<GiftController>();
		controller.Init();
		return controller;
	}
	
	public void Init()
	{		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), enterLabelTrans);

		// The shine's alpha moves to 0.5 and back forever (loops -1, yoyo), taking 2 seconds per
		// leg.
		HOTween.To(shineSprite, 2, new TweenParms().Prop("color", new Color (1f, 1f, 1f, 0.5f)).Loops (-1, LoopType.Yoyo)).Play ();

		currentGift_ = GiftManager.GetInstance().GetTopBagGift();
		// A server refresh shows the new top bag gift, or closes the panel when none remain.
		EventNotificationCenter.GetInstance().AddListener(GiftManager.REFRESH_EVENT, RefreshData);
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		NGUIUtility.SetLabelText(currentGift_.GetTitle(), titleLabelTrans);
		NGUIUtility.SetLabelText(currentGift_.GetDesc(), descLabelTrans);

		foreach(GiftItemController c in items_)
		{			
			c.End();
		}
		items_.Clear();

		// Coin, money and repute rows appear only for positive amounts, and they come before the
		// reward's listed items.
		if (currentGift_.GetCoin () > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Coin, currentGift_.GetCoin()));
		}
		if (currentGift_.GetMoney () > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Money, currentGift_.GetMoney()));
		}
		if (currentGift_.GetRepute () > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Repute, currentGift_.GetRepute()));
		}
		foreach (KnapsackItem k in currentGift_.GetReward().GetItems())
		{
			AddItem (k);
		}
		uiGrid.Reposition();
	}

	public void OnEnter()
	{
		// The full-coin check runs first, and the near-full check passes the gift's coin amount.
		// Either case opens a confirmation that proceeds through EnterCallback; otherwise the
		// claim is sent directly.
		if (currentGift_.GetCoin () > 0 && PlayerInfo.GetInstance ().IsCoinFull ()) 
		{			
			UIConfirmController.CreateWithText(EnterCallback, null, LanguageManager.GetInstance().GetText("dialog_gift_coin_full_confirm_notify"));			
			return;
		}
		if (currentGift_.GetCoin () > 0 && PlayerInfo.GetInstance ().IsCoinWillFull (currentGift_.GetCoin ()))
		{			
			UIConfirmController.CreateWithText(EnterCallback, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));			
			return;
		}
		EnterCallback (null);
	}

	public void EnterCallback(GameObject target)
	{
		// target is ignored; the claim sends only the current gift's id.
		SocketNetCommand cmd = new SocketNetCommand(this, (short)ProtocolsID.GetGift, GetGiftSuccess);
		cmd.AddField("giftId", currentGift_.GetID());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void GetGiftSuccess(JsonValue jsonData)
	{
		// Currency changes from the response are applied before the gift is removed locally.
		NetUtility.ProcessCurrency (jsonData, true);
		GiftManager.GetInstance().Remove(currentGift_);

		if (!GiftManager.GetInstance().HasBagGift())
		{
			OnClose();
			return;
		}
		Debug.Log ("currentGift" + currentGift_);
		currentGift_ = GiftManager.GetInstance().GetTopBagGift();
		RefreshUI();		
	}

	private void AddItem(KnapsackItem k)
	{
		// Each row becomes a child of the grid, and uiGrid.Reposition in RefreshUI lays the rows
		// out.
		items_.Add(GiftItemController.Create(k, uiGrid.gameObject));
	}
	
	private void RefreshData()
	{
		if (!GiftManager.GetInstance().HasBagGift())
		{
			OnClose();
			return;
		}
		currentGift_ = GiftManager.GetInstance().GetTopBagGift();
		RefreshUI();
	}
	
	public void OnClose()
	{
		End();
	}

	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener(GiftManager.REFRESH_EVENT, RefreshData);
	}
}

/*
 * Runs the energy gift panel. It shows the first gift in GiftManager's energy list with its
 * physical power amount and claims it by id over the socket. After each successful claim it shows
 * the next energy gift, or closes when none remain. Unlike the bag panel, it has no confirmation
 * step, no item rows and no refresh-event listener.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;
public class GiftEngController : UIRootComponent 
{
	private const string GUI_PATH = "GUI/Gift/GiftEngPanel";
	private const string VALUE_FORMAT = "+ {0}";
	
    public Transform enterLabelTrans;
    public Transform closeLabelTrans;
	public Transform titleLabelTrans;
	public Transform descLabelTrans;
	public Transform engValueTrans;
	public UISprite shineSprite;
	
	/// <summary>
	/// Read without null checks, so an energy gift must exist when Create is called.
	/// </summary>
	private GiftInfo currentGift_ = null;
	
	public static GiftEngController Create()
	{
		GameObject obj = Object.Instantiate(Resources.Load(GUI_PATH)as GameObject)as GameObject;
		GiftEngController controller = obj.GetComponent<GiftEngController>();
		controller.Init();
		return controller;
	}
	
	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), enterLabelTrans);

		HOTween.To(shineSprite, 2, new TweenParms().Prop("color", new Color (1f, 1f, 1f, 0.5f)).Loops (-1, LoopType.Yoyo)).Play ();

		currentGift_ = GiftManager.GetInstance().GetTopEngGift(); 
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		NGUIUtility.SetLabelText(currentGift_.GetTitle(), titleLabelTrans);
		NGUIUtility.SetLabelText(currentGift_.GetDesc(), descLabelTrans);
		// For example, a physical power of 20 is shown as "+ 20".
		NGUIUtility.SetLabelText(string.Format(VALUE_FORMAT, currentGift_.GetPhysicalPower()), engValueTrans);
	}
	
	public void OnEnter()
	{		
		SocketNetCommand cmd = new SocketNetCommand(this, (short)ProtocolsID.GetGift, GetGiftSuccess);
		cmd.AddField("giftId", currentGift_.GetID());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void GetGiftSuccess(JsonValue jsonData)
	{
		// Currency from the response is applied before the gift leaves GiftManager's list.
		NetUtility.ProcessCurrency (jsonData, true);
		GiftManager.GetInstance().Remove(currentGift_);

		if (!GiftManager.GetInstance().HasEngGift())
		{
			OnClose();
			return;
		}
		currentGift_ = GiftManager.GetInstance().GetTopEngGift();
		RefreshUI();		
	}
	
	public void OnClose()
	{
		End();
	}
}

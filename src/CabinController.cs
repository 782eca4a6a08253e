/*
 * Base UI component for a cabin dialog. It shows the remaining build time and drives the upgrade
 * request. Upgrade asks CabinManager for permission. It then either goes straight to
 * ConfirmUpgrade or opens a confirm dialog with the discounted coin price. ConfirmUpgrade checks
 * coins and sends a socket command, and the success and failure handlers clear isResponseLock_.
 * While that lock is set, End returns early. RefreshCabinState is an empty hook for subclasses; it
 * runs after a successful upgrade and is passed to the speed-up activity as its callback.
 */
using UnityEngine;
using System;

public class CabinController : UIRootComponent 
{
	public Transform speedupBtnLabel_;
	public Transform speedUpBtnTrans_;
	public Transform upgradeBtnLabelTrans_;
	public Transform upgradeBtnTrans_;
	public Transform timeTxt_;
	public UISlider timeProgress_;
	public GameObject timeObj_;
	
	/// <summary>
	/// Must be set before UpdateTime, Upgrade, ConfirmUpgrade or the speed-up dialog run, since all
	/// of them dereference it.
	/// </summary>
	protected CabinInfo cabinInfo_;
	
	protected bool isBuilding_;
	
	/// <summary>
	/// Set once an upgrade request is actually sent, and cleared by either network handler; End
	/// does nothing while it is true.
	/// </summary>
	protected bool isResponseLock_;
	
	// Methods
	public override void Start ()
	{
		base.Start();

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_speedup_btn"), speedupBtnLabel_);
	}
	
	protected void UpdateTime() 
	{
		// Seconds left until the build ends, clamped at zero: end 1000 and now 940 give 60, while
		// now 1010 gives 0.
		long freezeTime = cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime();
		freezeTime = freezeTime < 0 ? 0 : freezeTime;
		
		// Uses the next level's config because the running build targets that level; its
		// buildTime_ is the full duration the remaining time is measured against.
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(
			cabinInfo_.GetCabinNameId(), 
			cabinInfo_.GetLevel() + 1
			);
		
		// Fraction of time still remaining, so the bar shrinks as the build proceeds: 60 left of
		// 300 gives 0.2.
		timeProgress_.sliderValue = freezeTime <= 0 ? 0 : float.Parse(freezeTime.ToString()) / float.Parse(config.buildTime_.ToString());

		// TimeSpan renders as hh:mm:ss, so 3725 seconds shows as 01:02:05.
		NGUIUtility.SetLabelText(TimeSpan.FromSeconds(freezeTime).ToString(), timeTxt_);
	}

	public void OnShowSpeedUpDialog()
	{
		CabinSpeedupActivity activity = new CabinSpeedupActivity(cabinInfo_, RefreshCabinState);
		activity.ShowSpeedUpDialog();
	}
	
	public virtual void Upgrade() 
	{
		UpgradePermitCode code = CabinManager.GetInstance().PermitUpgrade(cabinInfo_);

		if (code == UpgradePermitCode.countLimit)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_full_of_builder"));
			return;
		}
		
		if (code == UpgradePermitCode.levelLimit)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
			return;
		}

		// Non-living cabins skip the confirm dialog, but ConfirmUpgrade still checks coins itself.
		if (!cabinInfo_.IsLivingCabin())
		{
			ConfirmUpgrade(this.gameObject);
			return;
		}

		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(
			cabinInfo_.GetCabinNameId(), 
			cabinInfo_.GetLevel() + 1
			);
		
		// The same discount is recomputed in ConfirmUpgrade, so the coin check there matches the
		// price shown here.
		int discountCost = SessionManager.GetInstance().GetDiscountResult(15, config.costCoin_);
		string buyFormat = LanguageManager.GetInstance().GetText("dialog_upgradeCabin");	
		
		GameObject cf = UIConfirmController.CreateWithText(
			ConfirmUpgrade, 
			null,
			string.Format(buyFormat, CurrencyUtility.GetFeeText(discountCost, 0))
			).gameObject;

		// While the guide is running, the confirm dialog is also pushed onto the navigator stack.
		if (GuideManager.GetInstance().IsWorking())
		{
			NavigatorManager.GetInstance().PushUI(cf);
		}
	}

	public void ConfirmUpgrade(GameObject go)
	{
		
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(
			cabinInfo_.GetCabinNameId(), 
			cabinInfo_.GetLevel() + 1
			);
		
		int discountCost = SessionManager.GetInstance().GetDiscountResult(15, config.costCoin_);
		
		if (!PlayerInfo.GetInstance().IsCoinEnough(discountCost))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		
		// Set only after the coin check passes; the early returns above leave the lock as it was.
		isResponseLock_ = true;

		// Living cabins use a different command code. Either way, the request carries only the
		// cabin index.
		short command = 21104;
		
		if (cabinInfo_.IsLivingCabin())
		{
			command = 21107;
		}

		SocketNetCommand cmd = new SocketNetCommand(this, command, OnNetUpgrade, OnNetUpgradeFail);
		cmd.AddField("index", cabinInfo_.GetIndex());
		
		SocketManager.GetInstance().Send(cmd);
	}
	
	public virtual void OnNetUpgrade(MiniJson.JsonValue json)
	{
		isResponseLock_ = false;

		// Currency in the response is applied before the local cabin is switched to upgrading.
		NetUtility.ProcessCurrency(json, true);

		int buildEndTime = json.Get("buildEndTime").GetInt();
		CabinManager.GetInstance().UpgradeCabin(cabinInfo_, buildEndTime);		
		RefreshCabinState();

		// The level is not yet raised while upgrading, so level + 1 reports the level being built
		// toward.
		RecipeTaskManager.GetInstance().UpdateTask(6, cabinInfo_.GetLevel() + 1);
	}
	
	public void OnNetUpgradeFail(MiniJson.JsonValue json)
	{
		isResponseLock_ = false;
	}
	
	
	public CabinInfo GetCabinInfo() 
	{
		return cabinInfo_;	
	}
	
	
	virtual protected void RefreshCabinState()
	{
		
	}
	
	override protected void CloseMaskLayer()
	{
		UIManager.GetInstance().HideMaskLayer();
	}
	
	public override void End() 
	{
		// Ignores close requests while an upgrade response is pending.
		if (isResponseLock_) {
			return;
		}
		
		base.End();
		isResponseLock_ = true;
	}

}

/*
 * Dialog for one business or military cabin, showing its level, sailor bonuses and next-level
 * cost. Init reads the cabin's CabinInfo into the inherited cabinInfo_, creates the sailor slot,
 * sets fixed labels and calls RefreshCabinState, which switches between the upgrade button and the
 * timer with speed-up and then fills the rest through RefreshUI. While isBuilding_ is set, Update
 * polls every frame until the cabin reports working, then refreshes the state, which clears the
 * flag. Page turns open a new dialog for the previous or next cabin, wrapping within the same
 * cabin type, and close this one.
 */
using UnityEngine;

public class WorkCabinController : CabinController
{
	public Transform titleTrans;
	public Transform closeButtonTrans;
	public Transform sailorPoint_;
	public Transform cabinLabelTrans;
	public Transform sailorLabelTrans;
	public GameObject sailorAttrObj;
	public Transform sailorAttrLabelTrans;

	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;

	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform criLabelTrans;
	public Transform criTrans;
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;
	public Transform hitLabelTrans;
	public Transform hitTrans;
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;

	public GameObject nextLeveltInfoObj;
	public Transform upgradeRequirementLabelTrans;
	public UILabel upgradeRequirementCoinNum;
	public Transform upgradeRequirementCoinIcon;
	public UILabel upgradeRequirementTimeNum;
	public WidgetsSequence upgradeRequirementSequence;

	protected CabinSailorItemController sailorItem_;
	/// <summary>
	/// Stops a page turn from starting while another is in progress.
	/// </summary>
	protected bool lockTurnPage_ = false;

	/// <summary>
	/// Produces a label such as "HP: ".
	/// </summary>
	protected static string LABEL_FORMAT = "{0}: ";
	/// <summary>
	/// Produces a title such as "Name LV3".
	/// </summary>
	protected static string TITLE_NAME_FORMAT = "{0} LV{1}";
	/// <summary>
	/// Produces a bonus such as "+12".
	/// </summary>
	protected static string ADD_VALUE_FORMAT = "+{0}";

	protected static string REQUIREMENT_FORMAT = "{0}{1}, {2}{3}";
	protected static string TIME_FORMAT = ", {0}{1}";

	public virtual void Init(CabinBehavior activeCabin)
	{
		cabinInfo_ = activeCabin.GetInformationSource();

		// The slot sits at sailorPoint_'s local position; clicking it calls HireSailor, and its
		// refresh calls RefreshUI.
		sailorItem_ = CabinSailorItemController.Create(gameObject,sailorPoint_.localPosition);
		sailorItem_.SetCallback(HireSailor);
		sailorItem_.SetRefreshCallback(RefreshUI);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_cabin_upgrade"),upgradeBtnLabelTrans_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_cabin_attr"),cabinLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_cabin_sailor_ability_addition"),sailorLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_cabin_sailor_attr_addition"),sailorAttrLabelTrans);

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")),hpLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")),armorLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")),motionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")),attackLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")),hitLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")),dodgeLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")),criLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")),tenacityLabelTrans);

		// RefreshCabinState ends in RefreshUI, so dynamic text is filled here before the anchor
		// animation plays.
		RefreshCabinState();	
		PlayAnchorAction();
	}

	public void OnUpgrade()
	{
		// A cabin can't go above the player's level, and "/1" leaves that level unchanged: a
		// level-10 cabin with a level-10 player is refused.
		if(cabinInfo_.GetLevel() >= PlayerInfo.GetInstance().GetLevel()/1)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_upgrade_level_limit"));
			return;
		}

		// Checked after the level test, so the level tip still shows while a response is pending.
		if(isResponseLock_)
		{
			return;
		}
		
		Upgrade();
	}

	public void HireSailor(CabinSailorItemController item)
	{
		// If the ship has no sailors at all, a tip is shown instead of the list.
		if(PlayerInfo.GetInstance().GetCurShip().GetSailorCount()==0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_no_sailor_hire"));
			return;			
		}

		if(isResponseLock_)
		{
			return;
		}
		
		OnHireSailor();
	}
	
	public void OnHireSailor()
	{
		// The list only opens for an empty slot; while the guide runs, it is also pushed onto the
		// navigator.
		if(cabinInfo_.GetSailors().Length <=0)
		{
			GameObject go =CabinSailorListController.Create(cabinInfo_).gameObject;
			if(GuideManager.GetInstance().IsWorking())
			{
				NavigatorManager.GetInstance().PushUI(go);
			}
		}
	}
	
	public virtual void RefreshUI()
	{
		NGUIUtility.SetLabelText(string.Format(TITLE_NAME_FORMAT,cabinInfo_.GetNameText(),cabinInfo_.GetLevel()),titleTrans);
		
		ShowSailorInfo();
		
		// At or above the max level, the whole next-level block is hidden.
		if(cabinInfo_.GetLevel() >= PlayerManager.GetInstance().GetMaxLevel()/1)
		{
			NGUITools.SetActive(nextLeveltInfoObj,false);
		}else
		{			
			NGUITools.SetActive(nextLeveltInfoObj,true);
			
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("cabin_upgrade_requirement")),upgradeRequirementLabelTrans);
			
			// Cost and time come from the config for the next level.
			CabinValueConfig config =CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(),cabinInfo_.GetLevel() + 1);


			// Integer division: a buildTime_ of 150 shows "2" minutes, while 45 gives 0 and falls
			// through to show "45" seconds.
			int min = config.buildTime_ / 60;
			if(min > 0)
			{
				upgradeRequirementCoinNum.text = config.costCoin_.ToString();
				NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), upgradeRequirementCoinIcon);
				upgradeRequirementTimeNum.text = string.Format(TIME_FORMAT, min, LanguageManager.GetInstance().GetText("dialog_time_min"));
				upgradeRequirementSequence.Refresh();
			}
			else
			{
				upgradeRequirementCoinNum.text = config.costCoin_.ToString();
				NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), upgradeRequirementCoinIcon);
				upgradeRequirementTimeNum.text = string.Format(TIME_FORMAT, config.buildTime_, LanguageManager.GetInstance().GetText("dialog_time_sec"));
				upgradeRequirementSequence.Refresh();
			}
		}
	}
	
	public void Update()
	{
		// Polling stops once RefreshCabinState sees the cabin working and clears isBuilding_.
		if(isBuilding_)
		{
			if(cabinInfo_.IsWorking())
			{
				RefreshCabinState();
			}else
			{
				UpdateTime();
			}
		}
	}
	
	public  override void OnResume()
	{
		base.OnResume();
		// Refreshes text that may have changed while another UI was on top.
		RefreshUI();
	}

	//***************	Logic		*****************

	public void ShowSailorInfo()
	{
		// With no sailor, the slot is emptied and the bonus panel hidden; otherwise the first
		// sailor id is looked up on the current ship.
		if(cabinInfo_.GetSailors().Length <=0)
		{
			sailorItem_.SetNoData();
			NGUITools.SetActive(sailorAttrObj,false);
		}
		else
		{
			SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(cabinInfo_.GetSailors()[0]);
			sailorItem_.SetSailor(sailor);
			sailorItem_.SetHasData();
			NGUITools.SetActive(sailorAttrObj,true);

			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetHp()),hpTrans);
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetAttack()),attackTrans);
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetArmor()),armorTrans);
			// The motion row is blanked when the bonus is not positive.
			if(sailor.GetMotion() > 0)
			{
				NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")),motionLabelTrans);
				NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetMotion()),motionTrans);
			}else
			{
				NGUIUtility.SetLabelText(string.Empty,motionLabelTrans);
				NGUIUtility.SetLabelText(string.Empty,motionTrans);
			}
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetCri()),criTrans);
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetTenacity()),tenacityTrans);
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetHit()),hitTrans);
			NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT,sailor.GetDodge()),dodgeTrans);
		}
	}

	protected override void RefreshCabinState()
	{
		// While the cabin is not working, the timer and speed-up are shown and isBuilding_ makes
		// Update poll; otherwise only the upgrade button is shown.
		if(!cabinInfo_.IsWorking())
		{
			upgradeBtnTrans_.gameObject.SetActive(false);
			timeObj_.SetActive(true);
			speedUpBtnTrans_.gameObject.SetActive(true);
			HTUtility.EnableCollider(speedUpBtnTrans_);
			isBuilding_=true;
		}else
		{
			upgradeBtnTrans_.gameObject.SetActive(true);
			speedUpBtnTrans_.gameObject.SetActive(false);
			timeObj_.SetActive(false);
			HTUtility.EnableCollider(upgradeBtnTrans_);
			isBuilding_=false;
		}
		RefreshUI();
	}

	public void OnClose(GameObject target)
	{
		End();
	}

	//***************	page		*****************
	public override void OnPrePage()
	{
		if(lockTurnPage_)
		{
			return;
		}
		lockTurnPage_ = true;

		// When there is no previous cabin, it wraps to the last cabin of the same type.
		CabinBehavior targetCabin = CabinManager.GetInstance().GetPrevCabin(cabinInfo_);
		if(targetCabin == null)
		{
			targetCabin = CabinManager.GetInstance().GetLastCabinByType(cabinInfo_.GetCabinType());
		}
		if(targetCabin!=null)
		{
			// The new dialog opens first, then this one closes behind a mask without its close
			// animation.
			CreateUI(targetCabin);
			RemoveCloseAnimation();
			EndWithMask();
		}
		lockTurnPage_ = false;
	}

	public override void OnNextPage()
	{
		if(lockTurnPage_)
		{
			return;
		}
		lockTurnPage_ = true;

		// When there is no next cabin, it wraps to the first cabin of the same type.
		CabinBehavior targetCabin = CabinManager.GetInstance().GetNextCabin(cabinInfo_);
		if(targetCabin == null)
		{
			targetCabin = CabinManager.GetInstance().GetFirstCabinByType(cabinInfo_.GetCabinType());
		}
		if(targetCabin!=null)
		{
			CreateUI(targetCabin);
			RemoveCloseAnimation();
			EndWithMask();
		}
		lockTurnPage_ = false;
	}

	protected WorkCabinController CreateUI(CabinBehavior cabin)
	{
		WorkCabinController controller = null;
		// Only business and military types get a dialog; any other type returns null, and
		// openAnimName is cleared so page turns open without animation.
		if(cabin.GetInformationSource().GetCabinType() == CabinType.business)
		{
			controller = BusinessCabinController.Create(cabin);
			controller.openAnimName = string.Empty;
		}else if(cabin.GetInformationSource().GetCabinType() == CabinType.military)
		{
			controller =MilitaryCabinController.Create(cabin);
			controller.openAnimName = string.Empty;
		}
		return controller;
	}

}

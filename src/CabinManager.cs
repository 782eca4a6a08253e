/*
 * Singleton that owns the ship interior and keeps cabin data, the builder count and the views in
 * step. CreateModel instantiates the interior prefab, initializes it with a user entity and
 * recounts building cabins; ReleaseModel destroys it and resets the count. Build, upgrade and
 * finish methods change CabinInfo first and adjust the player's building count. They then refresh
 * the cabin through ShipInsideController and its sailors through SailorManager. isLoadinFinished_
 * gates view refreshes in BuildFinished and ActiveNextCabin, so data can change before the
 * interior exists. Most lookups pass through to shipInsideController_ and need a created model.
 */
using UnityEngine;
using System.Collections.Generic;

public class CabinManager : MonoBehaviour 
{
	
	public const string RESOURCE_SHIP = "Ship/";
	
	private static CabinManager instance_;
	
	public GameObject activeCabin;
	private ShipInsideController shipInsideController_;

	/// <summary>
	/// True only between CreateModel and ReleaseModel.
	/// </summary>
	private bool isLoadinFinished_ = false;
	
	public void Awake() 
	{
		if (instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
	}
	
	public static CabinManager GetInstance() 
	{
		return instance_;
	}

	public void ReleaseModel() 
	{
		if (shipInsideController_ != null)
		{
			Destroy(shipInsideController_.gameObject);
		}
		
		shipInsideController_ = null;
		isLoadinFinished_ = false;
		
		PlayerInfo.GetInstance().SetBuildingCount(0);
	}
	
	public void CreateModel() 
	{
		CreateModel(PlayerInfo.GetInstance());
	}
	
	public void CreateModel(UserEntity entity) 
	{
		activeCabin = null;
		
		//load cabin
		GameObject shipInside = Instantiate(Resources.Load("NewCabin/_ShipInside")) as GameObject;
		shipInsideController_ = shipInside.GetComponent<ShipInsideController>(); 
		shipInsideController_.Init(entity);
			
		// The count is reset on PlayerInfo, then rebuilt on entity at one per building cabin; with
		// the parameterless overload both are the same object.
		PlayerInfo.GetInstance().SetBuildingCount(0);
		
		ShipInfo shipInfo = entity.GetCurShip();
			
		foreach(CabinInfo cabinInfo in shipInfo.GetCabins())
		{
			if (cabinInfo.IsBuilding())
			{
				entity.IncBuildingCount();
			}
		}
			
		isLoadinFinished_ = true;
	}
	
	public bool CheckShiftShip() 
	{
		int level = PlayerInfo.GetInstance().GetLevel();
		PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(level);

		// True when the config for the player's level allows more cabin groups than the interior
		// currently shows.
		if (playerConfig.cabinGroupNum_ > shipInsideController_.GetCabinGroup())
		{
			return true;
		}

		return false;
	}
	
	public ShipInsideController GetShipInsideController()
	{
		return shipInsideController_;
	}
	
	public CabinBehavior GetCabin(int index) 
	{
		return shipInsideController_.GetCabin(index);
	}
	
	public CabinBehavior GetCabin(CabinInfo cabin) 
	{
		return shipInsideController_.GetCabin(cabin);
	}
	
	public CabinBehavior GetNextCabin(CabinInfo cabinInfo)
	{
		// The neighbour in the next index counts only if it has the same type and is open;
		// otherwise the result is null.
		CabinBehavior cabin = GetCabin(cabinInfo.GetIndex()+1);
		
		if (cabin == null)
		{
			return null;
		}
		
		if (cabin.GetInformationSource().GetCabinType() != cabinInfo.GetCabinType())
		{
			return null;
		}
		
		if (!cabin.GetInformationSource().IsOpen())
		{
			return null;
		}
		
		return cabin;
	}

	public CabinBehavior GetPrevCabin(CabinInfo cabinInfo)
	{
		CabinBehavior cabin = GetCabin(cabinInfo.GetIndex()-1);
		
		if (cabin == null)
		{
			return null;
		}
		
		if (cabin.GetInformationSource().GetCabinType() != cabinInfo.GetCabinType())
		{
			return null;
		}
		
		if (!cabin.GetInformationSource().IsOpen())
		{
			return null;
		}
		
		return cabin;
	}

	public CabinBehavior GetFirstCabinByType(CabinType type) 
	{
		CabinBehavior cabin = null;
		
		if (type == CabinType.business)
		{
			// The first cabin is column 0 of row 1 for business and row 2 for military; other
			// types, or a closed first cabin, give null.
			cabin = GetCabin(GlobalConfig.GetCabinIndex(1, 0));
		}
		if (type == CabinType.military)
		{
			cabin = GetCabin(GlobalConfig.GetCabinIndex(2, 0));
		}
		
		
		if (cabin != null && !cabin.GetInformationSource().IsOpen())
		{
			cabin = null;
		}
		
		return cabin;		
	}

	public CabinBehavior GetLastCabinByType(CabinType type) 
	{
		CabinBehavior cabin = null;
		
		if (type == CabinType.business)
		{
			// Walks from the last slot backward to the first open cabin, down to column 0;
			// nothing open found leaves null.
			for (int i=1; i<=PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(1); i++)
			{
				cabin = GetCabin(GlobalConfig.GetCabinIndex(1, PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(1) - i));
				
				if (cabin != null && cabin.GetInformationSource().IsOpen())
				{
					break;
				}		
			}

		}
		if (type == CabinType.military)
		{
			for (int i=1; i<=PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(2); i++)
			{
				cabin = GetCabin(GlobalConfig.GetCabinIndex(2, PlayerInfo.GetInstance().GetCurShip().GetLimitCabinNumber(2) - i));
				
				if (cabin != null && cabin.GetInformationSource().IsOpen())
				{
					break;
				}		
			}

		}
		
		if (cabin != null && !cabin.GetInformationSource().IsOpen())
		{
			cabin = null;
		}
		
		return cabin;		
	}
	
	public int GetCabinCount()
	{
		return shipInsideController_.GetCabinCount();
	}

	public int GetCabinGroup()
	{
		return shipInsideController_.GetCabinGroup();
	}

	public Vector3 GetCabinPosition(int index)
	{
		CabinBehavior behavior = GetCabin(index);
		
		Vector3 pos = behavior.transform.position;
		// Raises the point by a third of the cabin's height: y 2 with height 3 gives 3.
		pos.y = pos.y + behavior.GetCabinSize().y / 3f;
		
		return pos;
	}
	
	public CabinInfo GetLivingCabin() 
	{
		// The living cabin is always cabin data slot 0.
		return PlayerInfo.GetInstance().GetCabinData(0);
	}
	
	public int GetLivingCapacity() 
	{
		return GetLivingCabin().GetCapacity();
	}
	
	public UpgradePermitCode PermitUpgrade(CabinInfo cabinInfo) 
	{
		// Only builder availability is checked; everything else is allowed.
		if (PlayerInfo.GetInstance().IsBuilderBusy()) {
			return UpgradePermitCode.countLimit;
		}
		else
		{
			return UpgradePermitCode.ok;
		}
	}

	public bool PermitBuild(CabinInfo cabinInfo) 
	{
		if (PlayerInfo.GetInstance().IsBuilderBusy())
		{
			return false;
		}
		return true;
	}

	public void BuildCabin(CabinInfo cabinInfo, int nameId, int endTime) 
	{
		cabinInfo.Build(nameId, endTime);
		PlayerInfo.GetInstance().IncBuildingCount();
		
		// Opening the next slot in the row happens before this cabin's own view refresh.
		ActiveNextCabin(cabinInfo);
		RefreshCabin(cabinInfo);
	}
	
	public void BuildLivingCabin(CabinInfo cabinInfo, int nameId, int endTime) 
	{
		cabinInfo.Build(nameId, endTime);
		PlayerInfo.GetInstance().IncBuildingCount();
		// Living cabins refresh through RefreshLivingCabin and do not open a next slot.
		shipInsideController_.RefreshLivingCabin();
	}
	
	public void UpgradeCabin(CabinInfo cabinInfo, int buildEndTime) 
	{
		cabinInfo.SetState(CabinState.upgrading);
		cabinInfo.SetBuildEndTime(buildEndTime);
		
		PlayerInfo.GetInstance().IncBuildingCount();		
		RefreshCabin(cabinInfo);
		RefreshSailor(cabinInfo);
	}
	
	public void RebuildCabin(CabinInfo cabinInfo)
	{
		RefreshCabin(cabinInfo);
		RefreshSailor(cabinInfo);
	}
	
	public void UpdateLivingCabin(int buildEndTime)
	{
		CabinInfo cabinInfo = PlayerInfo.GetInstance().GetCabinData(0);
		
		cabinInfo.SetState(CabinState.upgrading);
		cabinInfo.SetBuildEndTime(buildEndTime);
		
		PlayerInfo.GetInstance().IncBuildingCount();
		
		shipInsideController_.RefreshLivingCabin();
		RefreshLivingSailors();
	}

	public void BuildFinished(CabinInfo cabinInfo) 
	{
		cabinInfo.SetState(CabinState.working);
		
		// Data and count change regardless; views are refreshed only when the interior is loaded.
		if (isLoadinFinished_)
		{
			if (cabinInfo.IsLivingCabin())
			{
				shipInsideController_.RefreshLivingCabin();
				RefreshLivingSailors();
			}
			else
			{
				RefreshCabin(cabinInfo);
				RefreshSailor(cabinInfo);
			}
		}

		// Balances the IncBuildingCount done when a build or upgrade started.
		PlayerInfo.GetInstance().DecBuildingCount();
	}

	public void RefreshCabin(CabinInfo newCabinInfo) 
	{
		shipInsideController_.RefreshCabin(newCabinInfo);
	}
	
	public Vector2 GetBusinessProps(CabinInfo cabinInfo, int level)
	{
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(
			cabinInfo.GetCabinNameId(), 
			level
		);
		
		Vector2 businessValue = new Vector2();
		
		// x holds the base profit and y holds the extra contributed by the assigned sailor; with
		// no sailor, y is 0.
		businessValue.x = config.bussinessProfitsAmount_;

		long sailorId = cabinInfo.GetSailorId();
		
		SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
		
		if (sailor == null)
		{
			businessValue.y = 0;
			return businessValue;
		}
		
		int business = sailor.GetBusiness();

		int val;

		if (cabinInfo.IsDreamAt()) 
		{
			// In the dream case, business is scaled per mille: business 40 with PerfectDreamValue
			// 1500 gives 60.
			val = GlobalConfig.CalCabinProp(config.bussinessProfitsAmount_, (float)(business * GlobalConfigManager.PerfectDreamValue / 1000D));
		}
		else
		{
			val = GlobalConfig.CalCabinProp(config.bussinessProfitsAmount_, business);
		}
		
		
		// Extra only, for example base 100 and computed 130 give 30.
		businessValue.y = val - config.bussinessProfitsAmount_;
		
		return businessValue; 
	}
	
	public BattlePropInfo[] GetMilitaryProps(CabinInfo cabinInfo, int level)
	{
		CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfig(
			cabinInfo.GetCabinNameId(), 
			level
		);
		
		// One entry per config bonus, built as fresh objects so the config's values are not
		// modified.
		BattlePropInfo[] props = new BattlePropInfo[config.GetBonus().Count];
		
		// Stays 0 when no sailor is assigned, and 0 is still passed to CalCabinProp.
		int millitary = 0;
		
		long sailorId = cabinInfo.GetSailorId();
		
		SailorInfo sailor = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorId);
		
		if (sailor != null)
		{
			millitary = sailor.GetMilitary();
		}

		int additional = 0;
		
		
		int index = 0;
		foreach(BattlePropInfo info in config.GetBonus())
		{
			BattlePropInfo _info = new BattlePropInfo();
			_info.Init(info.GetPropType(), info.GetValue());
			
			if (cabinInfo.IsDreamAt()) 
			{
				additional = GlobalConfig.CalCabinProp(info.GetValue(), (float)(1f * millitary * GlobalConfigManager.PerfectDreamValue / 1000D)) - info.GetValue();
				_info.AddAdditionalValue(additional);
			}
			else 
			{
				additional = GlobalConfig.CalCabinProp(info.GetValue(), millitary) - info.GetValue();
				_info.AddAdditionalValue(additional);
			}
			
			props[index++] = _info;
		}
		
		return props;
	}
	
	public void ActiveNextCabin(CabinInfo curCabin) 
	{
		// Looks at the next column in the same row; with a row limit of 4, column 3 gives 4 and
		// the method stops.
		int column =  curCabin.GetColumn() + 1;
		
		ShipInfo ship = PlayerInfo.GetInstance().GetCurShip();

		if (column >= ship.GetLimitCabinNumber(curCabin.GetRow())) {
			Debug.Log(column + " more columns outtttt " + ship.GetLimitCabinNumber(curCabin.GetRow()));
			return;
		}
		
		int index = GlobalConfig.GetCabinIndex(curCabin.GetRow(), column);
		
		CabinInfo info = ship.GetCabin(index);
		
		// An existing cabin in that slot is only refreshed, and only once the interior is loaded.
		if (ship.GetCabin(index) != null) {
			Debug.Log("has cabin now");

			if (isLoadinFinished_)
			{
				RefreshCabin(info);
				RefreshSailor(info);
			}
			
			return;
		}
		
		info = new CabinInfo();
		
		// If SetupData fails, nothing is added to the ship.
		if (!info.SetupData(index, ship))
		{
			return;
		}

		Debug.Log("build cabin now");
		
		// The new slot is added as a closed cabin on the current cabin's own ship.
		curCabin.GetShip().AddClosedCabin(info);
		

		if (isLoadinFinished_)
		{
			RefreshCabin(info);
		}
	}
	
	public void SetCabinsActive(bool isAtive)
	{
		if (shipInsideController_ == null)
		{
			return;
		}
		
		shipInsideController_.SetCabinsVisible(isAtive);
	}

	public bool IsLoaded() 
	{
		return isLoadinFinished_;
	}
	
	private void RefreshSailor(CabinInfo cabinInfo) 
	{
		long[] sailorIds = cabinInfo.GetSailors();
		
		// Only the first listed sailor's view is refreshed.
		if (sailorIds == null || sailorIds.Length == 0)
		{
			return;
		}

		SailorManager.GetInstance().RefreshSailorView(PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorIds[0]));
	}

	private void RefreshLivingSailors()
	{
		List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		
		for (int i=0; i<sailors.Count; i++)
		{
			SailorInfo sailorInfo = sailors[i];
			
			
			// Only sailors that are not working are refreshed after a living cabin change.
			if (!sailorInfo.IsWorking())
			{
				SailorManager.GetInstance().RefreshSailorView(sailorInfo);
			}
		}
	}
}

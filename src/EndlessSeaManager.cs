/*
	负责无尽之海静态数据管理，无尽之海相关计算
*/
using UnityEngine;
using System.Collections.Generic;

public class EndlessSeaManager : MonoBehaviour 
{	
	/////////////////////单例构造//////////////////////
	private static EndlessSeaManager instance_ = null;

	private static string CONFIG_NAME = "GameConfigEndlessSea";

	private int curFloor_;
	private bool isInsprite_;
	private MiniJson.JsonValue totalRewardInfo_;
	private GameObject rightObj_;
	private int seaEndId_;
	private bool isPass_;
	private bool isHadSkipTime_;
	private long endlessRecoverTime_;
	private int endlessRecoverCount_;
	/// <summary>
	/// Stays -1 until SetResetNum is called; GetIsResetState treats -1 and 0 alike as not being in
	/// the reset state.
	/// </summary>
	private int resetNum_ = -1;
	private int reliveNum_ = -1;
	private float addRate_ = 1.0f;
	private int myRecordNum_ = -1;
	/// <summary>
	/// Takes the first id read by InitConfig and keeps it afterwards, because neither Clear nor a
	/// later InitConfig sets it back to -1.
	/// </summary>
	private int defaultId = -1;
	private int availableBuyCount_ = -1;
	private int nextFloor_ = 1;
	/// <summary>
	/// Both maps are keyed by sea id and are filled together, entry by entry, in InitConfig.
	/// </summary>
	private Dictionary<int, EndlessSeaInfo> data_ = new Dictionary<int, EndlessSeaInfo>();
	private Dictionary<int, WarShipInfo> shipData_ = new Dictionary<int, WarShipInfo>();

	public static EndlessSeaManager GetInstance()
	{
		return instance_;
	}

	private void Awake()
	{
		if (instance_) 
		{
			Debug.LogError ("Constructor twice!!!");
		}	

		instance_ = this;
	}

	/// <summary>
	/// Empties both maps and resets the rate and pass flag, but leaves the floor, the counters,
	/// defaultId and seaEndId_ as they were.
	/// </summary>
	public void Clear()
	{
		data_.Clear ();
		shipData_.Clear ();
		addRate_ = 1.0f;
		isPass_ = false;
	}

	public void InitConfig()
	{
		// Each entry of the root array yields an EndlessSeaInfo and a WarShipInfo under the same
		// id, and a repeated id overwrites the earlier pair; seaEndId_ ends as the largest id
		// seen, compared against whatever value it already held.
		MiniJson.JsonValue config = HTUtility.LoadJsonConfig (CONFIG_NAME);

		MiniJson.JsonValue endlessRoot = config.Get ("root");
		data_.Clear ();
		for (int i = 0; i < endlessRoot.GetLength (); ++i) 
		{
			EndlessSeaInfo info = new EndlessSeaInfo ();
			info.Init (endlessRoot.Get (i));
			data_ [info.GetID ()] = info;

			WarShipInfo shipInfo = new WarShipInfo();
			// The ship definition is held as a JSON string inside the entry, so it is parsed again
			// before WarShipInfo loads it.
			shipInfo.Load(MiniJson.JsonUtility.ToObjectFromJS(endlessRoot.Get(i).Get("shipDef").GetString()));
			shipData_[info.GetID()] = shipInfo;

			if(defaultId == -1)
			{
				defaultId = info.GetID();
			}
			seaEndId_ = Mathf.Max(seaEndId_, info.GetID());
		}
	}

	public Dictionary<int, EndlessSeaInfo> GetData()
	{
		return data_;
	}

	/// <summary>
	/// Id 0 resolves to defaultId and needs InitConfig to have run first, since data_ is indexed by
	/// defaultId directly; an id that is not found returns a fresh empty EndlessSeaInfo.
	/// </summary>
	public EndlessSeaInfo GetDataById(int id)
	{
		EndlessSeaInfo data = new EndlessSeaInfo ();
		if (id == 0)
		{
			data = data_ [defaultId];
		}
		if (data_.ContainsKey (id)) 
		{
			data = data_ [id];
		}
		return data;
	}

	public void SetTotalRewardInfo(MiniJson.JsonValue json)
	{	
		totalRewardInfo_ = json;
	}

	/// <summary>
	/// Builds a new RewardInfo from the stored JSON on every call.
	/// </summary>
	public RewardInfo GetTotalRewardInfo()
	{
		RewardInfo rewardInfo = new RewardInfo ();
		rewardInfo.Init (totalRewardInfo_);
		return rewardInfo;
	}

	public int GetCurFloor()
	{
		return curFloor_;
	}

	/// <summary>
	/// Floor 0 becomes the first configured id; any other floor above seaEndId_ also sets the pass
	/// flag. With ids 1 to 50, SetCurFloor(51) marks the sea as passed, and nothing here clears
	/// that flag.
	/// </summary>
	public void SetCurFloor(int curFloor)
	{
		if (curFloor == 0) {
			curFloor_ = defaultId;
		} else {
			curFloor_ = curFloor;
			if(curFloor_ > seaEndId_){ SetIsPass(true); }
		}
		
	}

	public int GetResetNum()
	{
		return resetNum_;
	}

	public void SetResetNum(int resetNum)
	{
		resetNum_ = resetNum;
	}

	public int GetReliveNum()
	{
		return reliveNum_;
	}

	public void SetReliveNum(int reliveNum)
	{
		reliveNum_ = reliveNum;
	}

	public bool GetIsInsprite()
	{
		return isInsprite_;
	}

	public void SetIsInsprite(bool isInsprite)
	{
		isInsprite_ = isInsprite;
	}

	public int GetMyRecordNum()
	{
		return myRecordNum_;
	}

	public void SetMyRecordNum(int myRecordNum)
	{
		myRecordNum_ = myRecordNum;
	}

	public int GetAvailableButCount()
	{
		return availableBuyCount_;
	}

	public void SetAvailableButCount(int availableBuyCount)
	{
		availableBuyCount_ = availableBuyCount; 
	}

	public GameObject GetRightObj()
	{
		return rightObj_;
	}

	public void SetRightObj(GameObject rightObj)
	{
		rightObj_ = rightObj;
	}

	public float GetAddRate()
	{
		return addRate_;
	}

	public void SetAddRate(float addRate)
	{
		addRate_ = addRate;
	}

	/// <summary>
	/// True only for a positive count, so the -1 default and 0 both give false.
	/// </summary>
	public bool GetIsResetState()
	{
		return resetNum_ > 0 ? true : false;
	}

	public int GetEndSeaEndId()
	{
		return seaEndId_;
	}

	/// <summary>
	/// True when the current floor equals the largest configured id.
	/// </summary>
	public bool IsEndId()
	{
		return curFloor_ == seaEndId_;
	}

	public void SetNextSeaFloor(int nextId)
	{
		nextFloor_ = nextId;
	}

	public int GetNextSeaFloor()
	{
		return nextFloor_;
	}

	public void SetIsPass(bool isPass)
	{
		isPass_ = isPass;
	}

	public bool GetIsPass()
	{
		return isPass_;
	}

	/// <summary>
	/// Sums the amounts of all Coin-type items: coin items of 100 and 50 give 150, and a reward
	/// with no coins gives 0.
	/// </summary>
	public int GetCoin(RewardInfo info)
	{
		int coinNum = 0;
		List<KnapsackItem> itemList = info.GetItems ();
		foreach (KnapsackItem item in itemList)
		{
			if(item.GetItemType() == KnapsackType.Coin)
			{
				coinNum += item.GetNum();
			}
		}
		return coinNum;
	}

	public bool GetIsHadRemainTime()
	{
		return isHadSkipTime_;
	}

	/// <summary>
	/// The skip-time flag becomes true when the recover time lies after the current time; it is
	/// never set back to false here, so a later past time leaves an earlier true in place.
	/// </summary>
	public void SetRecoverTime(long endlessRecoverTime)
	{
		endlessRecoverTime_ = endlessRecoverTime;

		if (endlessRecoverTime_ - GameManager.GetInstance().GetCurrentTime() > 0) 
		{
			isHadSkipTime_ = true;
		}
	}

	public long GetRecoverTime()
	{
		return endlessRecoverTime_;
	}

	public void SetRecoverCount(int endlessRecoverCount)
	{
		endlessRecoverCount_ = endlessRecoverCount;
	}

	public int GetRecoverCount()
	{
		return endlessRecoverCount_;
	}

	/// <summary>
	/// Adds the pp cost of NormalNumOfEndlessSea consecutive ids starting at start. With a count of
	/// 5 and start 3, ids 3 to 7 are summed, and every id in that range has to be present in data_
	/// because the indexer is used without a check.
	/// </summary>
	public int GetTotalCostPp(int start)
	{
		int totalCostPp = 0;
		int end = start + GlobalConfigManager.NormalNumOfEndlessSea;
		for (int i = start; i < end; i++) 
		{
			totalCostPp += data_ [i].GetCostPp ();
		}
		return totalCostPp;
	}

	/// <summary>
	/// An unknown id gives a new empty WarShipInfo rather than null.
	/// </summary>
	public WarShipInfo GetWarShipInfoById(int seaId)
	{
		WarShipInfo info = new WarShipInfo ();
		if (shipData_.ContainsKey(seaId)) 
		{
			info = shipData_ [seaId];
		}
		return info;
	}
}

/*
 * Builds the ship interior from prefabs: a head, a row of cabin groups laid end to end along z,
 * and a tail. Each cabin slot's placeholder child is replaced by a CabinBehavior from CabinFactory
 * and stored in cabinContentMap_. Init must run first, because it sets curPosition_ and
 * userEntity_, which ChangeShipBody and BuildCabin read. ChangeShipBody adds groups up to the
 * level's configured count, then places living cabins, the tail and the right limit, and resets
 * pets. Pet model objects are kept in step with the fighter list whenever pet-switch or
 * formation-change notifications fire.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShipInsideController : MonoBehaviour
{
	public GameObject preCabinGroup;
	public GameObject preShipHead;
	public GameObject preShipTail;
	public GameObject[] preLivingWalls;

	/// <summary>
	/// Keyed by cabin index: living-layer entries use the group index, other entries use the index
	/// returned by GlobalConfig.GetCabinIndex.
	/// </summary>
	private Dictionary<int,CabinBehavior> cabinContentMap_ =new Dictionary<int, CabinBehavior>();	
	private Transform shipHead_;
	private Transform shipTail_;
	private float limitLeftX_;
	private float limitRightX_;
	/// <summary>
	/// Running placement point: it starts at the head's position, and its z moves to the end of
	/// each new group, so the next group or the tail goes there.
	/// </summary>
	private Vector3 curPosition_;
	private UserEntity userEntity_;
	private GameObject parrot_;
	private GameObject tailWallObj_;
	/// <summary>
	/// Keyed by pet model id, so a model listed twice shares one object.
	/// </summary>
	private Dictionary<int,GameObject> petsMap_=new Dictionary<int, GameObject>();
	private List<Transform> cabinGroups_ =new List<Transform>();

	/// <summary>
	/// Child-name prefixes indexed by cabin row; row 0 is the living layer.
	/// </summary>
	private static string[] LayerProp = new string[]{"Living","Business","Military"};
	private static string kBottomRightName = "LivingPillar";
	private static string kLimitName="Limit";

	public void Init(object entity)
	{
		//build head
		GameObject head = (GameObject)GameObject.Instantiate(preShipHead);
		// The head always gets wall prefab 0.
		HTUtility.BuildPrefab(preLivingWalls[0],head.transform);
		shipHead_ = head.transform;
		shipHead_.parent= gameObject.transform;
		// Set here because BuildCabinGroup places the first group at this point.
		curPosition_ = shipHead_.position;
		userEntity_ = (UserEntity)entity;
		
		ChangeShipBody();

		// The left limit is the world z of the head's Limit child.
		Transform limit = shipHead_.FindChild(kLimitName);
		limitLeftX_ = limit.position.z;
		// Both handlers ignore their arguments and only call RefreshPets.
		EventNotificationCenter.GetInstance().AddListener<string,bool>(NotificationType.PetSwitch.ToString(), OnFightEventHandler);
		EventNotificationCenter.GetInstance().AddListener<string>(NotificationType.FormationChange.ToString(), OnFightEventHandler2);
	}	

	void OnDestroy()
	{
		// Must pass the same handlers that Init registered.
		EventNotificationCenter.GetInstance().RemoveListener<string,bool>(NotificationType.PetSwitch.ToString(), OnFightEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener<string>(NotificationType.FormationChange.ToString(), OnFightEventHandler2);
	}

	private void OnFightEventHandler(string id,bool isFight)
	{
		RefreshPets();
	}

	private void OnFightEventHandler2(string id)
	{
		RefreshPets();
	}

	protected void BuildCabinGroup()
	{
		GameObject cg = (GameObject)GameObject.Instantiate(preCabinGroup);
		Transform cabinGroup = cg.transform;
		cabinGroup.parent = this.gameObject.transform;
		cabinGroups_.Add(cabinGroup);

		cabinGroup.position = curPosition_;
		Transform bottomRight = cabinGroup.FindChild(kBottomRightName);
		// The next group starts at this group's LivingPillar z; for example, a group placed at z=0
		// whose pillar sits at z=12 moves curPosition_ to z=12.
		curPosition_.z = bottomRight.position.z;

		// Count-1 is the index of the group just added.
		BuildCabin(cabinGroup,cabinGroups_.Count -1);
	}

	public  void ChangeShipBody()
	{
		PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(userEntity_.GetLevel());
		int targetNum = playerConfig.cabinGroupNum_;

		// When the target is not above the current count, the loop doesn't run, so groups are
		// never removed.
		int changeNum = targetNum - cabinGroups_.Count;
		for(int i =0; i < changeNum;i++)
		{
			BuildCabinGroup();
		}

		BuildLivingCabin();

		// The tail is created once and only moved on later calls, to sit after the last group.
		if(shipTail_==null)
		{
			GameObject tail = (GameObject)GameObject.Instantiate(preShipTail);
			shipTail_ = tail.transform;
			shipTail_.parent= gameObject.transform;
		}
		shipTail_.position = curPosition_;
		// Wall index is (targetNum-1) mod the wall count; for example, 5 groups and 3 walls pick
		// wall 1.
		tailWallObj_ = HTUtility.BuildPrefab(preLivingWalls[(targetNum-1)%preLivingWalls.Length],shipTail_);

		Transform limit = shipTail_.FindChild(kLimitName);
		limitRightX_ = limit.position.z;
		
		// DontRequireReceiver avoids an error when no tail component handles the message.
		shipTail_.SendMessage("RefreshExpandInfo",SendMessageOptions.DontRequireReceiver);

		// Clearing first makes RefreshPets recreate every pet.
		ClearPets();
		RefreshPets();
	}

	private void ClearPets()
	{
		foreach(GameObject go in petsMap_.Values)
		{
			GameObject.Destroy(go);
		}
		petsMap_.Clear();
	}

   public void RefreshPets()
	{
		//如果是好友模式，不显示我自己的宠物
		List<int> pets =PetManager.Instance.GetPetFightersModels();;
		// In friend mode, the friend's pet ids are mapped to model ids through PetConfigTable, and
		// ids missing from the table are skipped.
		if(FriendManager.GetInstance().IsFriendPeepMode())
		{
			pets=new List<int>();
			List<int> friendPets = FriendManager.GetInstance().GetFriendPlayerInfo().GetPets();
			foreach(int id in friendPets)
			{
				Dictionary<int,PetConfig> cfgs= PetManager.Instance.PetConfigTable;
				if(!cfgs.ContainsKey(id))
				{
					continue;
				}
				PetConfig cfg = cfgs[id];
				int model=cfg.PetModelID;
				pets.Add(model);
			}
		}

		// Objects for models still wanted are reused, missing ones are created under the ship
		// root, and a null prefab skips that model.
		Dictionary<int,GameObject> destPetsMap = new Dictionary<int, GameObject>();
		foreach(int petModel in pets)
		{
			if(petsMap_.ContainsKey(petModel))
			{
				destPetsMap[petModel] = petsMap_[petModel];
			}else
			{
				GameObject pref = PetFactory.GetInstance().CreatePetModel(petModel);
				if(null != pref)
				{
					GameObject petGo = HTUtility.BuildPrefab(pref,this.gameObject.transform);
					destPetsMap[petModel] = petGo;
				}
			}
		}

		// Objects whose model is no longer wanted are destroyed before the new map replaces the
		// old one.
		foreach(int key in petsMap_.Keys)
		{
			if(destPetsMap.ContainsKey(key))
			{
			}else
			{
				GameObject go = petsMap_[key];
				GameObject.Destroy(go);
			}
		}

		petsMap_ = destPetsMap;
	}
	
	/// <summary>
	/// Returns null for an unknown index instead of throwing.
	/// </summary>
	public CabinBehavior GetCabin(int index)
	{
		if(!cabinContentMap_.ContainsKey(index))
		{
			return null;
		}
		return cabinContentMap_[index];
	}
	
	public CabinBehavior GetCabin(CabinInfo cabinInfo)
	{
		return GetCabin(cabinInfo.GetIndex());
	}
	
	public int GetCabinCount()
	{
		return cabinContentMap_.Count;
	}
	public int GetCabinGroup()
	{
		return cabinGroups_.Count;
	}
	
	public void RefreshCabin(object newCabinObj)
	{
		CabinInfo info = (CabinInfo)newCabinObj;
		// Only an existing slot can be replaced; otherwise it logs an error and returns.
		CabinBehavior oldBehavior = GetCabin(info);
		if(oldBehavior==null)
		{
			Debug.LogError("cabin info error");
			return;
		}
		
		CabinBehavior newBehavior = CabinFactory.GetInstance().GetCabinBehavior(info);
		GameObject old = oldBehavior.gameObject;
		HTUtility.UIReplace(old.transform,newBehavior.transform);
		cabinContentMap_[info.GetIndex()] = newBehavior;
	}

	public void RefreshLivingCabin()
	{
		CabinInfo info = GetLivingCabin();
		// The living cabin refreshed here is the one in the last group.
		int index = cabinGroups_.Count - 1;
		CabinBehavior oldBehavior = GetCabin(index);
		if(oldBehavior==null)
		{
			Debug.LogError("null cabin behavior "+ index);
			return;
		}
		CabinBehavior newBehavior = CabinFactory.GetInstance().GetLivingCabinBehavior(info,index);
		GameObject old = oldBehavior.gameObject;
		HTUtility.UIReplace(old.transform,newBehavior.transform);
		cabinContentMap_[index] = newBehavior;

		// The tail wall is hidden while the living cabin is building.
		if(info.IsBuilding())
		{
			tailWallObj_.SetActive(false);	
		}else
		{
			tailWallObj_.SetActive(true);
		}
	}
	
	//创建具体的舱室行为类
	protected void BuildLivingCabin()
	{
		// Every group shares cabin 0's info; a null is only logged and the loop still runs.
		CabinInfo cabinInfo = GetLivingCabin();
		if(cabinInfo==null)
		{
			Debug.LogError("no cabinInfo found");
		}
		for(int i =0; i < cabinGroups_.Count;i++)
		{
			Transform cabin = cabinGroups_[i];

			CabinBehavior behavior = null;
			{
				behavior = CabinFactory.GetInstance().GetLivingCabinBehavior(cabinInfo,i);
			}
			
			// The placeholder is named "Living0".
			Transform oldLayer = cabin.FindChild(LayerProp[0] +0);
			HTUtility.UIReplace(oldLayer,behavior.transform);
			
			cabinContentMap_.Add(i,behavior);
		}
	}
	
	//创建具体的舱室行为类
	protected void BuildCabin(Transform cabinGroup,int groupIndex)
	{
		// Rows start at 1 because BuildLivingCabin fills row 0.
		for(int i =1; i < GlobalConfig.CABIN_ROW_COUNT; i++)		
		{
			for(int j=0; j < GlobalConfig.CABIN_PER_TYPE[i];j++)
			{
				// Per-group offset: with 2 cabins per row, group 1's second cabin gives place 3
				// before GetCabinIndex maps it.
				int place =  j +groupIndex*GlobalConfig.CABIN_PER_TYPE[i];

				place = GlobalConfig.GetCabinIndex(i,place);
				ShipInfo curShip = userEntity_.GetCurShip();
				CabinInfo cabinInfo = curShip.GetCabin(place);
				// A missing cabin is created as closed and added to the ship, so the slot still
				// gets a behavior.
				if(cabinInfo==null)
				{
					Debug.Log("[error] no cabinInfo found "+ place );
					cabinInfo =new CabinInfo();
					cabinInfo.SetupData(place,curShip);
					curShip.AddClosedCabin(cabinInfo);
				}

				CabinBehavior behavior = CabinFactory.GetInstance().GetCabinBehavior(cabinInfo);

				// The placeholder name is the row prefix plus j, for example "Business1".
				Transform oldLayer = cabinGroup.FindChild(LayerProp[i] +j +string.Empty);
				HTUtility.UIReplace(oldLayer,behavior.transform);

				cabinContentMap_.Add(place,behavior);
			}
		}
	}
	
	public void SetCabinsVisible(bool isAtive)
	{
		gameObject.SetActive(isAtive);
		// Besides toggling the root, each cabin updates its own objects.
		foreach(CabinBehavior behavior in cabinContentMap_.Values)
		{
			behavior.UpdateObjectsVisible(isAtive);
		}
	}

	public float GetLeftLimitX()
	{
		return limitLeftX_;
	}
	public float GetRightLimitX()
	{
		return limitRightX_;
	}

	private CabinInfo GetLivingCabin()
	{
		ShipInfo ship = userEntity_.GetCurShip();
		// Cabin 0 of the current ship is the living cabin.
		return ship.GetCabin(0);
	}

}

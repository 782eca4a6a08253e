/*
 * Central singleton that turns cabin data into scene objects. Awake groups the inspector's model
 * pairs into per-id lists. GetCabinBehavior picks a prefab by cabin state, instantiates it from
 * Resources and initializes its CabinBehavior. Working cabins use the highest-level model not
 * above the cabin's level, falling back to the type's default model. Living cabins alternate
 * between two model ids per group, and show the building model only for the matching group.
 * GetStateModels scans cabinStateModels linearly and returns null for a type with no entry. The
 * factory also hands out property colors, prop and effect prefabs, and name/id lookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CabinStateObject
{
	public CabinModelPair closed_;
	public CabinModelPair open_;
	public CabinModelPair building_;
	public CabinModelPair default_;
	public GameObject brand_;
}

[System.Serializable]
public class CabinStateObjectPair
{
	public CabinType type_;
	public CabinStateObject stateObject_;
}

public class CabinFactory : MonoBehaviour 
{
	
	private static CabinFactory instance_;
	
	public GameObject cabinProp;
	public GameObject makeMoneyEffect;
	public CabinModelPair[] cabinModels;

	public Color hitPropColor;
	public Color tenacityPropColor;
	public Color criPropColor;
	public Color dodgePropColor;
	public Color hpPropColor;
	public Color armorPropColor;
	public Color attackPropColor;
	public Color motionPropColor;
	
	/// <summary>
	/// Sized to the number of CabinType names; the inspector supplies the actual entries.
	/// </summary>
	public CabinStateObjectPair[] cabinStateModels = new CabinStateObjectPair[Enum.GetNames(typeof(CabinType)).Length];

	/// <summary>
	/// Maps a model id to its pairs in array order, so list[0] is the first one declared for that
	/// id.
	/// </summary>
	private Dictionary<int, List<CabinModelPair>> cabinModelLevelMap_ = new Dictionary<int, List<CabinModelPair>>();

	public void Awake() 
	{
		// A second instance only logs an error; it still replaces instance_.
		if (instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}

		instance_ = this;

		// Groups pairs by id: ids 3, 5, 3 in order give {3: [first, third], 5: [second]}.
		foreach(CabinModelPair item in cabinModels) {
			List<CabinModelPair> list;

			if (!cabinModelLevelMap_.ContainsKey(item.id))
			{
				list = new List<CabinModelPair>();
				cabinModelLevelMap_.Add(item.id, list);
			}
			else
			{
				list = cabinModelLevelMap_[item.id];
			}

			list.Add(item);
		}

	}
	
	public static CabinFactory GetInstance() 
	{
		return instance_;
	}
	
	public CabinBehavior GetCabinBehavior(CabinInfo cabinInfo) 
	{
		GameObject model = null;
		
		if (cabinInfo == null)
		{
			return null;
		}

		CabinStateObject stateModels = GetStateModels(cabinInfo.GetCabinType());

		// States not listed in the switch fall to default, leave model null and make the method
		// return null.
		CabinState state = (CabinState)cabinInfo.GetState();

			
		switch(state)
		{
			case CabinState.closed:
			{
				// A closed cabin that is turning bought already shows the open model.
				if (cabinInfo.IsTurnToBought())
				{
					model = Instantiate(Resources.Load(stateModels.open_.modelPath)) as GameObject;
				}
				else
				{
					model = Instantiate(Resources.Load(stateModels.closed_.modelPath)) as GameObject;
				}
				break;
			}
			case CabinState.reset:
				model = Instantiate(Resources.Load(stateModels.open_.modelPath)) as GameObject;
				break;
			// Building and upgrading share the building model.
			case CabinState.building:
			case CabinState.upgrading:
				model = Instantiate(Resources.Load(stateModels.building_.modelPath)) as GameObject;
				break;
			case CabinState.working:
				model = CreateWorkingCabinObject(cabinInfo);
				break;
			default:
				break;
			}

		if (model == null)
		{
			return null;
		}
		
		// The prefab must carry a CabinBehavior, which is initialized with the same data used to
		// pick it.
		CabinBehavior cabinBehavior = model.GetComponent<CabinBehavior>();
		cabinBehavior.Init(cabinInfo);
		
		return cabinBehavior;
		
	}
	
	public CabinBehavior GetLivingCabinBehavior(CabinInfo cabinInfo, int groupIndex) 
	{
		CabinStateObject stateModels = GetStateModels(CabinType.living);	

		GameObject model = null;
		
		if ((CabinState)cabinInfo.GetState() == CabinState.building || (CabinState)cabinInfo.GetState() == CabinState.upgrading)
		{
			int nowGroup = CabinManager.GetInstance().GetCabinGroup();
			
			// groupIndex is zero-based, so groupIndex 2 matches a current group of 3; other groups
			// keep their normal model.
			if ( groupIndex + 1 == nowGroup)
			{
				model = Instantiate(Resources.Load(stateModels.building_.modelPath)) as GameObject;
			}
		}
		
		if (model == null)
		{
			// Alternates model ids 1 and 2 across groups: groups 0, 1, 2 give ids 1, 2, 1.
			int index = groupIndex % 2 + 1;
			GameObject modelObject = GetModelObject(index);
			
			if (modelObject == null)
			{
				// Falls back to the living type's default model when no pair exists for that id.
				modelObject = (GameObject)Resources.Load(stateModels.default_.modelPath);
			}
			
			model = Instantiate(modelObject) as GameObject;	
		}

		CabinBehavior cabinBehavior = model.GetComponent<CabinBehavior>();
		cabinBehavior.Init(cabinInfo);
		return cabinBehavior;
	}
	
	public CabinBehavior GetBuildingLivingCabinBehavior(CabinInfo cabinInfo) 
	{
		CabinStateObject stateModels = GetStateModels(cabinInfo.GetCabinType());
		GameObject model = Instantiate(Resources.Load(stateModels.building_.modelPath)) as GameObject;

		CabinBehavior cabinBehavior = model.GetComponent<CabinBehavior>();
		cabinBehavior.Init(cabinInfo);
		return cabinBehavior;
	}
	
	public Color GetPorpColor(string propName)
	{
		// Exact, case-sensitive string matches; any unmatched name gets the crit color.
		if (propName == "crit")
		{
			return criPropColor;
		}
		else if (propName == "tenacity")
		{
			return tenacityPropColor;
		}
		else if (propName == "dodge")
		{
			return dodgePropColor;
		}
		else if (propName == "hit")
		{
			return hitPropColor;
		}
		else if (propName == "hp")
		{
			return hpPropColor;
		}
		else if (propName == "armor")
		{
			return armorPropColor;
		}
		else if (propName == "motion")
		{
			return motionPropColor;
		}
		else if (propName == "attack")
		{
			return attackPropColor;
	}
		else 
		{
			return criPropColor;
		}
	}

	public GameObject GetPreCabinProp() 
	{
		return cabinProp;
	}
	
	public GameObject GetBrand(CabinInfo cabinInfo)
	{
		CabinStateObject stateModels = GetStateModels(cabinInfo.GetCabinType());		
		// Clones brand_ directly rather than loading it through Resources.
		return Instantiate(stateModels.brand_) as GameObject;
	}
	
	public GameObject GetMakeMoney() 
	{
		return makeMoneyEffect;
	}
	
	private GameObject CreateWorkingCabinObject(CabinInfo cabinInfo)
	{
		int nameId = cabinInfo.GetCabinNameId();
		
		GameObject modelObj = GetModelObject(nameId, cabinInfo.GetLevel());
		
		if (modelObj == null)
		{
			CabinStateObject stateModels = GetStateModels(cabinInfo.GetCabinType());				
			modelObj = (GameObject)Resources.Load(stateModels.default_.modelPath);
		}

		return Instantiate(modelObj) as GameObject;
	}
	
	public CabinStateObject GetStateModels(CabinType cabinType)
	{
		foreach(CabinStateObjectPair pair in cabinStateModels)
		{		
			if ( pair.type_ == cabinType )
			{
				return pair.stateObject_;
			}
		}

		return null;
	}

	public int GetCabinId(string cabinModelName)
	{
		foreach(CabinModelPair pair in cabinModels)
		{		
			if ( pair.modelName == cabinModelName )
			{
				return pair.id;
			}
		}
		
		// Returns 0 when no pair has that model name.
		return 0;
	}

	public GameObject GetModelObject(int id) {
		if (!cabinModelLevelMap_.ContainsKey(id))
		{
			return null;
		}
		
		
		List<CabinModelPair> list = cabinModelLevelMap_[id];

		// Always the first-declared pair for the id, whatever its level.
		return (GameObject)Resources.Load(list[0].modelPath);
	}
	
	private GameObject GetModelObject(int id, int level) {
		if (!cabinModelLevelMap_.ContainsKey(id))
		{
			return null;
		}
		
		
		List<CabinModelPair> list = cabinModelLevelMap_[id];
		CabinModelPair find = null;
		
		// Picks the highest level not above the cabin's: levels 1, 3, 5 with level 4 give 3. If
		// every level is higher, list[0] is used.
		foreach(CabinModelPair pair in list)
		{		
			if ( pair.level <= level )
			{
				if (find == null || find.level < pair.level)
				find = pair;
			}
		}
		
		if (find == null) {
			find = list[0];
		}

		return (GameObject)Resources.Load(find.modelPath);
	}

	public string GetModelObjectName(int id) {
	    
	    foreach(CabinModelPair pair in cabinModels) {
	        
	        if (pair.id == id) {
	            return pair.modelName;
	        }
	    }
	    
	    // Returns an empty string when no pair has that id.
	    return string.Empty;
	}
	
}

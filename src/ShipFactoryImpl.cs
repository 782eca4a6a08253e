/*
 * Builds ship GameObjects from the ships array. Awake sorts the entries into a cloth map keyed by
 * id and a warship map keyed by id and level, and keeps the first entry of each kind as a
 * fallback. Building loads the chosen model from Resources, then asks SailFactory for a base
 * texture and a composed sail texture and applies both through ShiftTag. A nonzero cloth id takes
 * a separate path that ignores the warship info.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipFactoryImpl : ShipFactory {
	
	private ShipModelPair defaultShip;
	private ShipModelPair defaultCloth;
	public ShipModelPair[] ships = new ShipModelPair[0];
	private Dictionary<string, ShipModelPair> warshipModelMap_ = new Dictionary<string, ShipModelPair>();
	private Dictionary<string, ShipModelPair> clothModelMap_ = new Dictionary<string, ShipModelPair>();
	
	protected override void Awake(){
		base.Awake();
		// With duplicate keys the last entry wins. A default stays null if no entry of its kind
		// exists.
		foreach(var pair in ships){
			if(pair.isCloth){
				clothModelMap_[pair.id+""] = pair;
				if(defaultCloth == null){
					defaultCloth = pair;
				}
				continue;
			}
			warshipModelMap_[GetId(pair.id, pair.level)] = pair;
			if(defaultShip == null){
				defaultShip = pair;
			}
		}
	}
	
	/// <summary>
	/// Ids below 100 ignore the level, so 7 gives "7" and 150 at level 3 gives "150_3", the same
	/// rule as SailFactory.GetId.
	/// </summary>
	private string GetId(int id, int level){
		if(id < 100){
			return id+"";
		}
		return id+"_"+level;
	}
	
	
	private ShipModelPair GetShipPair(int id, int level){
		if(warshipModelMap_.ContainsKey(GetId(id, level))){
			return warshipModelMap_[GetId(id, level)];
		}
		return defaultShip;
	}
	
	private ShipModelPair GetShipCloth(int id){
		if(clothModelMap_.ContainsKey(id+"")){
			return clothModelMap_[id+""];
		}
		return defaultCloth;
	}
	
	public override ShipBehaviour BuildPlayerShip(){
		var info = WarShipManager.GetInstance().GetSelectedShipInfo();
		var clothId = WarShipManager.GetInstance().GetClothId();
		var badgeId = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
		return BuildShip(info, badgeId, 0, clothId);
	}
	
	public override ShipBehaviour BuildShip(object warshipInfoObj, int badgeId=0, int level=0, int clothId=0){
		if(clothId != 0){
			return BuildShipCloth(clothId, badgeId);
		}
		WarShipInfo warshipInfo = (WarShipInfo)warshipInfoObj;
		// copy, prevent upper function changing
		WarShipInfo info = warshipInfo.Copy();
		// Only the copy takes the override level, so the caller's info is unchanged. Level 0 keeps
		// the info's own level for both the model and the sails.
		if(level >= 1){
			info.SetLevel(level);
		}
		var pair = GetShipPair(warshipInfo.GetId(), level>=1 ? level : warshipInfo.GetLevel());
		var shipGo = (GameObject)GameObject.Instantiate(Resources.Load(pair.modelPath));
		ShipBehaviour beh = shipGo.GetComponent<ShipBehaviour>();
		UpdateShipLook(beh, info, badgeId);
		return beh;
	}
	
	public override ShipBehaviour BuildShipCloth(int clothId, int badgeId){
		ShipModelPair pair = GetShipCloth(clothId);
		var shipGo = (GameObject)GameObject.Instantiate(Resources.Load(pair.modelPath));
		var flagTexture = new Texture();
		// The base texture is looked up under the negated cloth id: cloth 5 gives the key "-5".
		var basicTex2D = SailFactory.GetInstance().GetBaseTex(-clothId, 0);
		// Uses mesh id 0 and color 0 with the badge. If there is neither a mesh part with id 0 nor
		// a matching badge, the result is null and ShiftTag reverts the sails.
		flagTexture = SailFactory.GetInstance().GetSailTexture(basicTex2D, 0, 0, badgeId);
		
		var beh = shipGo.GetComponent<ShipBehaviour>();
		beh.ShiftTag(basicTex2D, flagTexture);
		return beh;
		
	}
	
	public override void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int badgeId=0){
		var flagTexture = new Texture();
		var basicTex2D = SailFactory.GetInstance().GetBaseTex(warshipInfo.GetId(), warshipInfo.GetLevel());
		// A badge takes precedence over the info's logo; the mesh id and mesh color come from the
		// info in both cases.
		if(badgeId != 0){
			flagTexture = SailFactory.GetInstance().GetSailTexture(basicTex2D
                                                                   ,warshipInfo.GetMeshId()
                                                                   ,warshipInfo.GetMeshColor()
                                                                   ,badgeId);
		}else{
			flagTexture = SailFactory.GetInstance().GetSailTexture(basicTex2D, 
			                                                       warshipInfo.GetMeshId(), 
                                    								warshipInfo.GetMeshColor(),
                                    								warshipInfo.GetLogoId(),
                                    								warshipInfo.GetLogoColor());
		}

		shipBeh.ShiftTag(basicTex2D, flagTexture);
	}

	public override void UpdateShipLook(ShipBehaviour shipBeh, 
	                                    WarShipInfo warshipInfo, 
	                                    int logoId, 
	                                    int logoColor, 
	                                    int meshId=0, 
	                                    int meshColor=0)
	{
		// Here the info supplies only the base texture. The logo and mesh come from the arguments,
		// with mesh 0 and mesh color 0 by default.
		var flagTexture = new Texture();
		var basicTex2D = SailFactory.GetInstance().GetBaseTex(warshipInfo.GetId(), warshipInfo.GetLevel());

		flagTexture = SailFactory.GetInstance().GetSailTexture(basicTex2D, 
		                                                       meshId, 
                                    							meshColor,
                                    							logoId,
                                    							logoColor);
		

		shipBeh.ShiftTag(basicTex2D, flagTexture);
	}
}

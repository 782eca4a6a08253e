/*
 * Looks up sail part definitions set in the inspector and turns them into sail textures. Base
 * parts are indexed by a string key in Start, while logo, mesh and badge parts are searched
 * linearly by numeric id. GetSailTexture resolves ids to parts and hands the drawing to the
 * SailRenderCamera found on the same GameObject in Awake. That camera also caches the results
 * until ClearCacheTextures is called. One instance is published through GetInstance and kept
 * across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJson;

public class SailFactory : MonoBehaviour {
	
	private static SailFactory instance_ = null;

	private SailRenderCamera sailRenderCamera;
	private SailPartType defaultPart_;
	public SailPartType[] sailBaseParts_ = new SailPartType[1];
	public bool isShowBaseTexs_ = true;
	public SailPartType[] sailLogoParts_ = new SailPartType[1];
	public bool isShowLogoTexs_ = true;
	public SailPartType[] sailMeshParts_ = new SailPartType[1];
	public bool isShowMeshTexs_ = true;
	public SailPartType[] sailBadgeParts_ = new SailPartType[1];
	public bool isShowBadgeTexs_ = true;
	
	private Dictionary<String, SailPartType> sailBasePartMap = new Dictionary<String, SailPartType>();
	
	/// <summary>
	/// A second instance only logs an error, and it still replaces the published instance.
	/// </summary>
	private void Awake(){
		DontDestroyOnLoad(gameObject);
		if(instance_){
			Debug.LogError("Constructor twice!!!");
		}
		sailRenderCamera = gameObject.GetComponent<SailRenderCamera>();
		instance_ = this;
	}
	
	public static SailFactory GetInstance(){
		return instance_;
	}
		
	private void Start() { 
		// Start runs after Awake, so base lookups made before this point see an empty map and a
		// null default. Later entries with the same equipId_ overwrite earlier ones.
		foreach(SailPartType part in sailBaseParts_){
			sailBasePartMap[part.equipId_] = part;
		}
		defaultPart_ = sailBaseParts_[0];
	}
	
	public SailPartType GetLogoPart(int logoId){
		for(int i=0; i<sailLogoParts_.Length; i++){
			if(sailLogoParts_[i].id_ == logoId){
				return sailLogoParts_[i];
			}
		}
		return null;
	}

	public SailPartType GetMeshPart(int meshId){
		for(int i=0; i<sailMeshParts_.Length; i++){
			if(sailMeshParts_[i].id_ == meshId){
				return sailMeshParts_[i];
			}
		}
		return null;
	}

	public SailPartType GetBadgePart(int badgeId){
		for(int i=0; i<sailBadgeParts_.Length; i++){
			if(sailBadgeParts_[i].id_ == badgeId){
				return sailBadgeParts_[i];
			}
		}
		return null;
	}

	public SailPartType[] GetMeshParts(){
		return sailMeshParts_;
	}

	public SailPartType[] GetLogoParts(){
		return sailLogoParts_;
	}

	public SailPartType[] GetBadgeParts(){
		return sailBadgeParts_;
	}

	/// <summary>
	/// Unknown keys fall back to the first configured base part, so the result is null only when
	/// that first entry is null.
	/// </summary>
	public SailPartType GetBasePart(int shipId, int level){
		var id = GetId(shipId, level);
		Debug.Log("id is "+id);
		if(sailBasePartMap.ContainsKey(id)){
			return sailBasePartMap[id];
		}
		return defaultPart_;
	}

	public Texture2D GetBaseTex(int shipId, int level){
		var part = GetBasePart(shipId, level);
		var tex2D = Resources.Load(part.texturePath_) as Texture2D;
		return tex2D;
	}

	public RenderTexture GetSailTexture(Texture2D tex2D,
		                                int meshId,
		                                int meshColorId,
		                                int badgeId){
		var badgeTexPart = GetBadgePart(badgeId);
		var meshTexPart = GetMeshPart(meshId);
		// Returns null only when neither id matches a configured part. If only one of them
		// matches, that part is passed on and the other is left null.
		if(badgeTexPart == null && meshTexPart == null){
			return null;
		}
		return sailRenderCamera.CreateTexture(tex2D, meshTexPart, meshColorId, badgeTexPart);
	}

	public RenderTexture GetSailTexture(Texture2D tex2D, 
		                                int meshId,
		                                int meshColorId, 
		                                int logoId, 
		                                int logoColorId){
		var meshTexPart = GetMeshPart(meshId);
		var logoPart = GetLogoPart(logoId);
		return GetSailTexture(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
	}

	public RenderTexture GetSailTexture(Texture2D tex2D, 
	                                    SailPartType meshTexPart, 
	                                    int meshColorId, 
	                                    SailPartType logoPart, 
	                                    int logoColorId){
		if(meshTexPart == null && logoPart == null){
			return null;
		}
		return sailRenderCamera.CreateTexture(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
	}

	public void ClearCacheTextures(){
		sailRenderCamera.Clear();
	}
	
	/// <summary>
	/// Ids below 100 ignore the level: 7 gives "7" and a negative id such as -5 gives "-5", while
	/// 150 at level 3 gives "150_3".
	/// </summary>
	private String GetId(int id, int level){
		if(id < 100){
			return id+"";
		}
		return id+"_"+level;
	}
}

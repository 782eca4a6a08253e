/*
 * Holds a map node's position, index and one of three states (fight, locked or cleared); new nodes
 * start locked. Init reads the position from the mapX and mapY fields of a JSON entry, and
 * subclasses supply the prefab path and object name, which are empty here.
 */
using UnityEngine;

public class MapNode  {
	
	public enum MapNodeType{
		fight = 0,
		lockType = 1,
		cleared = 2
	}
	
	protected float x_;	
	protected float y_;	
	protected MapNodeType type_;
	protected int index_;

	public MapNode(){
		type_ = MapNodeType.lockType;
	}
	
	public virtual void Init(MiniJson.JsonValue jsonData){
		SetX(jsonData.Get("mapX").GetFloat());
		SetY(jsonData.Get("mapY").GetFloat());
	}

	public void SetX(float val){
		x_ = val;
	}
	
	public float GetX(){
		return x_;
	}
	
	public void SetY(float val){
		y_ = val;
	}
	
	public float GetY(){
		return y_;
	}

	public void SetIndex(int val){
		index_ = val;
	}
	
	public int GetIndex(){
		return index_;
	}

	public void SetFightType(){
		type_ = MapNodeType.fight;
	}
	
	public void SetLockType(){
		type_ = MapNodeType.lockType;
	}
	
	public void SetClearedType(){
		type_ = MapNodeType.cleared;
	}
	
	public bool IsFight(){
		return MapNodeType.fight == type_;
	}
	
	public bool IsLock(){
		return MapNodeType.lockType == type_;
	}
	
	public bool IsCleared(){
		return MapNodeType.cleared == type_;
	}

	public virtual string GetPrefab(){
		return string.Empty;
	}

	public virtual string GetGameObjectId(){
		return string.Empty;
	}
}

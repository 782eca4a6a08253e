/*
 * Singleton that turns the inspector-listed boss entries into a lookup map on Awake. On request it
 * clones a boss prefab from Resources and tags its ShipBehaviour with the id.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossFactory : MonoBehaviour {

	private const string BOSS_PREFIX = "boss";
	
	private static BossFactory instance_;
	
	public FactoryItemPair[] bosses 	= new FactoryItemPair[0];
	
	//key为boss的数字id,value是路径加上模型名。
	private Dictionary<string, FactoryItemPair> bossModelMap_ 	= new Dictionary<string, FactoryItemPair>();
			
	protected virtual void Awake () 
	{
		if(instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
		instance_.Init();
	}	
	
	public void Init()
	{
		foreach(FactoryItemPair boss in bosses)
		{
			// Keys get the prefix, so id 3 becomes "boss3"; a repeated id keeps the last entry.
			bossModelMap_[BOSS_PREFIX + boss.id] = boss;
		}
	}
	
	public static BossFactory GetInstance()
	{
		return instance_;
	}	
	
	//建立boss,
	//注意boss在世界坐标(0,0,0)旋转角度为（0，90,0)的舰首朝向
	public ShipBehaviour CreateBoss(string bossId)
	{
		// Callers must pass the prefixed key; an unknown key returns null.
		if(!bossModelMap_.ContainsKey(bossId))
		{
			Debug.Log("return null "+bossId);
			return null;
		}
		
		var go = (GameObject) GameObject.Instantiate (Resources.Load (bossModelMap_[bossId].modelPath));
		var sb = go.GetComponent<ShipBehaviour>();
		sb.SetShipId(bossId);
		return sb;
	}
}

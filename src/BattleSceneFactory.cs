/*
 * Loads the inspector-assigned FactoryItemPair arrays into dictionaries keyed by sid on Awake,
 * then answers lookups through a static instance that the latest Awake sets. Arena scenes come
 * from the day or night map, chosen by the local clock. Enemy and ship nodes are loaded from
 * Resources at the matching pair's modelPath. Each lookup falls back to the entry stored under
 * "default", so all four arrays need such an entry or Awake throws on the dictionary index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleSceneFactory : MonoBehaviour {
	private const string DEFAULT_SCENE_ID = "default";

	public FactoryItemPair[] dayScenes = new FactoryItemPair[0];
	public FactoryItemPair[] nightScenes = new FactoryItemPair[0];
	public FactoryItemPair[] enemyNodes = new FactoryItemPair[0];
	public FactoryItemPair[] shipNodes = new FactoryItemPair[0];

	private Dictionary<string , FactoryItemPair> daySceneMap_ = new Dictionary<string, FactoryItemPair>();
	private Dictionary<string , FactoryItemPair> nightSceneMap_ = new Dictionary<string, FactoryItemPair>();
	private Dictionary<string , FactoryItemPair> enemyNodeMap_ = new Dictionary<string , FactoryItemPair>();
	private Dictionary<string , FactoryItemPair> shipNodeMap_ = new Dictionary<string , FactoryItemPair>();

	private FactoryItemPair defaultScene_;
	private FactoryItemPair defaultNightScene_;
	private FactoryItemPair defaultEnemyNode_;
	private FactoryItemPair defaultShipNode_;
	
	private static BattleSceneFactory instance_;

	public void Awake() {
		// A second Awake only logs here, and the newer component still replaces the instance.
		if (instance_) {
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
		InitScene(dayScenes , daySceneMap_);
		InitScene(nightScenes , nightSceneMap_);
		InitScene(enemyNodes , enemyNodeMap_);
		InitScene(shipNodes , shipNodeMap_);

		defaultScene_ = daySceneMap_[DEFAULT_SCENE_ID];
		defaultNightScene_ = nightSceneMap_[DEFAULT_SCENE_ID];
		defaultEnemyNode_ = enemyNodeMap_[DEFAULT_SCENE_ID];
		defaultShipNode_ = shipNodeMap_[DEFAULT_SCENE_ID];
	}

	public static BattleSceneFactory GetInstance() {
		return instance_;
	}

	public void InitScene(FactoryItemPair[] sceneCollection , Dictionary<string , FactoryItemPair> sceneMap) {
		foreach (FactoryItemPair pair in sceneCollection) {
			// Indexer assignment rather than Add, so a repeated sid keeps the later pair instead
			// of throwing.
			sceneMap[pair.sid] = pair;
		}
	}

	public FactoryItemPair GetArenaBattleScene(string sceneId){
		Debug.Log ("scene id is " + sceneId );
		DateTime time = DateTime.Now;
		Dictionary<string, FactoryItemPair> sceneMap = nightSceneMap_;
		FactoryItemPair defaultScene =defaultNightScene_ ;
		// Only hours 7 through 17 use the day map. At 06:59 Hour is 6 and at 18:00 it is 18, so
		// both fall to night.
		if((time.Hour>6)&&(time.Hour<18)){
			sceneMap = daySceneMap_;
			defaultScene = defaultScene_;
		}
		if (sceneMap.ContainsKey (sceneId)) {
			return sceneMap [sceneId];
		} else {
			return defaultScene;
		}
		
	}

	public GameObject GetEnemyNode(string sceneId) {
		if (enemyNodeMap_.ContainsKey(sceneId)) {
			return (GameObject) Resources.Load(enemyNodeMap_[sceneId].modelPath);
		}
		return (GameObject) Resources.Load(defaultEnemyNode_.modelPath);
	}

	public GameObject GetMyShipNode(string sceneId) {
		if (shipNodeMap_.ContainsKey(sceneId)) {
			return (GameObject) Resources.Load(shipNodeMap_[sceneId].modelPath);
		}
		return (GameObject) Resources.Load(defaultShipNode_.modelPath);
	}
}

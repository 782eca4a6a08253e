/*
 * Keeps one scene instance that maps artifact ids to inspector-set model entries and spawns the
 * prefab each entry names from Resources. Awake must run before GetInstance or CreateArtifactModel
 * are used.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class ArtifactFactory : MonoBehaviour 
{
	protected static ArtifactFactory instance_;
	
	public FactoryItemPair[] artifactInShips = new FactoryItemPair[0];
	
	private Dictionary<int, FactoryItemPair> artifactInShipMap_ = new Dictionary<int, FactoryItemPair>();
	
	//构造函数将工厂的实例赋给instance_
	void Awake()
	{
		// A second instance logs an error but still replaces the first.
		if(instance_) {
			UnityEngine.Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
		
		foreach(FactoryItemPair pair in artifactInShips) {
			// Duplicate ids keep the last entry in the array.
			artifactInShipMap_[pair.id] = pair;
		}
	}
	
	public static ArtifactFactory GetInstance()
	{
		return instance_;
	}
	
	#region for buf
	
	private FactoryItemPair GetArtifactModel(int id)
	{
		if(artifactInShipMap_.ContainsKey(id)) {
			return artifactInShipMap_[id];
		}
		// Unknown ids fall back to the first entry; an empty array throws here.
		return artifactInShips[0];
	}
	
	public GameObject CreateArtifactModel(int id)
	{
		FactoryItemPair model = GetArtifactModel(id);
		return Instantiate(Resources.Load(model.modelPath)) as GameObject;
	}
	
	#endregion
}

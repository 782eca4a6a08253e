/*
 * Scene singleton that hands out a randomly chosen character prefab from a list of resource paths
 * set in the inspector.
 */
using UnityEngine;

public class LoadingCharacterFactory : MonoBehaviour {
	private static LoadingCharacterFactory instance_;
	
	public FactoryItemPair [] models_ = new FactoryItemPair[1];

	private void Awake() {
		// A second instance logs an error but still replaces the stored one, so GetInstance
		// returns the most recently awakened instance.
		if(instance_) {
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this; 
	}
	
	public static LoadingCharacterFactory GetInstance() {
		return instance_;
	}

	public GameObject GetRandomModel(){
		// The integer Random.Range excludes its upper bound, so each index from 0 to Length-1 is
		// equally likely; models_ must not be empty. The as cast gives null if the loaded asset is
		// not a GameObject.
		int index = Random.Range (0, models_.Length);

		return Resources.Load ((models_ [index]).modelPath) as GameObject;
	}
}

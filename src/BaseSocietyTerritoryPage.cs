/*
 * Base page whose empty virtual OnOpenPage subclasses override.
 */
using UnityEngine;

public class BaseSocietyTerritoryPage : MonoBehaviour {

	//打开page
	public virtual void OnOpenPage (GameObject go) 
	{

	}
}

/*
 * Abstract ship builder exposed as a single instance; subclasses supply the model creation and the
 * sail updates.
 */
using UnityEngine;

public abstract class ShipFactory : MonoBehaviour {
	
	private static ShipFactory instance_ = null;
	
	/// <summary>
	/// Overrides must call base.Awake to publish the instance. A second instance logs an error and
	/// replaces the first.
	/// </summary>
	protected virtual void Awake(){
		if(instance_){
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	public static ShipFactory GetInstance(){
		return instance_;
	}
	
	public abstract ShipBehaviour BuildPlayerShip();
	
	public abstract ShipBehaviour BuildShip(object warshipInfo, int badgeId=0, int level=0, int clothId=0);
	
	public abstract ShipBehaviour BuildShipCloth(int clothId, int badgeId);
	
	public abstract void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int badgeId=0);
	
	public abstract void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int logoId, int logoColor, int meshId=0, int meshColor=0);
	
}

/*
 * Defines what the game needs from a ship object: sail texture swapping, an id, cannon lists, a
 * fail animation and a boss check. It also holds an implementation configured in the inspector.
 */
using UnityEngine;

public abstract class ShipBehaviour : MonoBehaviour {
	
	public abstract void ShiftTag(Texture baseTex, Texture tex);
	
	public abstract void SetShipId(string shipId);
	public abstract string GetShipId();
	public abstract GameObject[] GetLeftCannons();
	public abstract GameObject[] GetRightCannons();
	public abstract AnimationClip GetFailAnim();
	public abstract bool IsBoss();
}

public class ShipBehaviourImpl : ShipBehaviour {
	public SailBehavior[] sailObjs;
	public GameObject[] leftCannonObjs;
	public GameObject[] rightCannonObjs;
	public AnimationClip failAnimClip;
	/// <summary>
	/// Defaults to "1" until SetShipId is called.
	/// </summary>
	private string shipId_ = 1+"";
	
	void Start(){
	}
	
	/// <summary>
	/// A null texture reverts every sail instead; otherwise each sail gets the base texture and the
	/// composed texture.
	/// </summary>
	public override void ShiftTag(Texture baseTex, Texture tex){
		if(tex == null){
			foreach(SailBehavior beh in sailObjs){
				beh.Revert();
			}
			return ;
		}
		foreach(SailBehavior beh in sailObjs){
			beh.SetTexture(baseTex, tex);
		}
	
	}
	
	public override void SetShipId(string shipId){
		shipId_ = shipId;
	}
	public override string GetShipId(){
		return shipId_;
	}
	
	public override GameObject[] GetLeftCannons(){
		return leftCannonObjs;
	}
	public override GameObject[] GetRightCannons(){
		return rightCannonObjs;
	}
	public override AnimationClip GetFailAnim(){
		return failAnimClip;
	}

	public override bool IsBoss(){
		// Any id that contains the substring "boss" counts.
		return shipId_.Contains("boss");
	}
}

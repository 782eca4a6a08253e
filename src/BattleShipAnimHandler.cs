/*
 * Base class for ship animation drivers. Every method is an empty default, so a subclass overrides
 * only the actions it supports.
 */
using UnityEngine;
using System.Collections;

public class BattleShipAnimHandler : MonoBehaviour {
	public virtual void Init( GameObject animContainer )
	{}
	public virtual void Attack() {
	}
	
	public virtual float ShipCome() {
		// The default reports a 0.1 second arrival, so callers that wait on it barely pause.
		return 0.1f;
	}
	
	public virtual IEnumerator GameFail(GameObject disappear) {
		yield return new WaitForSeconds(0.1f);
	}
	
	public virtual void PlayAnim( string animName )
	{
	
	}

    public virtual void UnderAttack()
    {
    }
}

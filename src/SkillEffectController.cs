/*
 * Base class for skill effects that run as coroutines. Subclasses implement Prepare and StartPlay
 * and use the ships, config, current EffectPlayer and finish flag held here.
 */
using UnityEngine;
using System.Collections;

public abstract  class SkillEffectController : MonoBehaviour
{
	public abstract IEnumerator StartPlay();

	public abstract IEnumerator Prepare();

	protected BattleShipPerformer myShip_;
	protected BattleShipPerformer targetShip_;

	protected EffectConfig effectConfig_;
	protected EffectPlayer effectPlayer_;

	protected bool isFinish_ = false;

	public bool IsFinish()
	{
		return isFinish_;
	}

	protected bool isTurnToEnemy_ = false;

	/// <summary>
	/// Must be called before StartPlay, where subclasses read the flag to turn the caster toward
	/// the target first.
	/// </summary>
	public void SetTurnToEnemy( bool isTurnToEnemy )
	{
		isTurnToEnemy_ = isTurnToEnemy;
	}
}

/*
 * Plays a magic skill in three stages. Prepare runs the fire_ stage on the caster. StartPlay can
 * first turn the caster toward the target, then runs process_ on the caster and hit_ on the
 * target, waiting on each through EffectPlayer.PlayEnd. Init must set the ships and config before
 * either coroutine runs.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MagicController : SkillEffectController
{
	protected Vector3 toEnemy_;
	public void Init( BattleShipPerformer myShip, 
	                 BattleShipPerformer targetShip,
	                 EffectConfig effect)
	{
		myShip_ = myShip;
		targetShip_ = targetShip;
		effectConfig_ = effect;

		toEnemy_ = targetShip_.GetTransform().position - myShip_.GetTransform().position;
	}

	public override IEnumerator Prepare()
	{
		if(!effectConfig_.fire_.IsNull())
		{
			effectPlayer_ = EffectPlayer.Create( effectConfig_.fire_, myShip_.GetGameObject(), myShip_, targetShip_ );
			yield return StartCoroutine(effectPlayer_.PlayEnd());
		}
	}

	public override IEnumerator StartPlay()
	{
		// Set through SetTurnToEnemy before StartPlay is started.
		if( isTurnToEnemy_ ) // 需要旋转
		{
			yield return StartCoroutine(TurnToEnenmy());
		}

		if(!effectConfig_.process_.IsNull())
		{
			effectPlayer_ = EffectPlayer.Create( effectConfig_.process_, myShip_.GetGameObject(), myShip_, targetShip_ );
			yield return StartCoroutine(effectPlayer_.PlayEnd());
		}

		if(!effectConfig_.hit_.IsNull())
		{
			effectPlayer_ = EffectPlayer.Create( effectConfig_.hit_, targetShip_.GetGameObject(), myShip_, targetShip_ );
			yield return StartCoroutine(effectPlayer_.PlayEnd());
			// Set only after a hit stage, so a config without hit_ never reports finished.
			isFinish_ = true;
		}

	}

	private IEnumerator TurnToEnenmy()
	{
		Vector3 targetRaycast = targetShip_.transform.position - myShip_.transform.position;
		
		Quaternion targetRot = Quaternion.LookRotation (targetRaycast) ;
		// LookRotation points local +Z at the target. The extra −90° turn about up makes the
		// ship's local +X face the target instead.
		targetRot *= Quaternion.AngleAxis(-90, Vector3.up);
	
		// The tween runs on its own, and the 0.5 second wait below matches its duration so the
		// next stage starts after the turn.
		HOTween.To(myShip_.transform,0.5f,new TweenParms().Prop("rotation",targetRot));

		yield return new WaitForSeconds(0.5f);
	}

}

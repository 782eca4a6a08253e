/*
 * Runs a cannon attack from one ship to another as a chain of coroutines. Init stores the ships
 * and effect config; Prepare plays the optional fire effect on the attacker. StartPlay optionally
 * turns the attacker, plays its attack animation, fires cannons from its forts and waits for all
 * of them, then shakes the target. Unless the shot is dodged, it then plays the hit effect;
 * isFinish_ is set in the dodge branch or after the hit effect ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// 炮击控制类
/// </summary>
public class ShotController : SkillEffectController
{

	protected BattleShipAnimController animController_;
	protected bool isDodge_;
	protected List<CannonController> cannonControllers_ = new List<CannonController>();


	/// <summary>
	/// //初始化攻击
	/// </summary>
	/// <param name="myShip">My ship.</param>
	/// <param name="targetShip">Target ship.</param>
	/// <param name="effect">Effect.</param>
	public void Init(BattleShipPerformer myShip, BattleShipPerformer targetShip,EffectConfig effect)
	{
		myShip_ = myShip;
		targetShip_ = targetShip;
		effectConfig_ = effect;
	}

	public void SetDodge(bool isDodge)
	{
		isDodge_ = isDodge;
	}

	public override IEnumerator Prepare()
	{
        if (!effectConfig_.fire_.IsNull())
        {
            effectPlayer_ = EffectPlayer.Create(effectConfig_.fire_, myShip_.GetGameObject(), myShip_, targetShip_);
            // Waits for the fire effect to end before Prepare completes.
            yield return StartCoroutine(effectPlayer_.PlayEnd());
        }
	}


	public override  IEnumerator StartPlay()
	{

		if(isTurnToEnemy_){
			yield return StartCoroutine(TurnToEnenmy());
		}

		myShip_.GetAnimController().Attack();
		yield return StartCoroutine(StartCannonShot());


        //被击晃船效果
        targetShip_.GetAnimController().UnderAttack();

		//躲避效果实现
		if (isDodge_)
		{
			// A dodge still shows the target's shake but skips the hit effect.
			isFinish_ = true;
			yield break;
		}

        if (!effectConfig_.hit_.IsNull())
        {
            effectPlayer_ = EffectPlayer.Create(effectConfig_.hit_, targetShip_.GetGameObject(), myShip_, targetShip_);
            yield return StartCoroutine(effectPlayer_.PlayEnd());
			isFinish_ = true;
        }

	}

	private IEnumerator StartCannonShot(){

		CannonEffectContent cannonConfig  = effectConfig_.cannon_;
		if(cannonConfig.IsNull()){
			// Without a configured cannon effect, the factory's default is used.
			cannonConfig = SkillEffectFactory.GetInstance().GetDefaultCannonEffect(false);
		}

		int count = cannonConfig.count_;
		GameObject[] fortObjs = myShip_.GetForts();
		// A count of zero or less means every fort; the count is then capped at the number of
		// forts.
		if (count <= 0) {
			count = fortObjs.Length;
		}
		count = Mathf.Min(count, fortObjs.Length);
		
		for (int index = 0; index < count; index++) {
			// Picks forts alternately from both ends of the first count: with 3 of 5 forts, index
			// 0→0, 1→2, 2→1.
			int offset = index / 2;
			if (index % 2 != 0) {
				offset = count - 1 - offset;
			}
			
			//set default now
			if (count == fortObjs.Length)
				offset = index;
			
			Transform fort = fortObjs [offset].transform;
			
			// A missing fort is skipped, but its index is still used up.
			if (fort == null)
				continue;

			CannonController cannonController = CannonController.Create(myShip_, targetShip_, fort, cannonConfig,index);
			cannonController.StartShot();
			cannonControllers_.Add( cannonController);

		}
		
		// Blocks until every cannon just started reports finished.
		yield return StartCoroutine(CastAttackUpdate());

	}

	private IEnumerator TurnToEnenmy(){
		Vector3 targetRaycast = targetShip_.transform.position - myShip_.transform.position;
		Quaternion targetRot = Quaternion.LookRotation(targetRaycast);
		// An extra −90° yaw turns the ship's side toward the target rather than its bow.
		targetRot = targetRot * Quaternion.AngleAxis (-90.0f, Vector3.up);
		
		HOTween.To (myShip_.transform, 0.5f, new TweenParms().Prop ("rotation",targetRot));
		
		// Waits as long as the rotation tween so the attack starts after the turn.
		yield return new WaitForSeconds (0.5f);
	}
	
	private IEnumerator CastAttackUpdate(){
		
		bool isOver =true;
		// Polls every 0.1 s, so even with no cannons it waits one interval; clearing afterwards
		// leaves the list empty for the next shot.
		do{
			isOver = true;
			foreach(CannonController cannonController in cannonControllers_){
				if(!cannonController.IsFinish())
				{
					isOver = false;
					break;
				}
			}

			yield return new WaitForSeconds(0.1f);
		} while(!isOver);
		
		cannonControllers_.Clear();
	}
	
}

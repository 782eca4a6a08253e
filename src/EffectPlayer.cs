/*
 * Wraps an instantiated effect prefab with a lifetime. Create loads the prefab from
 * config.modelPath, attaches it under parent while keeping its local offsets, and starts every
 * SkillAction on it and its children with the caster and target ships. CreateLoopEffect attaches a
 * prefab without starting actions. Callers wait on PlayEnd, which counts timeLife_ down in 0.05
 * second steps until it goes negative or PlayFinish clears isPlaying_.
 */
using UnityEngine;
using System.Collections;

public class EffectPlayer : MonoBehaviour 
{

	bool			isPlaying_;

	float 			timeLife_;

	public static EffectPlayer Create(EffectStageContent config, 
	                                  GameObject parent,
                                      BattleShipPerformer castShip,
                                      BattleShipPerformer targetShip )
	{
		GameObject tPlayer = (GameObject)Instantiate(Resources.Load(config.modelPath));
		EffectPlayer player = tPlayer.AddComponent<EffectPlayer>();
		player.Play(config, parent, castShip, targetShip);
		return player;
	}

	public static EffectPlayer CreateLoopEffect(GameObject preLoopObj, GameObject parent)
	{
		GameObject tPlayer = (GameObject)Instantiate(preLoopObj);
		EffectPlayer player = tPlayer.AddComponent<EffectPlayer>();
		player.PlayLoop(parent);
		return player;
	}

	void Play(EffectStageContent config, GameObject parent, BattleShipPerformer castShip, BattleShipPerformer targetShip)
	{
		AdjustTransform( gameObject, parent );

		isPlaying_ = true;
		timeLife_ = config.time_;

		// With no target, the caster becomes the target, so self-targeted effects still receive a
		// ship.
		if( targetShip == null )
		{
			targetShip = castShip;
		}

		SkillAction action = gameObject.GetComponent<SkillAction>();
	
		if(action != null)
		{ 
			action.StartPlay( this, castShip, targetShip);
		}

		// GetComponentsInChildren also returns the root's own SkillAction, so the check below
		// stops it from being started twice.
		SkillAction[] actionSub = gameObject.GetComponentsInChildren<SkillAction>();
		
		foreach(SkillAction act in actionSub)
		{
			if( act == action )
			{
				continue;
			}
			act.StartPlay( this, castShip, targetShip);
		}

	}

	void PlayLoop(GameObject parent)
	{
		AdjustTransform(gameObject, parent);
		// A lifetime of 0 makes PlayEnd finish after its first step, because 0 − 0.05 is below
		// zero.
		timeLife_ = 0f;
		isPlaying_ = true;
	}

	private static readonly float kPlayTime = 0.05f;
	/// <summary>
	/// For example, time_ 0.12 leaves 0.07, then 0.02, then −0.03, so PlayEnd ends after about 0.15
	/// seconds.
	/// </summary>
	public IEnumerator PlayEnd()
	{
		while(isPlaying_)
		{ 
			yield return new WaitForSeconds(kPlayTime);
			timeLife_ -= kPlayTime;
			if( timeLife_ < 0 )
			{
				break;
			}
		}

		// Cleared on both exits, the timeout and PlayFinish, so IsPlaying then reports false.
		isPlaying_ = false;
	}

	private void AdjustTransform(GameObject shaderObj, GameObject obj)
	{
		Vector3 temPos = shaderObj.transform.localPosition;
		Vector3 temScale = shaderObj.transform.localScale;
		Quaternion temQua = shaderObj.transform.localRotation;
		shaderObj.transform.parent = obj.transform;

		shaderObj.transform.localPosition = temPos;
		shaderObj.transform.localScale = temScale;
		shaderObj.transform.localRotation = temQua;
	}

	public void PlayFinish()
	{
		isPlaying_ = false;
	}

	public bool IsPlaying()
	{
		return isPlaying_;
	}

}

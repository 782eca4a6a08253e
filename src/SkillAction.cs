/*
 * Base class for skill actions: StartPlay stores the casting ship, target ship and effect player
 * in protected fields, then calls the overridable Play, where subclasses act on them.
 */
using UnityEngine;

/// <summary>
/// 技能工程实现抽象类
/// </summary>
public class SkillAction : MonoBehaviour
{

	protected BattleShipPerformer castShip_;
	protected BattleShipPerformer targetShip_;

	protected EffectPlayer effectPlayer_;

	/// <summary>
	/// 开始技能动作
	/// </summary>
	public virtual void StartPlay(EffectPlayer effectPlayer,
	                              BattleShipPerformer castObject,
	                              BattleShipPerformer target)
	{
		castShip_ = castObject;
		targetShip_ = target;
		effectPlayer_ = effectPlayer;
		Play();

	}

	protected virtual void Play()
	{
	}



}

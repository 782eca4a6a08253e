/*
 * Plays the animation named animName on the target ship when the skill plays.
 */
using UnityEngine;

public class TargetAnimAction : SkillAction
{
	public string animName;
	public float speedRate = 1.0f;
	protected override void Play()
	{
		base.Play();
		targetShip_.GetAnimController().PlayAnim(animName);

	}
}

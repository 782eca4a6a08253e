/*
 * SkillAction that flies its object in a flat straight line, from an offset around the caster
 * toward the target's predicted position, and arrives after timeLife_ seconds.
 */
using UnityEngine;

public class MagicShotAction : SkillAction {

	public float timeLife_;

	private Vector3 targetPos_;
	private Vector3 velocity_;	
	
	protected override void Play()
	{
		// 计算飞行路线
		// 偏移位置
		transform.position += castShip_.GetTransform().position;
		
		targetPos_ = targetShip_.GetTransform().position + targetShip_.GetVelocity() * timeLife_;
		// Keeps the launch height so the flight stays level.
		targetPos_.y = transform.position.y;
		//目标落点
		velocity_ = (targetPos_ - transform.position) / timeLife_;		
	}

	void Update()
	{
		transform.position  += velocity_ * Time.deltaTime;
		timeLife_ -= Time.deltaTime;
	}
	
}

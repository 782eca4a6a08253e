/*
 * Cannonball skill action: Play turns the object in the horizontal plane to face the target ship,
 * or away from it when isRevert_ is set. With stopWhenCollider set, the first trigger contact with
 * the target's real ship finishes the effect and destroys this object destroyTime seconds later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 炮弹技能实现
/// </summary>
public class ShotAction : SkillAction
{
	//是朝着自己的方向攻击
	public bool isRevert_;

	//是否可以碰撞消除
	public bool stopWhenCollider = false;

	private bool isHasStop_;

	public float destroyTime = 0.3f;

	protected override void Play() 
	{
		Vector3 target = targetShip_.transform.position;
		Vector3 forward = target - transform.position;

		forward.y = 0;

		if (isRevert_)
			forward = -forward;

		transform.forward = forward;
	}

	void OnTriggerEnter(Collider collision) 
	{

		if (stopWhenCollider && 
			!isHasStop_ && 
			collision.gameObject == targetShip_.GetRealShip().gameObject) {
				effectPlayer_.PlayFinish ();
				// Prevents a second contact from finishing the effect and starting another
				// destroy.
				isHasStop_ = true;
				StartCoroutine (lazyDestroy ());
				Debug.Log ("collision now stop anim");
		}
	}

	private IEnumerator lazyDestroy() {
		yield return new WaitForSeconds (destroyTime); 
		DestroyObject (gameObject);
	}


}

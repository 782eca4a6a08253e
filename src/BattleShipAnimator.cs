/*
 * Mecanim-based ship animator. Init caches the container's Animator, hands it to an optional
 * AnimatorRandomValue and sets the playback speed. Attack, UnderAttack and GameFail fire triggers
 * named by the public string fields, which must match the controller's parameters. ShipCome and
 * PlayAnim keep the base defaults.
 */
using UnityEngine;
using System.Collections;

public class BattleShipAnimator : BattleShipAnimHandler {
    public string underattackName = "underattack";
    public string attack = "attack";
    public string failName = "fail";
    public AnimatorRandomValue randomValue;
    public float speed = 2.0f;
    private GameObject animContainer_;
    private Animator animator_;

    /// <summary>
    /// Must run before the other methods, which all use animator_.
    /// </summary>
    public override void Init(GameObject animContainer)
    {
        animContainer_ = animContainer;
        animator_ = animContainer_.GetComponent<Animator>();
        if (randomValue != null)
        {
            randomValue.animator = animator_;
        }

        // With the default speed of 2, every state plays at double rate.
        animator_.speed = speed;
    }

    public override void Attack() {
		animator_.SetTrigger(attack);
	}

    public override void UnderAttack()
    {
        animator_.SetTrigger(underattackName);
    }

	public override IEnumerator GameFail(GameObject disappear) {
		animator_.SetTrigger(failName);
		// Waits a fixed 3 seconds, not the fail clip's length, before hiding the object.
		yield return new WaitForSeconds(3);
		disappear.SetActive(false);
	}

    private void Reset()
    {
        AnimatorStateInfo a = animator_.GetCurrentAnimatorStateInfo(0);
    }
}

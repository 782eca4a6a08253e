/*
 * Drives a ship's legacy Animation component. Init copies every clip from a prefab loaded from
 * Resources onto the given container, then starts the shake clip looping underneath everything
 * else. Later calls play one-shot clips on that container by name, and isDefend_ picks the defend
 * or attack variant in Attack and ShipCome. Init must run before any other method, because they
 * all read animContainer_ and rely on the clips that LoadAnim registered. GameFail blends a random
 * fail clip, or one supplied by the ship, waits for its length and then hides the given object.
 */
using UnityEngine;
using System.Collections;

public class BattleShipAnimController : BattleShipAnimHandler
{
    public AnimationClip underAttack;
    public AnimationClip attackMeAnim;
    public AnimationClip attackEnemyAnim;
    public AnimationClip[] failAnims;
    public AnimationClip attackComeShipAnim;
    public AnimationClip defendComeShipAnim;
    public AnimationClip shakeShipAnim;

    /// <summary>
    /// Resources path of the prefab whose Animation clips are copied onto the ship in Init.
    /// </summary>
    private static readonly string kShipAnimCarrier = "WarFare/ShipAnim";

    public bool isDefend_ = false;
    private GameObject animContainer_;
    private string selectShakeAnim_;

    public override void Init(GameObject animContainer)
    {
        animContainer_ = animContainer;
        LoadAnim(kShipAnimCarrier, animContainer_);
        selectShakeAnim_ = shakeShipAnim.name;
        // The Loop wrap mode plus Blend keeps the shake running as a base motion. Clips started
        // later with Blend mix over it instead of replacing it.
        animContainer_.transform.animation[selectShakeAnim_].wrapMode = WrapMode.Loop;
        animContainer_.transform.animation.Blend(selectShakeAnim_);
    }

    /// <summary>
    /// Instantiates the carrier prefab only to read its clips. Each clip is registered on toAddTo
    /// under its state name, which is the name the other methods look up, and then the temporary
    /// copy is destroyed.
    /// </summary>
    private void LoadAnim(string carrierPath, GameObject toAddTo)
    {
        GameObject animContainer = Resources.Load(carrierPath, typeof(GameObject)) as GameObject;
        GameObject animOwner = Instantiate(animContainer) as GameObject;
        // Adds an Animation component when one is missing, so AddClip has a target.
        if (toAddTo.GetComponent<Animation>() == null)
        {
            toAddTo.AddComponent<Animation>();
        }
        foreach (AnimationState tAs in animOwner.animation)
        {
            AnimationClip animClip = animOwner.animation.GetClip(tAs.name);
            toAddTo.animation.AddClip(animClip, tAs.name);
        }
        Destroy(animOwner);
    }

    public override void UnderAttack()
    {
        animContainer_.transform.animation[underAttack.name].wrapMode = WrapMode.Once;
        // Play in its default mode stops the other clips in the same layer, including the looping
        // shake.
        animContainer_.transform.animation.Play(underAttack.name);
    }

    public override void PlayAnim(string animName)
    {
        // animName must name a clip already added to the container by LoadAnim or GameFail.
        animContainer_.transform.animation[animName].wrapMode = WrapMode.Once;
        animContainer_.transform.animation.Play(animName);
    }

    public override void Attack()
    {
        // Attack uses Blend rather than Play, so the shake keeps running under the attack clip.
        if (isDefend_)
        {
            animContainer_.transform.animation[attackMeAnim.name].wrapMode = WrapMode.Once;
            animContainer_.transform.animation.Blend(attackMeAnim.name);
        }
        else
        {
            animContainer_.transform.animation[attackEnemyAnim.name].wrapMode = WrapMode.Once;
            animContainer_.transform.animation.Blend(attackEnemyAnim.name);
        }
    }

    /// <summary>
    /// Returns the length of the chosen arrival clip in seconds, so the caller can wait until the
    /// ship has arrived.
    /// </summary>
    public override float ShipCome()
    {
        float animTime;
        if (!isDefend_)
        {
            animContainer_.transform.animation[attackComeShipAnim.name].wrapMode = WrapMode.Once;
            animContainer_.transform.animation.Play(attackComeShipAnim.name);
            animTime = animContainer_.transform.animation[attackComeShipAnim.name].length;
        }
        else
        {
            animContainer_.transform.animation[defendComeShipAnim.name].wrapMode = WrapMode.Once;
            animContainer_.transform.animation.Play(defendComeShipAnim.name);
            animTime = animContainer_.transform.animation[defendComeShipAnim.name].length;
        }
        return animTime;
    }

    public override IEnumerator GameFail(GameObject disappear)
    {
        // Stops every clip, including the shake, before the fail clip is blended in.
        animContainer_.transform.animation.Stop();
        // The int Random.Range excludes its upper bound, so with three clips index is 0, 1 or 2.
        // failAnims must not be empty.
        int index = Random.Range(0, failAnims.Length);
        string failAnim = failAnims[index].name;

        ShipBehaviour shipBeh = animContainer_.GetComponent<ShipBehaviour>();
        // A fail clip from ShipBehaviour overrides the random choice. It is added under its own
        // name first so the lookup by name below finds it.
        if( shipBeh.GetFailAnim() != null )
        {
            animContainer_.animation.AddClip(shipBeh.GetFailAnim(), shipBeh.GetFailAnim().name);
            failAnim = shipBeh.GetFailAnim().name;
        }

        float animTime = animContainer_.transform.animation[failAnim].length;
        animContainer_.transform.animation[failAnim].wrapMode = WrapMode.Once;
        animContainer_.transform.animation.Blend(failAnim);
        // Hides disappear after exactly the clip's length; for example, a 2.5 second clip hides it
        // 2.5 seconds after the call.
        yield return new WaitForSeconds(animTime);
        disappear.SetActive(false);
    }
}

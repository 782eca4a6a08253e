/*
 * Fires one projectile from a fort toward a target ship. Create instantiates the configured model,
 * and Init stores the ships and timing and hides the model at zero scale. StartShot runs a
 * coroutine that waits, then calls Shot, which places the projectile at the fort and solves a
 * launch velocity that reaches the target's predicted position after shootTime. The coroutine then
 * steps gravity motion each frame until the flight time runs out or a trigger hit on the target
 * explodes it. shotState_ goes from shotWait to shoting to explode, and IsFinish reports explode.
 */
using UnityEngine;
using System.Collections;

public class CannonController : MonoBehaviour
{
    public float explodeTime = 1f;
    public GameObject preExplosion;
    public GameObject preWaterExplosion;
    public GameObject cannonRifle;
    /// <summary>
    /// With cannon, the explosion appears at the projectile pushed forward by forwardOffset. With
    /// ship, it appears at the target ship's position.
    /// </summary>
    public enum ExplodePosType
    {
        cannon,
        ship
    };
    public ExplodePosType cannonExplodePosType;
    public float forwardOffset = 0f;

    public float explodeUpOffset = 0f;

    /// <summary>
    /// A tenth of this value is taken off the horizontal distance in Shot, so the aim falls short
    /// of the target's centre.
    /// </summary>
    public float shipWidth = 0.001f;

    public float shotWaitTime = 0f;
    protected BattleShipPerformer myShip_;
    protected BattleShipPerformer targetShip_;
    protected CannonEffectContent cannonConfig_;
    protected Vector3 toEnemy_;
    protected Transform fort_;
    protected float shotCountDown_;
    protected ShotState shotState_;

    protected Vector3 velocity_;		//	The Cannon's velocity at each moment
    protected int count_;
    protected float shootTime = 0f;
    protected Vector3 originScale_;

    /// <summary>
    /// -1 marks the value as unset. Init replaces it with a positive config time_, or otherwise
    /// with 1 second.
    /// </summary>
    protected float waitTime_ = -1f;

    public static CannonController Create(BattleShipPerformer myShip,
        BattleShipPerformer targetShip,
        Transform fort,
        CannonEffectContent cannonConfig,
        int count)
    {
        GameObject obj = null;

        // The model prefab at modelPath must carry a CannonController, or GetComponent yields
        // nothing to initialise.
        obj = (GameObject)Instantiate(Resources.Load(cannonConfig.modelPath));

        CannonController tCannon = obj.GetComponent<CannonController>();

        tCannon.Init(myShip, targetShip, fort, cannonConfig, count);
        return tCannon;
    }

    public void Init(BattleShipPerformer myShip,
        BattleShipPerformer targetShip,
        Transform fort,
        CannonEffectContent cannonConfig,
        int count)
    {
        myShip_ = myShip;
        targetShip_ = targetShip;
        fort_ = fort;
        cannonConfig_ = cannonConfig;
        shootTime = cannonConfig_.shootTime_;

        float setWaitTime = cannonConfig.time_;
        if (setWaitTime > 0)
        {
            waitTime_ = setWaitTime;
        }

        if (waitTime_ < 0)
        {
            waitTime_ = 1f;
        }

        // Staggers cannons fired together. For example, count 2 and shotDelay_ 0.3 wait 0.6
        // seconds before firing.
        shotCountDown_ = (float)count * cannonConfig_.shotDelay_;
        shotState_ = ShotState.shotWait;

        originScale_ = transform.localScale;

        // Zero scale hides the projectile until Shot restores originScale_.
        transform.localScale = new Vector3(0, 0, 0);
    }

    public void StartShot()
    {
        StartCoroutine(StartShotImpl());
    }

    private IEnumerator StartShotImpl()
    {
        yield return new WaitForSeconds(shotWaitTime);
        yield return new WaitForSeconds(shotCountDown_);
        Shot();

        // Counts down the same shootTime used to solve the velocity, so the projectile explodes
        // about when it reaches the predicted point.
        float toExplosionCountDown = shootTime;

        while (true)
        {
            // 执行移动相关
            DoPhysicalUpdate();

            toExplosionCountDown -= Time.deltaTime;
            if (toExplosionCountDown < 0)
            {
                explode();
                break;
            }

            // OnTriggerEnter can set explode between frames, and this check ends the flight loop
            // when it does.
            if (shotState_ == ShotState.explode)
            {
                break;
            }
            yield return 0;
        }

        yield return new WaitForSeconds(explodeTime);

        shotState_ = ShotState.shotingOver;
    }

    private static float FORT_OFFSET = 0.05f;
    private static Vector3 FORT_ANGLE = new Vector3(15, 0, 0);

    private void Shot()
    {
        transform.position = fort_.position;
        transform.position += fort_.transform.up * FORT_OFFSET;
        transform.eulerAngles = FORT_ANGLE;

        velocity_ = Vector3.zero;
        transform.localScale = originScale_;
        fort_.gameObject.SetActive(true);

        // Predicts where the target will be by linear extrapolation: its current position plus its
        // velocity times shootTime.
        Vector3 mShipTargetPos = targetShip_.GetTransform().position + targetShip_.GetVelocity() * shootTime;
        toEnemy_ = mShipTargetPos - transform.position;

        //Calculated as the total direction of displacement in the horizontal plane, before the parties moved towards the target, is still more accurate
        Vector3 prepareToEnemy = new Vector3(toEnemy_.x, 0, toEnemy_.z);
        float distanceH = prepareToEnemy.magnitude;
        // For example, shipWidth 2 makes the horizontal distance 0.2 shorter.
        distanceH -= shipWidth * 0.1f;
        float distanceV = toEnemy_.y + explodeUpOffset;

        Debug.Log("distanceH is + " + distanceH);
        Debug.Log("distanceV is + " + distanceV);
        Vector3 normolizeDir = Vector3.zero;
        //Instantaneous velocity generated in the horizontal component
        float Vx = distanceH / shootTime;
        // Horizontal speed that covers distanceH in shootTime. For example, 10 units over 2
        // seconds gives 5 per second along the flat direction to the target.
        normolizeDir = Vx * prepareToEnemy.normalized;
        //Vertical component instantaneous velocity generated
        float Vy = -cannonConfig_.gravityY_ * shootTime / 2 + distanceV / shootTime;
        normolizeDir += Vy * Vector3.up;

        velocity_ = normolizeDir;
        shotState_ = ShotState.shoting;

        if (null == cannonRifle)
        {
            // Without a rifle prefab this returns early, so the projectile is not turned along its
            // velocity and no TargetDir message is sent.
            return;
        }
        GameObject rifle = (GameObject)Instantiate(cannonRifle);
        AdjustTransform(rifle, fort_.gameObject);
        rifle.transform.forward = velocity_;
        transform.forward = normolizeDir;

        // DontRequireReceiver means nothing fails when no component on this object handles
        // TargetDir. Any handler receives whether the firing ship defends.
        gameObject.SendMessage("TargetDir", myShip_.IsDefend(), SendMessageOptions.DontRequireReceiver);
    }

    private void DoPhysicalUpdate()
    {
        //Affected by gravity
        velocity_ += cannonConfig_.gravityY_ * Vector3.up * Time.deltaTime;
        // Velocity is updated before position, so each frame moves the projectile with the
        // velocity that already includes this frame's gravity.
        transform.position += velocity_ * Time.deltaTime;
    }

    /// <summary>
    /// Compares the projectile's height with a straight line from the own ship toward the aim
    /// point, scaled by horizontal progress. For example, halfway across with toEnemy_.y of −2, the
    /// limit is 1 below the own ship's height.
    /// </summary>
    private bool DropingSea()
    {
        //Calculating gain Height
        Vector2 mPos = new Vector2(transform.position.x - myShip_.GetTransform().position.x, transform.position.z - myShip_.GetTransform().position.z);
        Vector2 disPos = new Vector2(toEnemy_.x, toEnemy_.z);

        float currYDistance = ((mPos.magnitude / disPos.magnitude));
        float dropSeaY = currYDistance * toEnemy_.y;

        if (transform.position.y <= dropSeaY + myShip_.GetTransform().position.y)
        {
            Debug.Log("y to my ship is " + dropSeaY + myShip_.transform.position.y);
            explode();
            return true;
        }

        return false;
    }

    public void OnTriggerEnter(Collider collision)
    {
        // Ignores further contacts once exploded. Only the target's real ship object counts as a
        // hit.
        if (shotState_ == ShotState.explode) return;

        if (collision.gameObject == targetShip_.GetRealShip().gameObject)
        {
            explode();
            return;
        }
    }

    public bool IsFinish()
    {
        return shotState_ == ShotState.explode;
    }

    /// <summary>
    /// Setting the parent keeps the world pose by default. Restoring the saved local values makes
    /// the prefab's offsets relative to the new parent instead.
    /// </summary>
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



    private void explode()
    {
        GameObject tExplode = (GameObject)Instantiate(preExplosion);
        // The explosion is parented to the target ship, so it follows the ship. The position set
        // below then overrides the prefab's local offset.
        AdjustTransform(tExplode, targetShip_.gameObject);
        if (ExplodePosType.cannon == cannonExplodePosType)
        {
            tExplode.transform.position = transform.position + transform.forward * forwardOffset;
        }
        else if(ExplodePosType.ship == cannonExplodePosType)
        {
            tExplode.transform.position = targetShip_.transform.position;
        }
        // Destroy takes effect after the current frame, so the state change on the next line still
        // applies.
        Destroy(transform.gameObject);
        shotState_ = ShotState.explode;
    }

    private void WaterExplode()
    {
        shotState_ = ShotState.explode;
        // Spawns the water splash at the projectile's current position with no parent, then
        // removes the projectile.
        GameObject tExplode = (GameObject)Instantiate(preWaterExplosion, transform.position, Quaternion.identity);
        Destroy(transform.gameObject);
        tExplode.transform.rotation = Quaternion.EulerAngles(-90, 0, 0);
    }

    protected enum ShotState
    {
        invalidate,
        shotWait,
        shoting,
        explode,
        shotingOver
    }
}

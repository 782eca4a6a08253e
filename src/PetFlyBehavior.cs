/*
 * Runs a pet model's idle show as one endless chain of coroutines: it flies in, then repeatedly
 * takes off, flies, lands, rests, walks, patrols, climbs and dives, mostly moving the transform
 * along its parent's local z. Start looks up the head and tail Limit children and begins the
 * chain. Each move is awaited with yield return StartCoroutine, so only one move runs at a time. A
 * move whose end point falls past a limit calls _FlyOut instead, which flies to the limit, heads
 * away for a few seconds and flies back in. The stopFly flag set there makes _Land return at once
 * until a climb or dive clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetFlyBehavior : MonoBehaviour
{
    /// <summary>
    /// Clip names played by CrossFade: the first is used for takeoff and dive start, the second as
    /// the looping flight clip, the third for landing.
    /// </summary>
    public string	    befAninName = "takeoff";
    public string	    midAninName = "fly";
    public string	    aftAninName = "land";

    public float        height      = 2.5f;
    public float        width       = 2.5f;
    public float        maxDistance;
    public float        minDistance;
    /// <summary>
    /// Set by Fly and used as the half-range of each random flight offset, so 45 gives an offset
    /// between -45 and 45 along z.
    /// </summary>
    public float        distance  = 45;
    public float        flySpeed    = 6;
    public float        moveSpeed   = 1.5f;
    /// <summary>
    /// maxHeight and minHeight are the two local y levels the pet can reach besides the resting
    /// level of -4.5 used throughout.
    /// </summary>
    public float        maxHeight   = 5.5f;
    public float        minHeight   = -14;
    public float        flyHeight   = 2;
    /// <summary>
    /// Upper bound on the length of each walk leg in _Patrol.
    /// </summary>
    public float        patrolRange = 15;
    public float        flyOutSpeed = 30;                               //飞出去的速度
    /// <summary>
    /// Makes the fly-in, rest and short walk run once, at the start of the loop.
    /// </summary>
    private bool        isFirst     = true;
    
    private Animation   animComponent;
    private Transform   tranComponent;
    private Transform   rightLimitObject;                               //右边限制丢进的物体
    private Transform   leftLimitObject;                                //左边限制进来的物体
    /// <summary>
    /// Set by _FlyOut and cleared by _Leaped and _Dived; while it is set, _Land returns without
    /// playing.
    /// </summary>
    private bool        stopFly     = false;

    /// <summary>
    /// Returns the PetFlyBehavior already on the object, or adds one if there is none, so repeated
    /// calls reuse a single instance.
    /// </summary>
    public static PetFlyBehavior Get(GameObject go)
    {
        PetFlyBehavior script = go.GetComponent<PetFlyBehavior>();
        if (null == script)
        {
            script = go.AddComponent<PetFlyBehavior>();
        }
        return script;
    }

    /// <summary>
    /// Caches the transform and the first Animation found on this object or its children, and puts
    /// the pet at local (40, -4.5, 10), the resting height the loop compares against.
    /// </summary>
    void Awake()
    {
        tranComponent = GetComponent<Transform>();
        tranComponent.localPosition = new Vector3(40, -4.5f, 10);
        animComponent = GetComponentInChildren<Animation>();
    }

    /// <summary>
    /// Stops any running move before the limits are looked up. The Find paths are relative to the
    /// parent, so the pet must already be parented. A limit that is not found stays null, and then
    /// most moves return without moving.
    /// </summary>
    void Start()
    {
        StopAllCoroutines();
        leftLimitObject           = transform.parent.Find("ShipHead(Clone)/Limit");
        rightLimitObject          = transform.parent.Find("ShipTail(Clone)/Limit");	
        Fly(45);
    }

    /// <summary>
    /// Stores the flight range and starts the behaviour loop.
    /// </summary>
    private void Fly(float distance)
    {
        this.distance = distance;
        StartCoroutine(_BirdBehavior());
    }

    /// <summary>
    /// 宠物的动画表现流程
    /// </summary>
    /// <returns></returns>
    private IEnumerator _BirdBehavior()
    {
        // Every move indexes animComponent, so without an Animation the loop is never started.
        if (null == animComponent) { yield break; }
        while (true)
        {
            if (isFirst)
            {
                yield return StartCoroutine(_FlyIn());
                yield return StartCoroutine(_Rest(Random.Range(1, 3)));
                yield return StartCoroutine(_Walk(Vector3.forward * Random.Range(0, 6)));
                isFirst = false;
            }

            yield return StartCoroutine(_Takeoff());
            // A random float offset in [-distance, distance] along z, which _Fly may still replace
            // or redirect.
            yield return StartCoroutine(_Fly(Vector3.forward * Random.Range(-distance, distance)));
            yield return StartCoroutine(_Land());
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
            yield return StartCoroutine(_Walk(Vector3.forward * Random.Range(0, 10)));
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
            yield return StartCoroutine(_Patrol(Random.Range(0, 45)));
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
            // The climb only runs below maxHeight. Its target y is -4.5 unless the pet sits
            // exactly at -4.5, in which case Random.Range(0, 3) picks minHeight when it returns 1
            // (one in three) and maxHeight otherwise. The exact match works because moves end by
            // assigning their target position directly. The width is a random int from -20 to 19.
            if (tranComponent.localPosition.y < maxHeight)
            {
                yield return StartCoroutine(_Leaped(Random.Range(-20, 20),
                                                tranComponent.localPosition.y == -4.5f ? Random.Range(0,3) == 1 ? minHeight : maxHeight : -4.5f));
            }
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
            yield return StartCoroutine(_Patrol(Random.Range(0, 45)));
            yield return StartCoroutine(_Walk(Vector3.forward * Random.Range(0, 10)));
            // The dive only runs above minHeight and picks its target y the same way as the climb.
            if (tranComponent.localPosition.y > minHeight)
            {
                yield return StartCoroutine(_Dived(Random.Range(-20, 20),
                                  tranComponent.localPosition.y == -4.5f ? Random.Range(0, 3) == 1 ? minHeight : maxHeight : -4.5f));
            }
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
        }
    }

    /// <summary>
    /// 起飞
    /// </summary>
    /// <returns></returns>
    private IEnumerator _Takeoff()
    {
        // endPos equals startPos, so the position stays put while the takeoff clip plays; the step
        // only orients the pet and spends time.
        Vector3 startPos = tranComponent.localPosition;
        Vector3 endPos   = new Vector3(startPos.x, startPos.y, startPos.z);
        // Keeps the pet facing -z if it already faces exactly -z, and otherwise snaps it to +z.
        if (tranComponent.forward == -Vector3.forward)
        {
            tranComponent.rotation = Quaternion.LookRotation(-Vector3.forward);
        }
        else
        {
            tranComponent.rotation = Quaternion.LookRotation(Vector3.forward);
        }

        animComponent[befAninName].wrapMode = WrapMode.Once;
        animComponent.CrossFade(befAninName);
        float len = animComponent[befAninName].length;
        // A zero-length clip would end the wait at once, so 1 second is used instead.
        len = (len == 0f ? 1f : len);
        float cur = 0f;
        float percent = 0f;
        while (cur < len)
        {
            percent                         = cur / len;
            tranComponent.localPosition     = Vector3.Lerp(startPos, endPos, percent);
            // Time advances twice as fast as real time, so a 2 s clip holds for about 1 s.
            cur                            += 2 * Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition         = endPos;
    }

    /// <summary>
    /// 飞进来
    /// </summary>
    /// <returns></returns>
    private IEnumerator _FlyIn()
    {
        // Starts from a high point off to the side in local space, with y between 8 and 20.
        tranComponent.localPosition               = new Vector3(48, Random.Range(8f, 20f), -25);
        List<float> r                   = new List<float>();
        r.Add(minHeight);
        r.Add(-4.5f);
        r.Add(maxHeight);
        // The int overload of Random.Range excludes its maximum, so index is 0, 1 or 2, choosing
        // minHeight, -4.5 or maxHeight.
        int index = Random.Range(0,3);
        if (index >= r.Count)
        {
            index = r.Count - 1;
        }
        // The target is turned into world space because this flight lerps the world position,
        // unlike the other moves, which lerp the local position. Its z is a random int from 10 to
        // 44.
        Vector3 targetPos               = tranComponent.parent.TransformPoint(new Vector3(40f, r[index], Random.Range(10, 45)));

        tranComponent.LookAt(targetPos);

        // The fly-in always lasts 5 seconds, whatever the distance.
        float len                       = 5f;
        float cur                       = 0f;
        float percent                   = 0f;
        float startX                    = tranComponent.position.x;
        float startY                    = tranComponent.position.y;
        float startZ                    = tranComponent.position.z;

        animComponent[midAninName].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(midAninName);
        while (cur < len)
        {
            percent      = cur / len;
            float x      = Mathf.Lerp(startX, targetPos.x, percent);
            float y      = Mathf.Lerp(startY, targetPos.y, percent);
            float z      = Mathf.Lerp(startZ, targetPos.z, percent);
            tranComponent.position
                         = new Vector3(x, y, z);
            cur         += Time.deltaTime;
            yield return 0;
        }
        // Leaves the pet facing +z at the landing point.
        tranComponent.rotation          = Quaternion.LookRotation(Vector3.forward);
        tranComponent.position          = targetPos;
    }

    /// <summary>
    /// 飞
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    private IEnumerator _Fly(Vector3 dir)
    {
        // A zero z offset is replaced by one unit forward, so the pet still has a direction to
        // face and the flight has a nonzero length.
        dir                             = dir.z == 0f ? new Vector3(0, 0, 1f) : dir;
		Vector3 startPos                = tranComponent.localPosition;
		Vector3 endPos                  = startPos + dir;
		tranComponent.rotation          = Quaternion.LookRotation(Vector3.Normalize(dir));
		
        // Without both limits the pet is only turned, not moved.
        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }
        // The target is compared in world z: the left limit is the lower bound and the right limit
        // the upper bound, and crossing either hands over to _FlyOut.
        if (leftLimitObject.position.z > tranComponent.parent.TransformPoint(endPos).z ||
            rightLimitObject.position.z < tranComponent.parent.TransformPoint(endPos).z)
        {
            yield return StartCoroutine(_FlyOut(endPos));
            yield break;
        }
        float cur                       = 0;
        // Duration is distance over speed; for example, an offset of 30 at flySpeed 6 takes 5
        // seconds.
        float len                       = Mathf.Abs(dir.z) / flySpeed;
        float percent                   = 0;
		float startX                    = tranComponent.localPosition.x,
		      startY                    = tranComponent.localPosition.y,
		      startZ                    = tranComponent.localPosition.z;

        float x                         = startX, 
              y                         = startY,
              z                         = startZ;

        animComponent[midAninName].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(midAninName);
        while (cur < len)
        {
            percent                      = cur / len;
            x                            = Mathf.Lerp(startX, endPos.x, percent);
            y                            = Mathf.Lerp(startY, endPos.y, percent);
            z                            = Mathf.Lerp(startZ, endPos.z, percent);
            tranComponent.localPosition  = new Vector3(x, y, z);

            cur                         += Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition      = endPos;
    }

    /// <summary>
    /// 再一次飞出去
    /// </summary>
    /// <param name="endPos"></param>
    /// <returns></returns>
    private IEnumerator _FlyOut(Vector3 endPos)
    {
        float len = 0f;
        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }
        // len becomes the signed local z distance from the pet to whichever limit the target
        // crossed, so its sign also gives the direction of travel.
        if (leftLimitObject.position.z > tranComponent.parent.TransformPoint(endPos).z)
        {
            len                         = tranComponent.parent.InverseTransformPoint(leftLimitObject.position).z - tranComponent.localPosition.z;
        }
        else if (rightLimitObject.position.z < tranComponent.parent.TransformPoint(endPos).z)
        {
            len                         = tranComponent.parent.InverseTransformPoint(rightLimitObject.position).z - tranComponent.localPosition.z;
        }

        Vector3 dir                     = Vector3.forward * len;
        tranComponent.rotation          = Quaternion.LookRotation(Vector3.Normalize(dir));
		Vector3 startPos                = tranComponent.localPosition;
		Vector3 endPos1                 = startPos + dir;

        float curTime                   = 0f;
        // For example, a limit 12 units ahead at flySpeed 6 gives 2 seconds.
        float allTime                   = Mathf.Abs(dir.z) / flySpeed;
		float percent                   = 0f;
        float startX                    = tranComponent.localPosition.x,
        		startY                  = tranComponent.localPosition.y,
        		startZ                  = tranComponent.localPosition.z;

        float x                         = startX, 
              y                         = startY,
              z                         = startZ;

        animComponent[midAninName].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(midAninName);

        while (curTime < allTime)
        {
            percent                     = curTime / allTime;
            x                           = Mathf.Lerp(startX, endPos1.x, percent);
            y                           = Mathf.Lerp(startY, endPos1.y, percent);
            z                           = Mathf.Lerp(startZ, endPos1.z, percent);
            tranComponent.localPosition = new Vector3(x, y, z);

            curTime                    += Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition     = endPos1;

        // After reaching the limit, the pet turns diagonally: yaw 45 if it moved toward +z, 135
        // otherwise.
        if (len > 0)
        {
            tranComponent.rotation      = Quaternion.Euler(0, 45, 0);
        }
        else
        {
            transform.rotation          = Quaternion.Euler(0, 135, 0);
        }
        animComponent[midAninName].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(midAninName);

        // The int overload gives a whole number of seconds from 3 to 8.
        float timeOut                   = Random.Range(3, 9);
        while (timeOut > 0)
        {
            // Translate works in local space by default, so the world forward is first turned into
            // a local direction, and the pet moves along its facing at flyOutSpeed units per
            // second.
            tranComponent.Translate(tranComponent.worldToLocalMatrix * tranComponent.forward * Time.deltaTime * flyOutSpeed);
            timeOut                    -= Time.deltaTime;
            yield return 0;
        }
        // The flag makes the next _Land in the loop return at once, because the pet returns
        // through _FlyIn rather than a flight that would end in a landing.
        stopFly                         = true;
        yield return StartCoroutine(_FlyIn());
    }

    /// <summary>
    /// 降落
    /// </summary>
    /// <returns></returns>
    private IEnumerator _Land()
    {
        // Skipped after a fly-out until a climb or dive clears the flag.
        if (stopFly) { yield break; }
        Vector3 startPos                     = tranComponent.localPosition;
        // Start and end are equal, so this only waits 30 percent of the landing clip's length, for
        // example 0.3 s for a 1 s clip.
        Vector3 endPos                       = new Vector3(startPos.x, startPos.y, startPos.z);

        animComponent[aftAninName].wrapMode  = WrapMode.Once;
        animComponent.CrossFade(aftAninName);
        float len                           = animComponent[aftAninName].length * 0.3f;
        float cur                           = 0f;
        float percent                       = 0f;
        while (cur < len)
        {
            percent                         = cur / len;
            tranComponent.localPosition     = Vector3.Lerp(startPos, endPos, percent);
            cur                            += Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition         = endPos;
    }

    /// <summary>
    /// 走
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    private IEnumerator _Walk(Vector3 dir)
    {
        // Only the z part is used for timing, because every caller passes a vector along forward.
        float distance                  = dir.z;
        Vector3 startPos                = tranComponent.localPosition;
        Vector3 endPos                  = startPos + dir;
        
        Vector3 normDir                 = Vector3.Normalize(dir);

        tranComponent.rotation          = Quaternion.LookRotation(normDir);

        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }

        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }

        // A walk that would end past a limit becomes a fly-out, and the walk itself is dropped.
        if (leftLimitObject.position.z > tranComponent.parent.TransformPoint(endPos).z ||
            rightLimitObject.position.z < tranComponent.parent.TransformPoint(endPos).z)
        {
            yield return StartCoroutine(_FlyOut(endPos));
            yield break;
        }
        animComponent["walk"].wrapMode  = WrapMode.Loop;
        animComponent.CrossFade("walk");
        // For example, 6 units at moveSpeed 1.5 take 4 seconds. A zero distance gives zero time,
        // so the loop is skipped and the end position is set at once.
        float len                       = Mathf.Abs(distance / moveSpeed);
        float cur                       = 0;
        float percent                   = 0;
        float startX                    = tranComponent.localPosition.x, 
        		startY                  = tranComponent.localPosition.y,
                startZ                  = tranComponent.localPosition.z;

        float x                         = startX, 
              y                         = startY,
              z                         = startZ;

        while (cur < len)
        {
            percent                     = cur / len;
            x                           = Mathf.Lerp(startX, endPos.x, percent);
            y                           = Mathf.Lerp(startY, endPos.y, percent);
            z                           = Mathf.Lerp(startZ, endPos.z, percent);
            tranComponent.localPosition = new Vector3(x, y, z);

            cur                        += Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition     = endPos;
    }

    /// <summary>
    /// 巡逻
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator _Patrol(float time)
    {
        // The elapsed time is checked only before each back-and-forth pair, so a patrol can run
        // past time by up to two walks, and a time of 0 walks nothing. With int arguments the
        // caller's time is a whole number from 0 to 44.
        animComponent["walk"].wrapMode  = WrapMode.Loop;
        animComponent.CrossFade("walk");
        float cur                       = Time.time;

        while (Time.time - cur < time)
        {
            // Each pair walks back up to patrolRange along -z, then forward up to patrolRange, so
            // the pet roams around where it started.
            yield return StartCoroutine(_Walk(Vector3.forward * Random.Range(-patrolRange, 0)));
            yield return StartCoroutine(_Walk(Vector3.forward * Random.Range(0, patrolRange)));
        }
    }

    /// <summary>
    /// 休息
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator _Rest(float time)
    {
        // Plays the looping "happy" clip and holds for a fixed two seconds.
        animComponent["happy"].wrapMode = WrapMode.Loop;
        animComponent.CrossFade("happy");
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    private IEnumerator _Leaped(float width, float height)
    {

        float cur                       = 0f;
        // The duration uses the target y itself, not the change in y, together with the width; for
        // example, height 5.5 and width 12 give sqrt(30.25 + 144) ≈ 13.2, or about 2.2 s at
        // flySpeed 6.
        float len                       = Mathf.Sqrt(height * height + width * width) / flySpeed;
        float percent                   = 0f;
        Vector3 startPos                = tranComponent.localPosition;
        // y jumps to the absolute level height, while z shifts by width relative to the current
        // position.
        Vector3 endPos                  = new Vector3(startPos.x, height, startPos.z + width);

        // Turns toward -z only when moving toward -z while facing exactly +z; in every other case
        // it faces +z.
        if (width < 0f && tranComponent.forward == Vector3.forward)
        {
            tranComponent.rotation      = Quaternion.LookRotation(-Vector3.forward);
        }
        else
        {
            tranComponent.rotation      = Quaternion.LookRotation(Vector3.forward);
        }
        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }

        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }
        if (   leftLimitObject.position.z > tranComponent.parent.TransformPoint(endPos).z
            || rightLimitObject.position.z < tranComponent.parent.TransformPoint(endPos).z)
        {
            yield return StartCoroutine(_FlyOut(endPos));
            yield break;
        }

        animComponent[midAninName].wrapMode    = WrapMode.Loop;
        animComponent.CrossFade(midAninName);
        // The lerp starts 5 units along +x from the current spot, so on the first frame the pet
        // jumps sideways, then slides back to its original x, which endPos keeps.
        startPos                        = new Vector3(startPos.x + 5f, startPos.y, startPos.z);

        while (cur < len)
        {
            percent                     = cur / len;
            tranComponent.localPosition = Vector3.Lerp(startPos, endPos, percent);
            cur                        += Time.deltaTime;
            yield return 0;
        }
        // Cleared before landing so that the following _Land plays even after an earlier fly-out.
        stopFly                         = false;
        tranComponent.localPosition     = endPos;
        yield return StartCoroutine(_Land());
    }

    /// <summary>
    /// 潜水
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    private IEnumerator _Dived(float width, float height)
    {
        float cur                       = 0f;
        float len                       = Mathf.Sqrt(height * height + width * width) / flySpeed;
        float percent                   = 0f;
        Vector3 startPos                = tranComponent.localPosition;
        Vector3 endPos                  = new Vector3(startPos.x, height, startPos.z + width);

        // Same test as width being negative, since endPos.z is startPos.z plus width.
        if (endPos.z < startPos.z && tranComponent.forward == Vector3.forward)
        {
            tranComponent.rotation      = Quaternion.LookRotation(-Vector3.forward);
        }
        else
        {
            tranComponent.rotation      = Quaternion.LookRotation(Vector3.forward);
        }
        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }

        if (leftLimitObject == null || rightLimitObject == null)
        {
            yield break;
        }
        if (leftLimitObject.position.z > tranComponent.parent.TransformPoint(endPos).z ||
            rightLimitObject.position.z < tranComponent.parent.TransformPoint(endPos).z)
        {
            yield return StartCoroutine(_FlyOut(endPos));
            yield break;
        }

        animComponent[befAninName].wrapMode    = WrapMode.Once;
        animComponent.CrossFade(befAninName);
        // Holds the pet in place until the non-looping start clip has finished, then starts the
        // flight clip.
        while(animComponent.IsPlaying(befAninName)) 
        {
        	yield return 0;
        }
        
        animComponent[midAninName].wrapMode    = WrapMode.Loop;
        animComponent.CrossFade(midAninName);
        // Same 5-unit x offset as the climb, with the pet easing back to its original x.
        startPos                        = new Vector3(startPos.x + 5f, startPos.y, startPos.z);
        while (cur < len)
        {
            percent                     = cur / len;
            tranComponent.localPosition = Vector3.Lerp(startPos, endPos, percent);
            cur                        += Time.deltaTime;
            yield return 0;
        }
        tranComponent.localPosition     = endPos;
        stopFly                         = false;
        yield return StartCoroutine(_Land());
    }

    /// <summary>
    /// Scales the pet uniformly. It relies on Awake having cached the transform.
    /// </summary>
    public void SetSize(float size)
    {
        tranComponent.localScale            = new Vector3(size, size, size);
    }

    /// <summary>
    /// Stops any move still running when the pet is destroyed.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
    }
}

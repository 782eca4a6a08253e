/*
 * Gives a fish-like object an endless swim loop that starts as soon as the component wakes. Awake
 * places the object at startPos, finds an Animation in its children and starts _FishBehavior,
 * which alternates a patrol with a rest. _Patrol drives _Walk forward and then back along the
 * local z axis, and _Rest loops the happy clip for a few seconds. All coroutines share the cached
 * Transform and Animation and are stopped in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class PetSwimBehavior : MonoBehaviour
{
    /// <summary>
    /// Returns the component already on the object, or adds a new one so that callers always get an
    /// instance.
    /// </summary>
    public static PetSwimBehavior Get(GameObject go)
    {
        PetSwimBehavior behavior = go.GetComponent<PetSwimBehavior>();
        if (null == behavior)
            behavior = go.AddComponent<PetSwimBehavior>();
        return behavior;
    }
    // Animation and nodes.
    Animation animComponent;
    Transform tranComponent;

    // Animation names.
    public string stand = "stand";
    public string walk = "walk";
    public string happy = "happy";

    // Swim parameters.
    public float swimSpeed = 15.0f;
    public float patrolRange = 200.0f;
    public Vector3 startPos = new Vector3(48, -17, 20);

    void Awake()
    {
        // Get node and component.
        tranComponent = GetComponent<Transform>();
        // This resets the position on every wake, overriding any placement done in the scene.
        tranComponent.localPosition = startPos;
        animComponent = GetComponentInChildren<Animation>();
        
        Swim();
    }

    void Swim()
    {
        // Start fish behavior.
        StartCoroutine(_FishBehavior());
    }

    IEnumerator _FishBehavior()
    {
        // If no animation component, don't do that!
        if (null == animComponent)
            yield break;

        while (true)
        {
            // Patrol randomly
            yield return StartCoroutine(_Patrol(Random.Range(30, 40)));

            // Then play happy animation and have a rest.
            yield return StartCoroutine(_Rest(Random.Range(0, 4)));
        }
    }

    // Walk along a direction.
    IEnumerator _Walk(Vector3 dir)
    {
        float distance = dir.z;

        Vector3 startPos = tranComponent.localPosition;
        Vector3 endPos = startPos + dir;

        // Start direction.
        tranComponent.rotation = Quaternion.LookRotation(Vector3.Normalize(dir));
        animComponent[walk].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(walk);

        // The duration scales with distance, e.g. 35 / 15 * 5 ≈ 11.67 seconds; Abs keeps it
        // positive for backward walks.
        float len = Mathf.Abs(distance / swimSpeed * 5);
        float cur = 0;
        float percent = 0;
        float startX = tranComponent.localPosition.x;
        float startY = tranComponent.localPosition.y;
        float startZ = tranComponent.localPosition.z;

        float x = startX;
        float y = startY;
        float z = startZ;

        while (cur < len)
        {
            percent = cur / len;

            x = Mathf.Lerp(startX, endPos.x, percent);
            y = Mathf.Lerp(startY, endPos.y, percent);
            z = Mathf.Lerp(startZ, endPos.z, percent);

            tranComponent.localPosition = new Vector3(x, y, z);

            cur += Time.deltaTime;

            yield return 0;
        }

        // This snaps to the exact end, since the last interpolated step stops short of percent 1.
        tranComponent.localPosition = endPos;
    }

    // Patrol back and forth.
    IEnumerator _Patrol(float distance)
    {
        animComponent[walk].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(walk);

        float cur = Time.time;
        // For example 35 / 15 ≈ 2.33 seconds, while a single round trip of two walks takes about
        // 23 seconds, so the check fails after the first trip.
        float time = distance / swimSpeed;
        while (Time.time - cur < time)
        {
            // The forward and backward legs cancel, so each pass ends where it began.
            yield return StartCoroutine(_Walk(Vector3.forward * distance));
            yield return StartCoroutine(_Walk(Vector3.forward * (-distance)));
        }
    }

    IEnumerator _Rest(float time)
    {
        animComponent[happy].wrapMode = WrapMode.Loop;
        animComponent.CrossFade(happy);
        yield return new WaitForSeconds(time);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}

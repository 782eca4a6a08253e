using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single soldier. It filters broadcast attack, damage and move events by its id or column, plays
/// animations, and announces its own death.
/// </summary>
public class BattleUnit : MonoBehaviour
{
    /// <summary>
    /// The initialized position of unit.
    /// </summary>
    private Vector3 unitPos;

    /// <summary>
    /// The animation.
    /// </summary>
    public Animation anim;

    /// <summary>
    /// The move speed.
    /// </summary>
    public float moveSpeed = 2.0f;

    /// <summary>
    /// The identifier.
    /// </summary>
    public int id = 0;

    /// <summary>
    /// The type.
    /// </summary>
    public int type = 0;

    /// <summary>
    /// The hp.
    /// </summary>
    public int hp = 100;

    /// <summary>
    /// The target identifier.
    /// </summary>
    public int targetId = 0;


    /// <summary>
    /// The emeny identifier.
    /// </summary>
    public int emenyId = 0;

    /// <summary>
    /// The walk anim name.
    /// </summary>
    public string walkAnimName = "walk";

    /// <summary>
    /// The colum.
    /// </summary>
    public int colum = 0;

    /// <summary>
    /// The name of the attack anim.
    /// </summary>
    public string attackAnim = "happy";

    /// <summary>
    /// The name of the idle1 anim.
    /// </summary>
    public string idleAnim = "stand";

    /// <summary>
    /// The name of the die anim.
    /// </summary>
    public string dieAnim = "nothing";

    /// <summary>
    /// The target is death.
    /// </summary>
    private bool targetIsDeath = false;

    /// <summary>
    /// The is initialize.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// The is fight.
    /// </summary>
    public bool isFight = false;

    /// <summary>
    /// The tip perfab.
    /// </summary>
    public GameObject tipPerfab;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        anim = GetComponent<Animation>();
        // Missing attack or die clips fall back to the idle clip, so later lookups by these names
        // find a clip.
        if (null == anim[attackAnim])
        {
            attackAnim = idleAnim;
        }

        if (null == anim[dieAnim])
        {
            dieAnim = idleAnim;
        }

        Play(idleAnim);

        // isInit is false on every new component, but the event at 0.5 s is added to the shared
        // attack clip only once. That event fires on every loop of the clip.
        if (!this.isInit)
        {
            Debug.Log("add frame " + Time.time);
            AnimationEvent evt = new AnimationEvent();
            evt.functionName = "OnAttackTrigerEventHandler";
            evt.time = 0.5f;
            bool hasEvt = false;
            foreach (AnimationEvent e in anim[attackAnim].clip.events)
            {
                if (e.functionName == evt.functionName) hasEvt = true;
            }
            if (!hasEvt) anim[attackAnim].clip.AddEvent(evt);
            this.isInit = true;
        }
        // Subscribing in Awake lets units created by AddComponent receive the controller's first
        // AttackEvent in the same Start.
        EventNotificationCenter.GetInstance().AddListener<int, int>("AttackEvent", OnAttackEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int, int, int>("DamageEvent", OnDamageEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int, int, float>("ColumMoveEvent", OnMoveEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int, BattleUnitParams>("DeathEvent", OnDeathEventHandler);
    }


    /// <summary>
    /// Raises the attack event handler event.
    /// </summary>
    /// <param name="args">Arguments.</param>
    void OnAttackEventHandler(int id, int targetId)
    {
        // AttackEvent reaches every unit; only the unit with the matching id reacts.
        if (this.id != id)
        {
            return;
        }
        this.targetId = targetId;
        targetIsDeath = false;
        anim[attackAnim].wrapMode = WrapMode.Loop;
        anim.CrossFade(attackAnim);
        isFight = true;
    }

    /// <summary>
    /// Raises the attack triger event handler event.
    /// </summary>
    void OnAttackTrigerEventHandler()
    {
        // A unit whose hp has reached 0 may still be animating, so this stops it from dealing more
        // damage.
        if (hp <= 0)
        {
            return;
        }
        // Integer Random.Range excludes its upper bound, so damage runs from 10 to 99.
        EventNotificationCenter.GetInstance().Broadcast<int, int, int>("DamageEvent", id ,this.targetId, UnityEngine.Random.Range(10,100));
    }

    void OnDamageEventHandler(int attackerId, int id, int lostHp)
    {
        if (this.id != id)
        {
            return;
        }
        // The attacker is recorded so DeathHandler can find the unit that landed the killing hit.
        this.emenyId = attackerId;
        hp -= lostHp;
        // Starting at 100 hp, one hit of at most 99 never kills, so a unit always takes at least
        // two hits.
        if (hp <= 0)
        {
            Debug.Log(id + ",u death");
            MyDeathEventHandler();
            return;
        }

        GameObject tip = NGUITools.AddChild(gameObject, tipPerfab);
        tip.transform.rotation = Quaternion.Euler(0, -90f, 0);
        tip.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        tip.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        tip.GetComponent<BattleUnitTip>().SetText("-" + lostHp);
    }

    void OnMoveEventHandler(int colum, int type, float distance)
    {
        Debug.Log("colum ==" + colum + " type ==" + type + "can move");
        isFight = false;
        // Only colum is compared, so units of both sides in that column move; isFight is cleared
        // on every unit.
        if (this.colum == colum)
        {
            Debug.Log(id + "start move");
            anim[walkAnimName].wrapMode = WrapMode.Loop;
            anim.CrossFade(walkAnimName);
            // Each unit steps half the given distance: DeathHandler sends 2.4, so every unit moves
            // 1.2.
            Move(distance * 0.5f);
        }
    }

    /// <summary>
    /// Raises the death event handler event.
    /// </summary>
    /// <param name="id">Identifier.</param>
    void OnDeathEventHandler(int deathId, BattleUnitParams arg)
    {
        if (deathId == targetId)
        {
        }
    }

    /// <summary>
    /// My death event handler.
    /// </summary>
    private void MyDeathEventHandler()
    {
        
        // Listeners are removed first, so the dying unit ignores further attacks, damage and moves
        // while its death plays.
        EventNotificationCenter.GetInstance().RemoveListener<int, int>("AttackEvent", OnAttackEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int, int, int>("DamageEvent", OnDamageEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int, int, float>("ColumMoveEvent", OnMoveEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int, BattleUnitParams>("DeathEvent", OnDeathEventHandler);
        StartCoroutine(DeathHandler());
    }

    void OnDestroy()
    {
        // A dead unit already removed its listeners in MyDeathEventHandler.
        if (hp > 0)
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, int>("AttackEvent", OnAttackEventHandler);
            EventNotificationCenter.GetInstance().RemoveListener<int, int, int>("DamageEvent", OnDamageEventHandler);
            EventNotificationCenter.GetInstance().RemoveListener<int, int, float>("ColumMoveEvent", OnMoveEventHandler);
            EventNotificationCenter.GetInstance().RemoveListener<int, BattleUnitParams>("DeathEvent", OnDeathEventHandler);
        }
    }

    /// <summary>
    /// Deaths the handler.
    /// </summary>
    /// <returns>The handler.</returns>
    IEnumerator DeathHandler()
    {
        anim.CrossFade(this.dieAnim);
        BattleController battle = BattleController.Instance;
        int colum = this.colum;
        int enemyType = this.type == 0 ? 1 : 0;
        // If the killer is no longer in its column, the coroutine ends before DeathEvent and
        // ColumMoveEvent. This unit then stays in its stack.
        Transform t = battle.GetUnit(colum, enemyType, emenyId);
        Debug.Log("t " + t);
        if (null == t)
        {
            yield break;
        }
        BattleUnit unit = t.gameObject.GetComponent<BattleUnit>();

        Animation theAnim = unit.anim;
        theAnim[unit.walkAnimName].wrapMode = WrapMode.Loop;
        theAnim.CrossFade(walkAnimName);
        theAnim[unit.dieAnim].wrapMode = WrapMode.Once;

        // A one-second pause lets the death animation play before the controller destroys this
        // object.
        yield return new WaitForSeconds(1f);

        // DeathEvent must come before ColumMoveEvent. The controller pops this unit at once, so
        // the later ReachEvent pairing finds the next unit on top. Destroy is deferred to the end
        // of the frame, so the next line still runs.
        EventNotificationCenter.GetInstance().Broadcast<int, BattleUnitParams>("DeathEvent", id, new BattleUnitParams(id, hp, type, colum));
        Debug.Log("die anim finish " + Time.time);
        // 2.4 equals the default zInterval in BattleController.
        EventNotificationCenter.GetInstance().Broadcast<int, int, float>("ColumMoveEvent", colum, type, 2.4f);
        yield break;
    }

    /// <summary>
    /// Play the specified name.
    /// </summary>
    /// <param name="name">Name.</param>
    public void Play(string name)
    {
        // name must be a clip of this Animation, because the indexer is dereferenced without a
        // check.
        if (anim)
        {
            anim[name].wrapMode = WrapMode.Loop;
            anim.CrossFade(name);
        }
    }

    /// <summary>
    /// Move the specified distance.
    /// </summary>
    /// <param name="distance">Distance.</param>
    void Move(float distance)
    {
        StartCoroutine(_Move(distance));
    }

    IEnumerator _Move(float distance)
    {
        Vector3 deltaMove = Vector3.zero;
        float curLen = 0;

        // Progress is summed from the actual per-frame steps, so the unit can overshoot by up to
        // one frame of movement.
        while (curLen < distance)
        {
            // At a moveSpeed of 2, a 1.2 step takes about 0.6 s.
            deltaMove = transform.worldToLocalMatrix * (Vector4)transform.forward * moveSpeed * Time.deltaTime;
            transform.Translate(deltaMove);
            curLen += deltaMove.magnitude;
            yield return 0;
        }

        anim[idleAnim].wrapMode = WrapMode.Loop;
        anim.CrossFade(idleAnim);

        EventNotificationCenter.GetInstance().Broadcast<int, int>("ReachEvent", colum, type);
        yield break;
    }

    /// <summary>
    /// Rotates the self.
    /// </summary>
    /// <param name="dir">Dir.</param>
    public void RotateSelf(Vector3 dir)
    {
        // The turn always lasts a fixed 2 seconds, however large the angle.
        StartCoroutine(_RotateSelf(2f, dir));
    }

    IEnumerator _RotateSelf(float waitTime, Vector3 dir)
    {
        float startTime = 0f;
        Quaternion from = transform.rotation;
        Quaternion to = Quaternion.LookRotation(dir, transform.up);
        while (startTime < waitTime)
        {
            // Each frame covers a fraction of the remaining angle; at 60 fps that is about one
            // sixth, so the turn eases out.
            transform.rotation = Quaternion.Slerp(transform.rotation, to, Time.deltaTime * 10f);
            startTime += Time.deltaTime;
            yield return 0;
        }
        yield break;
    }
}

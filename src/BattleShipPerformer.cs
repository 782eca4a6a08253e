/*
 * Drives one ship's on-screen part in a battle replay. Create puts a built or boss ship model on a
 * carrier that already holds a TraceShip and this component, and Init then sets up the skill tip,
 * the surf or trail effect, the route and any battle pets. BattleEvents then arrive through Cast,
 * Instance, PlayBuff, MountBuff, UnmountBuff and Die. Each plays its effects, shows HP tips and
 * pushes HP into the BattleInfoPerformer found by id_, either in a coroutine or, for Instance, at
 * once. isActing_ is raised while a performance runs so that IsPerformFinish reports false.
 * Destroy pauses the route and releases effects, tips and pets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleShipPerformer : MonoBehaviour, BattlePerformer
{
    const string ENEMY_SHIP_PATH = "WarFare/EnemyPlayerShip";
    const string SHIP_PATH = "WarFare/PlayerShip";
    public GameObject preHpTipObj;
    public GameObject preMissTipObj;
    public GameObject preCritTipObj;
    public GameObject preBattleTipObj;
    public GameObject preShipBrokenObj;
    public BattleShipAnimHandler animController;

    /// <summary>
    /// 在出演战斗镜头时，将镜头位置放置在山头上，战斗结束时会还原
    /// </summary>
    public GameObject cameraNode;

    public Transform seaFollow;

    public BoxCollider treasureArea;

    /// <summary>
    /// Fraction of max HP below which TestBroken attaches the damage effect: with a max of 1000, HP
    /// 599 shows it and HP 600 removes it.
    /// </summary>
    public float lowHpRate = 0.6f;
    private UnityEngine.GameObject tipObject_;
    /// <summary>
    /// Passed as the tip size only for defending ships; attacking ships pass 0.
    /// </summary>
    public float defendTipSize = 30.0f;
    public Vector3 tipOffset = new Vector3(25f, 70f, 0f);
    public Color normalTipColor = Color.white;
    public Color recoveryTipColor = Color.green;


    /// <summary>
    /// 延时数字显示
    /// </summary>
    public float delayHpShow = 0.5f;
    private GameObject brokenEffectObj_;
    /// <summary>
    /// Visual side of the ship; IsLogicDefend flips it when the battle parameters are reverted.
    /// </summary>
    private bool isDefend_ = false;
    private bool isBoss_ = false;
    public float delayDieEffectShow = 1f;
    private ShipBehaviour shipController_;
    private int id_;
    private TraceShip traceShip_;
    /// <summary>
    /// Flag shared by every performance path and read by IsPerformFinish; each path sets it at its
    /// start and clears it at its end.
    /// </summary>
    private bool isActing_ = false;
    private RouteInScene routeInScene_;
    /// <summary>
    /// Looping buff effects keyed by skill id, at most one per skill. MountBuffEffectImpl adds
    /// entries, UnmountBuffEffectImpl removes them and ClearEffects empties the map.
    /// </summary>
    private Dictionary<int, EffectPlayer> buffLoopEffectorMap_ = new Dictionary<int, EffectPlayer>();
    /// <summary>
    /// Pets following this ship, keyed by pet id; Init reconciles this map against the pet list in
    /// each new ship JSON.
    /// </summary>
    private Dictionary<int, GameObject> petObjs_ = new Dictionary<int, GameObject>();
    /// <summary>
    /// Surf or trail effect built under this transform in Init and removed on death or Destroy.
    /// </summary>
    private GameObject shipSurf_ = null;

    /// <summary>
    /// The carrier must already carry TraceShip and BattleShipPerformer. shipController_ and
    /// traceShip_ are assigned here before Init, because Init uses both.
    /// </summary>
    public static BattleShipPerformer Create(GameObject carrier, int id, RouteInScene routeInScene, bool isDefend, MiniJson.JsonValue shipJson
        )
    {
        string prefabPath = isDefend ? ENEMY_SHIP_PATH : SHIP_PATH;
        GameObject obj = carrier;
        TraceShip traceShip = obj.GetComponent<TraceShip>();
        BattleShipPerformer content = obj.GetComponent<BattleShipPerformer>();
        Transform parentTr = traceShip.shipModel;

        MiniJson.JsonValue shipConfigJson = shipJson.Get("ship");
        ShipBehaviour shipController;
        // A non-null "boss" entry picks a boss model by its string; otherwise the ship is built
        // from WarShipInfo, with badge and cloth ids defaulting to 0 when absent.
        if (!shipConfigJson.Get("boss").IsNull())
        {
            shipController = BossFactory.GetInstance().CreateBoss(shipConfigJson.Get("boss").GetString());
        }
        else
        {
            WarShipInfo warShipInfo = new WarShipInfo();
            warShipInfo.Load(shipConfigJson);
            int badgeId = 0;
            if (!shipConfigJson.IsNull() && !shipConfigJson.Get("badgeId").IsNull())
            {
                badgeId = shipConfigJson.Get("badgeId").GetInt();
            }
            int clothId = 0;
            if (!shipConfigJson.IsNull() && !shipConfigJson.Get("clothId").IsNull())
            {
                clothId = shipConfigJson.Get("clothId").GetInt();
            }

            shipController = ShipFactory.GetInstance().BuildShip(warShipInfo, badgeId, 0, clothId);
        }
        Debug.Log("ship model pos " + shipController.transform.localPosition);

        content.shipController_ = shipController;
        content.traceShip_ = traceShip;

        // The flag is true when IsWinForMe holds or this is the first field.
        traceShip.ReplaceShip(shipController, content.IsWinForMe() || BattleManager.GetInstance().IsFirstField());

        // Init has to come after shipController_ is set, since it hands the model's game object to
        // animController.
        content.Init(id, routeInScene, isDefend, shipJson);
        return content;
    }

    private void Init(int id, RouteInScene routeInScene, bool isDefend, MiniJson.JsonValue shipJson)
    {
        this.isDefend_ = isDefend;
        id_ = id;

        animController.Init(shipController_.gameObject);

        // The skill-name tip starts empty and hidden; SetTipText fills it during Cast.
        tipObject_ = TipController.Create(preBattleTipObj, gameObject, tipOffset, string.Empty, isDefend_ ? defendTipSize : 0f);
        tipObject_.gameObject.SetActive(false);

        // A defender gets the boss surf when the manager supplies one. Every other ship, including
        // a defender without one, gets the trail effect.
        if (isDefend_ && BattleManager.GetInstance().GetBossEffect() != null)
        {
            shipSurf_ = HTUtility.BuildPrefab(BattleManager.GetInstance().GetBossEffect(), transform);
        }
        else
        {
            shipSurf_ = HTUtility.BuildPrefab(BattleManager.GetInstance().GetTrailEffect(), transform);
        }

        routeInScene_ = routeInScene;
        // On the first field the ship follows the closed scene route. On later fields a ship for
        // which IsWinForMe is false plays its arrival animation. During that animation the surf
        // follows a replacement surf on the model until DelayShipSurfRevert restores it.
        if (BattleManager.GetInstance().IsFirstField())
        {
            InitRoute();
        }
        else
        {
            if (!IsWinForMe())
            {
                float time = animController.ShipCome();
                GameObject shipSurfReplace = HTUtility.BuildPrefab(BattleManager.GetInstance().preShipSurfReplace, shipController_.transform);
                SeaBehavior followBehavior = shipSurf_.AddComponent<SeaBehavior>();
                followBehavior.targetTr = shipSurfReplace.transform;
                StartCoroutine(DelayShipSurfRevert(time, shipSurfReplace));
            }
        }

        traceShip_.SetPause(false);

        // Pets listed in the new JSON are reused when already present; otherwise they are created
        // and told to follow this transform. Pets no longer listed are destroyed, and the kept set
        // becomes petObjs_. Example: held {3,5} with JSON [5,7] keeps 5, creates 7 and destroys 3.
        // Without a "ship" entry the pets are left untouched.
        MiniJson.JsonValue shipInfo = shipJson.Get("ship");
        if (!shipInfo.IsNull())
        {
            Dictionary<int, GameObject> copyPetObjs = new Dictionary<int, GameObject>();
            
            MiniJson.JsonValue petIdsJson = shipInfo.Get("pet");
            for (int i = 0; i < petIdsJson.GetLength(); i++)
            {
                int petId = petIdsJson.Get(i).GetInt();
                if (petObjs_.ContainsKey(petId))
                {
                    copyPetObjs[petId] = petObjs_[petId];
                }
                else
                {
                    GameObject petObj = PetFactory.GetInstance().CreateBattlePet(petId);
                    if (petObj == null)
                    {
                        // A pet the factory cannot build is skipped and not tracked.
                        continue;
                    }
                    petObjs_[petId] = petObj;
                    copyPetObjs[petId] = petObj;

                    // DontRequireReceiver means a pet without a SetFollowTarget handler raises no
                    // error.
                    petObj.SendMessage("SetFollowTarget", transform, SendMessageOptions.DontRequireReceiver);
                }
            }

            foreach (int petId in petObjs_.Keys)
            {
                if (copyPetObjs.ContainsKey(petId))
                {
                    continue;
                }

                GameObject petObj = petObjs_[petId];
                Destroy(petObj);
            }
            petObjs_ = copyPetObjs;
        }
    }

    /// <summary>
    /// Moves the surf to local x = 4 for the arrival animation's length. It then removes the
    /// SeaBehavior follower and the replacement surf and restores the saved local position and
    /// rotation. With no surf it only waits.
    /// </summary>
    private IEnumerator DelayShipSurfRevert(float length, GameObject shipSurfReplace)
    {
        if (shipSurf_ == null)
        {
            yield return new WaitForSeconds(length);
            yield break;
        }

        Vector3 pos = shipSurf_.transform.localPosition;
        Quaternion rot = shipSurf_.transform.localRotation;

        Vector3 localPos = shipSurf_.transform.localPosition;
        localPos.x = 4f;
        shipSurf_.transform.localPosition = localPos;
        yield return new WaitForSeconds(length);

        SeaBehavior followBehavior = shipSurf_.GetComponent<SeaBehavior>();
        Destroy(followBehavior);

        Destroy(shipSurfReplace);

        shipSurf_.transform.localPosition = pos;
        shipSurf_.transform.localRotation = rot;
    }

    /// <summary>
    /// Copies the route and repeats the first point at the end so the path closes: A,B,C becomes
    /// A,B,C,A. The route needs at least one point because index 0 is read first.
    /// </summary>
    private void InitRoute()
    {
        List<Vector3> points = new List<Vector3>();

        Vector3 first = routeInScene_.points[0];
        for (int i = 0; i < routeInScene_.points.Count; i++)
        {
            Vector3 v = routeInScene_.points[i];

            points.Add(v);
        }
        points.Add(first);

        traceShip_.InitRoute(points);
    }

    /// <summary>
    /// Destroys the objects behind the EffectPlayer components found on this object and its
    /// children, then empties the loop map, so a later mount of the same skill builds a fresh loop
    /// effect.
    /// </summary>
    public void ClearEffects()
    {
        EffectPlayer[] effects = transform.GetComponents<EffectPlayer>();
        foreach (EffectPlayer effect in effects)
        {
            Destroy(effect.gameObject);
        }
        effects = transform.GetComponentsInChildren<EffectPlayer>();
        foreach (EffectPlayer effect in effects)
        {
            Destroy(effect.gameObject);
        }

        buffLoopEffectorMap_.Clear();
    }

    /// <summary>
    /// Releases the tip, the damage effect, buff loops and pets, and resets id_ to -1 and
    /// traceShip_ to null. Pets go at once through DestroyImmediate rather than at frame end.
    /// </summary>
    private void Clear()
    {
        ClearEffects();
        if (tipObject_ != null)
        {
            Destroy(tipObject_);
        }
        tipObject_ = null;

        if (brokenEffectObj_ != null)
        {
            Destroy(brokenEffectObj_);
        }
        brokenEffectObj_ = null;

        buffLoopEffectorMap_ = new Dictionary<int, EffectPlayer>();

        id_ = -1;
        traceShip_ = null;

        foreach (GameObject obj in petObjs_.Values)
        {
            DestroyImmediate(obj);
        }
        petObjs_.Clear();
    }

    /// <summary>
    /// Returns immediately; callers learn when the performance ends through IsPerformFinish.
    /// </summary>
    public void Cast(BattleEvent battleEvent)
    {
        StartCoroutine(CastImpl(battleEvent));
    }

    public void StartBattle()
    {
        traceShip_.StartBattle();
    }

    /// <summary>
    /// Applies an event's tips and HP synchronously with no effect playback, so isActing_ is raised
    /// only for the length of this call.
    /// </summary>
    public void Instance(BattleEvent battleEvent)
    {
        isActing_ = true;

        CastAttackUpdate(battleEvent);
        UpdateHp(battleEvent);

        isActing_ = false;
    }

    //BUFF安装激活和失效均为在本船身上
    public void PlayBuff(BattleEvent battleEvent)
    {
        StartCoroutine(PlayBuffImpl(battleEvent));
    }

    /// <summary>
    /// Effect configs are looked up by ship id, skill id and fast-replay flag. The one-shot buff
    /// effect, if configured, finishes before tips and HP update.
    /// </summary>
    private IEnumerator PlayBuffImpl(BattleEvent battleEvent)
    {
        isActing_ = true;

        int skillId = battleEvent.GetSkill();
        EffectConfig effectConfig = SkillEffectFactory.GetInstance()
            .GetSkillEffect(shipController_.GetShipId().ToString(), skillId, BattleManager.GetInstance().IsFast());

        if (!effectConfig.buffPlay_.IsNull())
        {
            yield return StartCoroutine(PlayOnceEffect(effectConfig.buffPlay_, 0f));
        }

        //只有改变最大血量时，会下发具体数额
        CastAttackUpdate(battleEvent);
        UpdateHp(battleEvent);

        isActing_ = false;
    }

    //沉船巨响、船本身的破碎可能在前端播放
    public void Die()
    {
        StartCoroutine(DieImpl());
    }

    /// <summary>
    /// Pets get a Die message and are dropped from the map, so a later Clear does not destroy them.
    /// Both branches start the sink effect, the failure sound, the fail animation and the death
    /// camera. They differ only in what is awaited before isActing_ clears: the camera normally,
    /// and the fail animation in the last game.
    /// </summary>
    private IEnumerator DieImpl()
    {
        isActing_ = true;
        ClearEffects();
        DestroyImmediate(shipSurf_);
        shipSurf_ = null;

        foreach (GameObject petObj in petObjs_.Values)
        {
            petObj.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
        }
        petObjs_.Clear();

        if (!BattleManager.GetInstance().IsLastGame())
        {
            StartCoroutine(DelayDieEffect(shipController_.transform));
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.ShipFail);
            StartCoroutine(animController.GameFail(shipController_.gameObject));
            yield return StartCoroutine(BattleManager.GetInstance().PlayDieCameraAnim(isDefend_));

            isActing_ = false;
        }
        else
        {
            StartCoroutine(DelayDieEffect(shipController_.transform));
            StartCoroutine(BattleManager.GetInstance().PlayDieCameraAnim(isDefend_));
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.ShipFail);

            //游戏最后一场战败，播放战船爆炸效果
            yield return StartCoroutine(animController.GameFail(shipController_.gameObject));

            isActing_ = false;
        }
    }

    /// <summary>
    /// After delayDieEffectShow seconds, builds the sink effect, using the boss variant when the
    /// ship is a boss and one exists. Only its local x is aligned with the model's; the prefab
    /// keeps its own y and z.
    /// </summary>
    private IEnumerator DelayDieEffect(Transform shipTrans)
    {
        yield return new WaitForSeconds(delayDieEffectShow);
        //播放一个沉船
        GameObject shipDieObj;
        if (shipController_.IsBoss() && BattleManager.GetInstance().GetBossDieEffect() != null)
        {
            shipDieObj = HTUtility.BuildPrefab(BattleManager.GetInstance().GetBossDieEffect(), transform);

        }
        else
        {
            shipDieObj = HTUtility.BuildPrefab(BattleManager.GetInstance().GetShipDieEffect(), transform);
        }

        Vector3 localPos = shipDieObj.transform.localPosition;

        localPos.x = shipTrans.localPosition.x;
        shipDieObj.transform.localPosition = localPos;
    }

    public void MountBuff(BattleEvent battleEvent)
    {
        StartCoroutine(MountBuffEffectImpl(battleEvent));
    }

    public void UnmountBuff(BattleEvent battleEvent)
    {
        StartCoroutine(UnmountBuffEffectImpl(battleEvent));
    }

    /// <summary>
    /// Stops route movement, removes the surf at once and then releases everything else through
    /// Clear.
    /// </summary>
    public void Destroy()
    {
        traceShip_.SetPause(true);
        if (shipSurf_ != null)
        {
            DestroyImmediate(shipSurf_);
        }
        Clear();
    }

    private IEnumerator MountBuffEffectImpl(BattleEvent battleEvent)
    {
        isActing_ = true;

        int skillId = battleEvent.GetSkill();
        EffectConfig effectConfig = SkillEffectFactory.GetInstance()
            .GetSkillEffect(shipController_.GetShipId().ToString(), skillId, BattleManager.GetInstance().IsFast());

        if (!effectConfig.buffMount_.IsNull())
        {
            yield return StartCoroutine(PlayOnceEffect(effectConfig.buffMount_, 0f));
        }
        // A loop is created only when a prefab is configured and none is active for this skill, so
        // mounting the same buff twice keeps a single loop.
        if (effectConfig.preBuffLoop_ != null && !buffLoopEffectorMap_.ContainsKey(skillId))
        {
            EffectPlayer loopEffector = PlayLoopEffect(effectConfig.preBuffLoop_);
            buffLoopEffectorMap_.Add(skillId, loopEffector);
        }

        CastAttackUpdate(battleEvent);
        UpdateHp(battleEvent);

        isActing_ = false;
    }

    private IEnumerator UnmountBuffEffectImpl(BattleEvent battleEvent)
    {
        isActing_ = true;

        int skillId = battleEvent.GetSkill();
        EffectConfig effectConfig = SkillEffectFactory.GetInstance()
            .GetSkillEffect(shipController_.GetShipId().ToString(), skillId, BattleManager.GetInstance().IsFast());

        if (!effectConfig.buffUnmount_.IsNull())
        {
            // The unmount effect starts after 1 second scaled by the replay speed ratio.
            yield return StartCoroutine(PlayOnceEffect(effectConfig.buffUnmount_, 1f));
        }

        EffectPlayer loopEffector = null;
        if (buffLoopEffectorMap_.TryGetValue(skillId, out loopEffector))
        {
            // Removes both the effect object and its component and drops the map entry, so a later
            // mount can create a new loop.
            Destroy(loopEffector.gameObject);
            Destroy(loopEffector);
            buffLoopEffectorMap_.Remove(skillId);
        }
        
        CastAttackUpdate(battleEvent);
        UpdateHp(battleEvent);

        isActing_ = false;
    }

    /// <summary>
    /// Waits delayTime times the replay ratio (delay 1 with ratio 0.5 waits 0.5 s), then plays the
    /// effect to its end before returning.
    /// </summary>
    private IEnumerator PlayOnceEffect(EffectStageContent config, float delayTime)
    {
        yield return new WaitForSeconds(delayTime * BattleManager.GetInstance().GetReplaySpeedRatio(BattleManager.GetInstance().IsFast()));

        EffectPlayer effector = EffectPlayer.Create(config, gameObject, this, null);
        yield return StartCoroutine(effector.PlayEnd());
    }

    public EffectPlayer PlayLoopEffect(GameObject preBuffLoop)
    {
        EffectPlayer effector = EffectPlayer.CreateLoopEffect(preBuffLoop, gameObject);

        return effector;
    }

    public bool IsPerformFinish()
    {
        return !isActing_;
    }

    /// <summary>
    /// Empties the skill-name tip after an event.
    /// </summary>
    public void OnEventFinish()
    {
        NGUIUtility.SetLabelText(string.Empty, tipObject_.transform);
    }

    /// <summary>
    /// The tip shows the skill's localized name. With no skill info, skill 0 shows the
    /// normal-attack text and any other id shows "skill" plus the id. A magic effect uses
    /// MagicController; otherwise, if the target is another ship, a ShotController with the event's
    /// dodge flag is used and the attack animation plays. The controller prepares, plays and is
    /// destroyed. The target then shows its tips and HP, and after 1 s times the replay ratio the
    /// tip clears.
    /// </summary>
    private IEnumerator CastImpl(BattleEvent battleEvent)
    {
        SkillInfo skillInfo = SkillManager.GetInstance()
            .GetSkillInfo(battleEvent.GetSkill(), 1);
        if (skillInfo == null)
        {
            if (battleEvent.GetSkill() == 0)
            {
                SetTipText(LanguageManager.GetInstance().GetText("skill_normal_attack_name"));
            }
            else
            {
                SetTipText("skill" + battleEvent.GetSkill());
            }
        }
        else
        {
            SetTipText(LanguageManager.GetInstance().GetText(skillInfo.GetName()));
        }

        // The manager must return a BattleShipPerformer here, or the cast throws.
        BattleShipPerformer targetShip = (BattleShipPerformer)BattleManager.GetInstance().GetShipPerformer(battleEvent.GetTarget());

        EffectConfig effectConfig = SkillEffectFactory.GetInstance()
            .GetSkillEffect(shipController_.GetShipId().ToString(), battleEvent.GetSkill(), BattleManager.GetInstance().IsFast());

        SkillEffectController skillEffectController = null;

        isActing_ = true;

        if (effectConfig.type_ == BattleEffectType.magic)
        {
            MagicController magicControl = gameObject.AddComponent<MagicController>();
            magicControl.Init(this, targetShip, effectConfig);
            skillEffectController = magicControl;
        }
        //战斗在状态切换，从轮次2来回来时，会有飞船再进入发射炮弹，此时机会产生NULL引用
        if (skillEffectController == null && targetShip != this)
        {
            ShotController shotControl = gameObject.AddComponent<ShotController>();
            shotControl.Init(this, targetShip, effectConfig);
            shotControl.SetDodge(battleEvent.IsDodge());
            skillEffectController = shotControl;

            animController.Attack();
        }

        if (skillEffectController != null)
        {
            // Turning toward the enemy is requested only when the trace ship does not need
            // rotation.
            skillEffectController.SetTurnToEnemy(!this.traceShip_.isNeedRot);
            yield return StartCoroutine(skillEffectController.Prepare());
            yield return StartCoroutine(skillEffectController.StartPlay());
            Destroy(skillEffectController);
        }

        // The target's tips and HP change only after the effect has finished playing.
        targetShip.CastAttackUpdate(battleEvent);
        targetShip.UpdateHp(battleEvent);

        yield return new WaitForSeconds(1f * BattleManager.GetInstance().GetReplaySpeedRatio(BattleManager.GetInstance().IsFast()));
        SetTipText(string.Empty);
        isActing_ = false;
    }

    /// <summary>
    /// Returns without effect when the manager has no info performer for id_. Otherwise HP is
    /// updated first so TestBroken reads the new values.
    /// </summary>
    private void UpdateHp(BattleEvent battleEvent)
    {
        BattleInfoPerformer infoPerformer = BattleManager.GetInstance().GetInfoPerformer(id_);
        if (infoPerformer == null)
        {
            return;
        }

        infoPerformer.UpdateHp(battleEvent);

        TestBroken(infoPerformer);
    }

    private void TestBroken(BattleInfoPerformer infoPerformer)
    {
        // Multiplying by 1f avoids integer division. If both HP and max are 0 the rate is NaN, the
        // comparison is false and any damage effect is removed.
        float hpRate = 1f * infoPerformer.GetHp() / (1f * infoPerformer.GetHpMax());
        if (hpRate < lowHpRate)
        {
            if (brokenEffectObj_ == null && preShipBrokenObj != null)
            {
                brokenEffectObj_ = HTUtility.BuildPrefab(preShipBrokenObj, GetRealShip());
            }
        }
        else if (brokenEffectObj_ != null)
        {
            Destroy(brokenEffectObj_);
            brokenEffectObj_ = null;
        }
    }

    /// <summary>
    /// Defenders fire from the right-side cannons, attackers from the left.
    /// </summary>
    public GameObject[] GetForts()
    {
        if (isDefend_)
            return shipController_.GetRightCannons();

        return shipController_.GetLeftCannons();
    }

    /// <summary>
    /// 生成一个血的tip显示
    /// </summary>
    /// <param name="tipText"></param>
    /// <param name="color"></param>
    public GameObject GenHpText(string tipText, Color color)
    {
        // Builds a new tip per call, tinted by color; callers pass normal or recovery colors.
        GameObject tipObj = TipController.Create(preHpTipObj, gameObject, tipOffset, tipText, isDefend_ ? defendTipSize : 0f);
        NGUIUtility.SetWidgetColor(color, tipObj.transform);

        return tipObj;
    }

    public void SetTipText(string tipText)
    {
        NGUIUtility.SetLabelText(tipText, tipObject_.transform);
    }

    /// <summary>
    /// 先把数值规则提取出来，只做对animation的先做
    /// </summary>
    /// <param name="battleEvent"></param>
    public void CastAttackUpdate(BattleEvent battleEvent)
    {
        //dodge crit
        if (battleEvent.IsDodge())
        {
            //HUD Miss
            HTUtility.BuildPrefab(preMissTipObj, transform);
        }
        else
        {
            // The event's HP change is negated, so damage becomes positive. -120 shows "120" in
            // the normal color, +50 shows "50" in the recovery color, and 0 shows nothing. A dodge
            // shows only the miss tip.
            int hurtValue = -battleEvent.GetHpHurt();
            if (hurtValue > 0)
            {
                if (battleEvent.IsCrit())
                {
                    GameObject obj = HTUtility.BuildPrefab(preCritTipObj, transform);
                    NGUIUtility.RefreshSprite(obj.GetComponent<UISprite>());
                    BattleManager.GetInstance().PlayCritShock();

                    // On a crit the number appears delayHpShow seconds later, after the crit
                    // sprite and screen shock.
                    StartCoroutine(DelayGenHpText(hurtValue));
                }
                else
                {
                    GenHpText(hurtValue.ToString(), normalTipColor);
                }
            }
            else if (hurtValue < 0)
            {
                GenHpText((-hurtValue).ToString(), recoveryTipColor);
            }
            else
            {
                return;
            }
        }
    }

    public IEnumerator DelayGenHpText(int hurtValue)
    {
        yield return new WaitForSeconds(delayHpShow);
        GenHpText(hurtValue.ToString(), normalTipColor);
    }

    public void Pause(bool isPause)
    {
        traceShip_.SetPause(isPause);
    }

    public Transform GetRealShip()
    {
        return shipController_.transform;
    }

    public string GetRealShipId()
    {
        return shipController_.GetShipId();
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public Vector3 GetVelocity()
    {
        return traceShip_.GetVelocity();
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool IsDefend()
    {
        return isDefend_;
    }

    public BattleShipAnimHandler GetAnimController()
    {
        return animController;
    }

    /// <summary>
    /// XOR of the visual side and the revert flag: a reverted battle makes an attacking ship the
    /// logical defender.
    /// </summary>
    private bool IsLogicDefend()
    {
        bool isRevert = BattleManager.GetInstance().GetBattleParams().isRevert_;
        bool isLogicDefend = isRevert ? !isDefend_ : isDefend_;
        return isLogicDefend;
    }

    /// <summary>
    /// Example: not reverted, a defending ship, last attack won → false.
    /// </summary>
    private bool IsWinForMe()
    {
        bool isWinFinal = BattleManager.GetInstance().IsLastAttackWin();
        if (IsLogicDefend())
        {
            isWinFinal = !isWinFinal;
        }
        return isWinFinal;
    }
}

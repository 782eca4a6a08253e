/*
 * Runs battle replays and starts server-side battles. DoReplay stores the BattleParams and checks
 * that its "log" array is non-empty, then starts DoReplayImpl. That coroutine waits for models to
 * load, resolves the boss, builds the ship nodes, loads the scene and routes, fetches the leader
 * banner, and plays each log entry through a BattlePlayer before OnFinishPlay opens the result or
 * prize UI. StartStoryBattle, StartStarBattle and OnNextEndSeaRequest send requests whose success
 * callbacks update progress, build BattleParams and load a BattlePlayerScene. battleParams_,
 * curScene_, story_, star_ and battlePlayer_ are shared; members that read curScene_ or
 * battlePlayer_ only work after DoReplayImpl has set them.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

//战斗管理
public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to the route names from the scene's RouteNamePair before Resources.Load in
    /// DoReplayImpl.
    /// </summary>
    public const string routeFolderPath = "WarFare/Scene/Route/";

	/// <summary>
	/// Assigned in Awake; if a second instance wakes, it replaces the first here.
	/// </summary>
	private static BattleManager instance_ = null;

    public int turnsPerTreasure = 2;
    public int delayTreasureTurns2 = 4;

    /// <summary>
    /// Seconds allowed between FetchArenaLeader sending its request and OnFetchRanks receiving the
    /// reply; with 1.5, a reply after 2 seconds hides the banner instead of filling it.
    /// </summary>
    public float maxFetchNo1Time = 1.5f;

    /// <summary>
    /// EnableStartCamera keeps startCamera active for this many seconds, then deactivates it.
    /// </summary>
    public float enableStartCameraTime = 1f;//开始动画中，进场动画开始时间
	/// <summary>
	/// A second Awake only logs a message; the static reference still moves to the newest instance.
	/// </summary>
	public void Awake() 
    {
		if (instance_ != null)
        {
            Debug.Log("Constructor twice!!!" + gameObject.name);
        }
		instance_ = this;
	}

    /// <summary>
    /// CreateScene destroys this object and replaces it with the newly instantiated scene.
    /// </summary>
    public GameObject sceneObj;
    /// <summary>
    /// BuildShipNode replaces both ship objects with fresh instances chosen by the boss.
    /// </summary>
    public GameObject attackPlayerShip;
    public GameObject defendPlayerShip;

    /// <summary>
    /// GetReplaySpeedRatio picks between these two ratios depending on fast mode.
    /// </summary>
    public float replaySpeedRatio;
    public float fastReplaySpeedRatio;
	public static BattleManager GetInstance()
    {
		return instance_;
	}
    public float GetReplaySpeedRatio(bool isFast)
    {
        return isFast ? fastReplaySpeedRatio : replaySpeedRatio;
    }
    /// <summary>
    /// BuildShipNode overwrites these three from the attack ship's BattleShipPerformer, so values
    /// set in the inspector only last until a replay starts.
    /// </summary>
    public Transform seaFollow;
    public GameObject cameraNode;
    public BoxCollider treasureArea;

    public BattleNo1BannerTex bannerTex;

    /// <summary>
    /// curScene_ is set by CreateScene, so this works only once DoReplayImpl has reached that step.
    /// </summary>
    public void PlayCritShock()
    {
        curScene_.PlayCritShock();
    }
    public GameObject preShipSurfReplace;

	// NEVER TO USE !!!
	public static void PauseGame(bool isEnable) {
		if (instance_ == null) return;
		instance_.Pause(isEnable);
	}

    /// <summary>
    /// Chooses a random point inside treasureArea's box. Example: center (0,0,0) and size (4,2,6)
    /// give local x in [-2,2], y in [-1,1], z in [-3,3]. TransformPoint then converts the point to
    /// world space, and y is forced to a fixed height, so the box's vertical extent has no effect
    /// on the result.
    /// </summary>
    private Vector3 GetTreasurePosition()
    {
        Vector3 position = treasureArea.center;
        position.x += Random.Range(-treasureArea.size.x / 2, treasureArea.size.x / 2);
        position.y += Random.Range(-treasureArea.size.y / 2, treasureArea.size.y / 2);
        position.z += Random.Range(-treasureArea.size.z / 2, treasureArea.size.z / 2);
        position = treasureArea.transform.TransformPoint(position);
        position.y = -0.165f;
        return position;
    }
    public GameObject preTreasureBoxObj;
    /// <summary>
    /// Picks a random prefab from the current scene's preTreasureObjs, so that array must be
    /// non-empty. The int Random.Range excludes its upper bound, which keeps the index valid. The
    /// spawned treasure is initialised at a random point from GetTreasurePosition.
    /// </summary>
    public BattleTreasureBehavior GeneratorTreasure(BattleTreasureInfo treasureInfo) 
    {
        GameObject prefab = curScene_.preTreasureObjs[ Random.Range(0, curScene_.preTreasureObjs.Length )  ];

		GameObject treasureObj = (GameObject) GameObject.Instantiate(prefab);
        BattleTreasureBehavior treasure = treasureObj.GetComponent<BattleTreasureBehavior>();
        treasure.Init(treasureInfo, GetTreasurePosition());

        return treasure;
    }

    /// <summary>
    /// This getter and the three below read effects from the current scene manager and need
    /// CreateScene to have run.
    /// </summary>
    public GameObject GetShipDieEffect()
    {
        var curScene = GetSceneManager();

        return curScene.shipFailEffect;
    }
    public GameObject GetBossDieEffect()
    {
        var curScene = GetSceneManager();

        return curScene.bossFailEffect;
    }
    public GameObject GetTrailEffect()
    {
        var curScene = GetSceneManager();

        return curScene.trailEffect;
    }
    public GameObject GetBossEffect()
    {
        var curScene = GetSceneManager();

        return curScene.bossEffect;
    }

    /// <summary>
    /// Wraps the scene's coroutine, so callers that yield on this wait until the camera animation
    /// finishes.
    /// </summary>
    public IEnumerator PlayDieCameraAnim(bool isDefend)
    {
        yield return StartCoroutine(curScene_.PlayDieCameraAnim(isDefend));
    }
	private BattlePlayer battlePlayer_;
    private BattleParams battleParams_;
    private BattleSceneManager curScene_;

    /// <summary>
    /// Set when the leader request is sent; OnFetchRanks compares against it for the timeout.
    /// </summary>
    private float startFetchTime_;
    /// <summary>
    /// Three cases, checked in order. If society info exists (filled by OnFetchOccupied) and the
    /// params allow it, the society banner wins. Otherwise, missing or null leader JSON hides the
    /// banner and closes the banner camera after 0.4 s. Otherwise the banner is built from the
    /// JSON. DoReplayImpl calls this right after sending the fetch, so the first call uses whatever
    /// leaderJson_ already holds; the fetch callbacks call it again.
    /// </summary>
    public void AssignLeaderInfo()
    {
        var json = battleParams_.leaderJson_;

        if (info_ != null && battleParams_.IsShowLeaderInfo())
        {
            curScene_.banner.gameObject.SetActive(true);
            bannerTex.ShotForSociety(info_.GetSocietyName(), info_.GetSocietyLogoID(), info_.IsKing());

            return;
        }

        if (json == null || json.IsNull())
        {
			curScene_.banner.gameObject.SetActive(false);
			StartCoroutine(GetInstance().bannerTex.DelayCloseCamera(0.4f));
        }
        else
        {
            curScene_.banner.gameObject.SetActive(true);
            curScene_.banner.Create(json);
        }
    }
	/// <summary>
	/// Chooses the request by battle source: arena and rob use OnFetchRanks, and story uses
	/// OnFetchOccupied with its chapter id. Any other source, and any video replay, clears
	/// leaderJson_ and hides the banner without sending a request.
	/// </summary>
	private void FetchArenaLeader()
    {
		// -1 marks that no opcode matched, which later stops the request.
		short opCode = -1;
        int chapterid = -1;
		CSharpCallbackFun callback = new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnFetchRanks));
		if (battleParams_.battleSourceType_ == BattleSourceType.arena)
		{
			opCode = 21303;
		}
        else if (battleParams_.battleSourceType_ == BattleSourceType.rob)
        {
            opCode = 21903;
        }
        else if (battleParams_.battleSourceType_ == BattleSourceType.story)
        {
            opCode = 21503;
            chapterid = battleParams_.GetChapterId();
            callback = new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnFetchOccupied));
            // A story battle without a chapter id cannot ask for an occupier, so the banner is
            // hidden here.
            if (chapterid == -1)
            {
                battleParams_.leaderJson_ = null;
                curScene_.banner.gameObject.SetActive(false);
                return;
            }
        }

		if (opCode == -1 || battleParams_.isVideo_)
        {
            battleParams_.leaderJson_ = null;
			curScene_.banner.gameObject.SetActive(false);
			return;
		}
		
        var netCommand = new SocketNetCommand(this, opCode, callback);
        // start 0 with num 1 asks for the top entry only; chapterId stays -1 for non-story
        // sources.
        netCommand.AddField("start", 0);
        netCommand.AddField("num", 1);
        netCommand.AddField("chapterId", chapterid);
        // Non-blocking and without global handling, so the replay keeps running while the request
        // is pending.
        netCommand.SetIsBlock(false);
		netCommand.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(netCommand);

        // Taken after Send, as the start time of the timeout window.
        startFetchTime_ = Time.time;
    }

    /// <summary>
    /// Only acts when the reply has a "society" object. It fills info_, which AssignLeaderInfo then
    /// prefers over leaderJson_. There is no timeout check on this path.
    /// </summary>
    private void OnFetchOccupied(MiniJson.JsonValue json)
    {
        if (!json.Get("society").IsNull())
        {
            info_ = new SocietyInfo();
            info_.Init(json.Get("society"));

            AssignLeaderInfo();
        }
    }
	/// <summary>
	/// Late replies, or replies with a missing or empty "infos" array, hide the banner. Otherwise
	/// the first entry becomes leaderJson_ and the banner is rebuilt.
	/// </summary>
	private void OnFetchRanks(MiniJson.JsonValue json)
	{
		if (Time.time - startFetchTime_ > maxFetchNo1Time)
		{
			curScene_.banner.gameObject.SetActive(false);
			Debug.Log("time is up ");
			return;
		}
		
		JsonValue ranks = json.Get("infos");
        if (ranks.IsNull() || ranks.GetLength() <= 0)
        {
            curScene_.banner.gameObject.SetActive(false);
			Debug.Log("no rank info");
            return;
        }

		battleParams_.leaderJson_ = ranks.Get(0);

		AssignLeaderInfo();
	}

    // battle params
    public BattleParams GetBattleParams()
    {
        return battleParams_;
    }

    /// <summary>
    /// Only OnFetchOccupied fills this.
    /// </summary>
    SocietyInfo info_;
    private StarConfig star_;

    /// <summary>
    /// Closes all UI, then opens one result screen. The checks run in order, so treasure wins over
    /// star, then GVG, then endless sea, with the ordinary prize as the fallback.
    /// </summary>
    protected void OnFinishPlay()
    {
        UIManager.GetInstance().CloseAllUI();
        
        if (battleParams_.IsTreasure())
        {
            OnShowTreasureBox();
           
        }
        else if (battleParams_.IsInStar())
        {
            Debug.Log("instar");
            OpenStarWarPrize();
        }
        else if (battleParams_.IsInGVG())
        {
            Debug.Log("ingvg");
            OpenGVGWarPrize();
        }
        else if (battleParams_.IsInEndlessSea())
        {
            Debug.Log("inendlesssea");
            EndlessSeaPrizeController.Create(battleParams_);
        }
        else
        {
            OpenWarPrize();
        }
    }

    //星盘兑换
    public void OpenStarWarPrize()
    {
       StarWarPrizeController.Create(battleParams_);
    }
    /// <summary>
    /// Only a won battle that is not a video shows the treasure box. Its finish callback then opens
    /// the ordinary prize, so both screens appear in sequence. Every other case goes straight to
    /// the prize.
    /// </summary>
    public void OnShowTreasureBox()
    {
        if (battleParams_.isWin_ && !battleParams_.isVideo_)
        {
            var reward = new RewardInfo();
            reward.Init(battleParams_.battleData_);

            WarTreasureBoxPanel wtbPanel = WarTreasureBoxPanel.Create(preTreasureBoxObj, reward);
            wtbPanel.SetFinishCallback(OpenWarPrize);
           
        }
        else
        {
            OpenWarPrize();
            
        }

    }
    private void OpenGVGWarPrize()
    {
        var reward = new RewardInfo();
        reward.Init(battleParams_.battleData_);

        GVGWarPrizeController.Create(battleParams_, reward);
    }
    private void OpenWarPrize()
    {
        var reward = new RewardInfo();
        reward.Init(battleParams_.battleData_);

        WarPrizeController.Create(battleParams_, reward);
    }
    /// <summary>
    /// Started at the top of DoReplayImpl without being awaited, so it runs alongside the model
    /// wait and scene setup.
    /// </summary>
    private IEnumerator EnableStartCamera()
    {
        startCamera.gameObject.SetActive(true);
        yield return new WaitForSeconds(enableStartCameraTime);
        startCamera.gameObject.SetActive(false);
    }

    public Camera startCamera;
    /// <summary>
    /// Story, elite story and star are cached from the params before the logs are checked, so they
    /// are updated even when this returns false. false means "log" is not an array or is empty, and
    /// then no replay starts.
    /// </summary>
    public bool DoReplay(BattleParams battleParams)
 	{
        battleParams_ = battleParams;
        story_ = battleParams_.GetStory();
        eliteStory_ = battleParams_.GetEliteStory();
        star_ = battleParams_.GetStar();

		var battleLogs = GetBattleLogs();
		if (!battleLogs.IsArray() || battleLogs.GetLength() <= 0)
        {
            return false;
        }

        StartCoroutine(DoReplayImpl());
        return true;
	}

    /// <summary>
    /// The order matters. The boss must be known before the ship nodes and scene are chosen, and
    /// the scene must exist before the banner calls touch curScene_.banner.
    /// </summary>
    public IEnumerator DoReplayImpl()
    {   
        StartCoroutine(EnableStartCamera());
        // Yielding a plain value waits one frame, so this polls every frame until models are
        // loaded.
        while (!GameManager.IsModelFinished())
        {
            yield return 2;
        }

        // HandleBoss writes the boss into battleParams_, which BuildShipNode and CreateScene both
        // read.
        HandleBoss();
        BuildShipNode();

        // Sets curScene_ and returns the route asset names for both sides.
        var routePair = CreateScene();

        Debug.Log("defendRoutePath_" + routeFolderPath + routePair.defendRoutePath_);
        GameObject defendRouteObj = (GameObject)Instantiate(Resources.Load(routeFolderPath + routePair.defendRoutePath_));
        RouteInScene defendRoute = defendRouteObj.GetComponent<RouteInScene>();

        GameObject attackRouteObj = (GameObject)Instantiate(Resources.Load(routeFolderPath + routePair.attackRoutePath_));
        RouteInScene attackRoute = attackRouteObj.GetComponent<RouteInScene>();

        FetchArenaLeader();
        AssignLeaderInfo();

        // True only while the first log entry plays; it is cleared after the first Replay
        // finishes.
        battleParams_.isFirstField_ = true;
		
		var battleLogs = GetBattleLogs();
        // Icons come from the first log entry only and serve the whole multi-entry replay.
        var iconsJson = battleLogs.Get(0).Get("icons");
        battlePlayer_ = BattlePlayer.Create(attackRoute, defendRoute, iconsJson);
		
		for (int index = 0; index < battleLogs.GetLength(); ++ index)
        {
			var battleLog = battleLogs.Get(index);
			battlePlayer_.StartGame(battleLog);

            // Set before Replay runs, so code running during the final entry can already see it is
            // last.
            if (index == battleLogs.GetLength() - 1)
            {
                battleParams_.isLastGame_ = true;
            }

			yield return StartCoroutine(battlePlayer_.Replay());
			battleParams_.isFirstField_ = false;

            // An isWin value greater than 0 counts as an attack win; GetNextStoryId-style checks
            // read this later through IsLastAttackWin.
            battleParams_.isLastAttackWin_ = battleLog.Get("isWin").GetInt() > 0 ? true : false;

			// An external SetIsOver(true) stops the loop after the current entry, and the
			// remaining entries are skipped.
			if (GetInstance().IsOver())
            {
				break;
			}
		}
		
		// Clearing the reference makes Pause a no-op once the replay is over.
		battlePlayer_.End();
		battlePlayer_ = null;
		
        OnFinishPlay();
    }

	public void Pause(bool isEnable) {
		if (battlePlayer_ != null) {
			battlePlayer_.OnPause(isEnable);
		}
	}

    /// <summary>
    /// Marks the params as a video, so FetchArenaLeader sends nothing and OnShowTreasureBox skips
    /// the box. It then restarts DoReplayImpl directly, without DoReplay's log check.
    /// </summary>
    public void ReplayAgain()
    {
        battleParams_.isVideo_ = true;
        battleParams_.NewBattle();

        StartCoroutine(DoReplayImpl());
    }

	/// <summary>
	/// The "log" field of the battle data; DoReplay requires it to be a non-empty array.
	/// </summary>
	public JsonValue GetBattleLogs() {
		return battleParams_.battleData_.Get("log");
	}
	
    /// <summary>
    /// Destroys the previous scene object, instantiates the scene the factory picks for the current
    /// boss, and stores its BattleSceneManager in curScene_ before returning its route pair.
    /// </summary>
    private RouteNamePair CreateScene()
    {
        var gameObject = sceneObj;
        DestroyObject(gameObject);

        var factoryItemPair = BattleSceneFactory.GetInstance().GetArenaBattleScene(battleParams_.GetBoss());
        gameObject = (GameObject)GameObject.Instantiate(Resources.Load(factoryItemPair.modelPath));
        curScene_ = gameObject.GetComponent<BattleSceneManager>();
        sceneObj = gameObject;

        return curScene_.routePath;
    }

    /// <summary>
    /// isOver_ is set from outside and checked after each log entry in DoReplayImpl.
    /// </summary>
    private bool isPass_;
    private bool isOver_;
    private Story story_;
    private EliteStory eliteStory_;
    public void SetIsPass(bool isPass)
    {
        isPass_ = isPass;
    }

    public bool IsPass()
    {
        return isPass_;
    }

    public void SetIsOver(bool isOver)
    {
        isOver_ = isOver;
    }

    public bool IsOver()
    {
        return isOver_;
    }

    public bool IsFirstField()
    {
        return battleParams_.isFirstField_;
    }

    public bool IsLastAttackWin()
    {
        return battleParams_.isLastAttackWin_;
    }

    public bool IsLastGame()
    {
        return battleParams_.isLastGame_;
    }

    public BattleSceneManager GetSceneManager()
    {
        return curScene_;
    }

    /// <summary>
    /// Builds the result title from the battle source. A pure story id splits into chapter and
    /// index; for example, 1203 gives "12-3". Elite and occupy prompts divide the chapter id by
    /// 100. Any other source gives an empty string. A running pure guide replaces every prompt.
    /// </summary>
    public string GetFormatPrompt()
    {
        string prompt = string.Empty;
        BattleParams battleParams = BattleManager.GetInstance().GetBattleParams();
        BattleSourceType battleType = battleParams.GetBattleType();
        switch (battleType)
        {
            case BattleSourceType.story:
                if (battleParams.IsInPureStory())
                {
                    int storyId = BattleManager.GetInstance().GetStory().GetStoryId();
                    int chapterId = storyId / 100;
                    int storyIndex = storyId % 100;
                    prompt = string.Format("{0}-{1}", chapterId, storyIndex);
                }
                else
                {
                    int chapterId = BattleManager.GetInstance().GetEliteStory().GetChapterId();

                    prompt = string.Format(LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_elite"), chapterId / 100);
                }
                break;
            case BattleSourceType.rob:
                prompt = LanguageManager.GetInstance().GetText("dialog_rob_title");
                break;
            case BattleSourceType.arena:
                prompt = LanguageManager.GetInstance().GetText("basic_panel_battle_title");
                break;
            case BattleSourceType.occupy:
            case BattleSourceType.occupyVideo:
                string formatText = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_occupy");
                prompt = string.Format(formatText, SocietyManager.GetInstance().GetOccupyChapterId() / 100);
                break;
            case BattleSourceType.friend:
                prompt = LanguageManager.GetInstance().GetText("dialog_button_fight_friend");
                break;
            case BattleSourceType.treasure:
                prompt = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_treasure");
                break;
			
			case BattleSourceType.star:
                // The star id gives both a sign, whose name is looked up as text, and an index,
                // formatted as "sign-index".
                var signText = LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(GlobalConfig.CalSignId(star_.GetStarId())));
                int index = GlobalConfig.CalStarIndex(star_.GetStarId());
                prompt = string.Format("{0}-{1}", signText, index);
                break;
            case BattleSourceType.budoChallenge:
                prompt = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_budoChallenge");
                break;
            case BattleSourceType.budoMyGameLog:
                prompt = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_mygamelog");
                break;
            case BattleSourceType.gvgLog:
                prompt = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_gvglog");
                break;
            case BattleSourceType.endSea:
                prompt = string.Format(LanguageManager.GetInstance().GetText("endless_sea_cur_floor"), EndlessSeaManager.GetInstance().GetCurFloor());
                break;
            default:
                break;
        }

        // Runs after the switch, so the guide text overrides whatever case matched.
        if (GuideManager.GetInstance().IsPureWorking())
        {
            prompt = LanguageManager.GetInstance().GetText("dialog_battle_result_prompt_guide");
        }
        return prompt;
    }

    /// <summary>
    /// For a pure story in the player's current chapter, this is true when the fought story
    /// directly precedes the player's story; for example, 1203 against 1204. In another chapter,
    /// ignoreChpter forces false; otherwise it is true when the player's story is the first in the
    /// player's chapter. Non-story battles give false.
    /// </summary>
    public bool IsLastBattleFightStory(bool ignoreChpter)
    {
        if (battleParams_.IsInPureStory())
        {
            if (story_.GetChapterId() == PlayerInfo.GetInstance().GetChapterId())
            {
                return story_.GetStoryId() + 1 == PlayerInfo.GetInstance().GetStoryId() ? true : false;
            }
            else
            {
                if (ignoreChpter)
                {
                    return false;
                }
                var chapterDataList = TranscriptManager.GetInstance().GetStories(PlayerInfo.GetInstance().GetChapterId());
                var chapterData = chapterDataList[0];
                return chapterData.GetStoryId() == PlayerInfo.GetInstance().GetStoryId() ? true : false;
            }
        }

        return false;
    }

    /// <summary>
    /// Normally just reports whether this is a pure story. With ignoreChpter it returns false when
    /// all of these hold: the fought story is the last of its chapter, the last attack won, and the
    /// player's story equals the next fight story id and does not exceed the end id.
    /// </summary>
    public bool IsLastBattleInStory(bool ignoreChpter)
    {
        if (ignoreChpter && battleParams_.IsInPureStory())
        {
            var chapterDataList = TranscriptManager.GetInstance().GetStories(story_.GetChapterId());
            if (chapterDataList != null)
            {
                var chapterData = chapterDataList[chapterDataList.Count - 1];
                if (story_.GetStoryId() == chapterData.GetStoryId() &&
                    IsLastAttackWin() &&
                    PlayerInfo.GetInstance().GetStoryId() == GetNextFightStoryId() &&
                    PlayerInfo.GetInstance().GetStoryId() <= GetEndStoryId())
                {
                    return false;
                }
            }
        }

        return battleParams_.IsInPureStory();
    }

    /// <summary>
    /// Inside a chapter the next id is simply +1; for example, 1203 gives 1204. From the last story
    /// of a chapter it takes the first story of the chapter that follows in GetChapters'
    /// enumeration order. With no following chapter, or no story list, it falls back to
    /// GetNextFightStoryId.
    /// </summary>
    public int GetNextStoryId()
    {
        var chapterDataList = TranscriptManager.GetInstance().GetStories(story_.GetChapterId());
        if (chapterDataList != null)
        {
            var chapterData = chapterDataList[chapterDataList.Count - 1];
            if (story_.GetStoryId() == chapterData.GetStoryId())
            {
                var chapters = TranscriptManager.GetInstance().GetChapters();
                var found = false;
                foreach (var pair in chapters)
                {
                    if (found)
                    {
                        if (chapters.ContainsKey(pair.Key))
                        {
                            var nextChapterData = chapters[pair.Key];
                            return TranscriptManager.GetInstance().GetStories(nextChapterData.GetChapterId())[0].GetStoryId();
                        }
                    }
                    if (pair.Value.GetChapterId() == story_.GetChapterId())
                    {
                        found = true;
                    }
                }
            }
            else
            {
                return story_.GetStoryId() + 1;
            }
        }

        return GetNextFightStoryId();
    }
    /// <summary>
    /// Returns false only when the last attack won and the current floor is at or below the end id;
    /// every other case counts as still battling.
    /// </summary>
    public bool IsLastBattleInEndlessSea()
    {
        bool isBattle = true;
        if (IsLastAttackWin() &&                          
            EndlessSeaManager.GetInstance().GetCurFloor() <= EndlessSeaManager.GetInstance().GetEndSeaEndId())
        {
            isBattle = false;
        }
        return isBattle;
    }

    /// <summary>
    /// Caps the player's progress at the final story id; for example, with player 1305 and end
    /// 1210, this gives 1210.
    /// </summary>
    public int GetNextFightStoryId()
    {
        return Mathf.Min(PlayerInfo.GetInstance().GetStoryId(), GetEndStoryId());
    }

    public int GetEndStoryId()
    {
        return TranscriptManager.GetInstance().GetEndStoryId();
    }

    public bool IsEndStory()
    {
        return story_.GetStoryId() == GetEndStoryId();
    }

    public Story GetStory()
    {
        return story_;
    }

    public EliteStory GetEliteStory()
    {
        return eliteStory_;
    }

    public void SetStory(Story story)
    {
        story_ = story;
    }

    public void SetStar(StarConfig star)
    {
        star_ = star;
    }

    public StarConfig GetStar()
    {
        return star_;
    }

    public bool IsEndStar()
    {
        return star_.GetStarId() == GetEndStarId();
    }

    public int GetEndStarId()
    {
        return DivineManager.GetInstance().GetEndStarId();
    }

	public int GetNextFightStarId()
    {
        return Mathf.Min(PlayerInfo.GetInstance().GetStarId(), GetEndStarId());
    }

	/// <summary>
	/// Compares star indexes from CalStarIndex, not star ids, so any star sharing the end star's
	/// index counts as the last one when isLast is set and the battle is a star battle.
	/// </summary>
	public bool IsLastBattleInStar(bool isLast)
	{
		if (isLast && battleParams_.IsInStar())
		{
            Debug.Log("isLastBattleInstar" + star_.GetStarId());
            int endSignIndex =  GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId());
            Debug.Log("isLastBattleInstar" + endSignIndex);
            if (GlobalConfig.CalStarIndex(star_.GetStarId()) == endSignIndex)
            {
                return true;
            }
		}
		return false;
	}

    /// <summary>
    /// Mirrors GetNextStoryId for star maps: +1 inside a sign, the first star of the next
    /// enumerated sign after the last star, and GetNextFightStarId as the fallback.
    /// </summary>
    public int GetNextStarId()
    {
        var starDataList = DivineManager.GetInstance().GetStars(star_.GetSignId());
        if (starDataList != null)
        {
            var starData = starDataList[starDataList.Count - 1];
            if (star_.GetStarId() == starData.GetStarId())
            {
                var signs = DivineManager.GetInstance().GetSigns();
                var found = false;
                foreach (var pair in signs)
                {
                    if (found)
                    {
                        if (signs.ContainsKey(pair.Key))
                        {
                            var nextSignData = signs[pair.Key];
                            return DivineManager.GetInstance().GetStars(nextSignData.GetSignId())[0].GetStarId();
                        }
                    }
                    if (pair.Value.GetSignId() == star_.GetSignId())
                    {
                        found = true;
                    }
                }
            }
            else
            {
                return star_.GetStarId() + 1;
            }
        }

        return GetNextFightStarId();
    }

    /// <summary>
    /// This and the following forwards need battlePlayer_, which exists only between
    /// BattlePlayer.Create and End in DoReplayImpl.
    /// </summary>
    public bool IsFast()
    {
        return battlePlayer_.IsFast();
    }

    public bool IsPlayerFinish()
    {
        return battlePlayer_.IsFinish();
    }

    public BattlePerformer GetShipPerformer(int id)
    {
        return battlePlayer_.GetShipPerformer(id);
    }

    public BattleInfoPerformer GetInfoPerformer(int id)
    {
        return battlePlayer_.GetInfoPerformer(id);
    }

    public BattleInfoPerformer GetInfoPerformer(bool isDefend)
    {
        return battlePlayer_.GetInfoPerformer(isDefend);
    }

    /// <summary>
    /// Returns true once the request is sent, not when the battle is won. Too little physical power
    /// opens the buy dialog instead, and a scene load in progress blocks the request. story_ is
    /// stored first because both callbacks read it.
    /// </summary>
    public bool StartStoryBattle(Story story)
    {
        if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(story.GetCostPhysicalPower()))
        {
            GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
            return false;
        }

        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            return false;
        }

        if (!GuideManager.GetInstance().IsWorking())
        {
            // Outside the guide, the story page for this chapter is prepared before the battle.
            SessionManager.GetInstance().SetStoryPage(GUIHelpManager.GetInstance().CreateStory(story.GetChapterId()));
        }

        story_ = story;

        var command = new SocketNetCommand(this, 21500, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnStorySuccess)), new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnStoryFail)));
        var gpIds = MiniJson.JsonValue.Array();
        // gpIds is an array holding only the local user id.
        gpIds.Add(PlayerInfo.GetInstance().GetUserId());
        command.AddField("gpIds", gpIds);
        command.AddField("storyId", story.GetStoryId());
        SocketManager.GetInstance().Send(command);

        return true;
    }

    /// <summary>
    /// Applies the physical power the server returns, and on a win unlocks progress. A boss win
    /// opens the next chapter and resets the story page when no guide runs; any other win opens the
    /// next story. Rewards are applied before the battle scene loads.
    /// </summary>
    private void OnStorySuccess(MiniJson.JsonValue json)
    {
        PlayerInfo.GetInstance().SetPhysicalPower(json.Get("pp").GetInt());

        var battleParams = new BattleParams(BattleSourceType.story, json);
        battleParams.SetStory(story_);
        battleParams.GetRoundCount(BattleSourceType.story);

        bool isWin = json.Get("isWin").GetInt() > 0 ? true : false;
        if (isWin)
        {
            if (story_.IsBoss())
            {
                var chapter = TranscriptManager.GetInstance().GetChapter(story_.GetChapterId());
                if (TranscriptManager.GetInstance().OpenNextChapter(chapter) && !GuideManager.GetInstance().IsWorking())
                {
                    SessionManager.GetInstance().SetStoryPage(GUIHelpManager.GetInstance().CreateStory(-1));
                }
                TaskManager.GetInstance().ProcessTranscriptTask();
            }
            else
            {
                TranscriptManager.GetInstance().OpenNextStory(story_);
            }
        }

        var reward = NetUtility.ProcessCurrency(json);
        PlayerInfo.GetInstance().ReceiveRewardForTranscript(reward);

        var enemy = story_.GetLastEnemy();

        var battlePlayerScene = BattlePlayerScene.Create(battleParams);
        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }

    /// <summary>
    /// Reads the boss name from the first log entry's defending ship; when that field is null, the
    /// boss in battleParams_ is left unchanged.
    /// </summary>
    private void HandleBoss()
    {
        var battleData = GetBattleLogs();
        JsonValue defendData = battleData.Get(0).Get("defend");
        JsonValue defendShip = defendData.Get("ship");

        if (defendShip.Get("boss").IsNull())
        {
            return;
        }

        battleParams_.SetBoss(defendShip.Get("boss").GetString());
    }

    /// <summary>
    /// Only status 1010 shows a tip here; other failure codes show nothing from this handler.
    /// </summary>
    private void OnStoryFail(MiniJson.JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        if (code == 1010)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
        }
    }

    /// <summary>
    /// Each new ship is instantiated before the old one is destroyed. DestroyImmediate removes the
    /// old object at once, so the next steps already find only the new one. The anchors are then
    /// copied from the new attack ship, so treasure positions and the camera follow it.
    /// </summary>
    private void BuildShipNode()
    {
        var boss = battleParams_.GetBoss();
        GameObject enemy = (GameObject)Instantiate(BattleSceneFactory.GetInstance().GetEnemyNode(boss));
        DestroyImmediate(defendPlayerShip);
        defendPlayerShip = enemy;

        GameObject attackPlayer = (GameObject)Instantiate(BattleSceneFactory.GetInstance().GetMyShipNode(boss));
        DestroyImmediate(attackPlayerShip);
        attackPlayerShip = attackPlayer;

        var shipPerformer = attackPlayerShip.GetComponent<BattleShipPerformer>();
        this.seaFollow = shipPerformer.seaFollow;
        cameraNode = shipPerformer.cameraNode;
        treasureArea = shipPerformer.treasureArea;
    }

    /// <summary>
    /// Unlike StartStoryBattle, this has no physical power check and no failure callback; star_ is
    /// stored for OnStarSuccess.
    /// </summary>
    public bool StartStarBattle(StarConfig star)
    {
        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            return false;
        }

        star_ = star;

        var command = new SocketNetCommand(this, 23800, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnStarSuccess)));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("starId", star.GetStarId());

        SocketManager.GetInstance().Send(command);

        return true;
    }

    /// <summary>
    /// A win here means isWin is exactly 1. A boss win opens the next sign and any other win opens
    /// the next star, before rewards are applied and the scene loads.
    /// </summary>
    private void OnStarSuccess(MiniJson.JsonValue json)
    {
        bool isWin = false;
        if (json.Get("isWin").GetInt() == 1)
        {
            isWin = true;
        }

        if (isWin)
        {
            if (star_.IsBoss())
            {
                var sign = DivineManager.GetInstance().GetSign(star_.GetSignId());
                DivineManager.GetInstance().OpenNextSign(sign);
            }
            else
            {
                DivineManager.GetInstance().OpenNextStar(star_);
            }
        }

        var reward = NetUtility.ProcessCurrency(json);

        PlayerInfo.GetInstance().ReceiveRewardForTranscript(reward);

        var enemy = star_.GetLastEnemy();

        var battleParams = new BattleParams(BattleSourceType.star, json);
        battleParams.SetStar(star_);

        var battlePlayerScene = BattlePlayerScene.Create(battleParams);
        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }
    /// <summary>
    /// A relive count of -1 shows the tip and sends no request; otherwise it asks for the next
    /// floor.
    /// </summary>
    public void OnNextEndSeaRequest()
    {
        if (EndlessSeaManager.GetInstance().GetReliveNum() == -1)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
            return;
        }
        var cmd = new SocketNetCommand(29002, new SystemDelegate.NetDelegate(OnReqSuccess), new SystemDelegate.NetDelegate(OnReqFail));
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("seaId", EndlessSeaManager.GetInstance().GetNextSeaFloor());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// The returned seaId becomes the next floor and the current floor is set one lower; for
    /// example, seaId 8 sets next 8 and current 7. After a win, the pass flag records whether that
    /// floor is the end. The round count is stored on the params before the scene loads.
    /// </summary>
    private void OnReqSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData);

        int curSeaFloor = jsonData.Get("seaId").GetInt();
        EndlessSeaManager.GetInstance().SetNextSeaFloor(curSeaFloor);
        EndlessSeaManager.GetInstance().SetCurFloor(curSeaFloor - 1);
        bool isWin = jsonData.Get("isWin").GetInt() > 0 ? true : false;
        if (isWin)
        {
            bool isLast = EndlessSeaManager.GetInstance().IsEndId();
            EndlessSeaManager.GetInstance().SetIsPass(isLast);
        }
        

        BattleParams battleParams = new BattleParams(BattleSourceType.endSea, jsonData);
        int roundCount = battleParams.GetRoundCount(BattleSourceType.endSea);
        battleParams.SetRoundCount(roundCount);

        var battlePlayerScene = BattlePlayerScene.Create(battleParams);
        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }
    /// <summary>
    /// Only status 5005 shows a tip, using the same text as the local relive check.
    /// </summary>
    private void OnReqFail(JsonValue jsonData)
    {
        int code = NetUtility.GetStatusCode(jsonData);
        if (code == 5005)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
        }
    }
}

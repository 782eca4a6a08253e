/*
 * Drives the endless sea panel, where the player sees their boosted stats and skills, the current
 * floor's rewards and the ship or boss to fight. Create instantiates the prefab and runs Init. The
 * UIComponent "NextFrame" event wired in Awake then sends the initial server request, and SetData
 * fills the view from the reply. Server replies are copied into the EndlessSeaManager singleton,
 * and most UI refreshes read back from it rather than from this class's fields. Button handlers
 * send numbered socket commands, and their success callbacks update the manager before redrawing.
 * Update keeps a cooldown countdown label running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using MiniJson;

public class EndlessSeaController : MonoBehaviour {
	/// <summary>
	/// Resources path of the panel prefab; Create instantiates it, so the prefab must carry an
	/// EndlessSeaController and a UIComponent.
	/// </summary>
	private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaPanel";
	/// <summary>
	/// Appends a colon to each localized attribute name, e.g. "HP" becomes "HP:".
	/// </summary>
	private static string LABEL_FORMAT = "{0}:";

	/// <summary>
	/// Slide animations for the two side panels; OnShowProp and OnShipClick only start one when
	/// IsFinish reports the previous one is done.
	/// </summary>
	public PropBarAnimation btnLeftAnimation_;
	public PropBarAnimation btnRightAnimation_;

	public Transform titleTrans;
	public Transform resetCountTrans;
	public Transform resetTrans;
	public Transform attributeTitleTrans;
	public Transform inspriteTrans;
	/// <summary>
	/// Skill icon slots, filled by position in the order selectedSkills_ yields its values.
	/// </summary>
	public Transform[] skillsTrans;
	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	public Transform hitLabelTrans;
	public Transform hitTrans;
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;
	public Transform criLabelTrans;
	public Transform criTrans;
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;
	public UITable uiTable;

	public GameObject rightSideObj;
	public Transform curFloorTitleTrans; 
	public Transform myRecordTrans; 
	public Transform rankTrans; 
	public Transform firstPassTwiceTrans; 
	public Transform curFloorRewardTrans; 
	public Transform totalRewardTrans; 
	public Transform getRewardTrans; 
	public Transform startBattleTrans; 
	public Transform skipTrans; 
	public Transform skipRemainTrans; 
	public Transform remainReliveTrans;
	/// <summary>
	/// Slots for the current floor's reward icons; InitCurReward chooses which index each item
	/// lands in.
	/// </summary>
	public GameObject[] rewardObj;
	public UIGrid uiGrid;
	public Camera shipCamera; 
	public UIShipContainer shipObj;
	public UIShipContainer bossObj;
	/// <summary>
	/// Common parent of the ship and boss containers; InitShip tweens this object in from far along
	/// z.
	/// </summary>
	public GameObject shipOrBossObj;
	public GameObject surfObj;
	public GameObject bossSurfObj;
	public Renderer cloudRenderer;
	public Material cloudNightMat;
	public Color nightBgColor;

	/// <summary>
	/// Seat-to-skill map read from PlayerInfo in RefreshLeftSideUI; OnShowSkill looks skills up by
	/// seat here.
	/// </summary>
	private Dictionary<int, int> selectedSkills_;
	/// <summary>
	/// Local copy of the stat multiplier; RefreshLeftSideUI reloads it from the manager, and
	/// OnSpriteSuccess adds to it.
	/// </summary>
	private float addRate;
	private bool isInsprite;
	private JsonValue totalRewardInfo;
	private long endlessRecoverTime;
	private int endlessRecoverCount;
	/// <summary>
	/// True while a cooldown is running and the countdown label should show; it decides which text
	/// SetState puts on the skip button.
	/// </summary>
	private bool isShowTime_;
	/// <summary>
	/// Set only when the ship's fly-in tween completes; OnShipClick ignores clicks until then.
	/// </summary>
	private bool isShipMoveOver_;
	/// <summary>
	/// The ship or boss instance currently shown, kept so ResetShip can destroy it before building
	/// the next one.
	/// </summary>
	private ShipBehaviour rightShipBeh;

	/// <summary>
	/// Tracks whether the left property panel is expanded; each forward animation collapses it and
	/// each revert opens it again.
	/// </summary>
	private bool isLeftOpen_ = true;
	private int myRecordNum = -1;                        //个人历史纪录
	private int resetNum = -1;                                //重置次数
	private int reliveNum = -1;                               //重生次数 -2则表示无限
	private int curFloor = -1;                              //当前层数
	private int availableBuyCount = -1;                       //剩余可购买次数

	/// <summary>
	/// Awake runs during Instantiate, so the NextFrame listener is already registered before Init
	/// sets labels and the UI mode.
	/// </summary>
	public static EndlessSeaController Create() {
		GameObject controllerObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		EndlessSeaController controller = controllerObj.GetComponent<EndlessSeaController>();
		controller.Init();
		return controller;
	}

	private UIComponent component_ = null;
    /// <summary>
    /// Registers NextFrame under this instance's id, so the init request goes out when the
    /// UIComponent raises that event.
    /// </summary>
    void Awake()
    {
        component_ = this.gameObject.GetComponent<UIComponent>();
        component_.AddEventListener("NextFrame", NextFrame,this.GetInstanceID().ToString());
    }

    /// <summary>
    /// Turns off the 3D camera and the other screens while the panel is open; OnClose turns the
    /// screens back on.
    /// </summary>
    private void Init()
    {
        UIManager.GetInstance().Enable3DCamera(false);
        UIManager.GetInstance().EnableScreens(false);
        UIManager.GetInstance().HideMaskLayer();
		// 初始化界面
		addRate = EndlessSeaManager.GetInstance().GetAddRate();

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_attribute"), attributeTitleTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")), criLabelTrans);
		NGUIUtility.SetLabelText(string.Format (LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);
	}

	/// <summary>
	/// Each frame this redraws the cooldown countdown, and it refreshes the right side once when a
	/// running countdown reaches zero.
	/// </summary>
	void Update()
	{
		// The flag is cleared before InitRightSide and SetState run, so SetState shows the normal
		// skip text and hides the countdown label.
		if (isShowTime_ && EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() <= 0)
		{
			isShowTime_ = false;
			InitRightSide();
			SetState();
			return;
		}
		// When no cooldown remains this just clears the flag; only the branch above redraws the
		// right side.
		long curTime = GameManager.GetInstance().GetCurrentTime();
		long remainTime = EndlessSeaManager.GetInstance().GetRecoverTime() - curTime;
        if (remainTime <= 0)
        {
			isShowTime_ = false;
            return;
        }
        // The label shows minutes and zero-padded seconds: 125 seconds becomes "2:05" and 600
        // seconds becomes "10:00".
        TimeSpan ts = TimeSpan.FromSeconds(remainTime);
        string timeStr = ts.Minutes.ToString();
        if (ts.Seconds < 10)
        {
            timeStr += ":0" + ts.Seconds;
        }
        else
        {
            timeStr += ":" + ts.Seconds ;
        }
		isShowTime_ = true;
		NGUIUtility.SetLabelText(string.Format (LanguageManager.GetInstance().GetText("endless_sea_countdown_time"), timeStr), skipRemainTrans);
	}
   
	/// <summary>
	/// Fills the inspire label's placeholder with the config value divided by 10, while
	/// SetLeftPropertyData divides the same value by 1000 for the multiplier; a value of 100 gives
	/// 10 in the text and a rate of 1.1.
	/// </summary>
	private void SetInspriteTxt()
	{
		if (EndlessSeaManager.GetInstance().GetIsInsprite()) 
		{
			NGUIUtility.SetLabelText(string.Format (LanguageManager.GetInstance().GetText("endless_sea_had_insprite_add"),GlobalConfigManager.EncourageSeaBattleProp/10), inspriteTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format (LanguageManager.GetInstance().GetText("endless_sea_not_insprite_click"),GlobalConfigManager.EncourageSeaBattleProp/10), inspriteTrans);
		}
	}

	/// <summary>
	/// Sends init request 29000 for this user; on success SetData populates the whole panel, and a
	/// failure leaves the panel as it is.
	/// </summary>
	public void NextFrame(GameObject go)
	{
        UIManager.GetInstance().HideMaskLayer();
		// 初始化请求
		SocketNetCommand cmd = new SocketNetCommand(29000, OnInitReqSuccess, OnInitReqFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnInitReqSuccess(JsonValue jsonData)
	{
		SetData(jsonData);
	}
	
	private void OnInitReqFail(JsonValue jsonData)
	{
	}

	/// <summary>
	/// Builds the enemy for the manager's current floor, using a boss when the floor has a boss id
	/// and a factory ship otherwise, each with its own surf effect.
	/// </summary>
	private void InitShip()
	{
		WarShipInfo warShipInfo = EndlessSeaManager.GetInstance ().GetWarShipInfoById (EndlessSeaManager.GetInstance ().GetCurFloor ());
		// The boss branch also calls SetBossSacle, which may move bossObj; ResetShip zeroes that
		// position first so offsets from an earlier boss do not carry over.
		if (warShipInfo.GetBossId() != string.Empty) 
		{
			NGUITools.SetActive(bossSurfObj, true);
			NGUITools.SetActive(surfObj, false);
			
			NGUITools.SetActive(shipObj.gameObject, false);
			NGUITools.SetActive(bossObj.gameObject, true);
			rightShipBeh = BossFactory.GetInstance().CreateBoss(warShipInfo.GetBossId());
			bossObj.SetShipBehaviour(rightShipBeh.transform.gameObject);
			HTUtility.ChangeLayer(bossObj.gameObject, "endlessSeaShip", true);
			SetBossSacle(warShipInfo.GetBossId());
			rightShipBeh.transform.localPosition = Vector3.zero;
		}
		else
		{
			NGUITools.SetActive(surfObj, true);
			NGUITools.SetActive(bossSurfObj, false);

			NGUITools.SetActive(shipObj.gameObject, true);
			NGUITools.SetActive(bossObj.gameObject, false);
			rightShipBeh = ShipFactory.GetInstance().BuildShip(warShipInfo,0,0,0);
			shipObj.SetShipBehaviour(rightShipBeh.transform.gameObject);
			HTUtility.ChangeLayer(shipObj.gameObject, "endlessSeaShip", true);
			rightShipBeh.transform.localPosition = Vector3.zero;
		}
		// toPos keeps the resting position before z is pushed to 1000, so the 2-second tween
		// brings the model back to where it started.
		Vector3 tempPos = shipOrBossObj.transform.localPosition;
		Vector3 toPos = tempPos;
		tempPos.z = 1000;
		shipOrBossObj.transform.localPosition = tempPos;
		HOTween.To (shipOrBossObj.transform, 2, new TweenParms().Prop ("localPosition", toPos).OnComplete (ShipMoveOver)).Play ();
	}

	private void ShipMoveOver()
	{
		isShipMoveOver_ = true;
	}

	/// <summary>
	/// Sets per-boss scale, rotation and in some cases a vertical offset; an id not listed here
	/// keeps bossObj's current scale.
	/// </summary>
	public void SetBossSacle(string bossId)
	{
		Vector3 localScale = bossObj.transform.localScale;
		switch (bossId)
		{
		case "boss1":
			localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			bossObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
			break;	
		case "boss2":
			localScale = new Vector3 (2, 2, 2);
			bossObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
			break;	
		case "boss3":
			localScale = Vector3.one;
			bossObj.transform.rotation = Quaternion.Euler (0, 260f, 0);
			bossObj.transform.localPosition = new Vector3(0f, -63f, 0f);
			break;	
		case "boss4":
			localScale = new Vector3 (10, 10, 10);
			bossObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
			bossObj.transform.localPosition = new Vector3(0f, 60f, 0f);
			break;	
		}
		bossObj.transform.localScale = localScale;
		bossObj.transform.rotation = Quaternion.Euler (0, 270f, 0);
	}	

	/// <summary>
	/// Destroys any previous enemy model before building the one for the current floor, so repeated
	/// refreshes after reset, skip or init do not stack models.
	/// </summary>
	private void ResetShip()
	{
		if (rightShipBeh != null) 
		{
			Destroy(rightShipBeh.gameObject);
			rightShipBeh = null;
		}
		bossObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		InitShip ();
	}

	/// <summary>
	/// Handles the init reply: it stores every field in the manager, then redraws all areas of the
	/// panel.
	/// </summary>
	private void SetData(JsonValue jsonData)
	{
		// The total reward is wrapped under a "rewardInfo" key before it is passed to the manager,
		// and the reset handler wraps it the same way.
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		JsonValue addResultInfo = new JsonValue();
		addResultInfo.Add("rewardInfo", totalRewardInfo);
		myRecordNum = jsonData.Get("maxSeaId").GetInt();				    							//个人历史纪录
		resetNum = jsonData.Get("resetCount").GetInt();												//重置次数
		reliveNum = jsonData.Get("reviveCount").GetInt();                     						//重生次数 -2则表示无限
		// Any value above zero counts as already inspired.
		isInsprite = jsonData.Get("isEncouraged").GetInt() > 0 ? true : false;                   	//鼓舞队伍    true鼓舞  false未鼓舞
		curFloor = jsonData.Get("curSeaId").GetInt();                            					//当前层数
		availableBuyCount = jsonData.Get("availableBuyCount").GetInt();                       		//剩余可购买次数
		endlessRecoverTime = jsonData.Get("endlessRecoverTime").GetLong();							//冷却时间
		endlessRecoverCount = jsonData.Get("endlessRecoverCount").GetInt();							//消除冷却次数

		// The manager must be updated before the refresh calls below, because they read state back
		// from it rather than from these fields.
		EndlessSeaManager.GetInstance().SetTotalRewardInfo(addResultInfo);                                        
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		EndlessSeaManager.GetInstance().SetReliveNum(reliveNum);
		EndlessSeaManager.GetInstance().SetIsInsprite(isInsprite);
		EndlessSeaManager.GetInstance().SetMyRecordNum(myRecordNum);
		EndlessSeaManager.GetInstance().SetAvailableButCount(availableBuyCount);
		EndlessSeaManager.GetInstance().SetRecoverTime(endlessRecoverTime);
		EndlessSeaManager.GetInstance().SetRecoverCount(endlessRecoverCount);
		// Turns the countdown on when the recover time is still in the future; Update turns it
		// off.
		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() > 0) 
		{
			isShowTime_ = true;
		}

		// SetLeftPropertyData runs after SetIsInsprite because it picks the multiplier from the
		// inspire flag.
		SetInspriteTxt();

		SetLeftPropertyData();
		InitRightSide();
		RefreshOtherUI();
		ResetShip ();
	}

	/// <summary>
	/// Redraws the labels, button state and reward slots on the right side; it is called after
	/// init, reset, skip, cooldown removal and countdown expiry.
	/// </summary>
	private void InitRightSide()
	{
        InitData();
		InitCurReward();
	}

	/// <summary>
	/// The floor title switches to an all-cleared message once the manager reports the sea as
	/// passed.
	/// </summary>
	private void InitData()
	{
		if (!EndlessSeaManager.GetInstance().GetIsPass())
		{
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_cur_floor_title"),EndlessSeaManager.GetInstance().GetCurFloor()), curFloorTitleTrans);
		}
        else
        {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"), curFloorTitleTrans);
        }
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_the_hightest_record"),EndlessSeaManager.GetInstance().GetMyRecordNum()), myRecordTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_rank_btn_name"), rankTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_cur_level_reward"), curFloorRewardTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_hold_reward"), totalRewardTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_get_reward"), getRewardTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_start_battle"), startBattleTrans);

		// The double-first-clear notice is hidden only when the current floor is below the
		// personal record: floor 8 with record 10 hides it, and floor 10 shows it.
		if (EndlessSeaManager.GetInstance().GetCurFloor () < EndlessSeaManager.GetInstance ().GetMyRecordNum ()) 
		{
			NGUITools.SetActive(firstPassTwiceTrans.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(firstPassTwiceTrans.gameObject, true);
			NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("endless_sea_first_pass_reward_twice"), firstPassTwiceTrans);	
		}
		// A relive count of -2 is shown as 0; OnInsprite and OnShipClick also refuse to proceed
		// with that value.
		NGUIUtility.SetLabelText (string.Format(LanguageManager.GetInstance ().GetText ("endless_sea_remain_relive_count"), EndlessSeaManager.GetInstance().GetReliveNum()), remainReliveTrans);	
		if (EndlessSeaManager.GetInstance().GetReliveNum() == -2)
		{
			NGUIUtility.SetLabelText (string.Format(LanguageManager.GetInstance ().GetText ("endless_sea_remain_relive_count"), 0), remainReliveTrans);	
		}

		SetState ();
	}

	/// <summary>
	/// The skip button is labelled for cooldown removal while isShowTime_ is set, and for a sweep
	/// of NormalNumOfEndlessSea floors otherwise.
	/// </summary>
	private void SetState()
	{
		if (isShowTime_)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_remove_cool"), skipTrans);
			NGUITools.SetActive(skipRemainTrans.gameObject, true);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format (LanguageManager.GetInstance().GetText("endless_sea_on_skip"), GlobalConfigManager.NormalNumOfEndlessSea), skipTrans);
			NGUITools.SetActive(skipRemainTrans.gameObject, false);
		}
	}

	/// <summary>
	/// Places the current floor's reward items, plus a coin item when the floor grants coins, into
	/// the rewardObj slots; nothing is placed once the sea is passed.
	/// </summary>
	private void InitCurReward()
	{
		EndlessSeaInfo info = EndlessSeaManager.GetInstance().GetDataById(EndlessSeaManager.GetInstance().GetCurFloor());
		if (EndlessSeaManager.GetInstance ().GetIsPass ()) 
		{
			return;
		}
		// The coin item is added to the list returned by GetItems and taken back out of the same
		// list after the slots are filled.
		RewardInfo rewardInfo = info.GetRewardInfo();
		List<KnapsackItem> rewardItems = new List<KnapsackItem>();
		rewardItems = rewardInfo.GetItems();
		KnapsackItem coinItem = null;     
		if (info.GetAddCoin() > 0)
		{
			coinItem = KnapsackItem.Create(KnapsackType.Coin, info.GetAddCoin());
			rewardItems.Add(coinItem);
		}
		// GetCurRewardLength returns start + count, so the loop runs count times; with 3 items, i
		// goes 2, 3, 4 while j goes 0, 1, 2, putting item j into slot Count-1+j.
		int length = GetCurRewardLength(rewardItems.Count - 1, rewardItems.Count);
		ResetCurRewardItems ();
		int j = 0;
		for (int i = rewardItems.Count - 1; i < length; i++)
		{

			StoryRewardController reward = StoryRewardController.Create (rewardItems[j]);
			NGUIUtility.SetParent (reward.gameObject, rewardObj [i].gameObject);

			j++;
		}
		if (coinItem != null && rewardItems.Contains (coinItem)) 
		{
			rewardItems.Remove(coinItem);
		}
	}

	/// <summary>
	/// Clears the total reward grid and refills it in a coroutine one frame later.
	/// </summary>
	private void InitTotalRewards()
	{
		ResetTotalRewardItems();
		StartCoroutine(InitTotalRewardItem());
	}

	private IEnumerator InitTotalRewardItem()
	{
		// Yielding a plain number suspends the coroutine until the next frame, after the Destroy
		// calls from ResetTotalRewardItems have taken effect.
		yield return 5;
		RewardInfo info = EndlessSeaManager.GetInstance().GetTotalRewardInfo();
		List<KnapsackItem> datas = info.GetItems();
		foreach(KnapsackItem data in datas)
		{
			StoryRewardController reward = StoryRewardController.Create (data);
			NGUIUtility.SetParent (reward.gameObject, uiGrid.gameObject);
		}
		// Asks the UIGrid to lay out the new children again.
		uiGrid.repositionNow = true;
	}

	/// <summary>
	/// Increments start once per count, giving start + count; for example, start 2 and count 3
	/// return 5, and a count of 0 or less returns start unchanged.
	/// </summary>
	private int GetCurRewardLength(int start,int count)
	{
		int length = start;
		for(int i=0; i<count; ++i)
		{
			length++;
		}
		return length;
	}


	/// <summary>
	/// Destroys every child under every reward slot so that InitCurReward starts from empty slots.
	/// </summary>
	private void ResetCurRewardItems()
	{
		for (int i = 0; i < rewardObj.Length; i++) 
		{
			foreach(Transform child in rewardObj[i].transform)
			{
				Destroy(child.gameObject);
			}
		}
	}


	private void ResetTotalRewardItems()
	{
		Transform trans = uiGrid.transform;
		// Unity defers Destroy to the end of the frame, so childCount stays fixed during this loop
		// and GetChild(i) visits each child once.
		for(int i=0; i<trans.childCount; ++i)
		{
			Transform child = trans.GetChild(i);
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Sets the manager's multiplier to 1 plus the inspire bonus in thousandths when inspired, or
	/// to 1 otherwise, then redraws the left side with it.
	/// </summary>
	private void SetLeftPropertyData()
	{
		if (EndlessSeaManager.GetInstance().GetIsInsprite()) 
		{
			// 测试数据-增加属性比例
			EndlessSeaManager.GetInstance().SetAddRate(1f + GlobalConfigManager.EncourageSeaBattleProp / 1000f);
		}
		else
		{
			// 默认-属性加成为0
			EndlessSeaManager.GetInstance().SetAddRate(1f);
		}
		RefreshLeftSideUI();
	}

	/// <summary>
	/// Redraws the skill icons and the eight stats, scaled by the current multiplier; OnCloseSkill
	/// calls it again so skill changes show up.
	/// </summary>
	private void RefreshLeftSideUI()
	{
		addRate = EndlessSeaManager.GetInstance().GetAddRate();
		selectedSkills_ = PlayerInfo.GetInstance().GetSelectedSkills();
		int i = 0;
		// Slots are filled in the dictionary's value order, so skillsTrans needs at least as many
		// entries as there are selected skills.
		foreach (int skillId in selectedSkills_.Values)
		{
			NGUITools.SetActive(skillsTrans[i].parent.gameObject, true);
			
			UISprite sprite = skillsTrans[i].GetComponent<UISprite>();
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillId), skillsTrans[i]);
			// A skill id of 0 marks an empty seat, whose slot is hidden and faded.
			if (skillId == 0)
			{
				NGUITools.SetActive(skillsTrans[i].parent.gameObject, false);
				sprite.alpha = 0.3f;
			}
			else
			{
				sprite.alpha = 1f;
			}
			i++;
		}
		uiTable.Reposition();
		
		// Each stat is the player's level base stat times addRate, truncated to an int: hp 1000 at
		// rate 1.1 shows 1100.
		BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(PlayerInfo.GetInstance().GetLevel());
		NGUIUtility.SetLabelText(((int)(battleInfo.hp_ * addRate)).ToString(), hpTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.armor_ * addRate)).ToString(), armorTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.motion_ * addRate)).ToString(), motionTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.attack_ * addRate)).ToString(), attackTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.hit_ * addRate)).ToString(), hitTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.dodge_ * addRate)).ToString(), dodgeTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.critical_ * addRate)).ToString(), criTrans);
		NGUIUtility.SetLabelText(((int)(battleInfo.tenacity_ * addRate)).ToString(), tenacityTrans);
	} 

	//init other ui
	private void RefreshOtherUI()
	{
		// While the manager reports a reset state the button reads as reset, otherwise as buy, and
		// the reset count label is updated either way.
		if (EndlessSeaManager.GetInstance().GetIsResetState()) 
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_reset_name"), resetTrans);
		}
		else 
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_buy"), resetTrans);
		}
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_reset_count_title"), EndlessSeaManager.GetInstance().GetResetNum()), resetCountTrans);
	}

	/// <summary>
	/// Opens the ranking window, which hides the mask layer through the given callback.
	/// </summary>
	public void OnRank()
	{
		EndlessSeaRankController.CreateRank(HideMaskLayer);
	}
	
	/// <summary>
	/// Shows a tip instead of the window when no total reward items are held.
	/// </summary>
	public void OnTotalReward()
	{
		if (EndlessSeaManager.GetInstance().GetTotalRewardInfo().GetItems().Count <= 0) 
		{	
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_total_reward"));
			return;
		}
        EndlessSeaTotalRewardController totalReward = EndlessSeaTotalRewardController.Create(HideMaskLayer);
	}

	/// <summary>
	/// The session page is recorded only when no guide is running; the battle request goes out
	/// either way.
	/// </summary>
	public void OnBattle()
	{
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetPage(SessionManager.Page.EndSea);
		}
		OnBattleRequest();
	}

	/// <summary>
	/// Battle request 29002 sends the current floor as seaId.
	/// </summary>
	private void OnBattleRequest()
	{
		// 点击Battle，直接开始战斗
		SocketNetCommand cmd = new SocketNetCommand(29002, OnReqSuccess, OnReqFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("seaId", EndlessSeaManager.GetInstance().GetCurFloor());
		SocketManager.GetInstance().Send(cmd);

	}

	/// <summary>
	/// After applying the currency changes, a win marks the sea passed if this was the last floor,
	/// the reply's seaId becomes the next floor, and the battle playback scene is loaded.
	/// </summary>
	private void OnReqSuccess(JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		// 返回战斗信息,与每层信息
		bool isWin = jsonData.Get("isWin").GetInt() > 0 ? true : false;
		if (isWin)
		{
			// 如果胜利
			bool isPass = EndlessSeaManager.GetInstance().IsEndId();
			EndlessSeaManager.GetInstance().SetIsPass(isPass);
		}
		int curFloor = jsonData.Get("seaId").GetInt();
		EndlessSeaManager.GetInstance().SetNextSeaFloor(curFloor);

		BattleParams battleParams = new BattleParams(BattleSourceType.endSea, jsonData);
		int roundCount = battleParams.GetRoundCount(BattleSourceType.endSea);
		battleParams.SetRoundCount(roundCount);
		BattlePlayerScene scene = BattlePlayerScene.Create(battleParams);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	/// <summary>
	/// Status 5005 reports that no revive count remains; other failure codes show nothing.
	/// </summary>
	private void OnReqFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		switch(code)
		{
		case 5005:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
			break;
		}
	}

	/// <summary>
	/// Takes the seat number from the text after the first underscore in the clicked object's name,
	/// so "skill_2" opens the skill held in seat 2.
	/// </summary>
	public void OnShowSkill(GameObject target)
	{
		// 确认Skill的ID
		try
		{
			// Any parse error, missing seat or unfilled selectedSkills_ throws inside this try,
			// and the empty catch means no skill window opens.
			string[] idStr = target.name.Split( "_".ToCharArray() );
			
			int seat = int.Parse(idStr[1]);
			int skillId = selectedSkills_[seat];
			if (skillId > 0)
			{
				UIComponent skillController = SkillManager.GetInstance().ShowSkill(skillId);
				skillController.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
            }
		}
		catch(Exception) 
		{
		}
	}

    /// <summary>
    /// Toggles the left panel, but only when its previous animation has finished, so rapid clicks
    /// cannot reverse a slide halfway through.
    /// </summary>
    public void OnShowProp()
    {
        if (btnLeftAnimation_.IsFinish())
		{
			if (isLeftOpen_)
			{
				StartCoroutine(btnLeftAnimation_.PlayAnimation());
			}
			else
			{
				StartCoroutine(btnLeftAnimation_.PlayRevertAnimation());
			}
			isLeftOpen_ = !isLeftOpen_;
		}
    }

	/// <summary>
	/// The skill window keeps the mask layer up, and closing it runs OnCloseSkill, which redraws
	/// the left side and hides the mask.
	/// </summary>
	public void OnSkill()
	{
		SkillController skill = SkillController.Create(false);
		skill.SetIsHideMaskLayer(false);
		skill.SetCloseCallback(OnCloseSkill);
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
	}

	private void OnCloseSkill()
	{
		RefreshLeftSideUI();	
		HideMaskLayer(null);
	}

	/// <summary>
	/// Resets when resets remain; at exactly zero it offers a purchase while buys remain and shows
	/// a tip otherwise; a negative count does nothing.
	/// </summary>
	public void OnResetOrBuy()
	{
		if (EndlessSeaManager.GetInstance().GetResetNum() > 0) 
		{
			OnReset ();
		} 
		else if (EndlessSeaManager.GetInstance ().GetResetNum () == 0) 
		{
			if (EndlessSeaManager.GetInstance().GetAvailableButCount() > 0)
			{
				OnBuy ();
			} 
			else 
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_has_buy_count"));
			}
		}
	}

	/// <summary>
	/// Reset is refused during a cooldown; otherwise a confirmation dialog asks before the held
	/// rewards are collected.
	/// </summary>
	private void OnReset()
	{
		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_reset_in_cooltime"));
			return;
		}
		ConfirmDlg confirm = ConfirmDlg.CreateConfirm((GameObject sender) => {

			RewardInfo totalReward = EndlessSeaManager.GetInstance().GetTotalRewardInfo();
			int coin = EndlessSeaManager.GetInstance().GetCoin(totalReward);
			// Coins in the held rewards block the reset when the wallet is already full, and ask
			// for a second confirmation when they would fill it.
			if (coin > 0 && PlayerInfo.GetInstance().IsCoinFull())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}
			if (coin > 0 && PlayerInfo.GetInstance().IsCoinWillFull(coin))
			{
				UIConfirmController.CreateWithText(OnResetReq, HideMaskLayer, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}

			// The argument is only there to match the callback signature; OnResetReq does not read
			// it.
			OnResetReq(gameObject);
			return;


        }, HideMaskLayer, LanguageManager.GetInstance().GetText("endless_sea_reset_get_reward"), true);
		confirm.SetIsHideMaskLayer (false);
	}

	/// <summary>
	/// Reset request 29003, handled by OnResetReqSuccess or OnResetReqFail.
	/// </summary>
	private void OnResetReq(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(29003, OnResetReqSuccess, OnResetReqFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// After the HTML confirmation, sends request 29001 to buy one more reset; the price text comes
	/// from CostOfBuySeaReset.
	/// </summary>
	private void OnBuy()
	{
        ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
            {
                SocketNetCommand cmd = new SocketNetCommand(29001, OnBuyReqSuccess, OnBuyReqFail);
                cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
                SocketManager.GetInstance().Send(cmd);
			return;
            }, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_buy"), GlobalConfigManager.CostOfBuySeaReset), true);
	}

	/// <summary>
	/// The reset reply has the same fields as the init reply, and the pass flag is cleared first so
	/// the right side shows a floor again.
	/// </summary>
	private void OnResetReqSuccess(JsonValue jsonData)
	{
		HideMaskLayer(null);
		EndlessSeaManager.GetInstance().SetIsPass(false);
        NetUtility.ProcessCurrency(jsonData, true);
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		JsonValue addResultInfo = new JsonValue();
		addResultInfo.Add("rewardInfo", totalRewardInfo);
		myRecordNum = jsonData.Get("maxSeaId").GetInt();
		resetNum = jsonData.Get("resetCount").GetInt();
		reliveNum = jsonData.Get("reviveCount").GetInt();    
		isInsprite = jsonData.Get("isEncouraged").GetInt() > 0 ? true : false;   
		curFloor = jsonData.Get("curSeaId").GetInt();     
		availableBuyCount = jsonData.Get("availableBuyCount").GetInt();
		endlessRecoverTime = jsonData.Get("endlessRecoverTime").GetLong();
		endlessRecoverCount = jsonData.Get("endlessRecoverCount").GetInt();               

		EndlessSeaManager.GetInstance().SetTotalRewardInfo(addResultInfo);                                        
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		EndlessSeaManager.GetInstance().SetReliveNum(reliveNum);
		EndlessSeaManager.GetInstance().SetIsInsprite(isInsprite);
		EndlessSeaManager.GetInstance().SetMyRecordNum(myRecordNum);
		EndlessSeaManager.GetInstance().SetAvailableButCount(availableBuyCount);
		EndlessSeaManager.GetInstance().SetRecoverTime(endlessRecoverTime);
		EndlessSeaManager.GetInstance().SetRecoverCount(endlessRecoverCount);

		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() > 0) 
		{
			isShowTime_ = true;
		}

		SetInspriteTxt();
		SetLeftPropertyData();
		InitRightSide();
		RefreshOtherUI();
		ResetShip ();
	}

	/// <summary>
	/// 5002 means already reset and 5003 means no reset count; other codes show nothing.
	/// </summary>
	private void OnResetReqFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		switch(code)
		{
		case 5002:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_reset"));
			break;
		case 5003:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_reset_count"));
			break;
		}
	}

	/// <summary>
	/// A purchase changes only the reset count, so only the reset button area is redrawn.
	/// </summary>
	private void OnBuyReqSuccess(JsonValue jsonData)
	{
		HideMaskLayer(null);
        NetUtility.ProcessCurrency(jsonData, true);
		resetNum = jsonData.Get("resetCount").GetInt();
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		RefreshOtherUI();
	}

	/// <summary>
	/// 5000 and 5001 map to their localized tips; other codes show nothing.
	/// </summary>
	private void OnBuyReqFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		switch(code)
		{
		case 5000:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_ishad_reset_count"));
			break;
		case 5001:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_buy_count"));
			break;
		}
	}

	/// <summary>
	/// Inspiring is refused once the sea is passed, when the relive count is -2, or when already
	/// inspired; otherwise it confirms the cost and sends request 29005.
	/// </summary>
	public void OnInsprite()
	{
		Debug.Log("OnInsprite");
		if (EndlessSeaManager.GetInstance().GetIsPass())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"));
			return;
		}
		if (EndlessSeaManager.GetInstance ().GetReliveNum () == -2) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
			return;		
		}
		if (EndlessSeaManager.GetInstance().GetIsInsprite())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_sprite"));
		}
		else
		{
			// 鼓舞 
			ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
			                                      {
				SocketNetCommand cmd = new SocketNetCommand(29005, OnSpriteSuccess, OnSpriteFail);
				cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
				SocketManager.GetInstance().Send(cmd);
				return;
				}, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_insprite"), GlobalConfigManager.CostOfEndlessEncourage), true);
			confirm.SetIsHideMaskLayer (false);

		}

	}

	/// <summary>
	/// Adds the bonus in thousandths to the current rate, e.g. 100 gives 1.0 + 0.1 = 1.1, then
	/// redraws before setting the inspire flag; the flag check keeps the bonus from being added
	/// twice.
	/// </summary>
	private void OnSpriteSuccess(JsonValue jsonData)
	{
		HideMaskLayer(null);
		float add = GlobalConfigManager.EncourageSeaBattleProp / 1000f;
		if (! EndlessSeaManager.GetInstance().GetIsInsprite())
		{
			addRate += add;
			EndlessSeaManager.GetInstance().SetAddRate(addRate);
			RefreshLeftSideUI();
			EndlessSeaManager.GetInstance().SetIsInsprite (true); 
		} 
		else 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_insprite"));
		}
		SetInspriteTxt();
	}

	/// <summary>
	/// 5004 means the team is already inspired.
	/// </summary>
	private void OnSpriteFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		switch(code)
		{
		case 5004:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_sprite"));
			break;
		}
	}


	/// <summary>
	/// While a cooldown is running this offers paid cooldown removal, priced by the recover count;
	/// otherwise it offers a sweep, allowed only if floor + NormalNumOfEndlessSea does not exceed
	/// the record, so floor 10 plus 5 needs a record of at least 15.
	/// </summary>
	private void OnSkip()
	{
		if (isShowTime_)
		{
			
            ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
			{
				SocketNetCommand cmd = new SocketNetCommand(29008, OnRemoveCoolSuccess, OnRemoveCoolFail);
				cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
				SocketManager.GetInstance().Send(cmd);
				return;
			}, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_remove_cool"), GlobalConfigManager.GetRemoveCoolCost(EndlessSeaManager.GetInstance().GetRecoverCount())), true);
		}
		else
		{
            // 判断继续扫荡需要的体力是否足够 cost
            // 判断这次扫荡是否可以超越纪录    
			if ((EndlessSeaManager.GetInstance().GetCurFloor() + GlobalConfigManager.NormalNumOfEndlessSea) > EndlessSeaManager.GetInstance().GetMyRecordNum()) 
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_over_record"));
                return;
            }
			// A sweep also needs at least 3 physical power before the confirmation is shown; the
			// dialog text shows the total cost from the manager.
			if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(3))
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_phsical_power"));
				return;
			}
			ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
			                                      {
				SocketNetCommand cmd = new SocketNetCommand(29006, OnSkipSuccess, OnSkipFail);
				cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
				SocketManager.GetInstance().Send(cmd);
				return;
			}, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_on_skip"),EndlessSeaManager.GetInstance().GetTotalCostPp(EndlessSeaManager.GetInstance().GetCurFloor()), GlobalConfigManager.NormalNumOfEndlessSea), true);
		}
	}

	/// <summary>
	/// A sweep moves the current floor and the held rewards, and may start a new cooldown; reset
	/// and relive counts are left untouched.
	/// </summary>
	private void OnSkipSuccess(JsonValue jsonData)
	{
        NetUtility.ProcessCurrency(jsonData, true);
        totalRewardInfo = jsonData.Get("totalRewardInfo");
        JsonValue addResultInfo = new JsonValue();
        addResultInfo.Add("rewardInfo", totalRewardInfo);
        curFloor = jsonData.Get("curSeaId").GetInt();
		endlessRecoverTime = jsonData.Get("endlessRecoverTime").GetLong();
		endlessRecoverCount = jsonData.Get("endlessRecoverCount").GetInt();                

        EndlessSeaManager.GetInstance().SetTotalRewardInfo(addResultInfo);
        EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		EndlessSeaManager.GetInstance().SetRecoverTime(endlessRecoverTime);
		EndlessSeaManager.GetInstance().SetRecoverCount(endlessRecoverCount);

		// Only switches the countdown on; Update switches it off when the time runs out.
		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() > 0) 
		{
			isShowTime_ = true;
		}

        InitRightSide();

		ResetShip ();
	}

	/// <summary>
	/// 5006 reports a cooldown still running and 5007 reports that the sweep would pass the record.
	/// </summary>
	private void OnSkipFail(JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		switch(code)
		{
		case 5006:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_cool_not_done"));
			break;
		case 5007:
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_over_record"));
			break;
		}
	}

	private void OnRemoveCool()
	{
	}

	/// <summary>
	/// Stores the new recover time and removal count, and stops the countdown once no time remains
	/// so the skip button goes back to sweep mode.
	/// </summary>
	private void OnRemoveCoolSuccess(JsonValue jsonData)
	{
        NetUtility.ProcessCurrency(jsonData, true);
        endlessRecoverTime = jsonData.Get("endlessRecoverTime").GetLong();
		endlessRecoverCount = jsonData.Get("endlessRecoverCount").GetInt();                
		EndlessSeaManager.GetInstance().SetRecoverTime(endlessRecoverTime);
		EndlessSeaManager.GetInstance().SetRecoverCount(endlessRecoverCount);

		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() <= 0) 
		{
			isShowTime_ = false;
		}

		InitRightSide();
	}

	private void OnRemoveCoolFail(JsonValue jsonData)
	{
	}

	/// <summary>
	/// Starts a battle from a click on the ship, after the fly-in finishes and checks for scene
	/// loading, a passed sea, a relive count of -2 and a running cooldown.
	/// </summary>
	public void OnShipClick()
	{
		if (!isShipMoveOver_) 
		{
			return;
		}
		// 防止button事件堆积
		if (HTSceneManager.GetInstance ().IsLoadingScene ())
		{
			return;
		}

		if (EndlessSeaManager.GetInstance().GetIsPass())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"));
			return;
		}
		if (EndlessSeaManager.GetInstance ().GetReliveNum () == -2) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
			return;		
		}
		if (EndlessSeaManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_cool_not_battle"));
			return;
		}
		// 动画部分
		if (btnLeftAnimation_.IsFinish())
		{
			// The left panel is collapsed if it is open, but never reopened here.
			if (isLeftOpen_)
			{
				StartCoroutine(btnLeftAnimation_.PlayAnimation());
				isLeftOpen_ = !isLeftOpen_;
			}
			// Zooms the ship camera to a field of view of 10 over 0.7 seconds, and the battle
			// request goes out only when the zoom completes.
			HOTween.To (shipCamera, 0.7f, new TweenParms().Prop ("fieldOfView", 10f).OnComplete (AinComplete)).Play ();
			
			StartCoroutine(btnRightAnimation_.PlayAnimation());
			
		}
	}

	private void AinComplete()
	{
		OnBattle();
	}

	/// <summary>
	/// Matches the GameObject callback signature used by dialogs; the argument is ignored.
	/// </summary>
	private void HideMaskLayer(GameObject obj)
	{
		UIManager.GetInstance().HideMaskLayer();
	}

	/// <summary>
	/// Ends the UI component, brings the other screens back, clears mask input and then sends the
	/// closing request.
	/// </summary>
	public void OnClose()
	{
        component_.End();
        UIManager.GetInstance().EnableScreens(true);
        UIManager.GetInstance().SetIsMaskInput(false);
		EndOfPanel();
	}

	private void EndOfPanel()
	{
		// Sends command 20001 with this controller; its reply handler does nothing.
		SocketNetCommand cmd = new SocketNetCommand(this, 20001, OnPauseLoginOver);//信息已经在Login拿过
		SocketManager.GetInstance().Send(cmd);
	}
	
	public void OnPauseLoginOver(JsonValue jsonData)
	{
	}

	/// <summary>
	/// Between 18:00 and 05:59 on the device's local clock, the clouds use the night material and
	/// the camera the night background color: hour 5 or 18 counts as night, hour 6 to 17 as day.
	/// </summary>
	private void Start()
    {
		DateTime dt = DateTime.Now;
		if (6 > dt.Hour || dt.Hour >= 18)
		{
			cloudRenderer.material = cloudNightMat;
			if (shipCamera != null)
				shipCamera.backgroundColor = nightBgColor;
        }
	}
}

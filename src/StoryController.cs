using UnityEngine;
using System;


public class StoryController : UIMaskComponent 
{
	/// <summary>
	/// path of gui resources
	/// </summary>
	private const string GUI_PATH = "GUI/Transcript/StoryPanel";
	
	/// <summary>
	/// gui component 
	/// </summary>
	public Transform titleTrans;
	public Transform headPortraitTrans;
	public GameObject startPoint;
	public Transform nameTrans;
	public Transform levelTrans;	
	
	public Transform engTrans;
	public Transform engLabelTrans;
	public UILabel    engSocietyAdd;
	
	public Transform coinTrans;
	public Transform coinLabelTrans;
	public UILabel   coinSocietyAdd;
	
	public 	Transform expTrans;
	public Transform expLabelTrans;
	public UILabel   expSocietyAdd;
	
	public UILabel   lbSocietyOccupy;
	public GameObject societyObj;
	
	public Transform attackLabelTrans;
	public GameObject quickAttackMoneyObj;
	public Transform	quickAttackLabelTrans;
	
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];	
	
	public Transform descLabelTrans;
	public Transform rewardLabelTrans;
	public Transform attackTrans;
	public GameObject quickAttackObj;

	/// <summary>
	/// max slot
	/// </summary>
	private const int MAX_SLOT = 6;
	
	/// <summary>
	/// story header
	/// </summary>
	private Story story_;	

	/// <summary>
	/// money notify key
	/// </summary>
	private const string MONEY_NOTIFY_KEY = "QuickBattle";
	
	/// <summary>
	/// format for labels
	/// </summary>
	private const string LABEL_FORMAT = "{0}: ";
	
	/// <summary>
	/// format for level and name
	/// </summary>
	private const string TITLE_FORMAT = "{0} - {1}";
	private const string SOCIETYADD_FORMAT = "+{0}";
	
	/// <summary>
	/// format for exp with discount
	/// </summary>
	private const string LABEL_ADD_EXP_FORMAT = "{0}[8ec562] x{1}[-]";
	
	/// <summary>
	/// socket command ids
	/// </summary>
	private const short ATTACK_STORY_CMD = 21500;
	private const short QUICK_BATTLE_STORY_CMD = 21502;
	
	/// <summary>
	/// status code when the prison is full
	/// </summary>
	private const int STATUS_PRISON_FULL = 1010;
	
	/// <summary>
	/// instance of StroyController
	/// </summary>
	/// <param name="story">
	/// A <see cref="Story"/>
	/// </param>
	public static StoryController Create(Story story)
	{
		GameObject pref = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		StoryController sc = pref.GetComponent<StoryController>();
		
		sc.Init(story);
		
		return sc;
	}
	
	/// <summary>
	/// init
	/// </summary>
	/// <param name="story">
	/// A <see cref="Story"/>
	/// </param>
	public void Init(Story story)
	{
		story_ = story;

		NGUIUtility.SetLabelText(string.Format(TITLE_FORMAT, GlobalConfig.CalChapter(story_.GetStoryId()), GlobalConfig.CalStoryIndex(story_.GetStoryId())), titleTrans);		
		
		StoryEnemy enemy = story_.GetLastEnemy();
		if (enemy != null)
		{
			NGUIUtility.SetSprite(enemy.GetIconImage(), headPortraitTrans);
			// star
			GameObject starObj = (GameObject)Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(enemy.GetStar())));
			NGUIUtility.SetParent(starObj, startPoint);

			CSNameIconHelper.GetInstance().SetName(enemy.GetLocalName(), enemy.GetStar(), nameTrans, true);
			
			NGUIUtility.SetLabelText(enemy.GetLevel().ToString(), levelTrans);				
		}
			
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_use_physical_power")), engLabelTrans);
		NGUIUtility.SetLabelText(story_.GetCostPhysicalPower().ToString(), engTrans);
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_coin")), coinLabelTrans);
		NGUIUtility.SetLabelText(story_.GetRewardCoin().ToString(), coinTrans);
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_exp")), expLabelTrans);
		
		// A discount of 100 means no change; any other value is shown as a multiplier in tenths,
		// e.g. 150 shows "x15".
		int discount = SessionManager.GetInstance().GetDiscount(18);
		if (discount != 100)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_ADD_EXP_FORMAT, story_.GetRewardExp().ToString(), (discount / 10.0f)), expTrans);	
		}
		else
		{
			NGUIUtility.SetLabelText(story_.GetRewardExp().ToString(), expTrans);		
		}
		

		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_attack"), attackLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_quick_attack"), quickAttackLabelTrans);
		
		NGUIUtility.SetLabelText(story_.GetLocalDesc(), descLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_reward_label"), rewardLabelTrans);
		
		lbSocietyOccupy.text = LanguageManager.GetInstance().GetText("dialog_society_occupy_add_title");
		
		// Quick attack is offered only for stages below the player's current story id, meaning
		// stages already cleared; on the current or a later stage the button is hidden and attack
		// is moved to x = 0.
		if (story_.GetStoryId() >= PlayerInfo.GetInstance().GetStoryId())
		{
			NGUITools.SetActive(quickAttackObj, false);
			attackTrans.localPosition = NGUIUtility.GetRefineVec(attackTrans.localPosition, Vector3Flag.x, 0);
		}
		else
		{
			NGUITools.SetActive(quickAttackObj, true);
		}
		GUIHelpManager.GetInstance().CreateRewards(story_.GetRewardInfo(), slotObjs, false);
		
		// The cost marker is hidden when the quick battle is free, and the label then moves to x =
		// 0 to fill the gap.
		NGUITools.SetActive(quickAttackMoneyObj, !PlayerInfo.GetInstance().GetFreeQuickBattle());
		if(!quickAttackMoneyObj.activeSelf)  
		{
			quickAttackLabelTrans.transform.localPosition = NGUIUtility.GetRefineVec(quickAttackLabelTrans.transform.localPosition, Vector3Flag.x, 0);
		}
			
		// Society bonuses are drawn on the next frame, so SetIsMySocietyOccupy called right after
		// Create still takes effect before SocietyOccupy reads the flag.
		eventCache_.AddEventListener("NextFrame", new GUIEvent.FrameDelegate(SocietyOccupy), GetInstanceID().ToString());
	}
	
	private bool IsMySocietyOccupy_ = false;
	public void SocietyOccupy(GameObject Ojb)
	{
		if(IsMySocietyOccupy_)
		{
			societyObj.SetActive(true);
			
			coinSocietyAdd.gameObject.SetActive(true);
			expSocietyAdd.gameObject.SetActive(true);
			// Integer math: the multiply comes before the divide by 100, so a 150 coin reward at a
			// ratio of 20 shows "+30"; dividing first would truncate small ratios to 0.
			coinSocietyAdd.text = string.Format (SOCIETYADD_FORMAT, story_.GetRewardCoin() * GlobalConfigManager.AdditionCoinRatioOfStory/100);
			int exp = (story_.GetRewardExp() * GlobalConfigManager.AdditionExpRatioOfStory/100);
			expSocietyAdd.text = string.Format (SOCIETYADD_FORMAT,exp);
		}
		else
		{
			societyObj.SetActive(false);
		}
	}
	
	public void SetIsMySocietyOccupy(bool value)
	{
		IsMySocietyOccupy_ = value;
	}
	
	/// <summary>
	/// end this page
	/// </summary>
	/// <param name="target">
	/// A <see cref="GameObject"/>
	/// </param>
	public void OnClose(GameObject target)
	{
		EndWithMask();		
	}
	
	/// <summary>
	/// on quick battle click event
	/// </summary>
	/// <param name="target">
	/// A <see cref="GameObject"/>
	/// </param>
	public void OnQuickBattle(GameObject target)
	{
		// A free quick battle skips the money confirm dialog; a paid one goes through
		// UIMoneyConfirmController, which calls OnQuickBattleConfirm on accept.
		if (PlayerInfo.GetInstance().GetFreeQuickBattle())
		{	
			OnQuickBattleConfirm(gameObject);
		}
		else
		{
			UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, 
											OnQuickBattleConfirm, 
											null, 
											string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_notify"), 
														  GlobalConfigManager.QuickBattleStoryMoneyNum));
		}
	}
	
	/// <summary>
	/// on quick battle confirm event and comare the money
	/// </summary>
	/// <param name="go">
	/// A <see cref="GameObject"/>
	/// </param>
	public void OnQuickBattleConfirm(GameObject go)
	{
		// Money is checked again here because this is also the confirm callback, and the free flag
		// may have changed since the dialog opened.
		if (!PlayerInfo.GetInstance().GetFreeQuickBattle() && !PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.QuickBattleStoryMoneyNum))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;	
		}
		
		// Physical power is checked after money, so a player short of both sees the money tip
		// first.
		if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(story_.GetCostPhysicalPower()))
		{
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
			return;	
		}
		
		StartQuickBattle();	
	}
	
	/// <summary>
	/// start quick battle
	/// </summary>
	private void StartQuickBattle()
	{
		SocketNetCommand snc = new SocketNetCommand(QUICK_BATTLE_STORY_CMD, QuickBattleSuccess, OnStoryFail);
		snc.AddField("storyId", story_.GetStoryId());
		SocketManager.GetInstance().Send(snc);
	}
	
	/// <summary>
	/// quick battle success
	/// </summary>
	/// <param name="jsonData">
	/// A <see cref="MiniJson.JsonValue"/>
	/// </param>
	private void QuickBattleSuccess(MiniJson.JsonValue jsonData)
	{
		// The server's physical power value replaces the local one instead of subtracting the cost
		// locally.
		PlayerInfo.GetInstance().SetPhysicalPower(jsonData.Get("pp").GetInt());
		int costMoney = 0;
		costMoney = jsonData.Get("costMoney").GetInt();
		// Only a positive cost is shown as a money decrease; a free sweep reports 0.
		if(costMoney > 0)
		{
			WeakTipManager.GetInstance().DecMoney(costMoney);
		}
		// process the origin currency
		RewardInfo info = NetUtility.ProcessCurrency(jsonData);
					
			// receive the rewards		
			PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(info);
			
			BattleSweepRewardController.Create(info, SweepOver);			
		
	}
	
	public void SweepOver()
	{	
		InitIcon();
	}
	
	/// <summary>
	/// be invoked when the player click start battle button
	/// </summary>
	public void OnBattle()
	{
		if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(story_.GetCostPhysicalPower()))
		{
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
			return;	
		}
		
		// While a scene is already loading, a second battle request is dropped.
		if (HTSceneManager.GetInstance().IsLoadingScene())
		{
			return;	
		}
		
		
		StartBattle();					
	}

	
	/// <summary>
	/// start to battle
	/// </summary>
	private void StartBattle()
	{
		// During the guide the saved story page is left untouched, so the guide controls
		// navigation.
		if (!GuideManager.GetInstance().IsWorking())
		{
			StoryPage page = new StoryPage(story_.GetChapterId());
			SessionManager.GetInstance().SetStoryPage(page);
		}
		
		SocketNetCommand snc = new SocketNetCommand(ATTACK_STORY_CMD, OnStorySuccess, OnStoryFail);
		
		MiniJson.JsonValue gpIds = MiniJson.JsonValue.Array();
		gpIds.Add(PlayerInfo.GetInstance().GetUserId());
		
		snc.AddField("gpIds", gpIds);
		snc.AddField("storyId", story_.GetStoryId());		
		
		SocketManager.GetInstance().Send(snc);		
	}
	
	/// <summary>
	/// do some work when attack story success
	/// </summary>
	/// <param name="json">
	/// A <see cref="MiniJson.JsonValue"/>
	/// </param>
	private void OnStorySuccess(MiniJson.JsonValue json)
	{
		PlayerInfo.GetInstance().SetPhysicalPower(json.Get("pp").GetInt());
		BattleParams bp = new BattleParams(BattleSourceType.story, json);				
		// set the battle story
		bp.SetStory(story_);

		// process battle
		int count = bp.GetRoundCount(BattleSourceType.story);
		bp.SetRoundCount(count);
					
		// processing the story state
		bool isWin = (json.Get("isWin").GetInt() > 0)? true : false;
		// Only a win advances progress. Winning a boss stage opens the next chapter, and winning
		// any other stage opens the next story.
		if (isWin)
		{			
			if (story_.IsBoss())
			{
				Chapter chapter = TranscriptManager.GetInstance().GetChapter(story_.GetChapterId());
				// The chapter page is reset to -1 only when a new chapter really opened and no
				// guide is running.
				if (TranscriptManager.GetInstance().OpenNextChapter(chapter) && !GuideManager.GetInstance().IsWorking())
				{
					StoryPage page = new StoryPage(-1); // opening chapter
					SessionManager.GetInstance().SetStoryPage(page);
				}				
				// finish kill monster task
				TaskManager.GetInstance().ProcessTranscriptTask();				
			}
			else
			{	
				TranscriptManager.GetInstance().OpenNextStory(story_);
			}					
		}
		
		// process the origin currency
		RewardInfo info = NetUtility.ProcessCurrency(json);
					
			// receive the rewards		
			PlayerInfo.GetInstance().ReceiveRewardForTranscript(info);
			
			StoryEnemy enemy = story_.GetLastEnemy();
			
			// play the animation			    
			
		    BattlePlayerScene bps = BattlePlayerScene.Create(bp);
			HTSceneManager.GetInstance().LoadScene(bps);
		
	}
	
	/// <summary>
	/// do some work when attack story fail
	/// </summary>
	/// <param name="json">
	/// A <see cref="MiniJson.JsonValue"/>
	/// </param>
	private void OnStoryFail(MiniJson.JsonValue json)
	{
		int status = NetUtility.GetStatusCode(json);
		// Only the prison-full status gets a message; other failures show nothing here.
		if (status == STATUS_PRISON_FULL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
		}

	}
	
	/// <summary>
	/// init gui icon
	/// </summary>
	private void InitIcon()
	{
	}
}

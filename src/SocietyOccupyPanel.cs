/*
 * Runs a society territory-occupation panel. On Awake it builds player slot items for both sides,
 * fills in the chapter title and reward row, and hooks the tab controller's PostStart,
 * preChangeTab and close events. After PostStart, the reply to a first poll (success, or a failure
 * status code) sets InnerState and picks which buttons, tips, lord badge and full-occupation
 * progress bar are shown. Update then polls again on an interval or after endTime_ while built or
 * joined, counts down the freeze time, and ticks the full-occupation bar, re-running the first
 * poll when that timer runs out. isReqest_ keeps Update from polling while a request it tracks is
 * in flight.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake reads this component into root_ and uses it for events, tab-switch permission and closing,
/// so it must be on the same object.
/// </summary>
[RequireComponent(typeof(TabItemController))]
class SocietyOccupyPanel : MonoBehaviour
{
    /// <summary>
    /// Serializable, so these public widget references show as one group on the component; the
    /// reply handlers show, hide and relabel them.
    /// </summary>
    [System.Serializable]
    public class RightSide
    {
        public UILabel storyNameLabel;

        public LanguageSocietyTextPair coundownLabel;
        public LanguageSocietyTextPair produceIntroLabel;
        public LanguageSocietyTextPair fightBtnLabel;
        public GameObject btnObj;
        public GameObject[] rewardSlotObjs;

        // for timing stuff
        public LanguageSocietyTextPair freezeIntroLabel;
        public LanguageSocietyTextPair freezewithProgressIntroLabel;

        //for occupied
        public LanguageSocietyTextPair lordingLabel;
        public LanguageSocietyTextPair lordThisLabel;
        public LanguageSocietyTextPair fullLabel;
        public LanguageSocietyTextPair notInOccupyLabel;
        public LanguageSocietyTextPair fullyOccupyProgressLabel;
        public LanguageSocietyTextPair fullyOccupyLabel;
        public LanguageSocietyTextPair fullyOccupyAllreadyLabel;
        public UISlider fullyOccupyProgress;
        public UILabel fullyOccupyTimeLabel;
        public UILabel fullyOccupySocietyNameLabel;
        public UITexture fullyOccupySocietyLogo;
        public LanguageSocietyTextPair speedupBtnLabel;
        public LanguageSocietyTextPair quitBtnLabel;


    }
    /// <summary>
    /// Values that FakePollInfoOp writes into a reply object in place of server data, and that
    /// FakeOrderOp uses to put the player into the occupy list.
    /// </summary>
    [System.Serializable]
    public class FakePollInfo
    {
        public string roomId = string.Empty;
        public bool canOccupy;
        public bool isMySocietyLord;
        public SocietyStoryOccupyNode.FakeSocietyInfo fakeSocietyInfo;
        public int myOrder;
        public bool isStop;
        public long endTime;
    }

    /// <summary>
    /// Chapter title as "chapter-name": for storyID 305 the integer division gives 3, so the label
    /// reads "3-" followed by the localized chapter name.
    /// </summary>
    const string STORY_NAME_FORMAT = "{0}-{1}";
    /// <summary>
    /// Full-occupation time label as "remaining/total", for example "04:30/10:00".
    /// </summary>
    const string OCCUPY_TIME_FORMAT = "{0}/{1}";
    public GameObject prePlayerObject;
    public FakePollInfo pollInfo;

    //Left Side
    public GameObject[] lordPlayersSlots_;
    public GameObject[] occupyPlayersSlots_;

    public RightSide right;

    public UILabel societyName;
    public UILabel occupyName;

    /// <summary>
    /// Tab controller on the same object, cached in Awake.
    /// </summary>
    TabItemController root_;
    /// <summary>
    /// Member lists parsed from lordMembers and occupyMembers in each reply. A list is only
    /// replaced when its key is present, so otherwise the previous list stays.
    /// </summary>
    List<SocietyLordInfo> lordsCache_ = new List<SocietyLordInfo>();
    List<SocietyLordInfo> occupyPlayersCache_ = new List<SocietyLordInfo>();

    /// <summary>
    /// Player items parallel to the slot arrays, rebuilt by InitMembers and filled by
    /// RefreshMembers.
    /// </summary>
    List<SocietyOccupyPlayerItem> lordPlayerItemCache_ = new List<SocietyOccupyPlayerItem>();
    List<SocietyOccupyPlayerItem> occupyMemberItemCache_ = new List<SocietyOccupyPlayerItem>();

    /// <summary>
    /// Battle room taken from the first-poll reply and sent with later polls, fight and quit-room
    /// commands.
    /// </summary>
    string roomId_;
    /// <summary>
    /// True when the reply's canOccupy is greater than zero; it decides the fight, quit-territory
    /// and full-occupation paths.
    /// </summary>
    bool canOccupy_;
    InnerState state_;
    /// <summary>
    /// isReqest_ is set when a command goes out and cleared by most reply handlers; Update neither
    /// polls nor restarts the first poll while it is set.
    /// </summary>
    long lastPollTime_; bool isReqest_;
    /// <summary>
    /// Deadline from the reply's endTime, in the same seconds as GameManager's current time; used
    /// for the countdown and to trigger a poll once it passes.
    /// </summary>
    long endTime_;
    SocietyInfo lordSocietyCache_; 
    SocietyInfo occupySocietyCache_;

    /// <summary>
    /// Battle log kept from a poll reply until the player confirms the replay dialog.
    /// </summary>
    MiniJson.JsonValue fightCache_;
 
    /// <summary>
    /// fullyOccupyTime_ is in minutes; fullyOccupyTimeUNIX_ is the deadline in seconds (occupyTime_
    /// plus minutes times 60); difffullyOccupyTimeUNIX_ holds the seconds left at the last refresh.
    /// </summary>
    int fullyOccupyTime_ = 0;
	long fullyOccupyTimeUNIX_ = 0;
    long difffullyOccupyTimeUNIX_ = 0;
	long occupyTime_ = 0;
    /// <summary>
    /// Set by ShowProgress and cleared by HideProgress; while set, Update ticks the progress bar
    /// and refreshes once the deadline passes or occupying stops.
    /// </summary>
    bool isKeepRefreshFullyOccupyTime_ = false;
    /// <summary>
    /// Set by Update when the full-occupation timer ends; the first-poll success path then handles
    /// a lord with canOccupy_ false as a timeout.
    /// </summary>
    bool isTimeOutFullyOccupy_ = false;

    /// <summary>
    /// Tips guarded by this show once per panel instance, since nothing sets it back to true.
    /// </summary>
    bool isOnceTip_ = true;

    /// <summary>
    /// built: the player is first in the occupy list and can start the fight. joined: another
    /// member waiting for the battle. freeze: waiting for the occupy open time. disable: nothing to
    /// do. invalid: reset before polling again. Update polls only in built and joined, and tab
    /// switching and closing are blocked in those two states.
    /// </summary>
    enum InnerState
    {
        invalid,
        built,
        joined,
        disable,
        freeze,
    }

    public void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
  
        // Slot items must exist before any reply arrives, because RefreshMembers only walks the
        // item caches.
        InitMembers(true);
        InitMembers(false);

        int storyID = SocietyManager.GetInstance().GetOccupyChapterId();

        right.storyNameLabel.text = string.Format(STORY_NAME_FORMAT, storyID/100,LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(storyID)));    
        right.produceIntroLabel.Refresh();
        //right bottom fight part
        right.coundownLabel.Active(true);
        right.freezeIntroLabel.Active(false);
        right.freezewithProgressIntroLabel.Active(false);
        right.coundownLabel.label.text = string.Empty;
        right.fightBtnLabel.Refresh();
        right.btnObj.SetActive(false);

        //top infomation
        societyName.text = string.Empty;
        occupyName.text = string.Empty;

        //fullyOccupy
		right.fullyOccupyProgressLabel.Active(false);
        right.fullyOccupyLabel.Active(false);

		right.fullyOccupyProgress.active=false;
        right.fullyOccupyTimeLabel.active=false;
        right.fullyOccupyAllreadyLabel.Active(false);
        right.fullyOccupySocietyNameLabel.active=false;
        right.fullyOccupySocietyLogo.active=false;

        //reward part 
        OccupyRewardConfig config = OccupyConfigManager.GetInstance().GetRewardConfig(storyID);
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.InitWithConfig(config.GetRewardInfoJson());
        GUIHelpManager .GetInstance().CreateRewards(rewardInfo,right.rewardSlotObjs,true);

        //events
        root_.AddEventListener("PostStart", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
        // OnClose returns whether the close may go ahead straight away.
        root_.SetCloseFun(OnClose);
    }

    /// <summary>
    /// PostStart handler; it starts the flow by sending the first poll.
    /// </summary>
    public void NextFrame(GameObject go)
    {  
        RequestFirstPoll();
    }

    public void Update()
    {
        if (state_ == SocietyOccupyPanel.InnerState.built || state_ == SocietyOccupyPanel.InnerState.joined)
        {
            // realtime only needs to send once in a range
            if (!isReqest_)
            {
                // Polls again once the configured interval has passed since the last request.
                if (GameManager.GetInstance().GetCurrentTime() - lastPollTime_ > GlobalConfigManager.OccupyPollTimeInterval)
                {
                    RequestPoll();
                }
                else if (GameManager.GetInstance().GetCurrentTime() > endTime_)
                {
                    RequestPoll();
                }
            }
            // always refreshes the timing information
            RefreshTimes();//refresh the label
            
        }
        else if(state_ == SocietyOccupyPanel.InnerState.freeze)
		{
            // In freeze state the remaining-time label is refreshed each frame, and a negative
            // remaining freeze time restarts the whole flow.
            RefreshOccupyTime();
			long tmp = SocietyUtility.GetRemainFreezeTime();//refresh the label
			// display the overtime window if the freeze time is up
			if (tmp < 0)
			{
				RestartPollForOpen();
			}
        }
        // fully occupy
		if(isKeepRefreshFullyOccupyTime_)
		{
			// Ticks the bar only while the deadline is ahead and occupying is still open.
			if(fullyOccupyTimeUNIX_ > GameManager.GetInstance().GetCurrentTime() && canOccupy_)
			{
				/*refresh occupy ui time*/
				RefreshFullyOccupyTime();
			}
			else if(!isReqest_ && (fullyOccupyTimeUNIX_ < GameManager.GetInstance().GetCurrentTime() || canOccupy_ == false))
			{
				isTimeOutFullyOccupy_ = true;
				/*refresh*/
				RequestFirstPoll();
			}
		}
    }
    /// <summary>
    /// handle the tab switch if the occupying is not done
    /// </summary>
    /// <param name="go"></param>
    public void PreSwitchTab(GameObject go)
    {
          // While the player is in a room (built or joined), switching is refused and a tip
          // explains why; every other state allows it.
          if (state_ == SocietyOccupyPanel.InnerState.built || state_ == SocietyOccupyPanel.InnerState.joined)
          {
              //push during occicuping
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupying_switch_tab.ToString()));
			//close the tabControl
              root_.SetPermiteSwitch(false);
			return;
          }
        root_.SetPermiteSwitch(true);
    }

    /// <summary>
    /// repolling for the opentime as the freeze time is up
    /// </summary>
    private void RestartPollForOpen()
    {
        // Only one of the two freeze labels is active at a time, depending on whether the freeze
        // reply carried progress; this hides whichever one it was.
        if (right.freezeIntroLabel.GetActive())
        {
            right.freezeIntroLabel.Active(false);
        }
        else
        {
            right.freezewithProgressIntroLabel.Active(false);
        }
        right.coundownLabel.Active(true);
        right.coundownLabel.label.text = string.Empty;
        // invalid takes the panel out of the freeze branch of Update, so this restart runs once,
        // until the new reply sets a state.
        state_ = SocietyOccupyPanel.InnerState.invalid;
        // Rebuilding the slot items clears the members that were drawn before the freeze.
        InitMembers(false);
        InitMembers(true);

        right.btnObj.SetActive(false);
        RequestFirstPoll();
    }
    /// <summary>
    /// Writes the shared remaining-time text into whichever freeze label is currently shown.
    /// </summary>
    private void RefreshOccupyTime()
    {
        if (right.freezeIntroLabel.GetActive())
        {
            right.freezeIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
        }
        else
        {
            right.freezewithProgressIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());
        }
    }
    /// <summary>
    /// Fills a reply object from pollInfo and the player's own society, so it can be handled like a
    /// server answer. The existing "members" array is copied into both lordMembers and
    /// occupyMembers.
    /// </summary>
    void FakePollInfoOp(MiniJson.JsonValue json)
    {
        json.Add("canOccupy",  pollInfo.canOccupy?1:0);

        MiniJson.JsonValue lordSociety = MiniJson.JsonValue.Object();
        MiniJson.JsonValue occupySociety = MiniJson.JsonValue.Object();

        //set occupy society
        SocietyInfo mySocietyInfo = SocietyManager.GetInstance().GetSocietyInfo();
        occupySociety.Add("id", mySocietyInfo.GetSocietyID());
        occupySociety.Add("name", mySocietyInfo.GetSocietyName());
        occupySociety.Add("logo", mySocietyInfo.GetSocietyLogoID());
        occupySociety.Add("logoColor", mySocietyInfo.GetSocietyLogoColorID());
        occupySociety.Add("desc", mySocietyInfo.GetSocietyDesc());

        //set lord society
        if (pollInfo.isMySocietyLord)
        {
            // When the player's society is marked as lord, both keys get the same object.
            lordSociety = occupySociety;
        }
        else
        {
            lordSociety.Add("id", pollInfo.fakeSocietyInfo.societyID);
            lordSociety.Add("name", pollInfo.fakeSocietyInfo.name);
            lordSociety.Add("logo", pollInfo.fakeSocietyInfo.logo);
            lordSociety.Add("logoColor",pollInfo.fakeSocietyInfo.logoColor);
            lordSociety.Add("desc", pollInfo.fakeSocietyInfo.desc);
        }

        json.Add("lordSociety",lordSociety);
        //set members
        json.Add("lordMembers", json.Get("members"));
        json.Add("occupySociety", occupySociety);
        json.Add("occupyMembers", json.Get("members"));


        //set battle
        if (pollInfo.roomId != string.Empty)
        {
            json.Add("roomId", pollInfo.roomId);

        }
        //set time
        if (pollInfo.endTime == 0)
        {
            pollInfo.endTime = GlobalConfigManager.LimitOccupyTime + GameManager.GetInstance().GetCurrentTime();
		}
		json.Add ("endTime", pollInfo.endTime);
    }

    /// <summary>
    /// On the occupy side, the entry at myOrder is given the player's id and name so
    /// GetSelfInOccupyMembers finds the player there. Every entry gets its index as its order.
    /// </summary>
    void FakeOrderOp(SocietyLordInfo lordInfo, int index, bool isLord)
    {
        if (!isLord && index == pollInfo.myOrder)
        {
            lordInfo.SetUserId(PlayerInfo.GetInstance().GetUserId());
            lordInfo.SetName(PlayerInfo.GetInstance().GetUserName());
            Debug.Log("id is "+lordInfo.GetUserId());
        }
       
        lordInfo.SetOrder(index);

    }

    /// <summary>
    /// Asks for the full chapter state (command 21509, with the player id and chapter). Unlike
    /// RequestPoll, it does not call UseSign or SetIsBlock(false).
    /// </summary>
    private void RequestFirstPoll()
    {
        Debug.Log("first poll");

        SocketNetCommand netCommand = new SocketNetCommand(this, 21509, RequestFirstPollSuccess, RequestFirstPollFail);
        netCommand.AddField("gpId",PlayerInfo.GetInstance().GetUserId());
        netCommand.AddField("chapterId",SocietyManager.GetInstance().GetOccupyChapterId());


        SocketManager.GetInstance().Send(netCommand);
        isReqest_ = true;
        lastPollTime_ = GameManager.GetInstance().GetCurrentTime();

    }

    /// <summary>
    /// Periodic poll (command 21504), signed and non-blocking, for the current room and chapter.
    /// The reply goes to RequestPollSuccess or RequestPollFail.
    /// </summary>
    private void RequestPoll()
    {
        Debug.Log("polling");
        SocketNetCommand netCommand = new SocketNetCommand(
            this,
            21504,
            new CSharpCallbackFun(RequestPollSuccess),
            new CSharpCallbackFun(RequestPollFail));
        netCommand.UseSign();
        netCommand.SetIsBlock(false);
        netCommand.AddField("chapterId", SocietyManager.GetInstance().GetOccupyChapterId());
        netCommand.AddField("roomId", roomId_);

        SocketManager.GetInstance().Send(netCommand);
        isReqest_ = true;
        lastPollTime_ = GameManager.GetInstance().GetCurrentTime();
    }

    /// <summary>
    /// Failure path of the first poll. The reply still carries societies and members, so these are
    /// drawn before the status code picks a tip. The state becomes disable unless status 3025 sets
    /// freeze.
    /// </summary>
    private void RequestFirstPollFail(MiniJson.JsonValue json)
    {
        Debug.Log("[RequestFirstPollFail]");
        Debug.Log("[RequestFirstPollFail] : "+MiniJson.JsonUtility.ToString(json));
        RefreshSocieties(json);
        ShowLordInfo();
        RefreshMembers(true);
        state_ = SocietyOccupyPanel.InnerState.disable;
		int code = NetUtility.GetStatusCode(json);

		if (code == 3023)
		{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageSocietyKey.society_occupy_please_join_society_first.ToString ()));
		}
        else if (code == 3024)//current has societies occipy,but can join
		{
            if (lordSocietyCache_ != null && SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
            {
                SocietyLordInfo mySelfInfo = GetSelfInLordMembers();
                if (mySelfInfo != null)
                {
                    //boss
                    right.btnObj.SetActive(true);
                    right.quitBtnLabel.Refresh();
                    UIEventListener.Get(right.btnObj).onClick = OnQuitTerritory;


                    if (isOnceTip_)
                    {
                        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
                        isOnceTip_ = false;
                    }
                    if (!json.Get("isFullyOccupy").IsNull())
                    {
                        if (json.Get("isFullyOccupy").GetInt() > 0)
                        {
                            HideProgress();
							right.fullyOccupyLabel.Active(false);
							right.fullyOccupyAllreadyLabel.Active(true);
							right.fullyOccupyAllreadyLabel.Refresh ();
                        }
                        else
                        {
                            HideLordInfo();
                            ShowProgress(json);
                            right.fullyOccupyLabel.Active(true);
                            right.fullyOccupyLabel.Refresh();
                        }
                        return;
                    }
                }
            }
            // Reached when the player is not a shown lord member, or when the lord branch had no
            // isFullyOccupy. It shows the same completed-or-progress choice, or just the lording
            // tip when the flag is missing.
            if (!json.Get("isFullyOccupy").IsNull())
            {
                if (isOnceTip_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lording.ToString()));
                    isOnceTip_ = false;
                }
                if (json.Get("isFullyOccupy").GetInt() > 0)
                {
                    HideProgress();
                    right.fullyOccupyLabel.Active(false);
                    right.fullyOccupyAllreadyLabel.Active(true);
                    right.fullyOccupyAllreadyLabel.Refresh();
                }
                else
                {
                    HideLordInfo();
                    ShowProgress(json);
                    right.fullyOccupyLabel.Active(true);
                    right.fullyOccupyLabel.Refresh();
                }

            }
            else
            {
                 WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lording.ToString()));
            }

        }
        else if (code == 3025)
        {
			if (!json.Get("isFullyOccupy").IsNull())
			{
                // Fully occupied: every action widget is hidden and the tip depends on whether the
                // player's society is the lord; no freeze state is entered.
                if (json.Get("isFullyOccupy").GetInt() > 0)
                {
					//show the progress to 100%&canot occupy now && gray
					HideProgress();
					right.coundownLabel.Active(false);
					right.freezewithProgressIntroLabel.Active(false);
					right.btnObj.SetActive(false);
                    if (SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
                    {
                        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
					}
					else
					{
						WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
					}

                    return;
                } else {
					
					HideLordInfo();
					ShowProgress(json);
                    if (isOnceTip_)
					{
						WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_in_freeze_time.ToString()));
                        isOnceTip_ = false;
					}
					long time = json.Get("occupyOpenTime").GetLong();
					SocietyManager.GetInstance().GetSocietyInfo().SetOccupyOpenTime(time);
					right.coundownLabel.Active(false);
					right.freezewithProgressIntroLabel.Active(true);
					right.freezewithProgressIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());

					right.btnObj.SetActive(true);
					right.speedupBtnLabel.Refresh();
					UIEventListener.Get(right.btnObj).onClick = OnSpeedup;
					state_ = SocietyOccupyPanel.InnerState.freeze;
				}

			}
			else
            { 
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_in_freeze_time.ToString()));
				HideLordInfo();
				long time = json.Get("occupyOpenTime").GetLong();
				SocietyManager.GetInstance().GetSocietyInfo().SetOccupyOpenTime(time);
				right.coundownLabel.Active(false);
				right.freezeIntroLabel.Active(true);
				right.freezeIntroLabel.Refresh(SocietyUtility.GetRemainTimeStr());

				right.btnObj.SetActive(true);
				right.speedupBtnLabel.Refresh();
				UIEventListener.Get(right.btnObj).onClick = OnSpeedup;
				state_ = SocietyOccupyPanel.InnerState.freeze;
			}
        }
        
    }
    
    /// <summary>
    /// Success path of the first poll. Checks run in order: society membership, the player's
    /// society being lord, the occupation window, the player's society being the occupier, and the
    /// player being in the occupy list. The player's position in that list then picks built (first)
    /// or joined.
    /// </summary>
    private void RequestFirstPollSuccess(MiniJson.JsonValue json)
    {
        Debug.Log("[RequestFirstPollSuccess]");
        Debug.Log("[RequestFirstPollSuccess] : " + MiniJson.JsonUtility.ToString(json));
        RefreshSocieties(json);
        ShowLordInfo();
        isReqest_ = false ;

        // A player the manager does not count as a society member is accepted when the reply names
        // an occupy society. That society is put into the manager's cache so the comparisons below
        // use it.
        if (!SocietyManager.GetInstance().IsJoinSociety())
        {
            if (json.Get("occupySociety").IsNull())
            {
                state_ = SocietyOccupyPanel.InnerState.disable;
                RefreshMembers(true);
				//prompt u have to join in a society first
				WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageSocietyKey.society_occupy_please_join_society_first.ToString ()));
                return;
            }
			else
			{
                SocietyManager.GetInstance().FlushSocietyInfoCache(json.Get("occupySociety"));
            }
        }

        // The player's society already holds the chapter, so there is nothing to fight and the
        // state is disable.
        if (lordSocietyCache_!=null && SocietyManager.GetInstance().GetSocietyInfo().IsEqual(lordSocietyCache_))
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            SocietyLordInfo mySelfInfo = GetSelfInLordMembers();

            if (mySelfInfo != null)
            {
                //boss
                right.btnObj.SetActive(true);
                right.quitBtnLabel.Refresh();
                UIEventListener.Get(right.btnObj).onClick = OnQuitTerritory;
                
                // While occupying is still open, a lord member sees either the first-success tip
                // (already fully occupied) or the progress bar.
                if (canOccupy_)
                {
                    if (json.Get("isFullyOccupy").GetInt() > 0)
                    {
                        HideProgress();
                        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
                        return;
                    }
                    else
                    {   
                        //only when occupying can start fullyOccupyTime
                        if (json.Get("occupyTime").GetLong() > 0)
                        {
                            HideLordInfo();
                            ShowProgress(json);
                            right.fullyOccupyLabel.Active(true);
                            right.fullyOccupyLabel.Refresh();
                        }
                        
                        
                    }
                    RefreshMembers(true);
                    return;
                }
                else
                {   
                    //time out occupy
                   if(isTimeOutFullyOccupy_)
                   {
						if (json.Get("isFullyOccupy").GetInt() > 0)
						{
						    HideProgress();
						    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
						}
						RefreshMembers(true);
						return;
				   }
                   else
                   {
						// Otherwise an occupyNow value greater than zero gives the same success
						// tip; any other case falls through to the generic lord message below.
						if (!json.Get("occupyNow").IsNull() && json.Get ("occupyNow").GetInt() > 0)
						{
                            RefreshMembers(true);
                            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_first_success_occupy_intro.ToString()));
                            return;
						}
                   }


                }
            }
            // your society is the lord
            RefreshMembers(true);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_chapter_occupied_intro.ToString()));
            return;
        }


        // Outside the occupation window, no one can join, so the panel shows the not-in-occupy
        // label and stops.
        if (!canOccupy_)//time up
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            RefreshMembers(true);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_can_not_intro.ToString()));
            right.fullyOccupyAllreadyLabel.Active(false);
            right.notInOccupyLabel.Active(true);
            right.notInOccupyLabel.Refresh();
            return ;
        }


        // A fight is only possible when the reply's occupying society matches the player's own
        // society.
        if (occupySocietyCache_ == null || !SocietyManager.GetInstance().GetSocietyInfo().IsEqual(occupySocietyCache_))
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            RefreshMembers(true);
            Debug.Log("[error] no occupy society or others");
            return;
        }

        SocietyLordInfo mySelfInfo_ = GetSelfInOccupyMembers();

        // The player's society is occupying but the player is not in the first slot-count entries.
        // When those entries fill every slot, the bar and both member lists are shown read-only.
        if (mySelfInfo_ == null)
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            RefreshMembers(true);
            if( occupyPlayersCache_.Count >= occupyPlayersSlots_.Length)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_full_of_members.ToString()));
                HideLordInfo();
                ShowProgress(json);
                RefreshMembers(false);
             }
            else
                Debug.Log("[error] it is not full but no self");
            return;
        }

        // The room is recorded only once the player is confirmed in the occupy list, so later
        // polls and fights use it.
        roomId_ = json.Get("roomId").GetString();
        //boss
        if (mySelfInfo_.GetOrder() == 0)
        {
            if (canOccupy_)
            {
                 if (json.Get("isFullyOccupy").GetInt() > 0)
                {
                    RefreshMembers(true);
                    HideProgress();
                    right.btnObj.SetActive(false);
                    right.fightBtnLabel.Active(false);
                    right.coundownLabel.Active(false);
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
                }
                else
                {    
					RefreshNormal();
					state_ = SocietyOccupyPanel.InnerState.built;
					right.btnObj.SetActive(true);
					right.coundownLabel.Active(true);
					right.fightBtnLabel.Refresh();
					HideLordInfo();
					ShowProgress(json);
					UIEventListener.Get(right.btnObj).onClick = OnFight;
                }
                
                return;
            }
        }
        else
        {
            //can continue battle
            state_ = SocietyOccupyPanel.InnerState.joined;
            right.btnObj.SetActive(false);
            if (canOccupy_)
            {         
                if (json.Get("isFullyOccupy").GetInt() > 0)
                {
                    HideProgress();
                    RefreshMembers(true);
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
                }
                else
                {
					RefreshNormal();
					HideLordInfo();
					ShowProgress(json);
                }
				
            }
        }
        return;
    }

    /// <summary>
    /// Regular poll reply. The previous lord is kept before RefreshSocieties replaces it, so a
    /// change of lord can be detected.
    /// </summary>
    private void RequestPollSuccess(MiniJson.JsonValue json)
    {
        Debug.Log("[RequestPollSuccess]");
        Debug.Log("[RequestPollSuccess] : " + MiniJson.JsonUtility.ToString(json));

        SocietyInfo lordCache = lordSocietyCache_;

        RefreshSocieties(json);
        ShowLordInfo();
        // A battle log reaching a waiting member means the fight has happened. Switching to
        // disable and leaving isReqest_ set stops further polling while the replay dialog is up.
        if (state_ == SocietyOccupyPanel.InnerState.joined && !json.Get("battleLog").IsNull())
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            fightCache_ = json.Get("battleLog");
            ConfirmDlg.CreateInfo(OnReplayFight, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fight_start.ToString()), true);
            isReqest_ = true;
            return;
        }

        // lordCache is null when the earlier reply had no lordSociety.
        if( lordCache == null ? lordSocietyCache_ != null : !lordCache.IsEqual(lordSocietyCache_))
        {   
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lord_changed.ToString()));

        }
        else
        {
			if (json.Get("isFullyOccupy").GetInt() > 0)
			{
				//show the progress to 100%&canot occupy now && gray
				HideProgress();
				//hide the btn
				right.btnObj.SetActive(false);
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
			}else{
				HideLordInfo();
				ShowProgress(json);
			}
		}

		RefreshNormal ();
        isReqest_ = false;
    }

    /// <summary>
    /// Loads the battle replay from the cached log. It records the Occupy page with the session
    /// manager unless a guide is running.
    /// </summary>
    private void OnReplayFight(GameObject obj)
    {
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
        }


        BattleParams battleParmas = new BattleParams(BattleSourceType.occupy, fightCache_);
        BattlePlayerScene scene = BattlePlayerScene.Create(battleParmas);
        HTSceneManager.GetInstance().LoadScene(scene);

    }
    private void RequestPollFail(MiniJson.JsonValue json)
    {
        Debug.Log("[RequestPollFail]");
        Debug.Log("[RequestPollFail] : " + MiniJson.JsonUtility.ToString(json));
        UnitedFail(json);
    }
        
    /// <summary>
    /// Shows a root confirm whose callback ends the panel through root_.
    /// </summary>
    private void PopupRoomRemoved(LanguageSocietyKey key)
    {
        GUIHelpManager.GetInstance().CreateRootConfirmPanel(new CSharpGameObjectCallbackFun(OnQuit), LanguageManager.GetInstance().GetText(key.ToString()), false);
    }
    private void OnQuit(GameObject go)
    {
        root_.GetComponent().End();
    }

    /// <summary>
    /// Only the first occupier (built state) can start the fight; clicks in any other state are
    /// ignored.
    /// </summary>
    private void OnFight(GameObject go)
    {
        if (state_ != SocietyOccupyPanel.InnerState.built)
        {
            return;
        }

        SocketNetCommand netCommand = new SocketNetCommand(
                                              this,
                                              21505,
                                              new CSharpCallbackFun(RequestFightSuccess),
                                              new CSharpCallbackFun(RequestFihgtFail));
        netCommand.AddField("roomId", roomId_);
        int storyId = SocietyManager.GetInstance().GetOccupyChapterId();

        netCommand.AddField("chapterId", storyId);

        // Sends the lord society's id, which is the society being challenged; an unheld chapter
        // sends an empty id.
        netCommand.AddField("societyId", lordSocietyCache_ == null ? string.Empty : lordSocietyCache_.GetSocietyID());
        SocketManager.GetInstance().Send(netCommand);
        isReqest_ = true;
    }

    /// <summary>
    /// Applies the currency changes in the reply, then plays the returned battle log. The round
    /// count is read from the parameters and set back onto them before the scene is created.
    /// </summary>
    private void RequestFightSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, false);

        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
        }
        Debug.Log("fight with others " + MiniJson.JsonUtility.ToString(json.Get("battleLog")));

        BattleParams battleParmas = new BattleParams(BattleSourceType.occupy, json.Get("battleLog"));

        int count = battleParmas.GetRoundCount(BattleSourceType.occupy);
		battleParmas.SetRoundCount(count);
		
        BattlePlayerScene scene = BattlePlayerScene.Create(battleParmas);
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    /// <summary>
    /// Status 3022 shows the lord-changed tip and polls again; 3028 shows the fully-occupied tip.
    /// UnitedFail runs afterwards in every case.
    /// </summary>
    private void RequestFihgtFail(MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == 3022)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_lord_changed.ToString()));
			//roomlist has changed,so repoll
			RequestPoll ();
        }
		if (statusCode == 3028)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_fullyoccupyallready.ToString()));
		}
        UnitedFail(json);
    }

    /// <summary>
    /// Statuses 3020 and 3021 stop the panel and offer a dialog that ends it; any other status only
    /// clears the request flag and is logged.
    /// </summary>
    private void UnitedFail(MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == 3020)
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            PopupRoomRemoved(LanguageSocietyKey.society_occupy_prepare_overtime);
        }
        else if (statusCode == 3021)
        {
            state_ = SocietyOccupyPanel.InnerState.disable;
            PopupRoomRemoved(LanguageSocietyKey.society_occupy_closed_intro);
        }
        isReqest_ = false;
        Debug.Log("[occupy ]fail " + statusCode);
    }


    /// <summary>
    /// Destroys the side's current items at once and creates one fresh item per slot from
    /// prePlayerObject. Calling it again replaces the items instead of adding to them.
    /// </summary>
    void InitMembers(bool isLord)
    {
        List<SocietyOccupyPlayerItem> cacheList = lordPlayerItemCache_;
        GameObject[] slotList = lordPlayersSlots_;
        if (!isLord)
        {
            cacheList = occupyMemberItemCache_;
            slotList = occupyPlayersSlots_;
        }

        foreach (SocietyOccupyPlayerItem s in cacheList)
        {
            GameObject.DestroyImmediate(s.gameObject);
        }
        cacheList.Clear();

        foreach (GameObject slot in slotList)
        {
            SocietyOccupyPlayerItem pi = SocietyOccupyPlayerItem.Create(prePlayerObject, null,slot.transform, isLord);
            cacheList.Add(pi);
        }
    }
    void RefreshNormal()
    {
        RefreshMembers(true);
        RefreshMembers(false);
        RefreshTimes();
    }
    /// <summary>
    /// Shows the seconds left as a plain number: endTime_ 1000 and current time 940 display "60".
    /// </summary>
    void RefreshTimes()
    {
        long seconds = endTime_ - GameManager.GetInstance().GetCurrentTime();
        right.coundownLabel.Refresh(seconds.ToString());
    }

    /// <summary>
    /// Each slot item gets the member at the same index, or null when the list is shorter. With 5
    /// slots and 3 members, the last two items get null. When the side has no society, every item
    /// shows its waiting label and the header name is cleared.
    /// </summary>
    void RefreshMembers(bool isLord)
    {
        UILabel label = societyName;
        List<SocietyOccupyPlayerItem> cacheList = lordPlayerItemCache_;
        List<SocietyLordInfo> lordInfos = lordsCache_;
        SocietyInfo societyInfo = lordSocietyCache_;
        if (!isLord)
        {
            label = occupyName;
            cacheList = occupyMemberItemCache_;
            lordInfos = occupyPlayersCache_;
            societyInfo = occupySocietyCache_;
        }
        for (int i = 0; i < cacheList.Count; ++i)
        {
            SocietyOccupyPlayerItem si = cacheList[i];
            SocietyLordInfo playerInfo = null;
            if (i < lordInfos.Count)
            {
                playerInfo = lordInfos[i];
            }
                si.Refresh(playerInfo, isLord);
            if (societyInfo == null)
            {
                si.SetWaitingLabel(true);
            }
        }

        label.text = societyInfo == null ? string.Empty : societyInfo.GetSocietyName();

    }

    /// <summary>
    /// Both society caches are rebuilt from every reply and become null when the key is absent.
    /// Member lists change only when their key is present.
    /// </summary>
    void RefreshSocieties(MiniJson.JsonValue json)
    {
        Debug.Log(MiniJson.JsonUtility.ToString(json));
        canOccupy_ = json.Get("canOccupy").GetInt() > 0 ? true : false;
        lordSocietyCache_ = null;
        if (!json.Get("lordSociety").IsNull())
        {
            lordSocietyCache_ = new SocietyInfo();
            lordSocietyCache_.Init(json.Get("lordSociety"));
        }
        if (!json.Get("occupySociety").IsNull())
        {
            occupySocietyCache_ = new SocietyInfo();
            occupySocietyCache_.Init(json.Get("occupySociety"));
        }
        else
        {
            occupySocietyCache_ = null;
        }

        if (!json.Get("lordMembers").IsNull())
        {
            lordsCache_.Clear();
            MiniJson.JsonValue arrValue = json.Get("lordMembers");
            for (int i = 0; i < arrValue.GetLength(); ++i)
            {
                SocietyLordInfo lordInfo = new SocietyLordInfo();
                lordInfo.Init(arrValue.Get(i));
                lordsCache_.Add(lordInfo);
				// The reply position is stored as the order before Sort, which uses
				// SocietyLordInfo's own comparison, so GetOrder keeps the reply index after the
				// list is reordered.
				lordInfo.SetOrder(i);
            }
			lordsCache_.Sort();
        }
        if (!json.Get("occupyMembers").IsNull())
        {
            occupyPlayersCache_.Clear();
            MiniJson.JsonValue arrValue = json.Get("occupyMembers");
            for (int i = 0; i < arrValue.GetLength(); ++i)
            {
                SocietyLordInfo occupyInfo = new SocietyLordInfo();
                occupyInfo.Init(arrValue.Get(i));
                occupyPlayersCache_.Add(occupyInfo);

				occupyInfo.SetOrder(i);
            }
			occupyPlayersCache_.Sort ();
   
        }
       
        endTime_ = json.Get("endTime").GetLong();
    }

    /// <summary>
    /// Finds the player by user id among the first min(slots, members) entries. With 4 slots and 6
    /// members, only indexes 0 to 3 are searched, so a player drawn in no slot counts as absent.
    /// </summary>
    SocietyLordInfo GetSelfInOccupyMembers()
    {
        int checkCount = Mathf.Min(occupyPlayersSlots_.Length, occupyPlayersCache_.Count);
        //slots maybe less than the members in the cache
        for (int i = 0; i < checkCount; ++i)
        {
            SocietyLordInfo info = occupyPlayersCache_[i];
            Debug.Log(info.GetOrder() + " lordInfo is " + info.GetUserId());
            if (info.GetUserId() == PlayerInfo .GetInstance ().GetUserId ())
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Same search as GetSelfInOccupyMembers, over the lord list and lord slots.
    /// </summary>
    SocietyLordInfo GetSelfInLordMembers()
    {
        int checkCount = Mathf.Min(lordPlayersSlots_.Length, lordsCache_.Count);
        //slots maybe less than the members in the cache
        for (int i = 0; i < checkCount; ++i)
        {
            SocietyLordInfo info = lordsCache_[i];
            Debug.Log(info.GetOrder() + " lordInfo is " + info.GetUserId());
            if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId())
            {
                return info;
            }
        }
        return null;
    }


    /// <summary>
    /// A lord cannot give up the territory while occupying is open; otherwise a confirm dialog
    /// guards the quit request.
    /// </summary>
    private void OnQuitTerritory(GameObject go)
    {
        if (canOccupy_)
        {
			WeakTipController.Create (LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_not_quit.ToString()) );
        }
        else
        {
			ConfirmDlg.CreateConfirm(OnConfirmQuitTerritory, null, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_quit_confirm_intro.ToString()), true);
        }
    }

    /// <summary>
    /// Sends the quit-territory command (21510) with no fields. Only a success callback is given,
    /// and that callback ends the panel.
    /// </summary>
    private void OnConfirmQuitTerritory(GameObject go)
    {
        SocketNetCommand netCommand = new SocketNetCommand(this, 21510, new CSharpCallbackFun(RequestQuitSuccess));
        SocketManager.GetInstance().Send(netCommand);
        isReqest_ = true;
    }

    private void RequestQuitSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);

        root_.GetComponent().End();
    }

    /// <summary>
    /// In built or joined state it shows a confirm dialog and returns false; any other state
    /// returns true. isReqest_ pauses polling while the dialog is up. Confirming sends the
    /// quit-room request, whose reply ends the panel, and cancelling clears the flag.
    /// </summary>
    private bool OnClose()
    {
        Debug.Log("close it ");

		if (state_ == SocietyOccupyPanel.InnerState.built || state_ == SocietyOccupyPanel.InnerState.joined)
		{
            //after confirm --> quitroom && close the ui 
            ConfirmDlg.CreateConfirm(OnConfirmQuitRoom, OnCloseQuitRoom, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_occupy_boss_close_win_intro.ToString()), true);
			isReqest_ = true;
            return false;
		}
        
  		return true;
    }

    private void OnConfirmQuitRoom(GameObject go)
    {
        SocketNetCommand netCommand = new SocketNetCommand(this, 21506, new CSharpCallbackFun(OnQuitRoomSuccess));
        netCommand.AddField("roomId", roomId_);
        netCommand.AddField("chapterId", SocietyManager.GetInstance().GetOccupyChapterId());
        SocketManager.GetInstance().Send(netCommand);
    }

    private void OnCloseQuitRoom(GameObject go)
    {
        isReqest_ = false;
    }

    private void OnQuitRoomSuccess(MiniJson.JsonValue json)
    {

        root_.GetComponent().EndWithMask();
    }

    /// <summary>
    /// Refreshes the society data and reads the speedup cost; a cost of zero or less offers
    /// nothing. The cost is put into the localized confirm text.
    /// </summary>
    private void OnSpeedup(GameObject go)
    {
        SocietyManager.GetInstance().PullMySocietyInfo();
        int moneyRequire = SocietyUtility.GetSpeedupMoneyRequire();

        if (moneyRequire <=0)
        {
            return;
        }

        ConfirmDlg dlg = ConfirmDlg.CreateConfirm(OnConfirmSpeedup, null, string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_confirm_speedup.ToString()), moneyRequire), true);
        dlg.SetIsHideMaskLayer(false);
    }

    /// <summary>
    /// The cost is read again on confirm and checked against the player's money before the speedup
    /// command (23320) is sent.
    /// </summary>
    private void OnConfirmSpeedup(GameObject go)
    {
        int moneyRequire = SocietyUtility.GetSpeedupMoneyRequire();
        if (!PlayerInfo.GetInstance().IsMoneyEnough(moneyRequire))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        SocketNetCommand netCommand=new SocketNetCommand(this,23320,new CSharpCallbackFun(OnSpeedupSuccess));
        SocketManager.GetInstance().Send(netCommand);
    }

    /// <summary>
    /// A successful speedup clears the stored open time, so the freeze is over, and the flow
    /// restarts from the first poll.
    /// </summary>
    void OnSpeedupSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        SocietyInfo userInfo = SocietyManager.GetInstance().GetSocietyInfo();
        userInfo.SetOccupyOpenTime( 0);
        RestartPollForOpen();
    }

	/// <summary>
	/// Adds the seconds to the Unix epoch converted to local time. Callers format only "mm:ss" of
	/// the result: 270 seconds adds 4 minutes 30 seconds to that time.
	/// </summary>
	private System.DateTime ConvertIntDateTime(long UNIXTime)
    {
        System.DateTime date_time = System.DateTime.MinValue;
        date_time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970
                , 1, 1)).AddSeconds(UNIXTime);
        return date_time;
    }

    /// <summary>
    /// Seconds between the given time and the same local-converted epoch that ConvertIntDateTime
    /// uses.
    /// </summary>
    public double ConvertDateTimeInt(System.DateTime time)
    {
        double mDateTime = 0;
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        mDateTime = (time - startTime).TotalSeconds;
        return mDateTime;
    }


    private void RefreshFullyOccupyTime()
    {
        
		// The bar shows the share of the window still left: with a 10-minute window and 150
		// seconds remaining, the value is 150 / 600 = 0.25, falling toward 0 at the deadline.
		difffullyOccupyTimeUNIX_ = fullyOccupyTimeUNIX_ - GameManager.GetInstance().GetCurrentTime();
		right.fullyOccupyProgress.sliderValue = ((float)(1 / (float)(fullyOccupyTime_ * 60))) *
		(float)(difffullyOccupyTimeUNIX_);
		right.fullyOccupyTimeLabel.text = string.Format(OCCUPY_TIME_FORMAT,
                                                        ConvertIntDateTime(difffullyOccupyTimeUNIX_).ToString("mm:ss"),
                                                                                                             ConvertIntDateTime(fullyOccupyTime_ * 60).ToString("mm:ss"));
    }
	/// <summary>
	/// Window length comes from config in minutes; the deadline is the start plus minutes times 60,
	/// so a start of 1000 and a 10-minute window give 1600.
	/// </summary>
	private void GetFullyOccupyTime()
	{
		Debug.Log ("[GetFullyOccupyTime]");
		fullyOccupyTime_ = GlobalConfigManager.FullyOccupyTimeMinSpan;
		fullyOccupyTimeUNIX_ = occupyTime_ + fullyOccupyTime_ * 60;
	}

	/// <summary>
	/// Today's local midnight plus opentime hours, turned into epoch seconds; opentime 20 gives
	/// today's 20:00 local time.
	/// </summary>
	long GetOccupyOpenTime(int opentime)
	{   
		System.DateTime currentDate1 = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd")+" 00:00:00");       
		long beginTime = (long)ConvertDateTimeInt(currentDate1.AddSeconds((opentime)*60*60));
		return beginTime;
	}


    /// <summary>
    /// Shows the lord's name and badge only when a lord society exists. The badge texture is loaded
    /// from Resources when the factory returns a part for the logo id.
    /// </summary>
    private void ShowLordInfo()
	{
		if(lordSocietyCache_ != null)
		{
			right.fullyOccupyAllreadyLabel.Active(true);
			right.fullyOccupyAllreadyLabel.Refresh ();
			right.fullyOccupySocietyNameLabel.active = true;
			right.fullyOccupySocietyLogo.active = true;
			SailPartType logoBadgePart = SailFactory.GetInstance().GetBadgePart(lordSocietyCache_.GetSocietyLogoID());
			if(logoBadgePart != null)
			{
				right.fullyOccupySocietyLogo.mainTexture = Resources.Load(logoBadgePart.texturePath_) as Texture2D;
			}
			right.fullyOccupySocietyNameLabel.text = lordSocietyCache_.GetSocietyName();
		}
	}
	private void HideLordInfo()
	{
		right.fullyOccupyAllreadyLabel.Active(false);
		right.fullyOccupySocietyNameLabel.active = false;
		right.fullyOccupySocietyLogo.active = false;
	}

	/// <summary>
	/// The start of the occupation is the reply's occupyTime, raised to today's configured opening
	/// hour when it is earlier. The deadline is then computed, and Update starts ticking the bar.
	/// </summary>
	private void ShowProgress(MiniJson.JsonValue json)
	{
		occupyTime_ = json.Get("occupyTime").GetLong();
		if(GetOccupyOpenTime(GlobalConfigManager.BeginHourOfDay4OccupyStory) > occupyTime_)
		{
			occupyTime_ = GetOccupyOpenTime(GlobalConfigManager.BeginHourOfDay4OccupyStory);
		}

		GetFullyOccupyTime();
		isKeepRefreshFullyOccupyTime_ = true;
		right.fullyOccupyProgressLabel.Active(true);
		right.fullyOccupyProgress.active = true;
		right.fullyOccupyTimeLabel.active = true;
		right.fullyOccupyProgressLabel.Refresh();
	}

	/// <summary>
	/// Clearing the flag also stops Update from re-polling through the full-occupation timer.
	/// </summary>
	private void HideProgress()
	{
		isKeepRefreshFullyOccupyTime_ =false;
		right.fullyOccupyProgressLabel.Active(false);
		right.fullyOccupyProgress.active = false;
		right.fullyOccupyTimeLabel.active = false;
	}

}

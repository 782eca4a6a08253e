/*
 * Holds a lazily created singleton, a plain class, that keeps a game clock in seconds advanced by
 * whoever calls Update(deltaTime). On each update it runs two repeating schedulers: message
 * polling every second (only inside the "ShipInside" scene) and random music mixing every 20
 * seconds. It also runs a rob-count regeneration detector and one-shot schedulers. Init or
 * InitEasier must run before Update, because StartScheduler creates the objects Update uses. It
 * also coordinates entering and leaving the ship scene: post-load processing, delayed touch
 * enabling, choosing which page or guide to open, and the reverse on exit.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GameManager
{
    #region Field

    /// <summary>
    /// Stays null until the first GetInstance; Clear resets it, so the next GetInstance builds an
    /// instance with default fields and the clock at zero.
    /// </summary>
    protected static GameManager instance_;

    public GameManager()
    { }

    public static GameManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new GameManager();
        }
        return instance_;
    }

    public static void Clear()
    {
        instance_ = null;
    }
    #endregion

    #region member

    /// <summary>
    /// Both values are handed to Scheduler.SetSpanTime in StartScheduler.
    /// </summary>
    private const int MUSIC_STEP_TIME = 20; // second
    private const int MESSAGE_STEP_TIME = 1; // second

    // current loaded ship.
    private GameObject ship_;
    // 是否已经请求 login request 标志
    private bool isLoginFinished_ = false;
    // 是否在暂停状态标志
    private bool isInPause_ = false;    

    /// <summary>
    /// Set by Init or InitEasier and read through the static IsModelFinished.
    /// </summary>
    private bool isModelFinished_ = false;

    /// <summary>
    /// Off at start; the one-second scheduler queued in ShipScenePostLoad turns it on, and
    /// ShipSceneOut turns it off.
    /// </summary>
    private bool canTouch_ = false;

    private Scheduler musicScheduler_;
    private Scheduler messageScheduler_;

    // detect rob times info
    private VarDetect robTimeDetect_;

    /// <summary>
    /// Seconds, accumulated from Update deltas or replaced by SetCurrentTime; the rob recovery
    /// check compares stored recover times against it.
    /// </summary>
    private double curTime_ = 0;

    /// <summary>
    /// One-shot schedulers: Update runs each callback once the scheduler is ready and removes it in
    /// the same pass.
    /// </summary>
    private List<Scheduler> schedulerList_ = new List<Scheduler>();
    #endregion


    /// <summary>
    /// True only after Init or InitEasier has run on the current instance; calling it creates the
    /// singleton if none exists.
    /// </summary>
    public static bool IsModelFinished()
    {
        if (GetInstance() == null || !GetInstance().IsModelFinishedImpl())
        {
            return false;
        }

        return true;
    }

    public void Update(float deltaTime)
    {
        curTime_ += deltaTime;

        // IsReady is evaluated every frame before the scene check, because && evaluates its left
        // side first.
        if (messageScheduler_.IsReady(deltaTime) && IsPermitMsgInfoProcess())
        {
            MessageManager.GetInstance().UpdateMsg();
        }


        if (musicScheduler_.IsReady(deltaTime))
        {
            AudioManager.GetInstance().RandomMixMusic();
        }

        /// rob time detect
        robTimeDetect_.Update();

        // The predicate both runs the callback and returns true, so each scheduler fires exactly
        // once and leaves the list.
        schedulerList_.RemoveAll(scheduler =>
        {
            if (scheduler.IsReady(deltaTime))
            {
                scheduler.RunCallback();
                return true;
            }
            return false;
        });
    }

    /// <summary>
    /// Init and InitEasier do the same work; each call rebuilds the schedulers and detector, which
    /// restarts their timing.
    /// </summary>
    public bool Init()
    {
        isModelFinished_ = true;

        StartScheduler();

        
        isInPause_ = false;

        return true;
    }
    public bool InitEasier()
    {
        isModelFinished_ = true;

        StartScheduler();


        isInPause_ = false;

        return true;
    }

    public void LockRecoveryFromBackground()
    {
        // The flag is only stored here; IsInPause exposes it.
        isInPause_ = true;
    }

    public void UnLockRecoveryFromBackground()
    {
        isInPause_ = false;
    }

    public bool IsInPause()
    {
        return isInPause_;
    }

    public void StartScheduler()
    {
        musicScheduler_ = new Scheduler();
        musicScheduler_.SetSpanTime(MUSIC_STEP_TIME);

        messageScheduler_ = new Scheduler();
        messageScheduler_.SetSpanTime(MESSAGE_STEP_TIME);

        // RobDetectFun supplies the state and RobChangeFun receives changes; the detector is
        // polled once per Update.
        robTimeDetect_ = new VarDetect(RobDetectFun, RobChangeFun);

    }

    /// <summary>
    /// Returns false when available robs are at the maximum. Otherwise it returns true once more
    /// than PeriodOfPillageTime * 60 seconds have passed since the recover time. Example: a period
    /// of 30 and a recover time of 1000 give true once curTime_ exceeds 2800.
    /// </summary>
    public bool RobDetectFun()
    {
        if (PlayerInfo.GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
        return false;

        if (PlayerInfo.GetInstance().GetRobRecoverTime() + GlobalConfigManager.PeriodOfPillageTime * 60 < curTime_)
        return true;

        return false;
    }

    public void RobChangeFun(bool newState)
    {
        // After a true state, the recover time moves to the current clock, so RobDetectFun returns
        // false again until another full period passes.
        if(newState)
        {
            PlayerInfo.GetInstance().AddRobAvailableCount(1);
            PlayerInfo.GetInstance().SetRobRecoverTime((long)curTime_);
        }
    }

	public long GetCurrentTime()
	{
		// The cast drops fractional seconds.
		return (long)curTime_;
	}

	public void SetCurrentTime(long curTime)
	{
		curTime_ = curTime;
	}

    public bool IsModelFinishedImpl()
    {
        return isModelFinished_;
    }

    public bool CanTouch()
    {
        return canTouch_;
    }

    public void EnableCanTouch()
    {
        canTouch_ = true;
    }

    public void DisableCanTouch()
    {
        canTouch_ = false;
    }

    public bool IsPermitMsgInfoProcess()
    {
        // Returns true only when a current scene exists and its name is exactly "ShipInside"; a
        // missing manager or scene gives false.
        if (HTSceneManager.GetInstance() == null)
        {
            return false;
        }
        
        HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
        if (currentScene == null)
        {
            return false;
        }

        if (!currentScene.GetName().Equals("ShipInside"))
        {
            return false;
        }

        return true;
    }

    //加载模块中大部分类的初始化拆分至GameModule的LoadA(),LoadB(),LoadC()三个方法中主要为了解决释放内存时报的StackOverFlow的问题
    #region LoadGameModule

    public void SceneToShipOutSide()
    {
        HTScene targetScene = null;
        // TestBattleScene is chosen only when leaving "StartupScene" while Unity's loaded level is
        // "OnBattle"; every other case goes to ShipInsideScene. The scene is initialised before it
        // is loaded.
        if (HTSceneManager.GetInstance().GetCurrentScene().GetName().Equals("StartupScene")
            && (UnityEngine.Application.loadedLevelName.Equals("OnBattle")))
        {
            targetScene = new TestBattleScene();
        }
        else
        {
            targetScene = new ShipInsideScene();
        }
        targetScene.Init();
        HTSceneManager.GetInstance().LoadScene(targetScene);
    }


    public void ShipScenePostLoad()
    {
        // Guarded so the pull happens once per GameManager instance; Clear creates a fresh
        // instance, which allows it again.
        if (!isLoginFinished_)
        {
            isLoginFinished_ = true;

            // 必须在登陆后开始拉取。
            GiftManager.GetInstance().Pull();
        }

	    TaskManager.GetInstance().ShowFirstPayIcon();
        TaskManager.GetInstance().ProcessAllTask();
        TaskManager.GetInstance().ProcessNewbieRewardTasks();
        TaskManager.GetInstance().ProcessDailySignInTasks();
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();

        DailyTaskManager.GetInstance().ProcessTask();

        FriendManager.GetInstance().PostLoadScene();


	    // One-shot timer: touch is enabled after one second of Update time following the scene
	    // load.
	    Scheduler scheduler = new Scheduler();
	    scheduler.SetSpanTime(1);
	    scheduler.SetCallback(EnableCanTouch);

        schedulerList_.Add(scheduler);

        //Process Message.
        if (MessageManager.GetInstance().HasDialogMsg())
        {
            MessageManager.GetInstance().SetDialogMsgCallback(GuideHandle);
        }
        else
        {
            GuideHandle();
        }
        MessageManager.GetInstance().EnableDisplay();
        GiftManager.GetInstance().EnableDisplay();
        DailyTaskManager.GetInstance().EnableDisplay();
    }

    /// <summary>
    /// Unlocks and prepares the guide. A fight transcript or star page opens the session's custom
    /// page and returns early, skipping the main music. Otherwise it plays the main music and
    /// either advances an active guide or opens the page the session asked for.
    /// </summary>
    private void GuideHandle()
    {
        GuideManager.GetInstance().SetLock(false);

        GuideManager.GetInstance().PrepareGuide();

        if (SessionManager.GetInstance().IsFightTranscript())
        {
            BaseCustomPage customPage = SessionManager.GetInstance().GetCustomPage();
            if (customPage != null)
            {
                customPage.OpenPage();
            }

            GuideHandleFinalCallback();
            return;
        }

        if (SessionManager.GetInstance().IsStarPage())
        {
            BaseCustomPage customPage = SessionManager.GetInstance().GetCustomPage();
            if (customPage != null)
            {
                customPage.OpenPage();
            }

            GuideHandleFinalCallback();
            return;
        }


        AudioManager.GetInstance().PlayMainMusic();
        if (GuideManager.GetInstance().IsWorking())
        {
            GuideManager.GetInstance().NextAction();
        }
        else 
        {
            // Pages not listed here open nothing; Like opens the Fame navigator page.
            switch (SessionManager.GetInstance().GetPage())
            {
                case SessionManager.Page.CustomSteps:
                    GUIHelpManager.GetInstance().LazyOpenSteps(SessionManager.GetInstance().GetCustomStepsPage());
                    break;
                case SessionManager.Page.Arena:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Arena);
                    break;
                case SessionManager.Page.Rob:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Rob);
                    break;
                case SessionManager.Page.Friend:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Friend);
                    break;
                case SessionManager.Page.Fish:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Fish);
                    break;
                case SessionManager.Page.Fame:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Fame);
                    break;
                case SessionManager.Page.Like:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Fame);
                    break;
                case SessionManager.Page.Occupy:
                    GUIHelpManager.GetInstance().LazyOpenOccupy();
                    break;
				case SessionManager.Page.Budo:
					NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.Budo);
					break;


                case SessionManager.Page.EndSea:
                    NavigatorManager.GetInstance().OpenPage((int)NavigatorPage.EndlessSea);
                    break;
            }
        }
        // Every path ends by resetting the session page, so a requested page is handled once.
        GuideHandleFinalCallback();
    }

    private void GuideHandleFinalCallback()
    {
        SessionManager.GetInstance().ResetPage();
    }

    /// <summary>
    /// Reverses post-load: it hides message, gift and daily task displays, locks the guide, clears
    /// weak tips and disables touch.
    /// </summary>
    public void ShipSceneOut()
    {
        MessageManager.GetInstance().DisableDisplay();
        GiftManager.GetInstance().DisableDisplay();
        DailyTaskManager.GetInstance().DisableDisplay();

        GuideManager.GetInstance().SetLock(true);

        WeakTipManager.GetInstance().Clear();

        DisableCanTouch();
    }
    #endregion
}

/*
 * A singleton that loads reward tasks (achievements, daily, newbie, sign-in) from a JSON config,
 * groups them by type, and derives each task's state and progress from PlayerInfo. Init loads the
 * tasks and registers one processor delegate per achievement type. ProcessAllTask resets the
 * regular tasks, assigns each one an end, finish or start state using those processors and the
 * player's finished-task list, and then DetectAssistant copies daily completion into PlayerInfo
 * flags. Other Process methods handle a single category and set the isShow flags that
 * ShowNewbieIcon reads, so they should run before it. taskConditions_ caches aggregated player
 * values for the length of one full pass.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using System;

/// <summary>
/// 成就管理类
/// 成就分为已开启和未开启，已开启的分为已完成的和未完成的
/// </summary>
public class TaskManager :RootManager
{
    /// <summary>
    /// A processor returns true when the task's target is reached, and may update the task's
    /// displayed progress as it goes.
    /// </summary>
    public delegate bool TaskInfoDelegate(TaskInfo info);

    private static TaskManager instance_ = null; // 实例

    /// <summary>
    /// True when some task is ready to claim. Processors and ProcessAllTask set it, and
    /// CheckRewards recomputes it from task states.
    /// </summary>
    private bool isShowReward_ = false;
    /// <summary>
    /// Set by ProcessNewbieRewardTasks; the next two flags are set by the sign-in Process methods.
    /// </summary>
    private bool isShowNewbieReward_ = false;
    private bool isShowSignInReward_ = false;
    private bool isShowTotalSignInReward_ = false;

    /// <summary>
    /// Assigned only by DetectAssistant, so it is null until the first full pass.
    /// </summary>
    private TaskInfo ppTask_;
    /// <summary>
    /// Assigned in AddTask; ShowFirstPayIcon dereferences it, so the config needs a first-pay task.
    /// </summary>
    private TaskInfo firstPayTask_;
    private TaskInfo fbInviteTask_;


    /// <summary>
    /// Holds only non-special tasks. Special tasks are reachable only through taskCategoryMap_ and
    /// are handled by their own Process methods.
    /// </summary>
    private List<TaskInfo> taskList_ = new List<TaskInfo>();
    /// <summary>
    /// Every loaded task, special ones included, grouped by type in config order.
    /// </summary>
    private Dictionary<TaskType, List<TaskInfo>> taskCategoryMap_ = new Dictionary<TaskType,List<TaskInfo>>();
    /// <summary>
    /// Types without an entry get no condition check in ProcessAllTask; they only start once their
    /// pre-task, if any, is finished.
    /// </summary>
    private Dictionary<TaskType, TaskInfoDelegate> taskProcesser_ = new Dictionary<TaskType, TaskInfoDelegate>();
    /// <summary>
    /// Aggregated values such as the highest cabin level, computed once per ProcessAllTask pass.
    /// </summary>
    private Dictionary<TaskType, int> taskConditions_ = new Dictionary<TaskType, int>();

    private static string CONFIG_FILE = "GameConfigRewardTask";
    private static string CONFIG_JSON_ROOT = "root";

    // 用例子来初始化
    public static TaskManager GetInstance()
    {
        // 一定要判断是否为空，这是单例的标志
        if (instance_ == null)
            instance_ = new TaskManager();

        return instance_;
    }
    public override void Clear()
    {
        // taskConditions_ and the single-task references are left as they are; ProcessAllTask
        // clears the cache itself.
        taskList_.Clear();
        taskCategoryMap_.Clear();
        taskProcesser_.Clear();
    }
    
    public override void Init()
    {
        JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE);

        JsonValue jsonTasks = root.Get(CONFIG_JSON_ROOT);
        // Tasks are kept in file order, which matters for DailySignIn, whose tasks are addressed
        // by position.
        for (int i = 0; i < jsonTasks.GetLength(); ++i)
        {
            TaskInfo taskInfo = new TaskInfo();
            taskInfo.Init(jsonTasks.Get(i));
            AddTask(taskInfo);
        }

        // Dictionary.Add throws on a duplicate key, so running Init again needs Clear first. Level
        // and RewardTokenLevel share the same processor, which compares the target with the player
        // level.
        taskProcesser_.Add(TaskType.Level, LevelTaskProcesser);
        taskProcesser_.Add(TaskType.RewardTokenLevel, LevelTaskProcesser);
        taskProcesser_.Add(TaskType.Transcript, TranscriptTaskProcesser);
        taskProcesser_.Add(TaskType.CabinCount, CabinCountTaskProcesser);
        taskProcesser_.Add(TaskType.CabinLevel, CabinLevelTaskProcesser);
        taskProcesser_.Add(TaskType.ArenaWinCount, ArenaWinCountTaskProcesser);
        taskProcesser_.Add(TaskType.SkillLevel, SkillLevelTaskProcesser);
        taskProcesser_.Add(TaskType.SailorCount, SailorCountTaskProcesser);
        taskProcesser_.Add(TaskType.SailorAllStar, SailorAllStarTaskProcesser);
        taskProcesser_.Add(TaskType.NobilityLevel, NobilityLevelTaskProcesser);
        taskProcesser_.Add(TaskType.RegisterFenveviaReward, FenveviaTaskProcesser);
        isShowReward_ = false;
        isShowNewbieReward_ = false;
        isShowSignInReward_ = false;
        isShowTotalSignInReward_ = false;
    }

    private void AddTask(TaskInfo task)
    {
        // The checks are independent, so a first-pay or invite task is still added to the lists
        // below.
        if (task.IsFirstPayRewardTask())
        {
            firstPayTask_ = task;
        }

        if (task.IsDailyFBInviteTask())
        {
            fbInviteTask_ = task;
        }

        if (!task.IsSpecialTask())
        {
            taskList_.Add(task);
        }

        List<TaskInfo> tasks;
        // Gets or creates the list for this type.
        if (!taskCategoryMap_.TryGetValue(task.GetTaskType(), out tasks))
        {
            tasks = new List<TaskInfo>();
            taskCategoryMap_.Add(task.GetTaskType(), tasks);
        }
        tasks.Add(task);
    }

    private void ResetTasks()
    {
        foreach (TaskInfo info in taskList_)
        {
            // Only regular tasks are reset; special tasks keep the state set by their own Process
            // methods.
            info.SetUnStartState();
        }
    }

    public void LoginPostInit()
    {
        ProcessAllTask();
    }

    public TaskInfo GetPpTask()
    {
        return ppTask_;
    }

    public TaskInfo GetFirstPayTask()
    {
        return firstPayTask_;
    }

    /// <summary>
    /// For daily tasks, copies whether each one has ended into PlayerInfo flags. VIP and nobility
    /// tasks count only when their target equals the player's current level; for example, at VIP
    /// level 3 only the VIP money task with target 3 sets the flag. If several physical-power tasks
    /// exist, ppTask_ ends up as the last one in the list.
    /// </summary>
    public void DetectAssistant()
    {
        foreach (TaskInfo info in taskList_)
        {
            if (!info.IsDailyTask())
            {
                continue;
            }
            if (info.IsDailyMoneyTask())
            {
                PlayerInfo.GetInstance().SetGetDailyMoneyTask(info.IsEnd());
            }
            if (info.IsDailyVipMoneyTask() && info.GetTargetValue() == PlayerInfo.GetInstance().GetVipLevel())
            {
                PlayerInfo.GetInstance().SetGetVipDailyMoneyTask(info.IsEnd());
            }
            if (info.IsDailyArenaCountTask())
            {
                PlayerInfo.GetInstance().SetGetArenaTodayTask(info.IsEnd());
            }
            if (info.IsDailyPhysicalPowerTask())
            {
                // 只要体力任务没有完成，不管是已经开始的还是没有开始的，都记录
                ppTask_ = info;
                PlayerInfo.GetInstance().SetGetDailyPpTask(info.IsEnd());
            }
            if (info.IsDailyNobilityTask() && info.GetTargetValue() == PlayerInfo.GetInstance().GetNobilityLevel())
            {
                PlayerInfo.GetInstance().SetGetDailyNobilityTask(info.IsEnd());
            }
            if (info.IsDailyNobilityPpTask() && info.GetTargetValue() == PlayerInfo.GetInstance().GetNobilityLevel())
            {
                PlayerInfo.GetInstance().SetGetDailyNobilityPpTask(info.IsEnd());
            }
		}
    }

    public void ProcessAllTask()
    {
        // Every pass starts from unstarted states and an empty cache, so the aggregated values are
        // recomputed from current player data.
        isShowReward_ = false;
        ResetTasks();
        taskConditions_.Clear();

        // Tasks whose IDs appear in this list are ended below.
        List<int> finisheds = PlayerInfo.GetInstance().GetFinishedTasks();
        foreach (TaskInfo info in taskList_)
        {
            // Tasks for which IsInvideTask is true are always ended and never evaluated.
            if (info.IsInvideTask())
            {
                info.SetEndState();
                continue;
            }
            if (info.IsDailyTask())
            {

                // Daily tasks ignore the finished list and pre-tasks. For example, an arena task
                // with target 5 and 3 fights today, with no daily record for its type, makes the
                // processor return false; it then starts, showing progress 3. If a record exists,
                // it ends.
                if (DailyTaskProcesser(info))
                {
                    info.SetFinishState();
                    isShowReward_ = true;
                }
                else if (info.IsDailyArenaCountTask() && !PlayerInfo.GetInstance().HasDailyTaskType((int)info.GetTaskType()))
                {
                    info.SetStartState();
                }
                else if (info.IsDailyFBInviteTask() && !PlayerInfo.GetInstance().HasDailyTaskType((int)info.GetTaskType()))
                {
                    info.SetStartState();
                }
                else
                {
                    info.SetEndState();
                }
                continue;
            }

            // Already finished achievements end before any processor runs.
            if (finisheds.Contains(info.GetID()))
            {
                info.SetEndState();
                continue;
            }

            TaskInfoDelegate processer;
            if (taskProcesser_.TryGetValue(info.GetTaskType(), out processer))
            {
                // The condition is checked only if the task has no pre-task or its pre-task is
                // finished.
                if (!info.HasPreTask() || finisheds.Contains(info.GetPreTaskId()))
                {
                    if (processer(info))
                    {
                        info.SetFinishState();
                        continue;
                    }
                }
            }
            // A task whose pre-task is unfinished stays unstarted from ResetTasks, so
            // GetCurrentTasks hides it.
            if (!info.HasPreTask())
            {
                info.SetStartState();
            }
            else if (finisheds.Contains(info.GetPreTaskId()))
            {
                info.SetStartState();
            }
        }
        // Runs last because it reads the IsEnd states assigned above.
        DetectAssistant();
    }

    public void ProcessLevelTask()
    {
        ProcessHandler(TaskType.Level);
    }

    public void ProcessTranscriptTask()
    {
        ProcessHandler(TaskType.Transcript);
    }

    public List<TaskInfo> GetTasksByType(TaskType type)
    {
        List<TaskInfo> tasks;
        // Returns null when no task of this type was loaded.
        taskCategoryMap_.TryGetValue(type, out tasks);
        return tasks;
    }

    /// <summary>
    /// Re-evaluates one type without a full reset. It walks taskCategoryMap_, so special tasks of
    /// that type are included. Tasks already ended or finished are skipped, and the finished list
    /// is not checked for the task itself. The processor lookup throws KeyNotFoundException for an
    /// unregistered type; the shown callers pass only Level and Transcript, which Init registers.
    /// </summary>
    private void ProcessHandler(TaskType type)
    {
        List<int> finisheds = PlayerInfo.GetInstance().GetFinishedTasks();
        List<TaskInfo> tasks; 
        if (taskCategoryMap_.TryGetValue(type, out tasks))
        {
            TaskInfoDelegate processer = taskProcesser_[type];
            foreach (TaskInfo info in tasks)
            {
                if (info.IsEnd() || info.IsFinish())
                {
                    continue;
                }
                if (!info.HasPreTask() || finisheds.Contains(info.GetPreTaskId()))
                {
                    if (processer(info))
                    {
                        info.SetFinishState();
                        continue;
                    }
                }
                // Only tasks whose pre-task has since been finished are moved to the start state
                // here.
                if (info.HasPreTask() && finisheds.Contains(info.GetPreTaskId()))
                {
                    info.SetStartState();
                }
            }
        }  
    }

    /// <summary>
    /// For example, a target of 10 at level 12 shows progress 10 and returns true, while at level 7
    /// it shows 7 and returns false.
    /// </summary>
    private bool LevelTaskProcesser(TaskInfo task)
    {
        if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetLevel())
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(PlayerInfo.GetInstance().GetLevel(), task);
        return false;
    }

    private bool TranscriptTaskProcesser(TaskInfo task)
    {
        // The comparison is strict, so a target of 3 is met only once the chapter id is above 3;
        // no progress is shown.
        if (task.GetTargetValue() < PlayerInfo.GetInstance().GetChapterId())
        {
            isShowReward_ = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Nobility and VIP tasks fail unless their target equals the current level, and the invite
    /// task needs IsFBInvite. The arena task needs enough fights today and no record of its type.
    /// Any other daily task succeeds whenever PlayerInfo has no daily record of its type.
    /// </summary>
    private bool DailyTaskProcesser(TaskInfo task)
    {
        if (task.IsDailyNobilityTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetNobilityLevel())
        {
            return false;
        }
        if (task.IsDailyNobilityPpTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetNobilityLevel())
        {
            return false;
        }
        if (task.IsDailyVipMoneyTask() && task.GetTargetValue() != PlayerInfo.GetInstance().GetVipLevel())
        {
            return false;
        }
        if (task.IsDailyFBInviteTask() && !PlayerInfo.GetInstance().IsFBInvite())
        {
            return false;
        }
        if (task.IsDailyArenaCountTask())
        {
            if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetArenaTodayNum()
                && !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType()))
            {
                EndTaskProgress(task);
                return true;
            }
            StartTaskProgress(PlayerInfo.GetInstance().GetArenaTodayNum(), task);
            return false;
        }
        return !PlayerInfo.GetInstance().HasDailyTaskType((int)task.GetTaskType());
    }

    private bool CabinCountTaskProcesser(TaskInfo task)
    {
        // Compares the target with the ship's active cabin count.
        if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetCurShip().GetActiveCabinNumber())
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(PlayerInfo.GetInstance().GetCurShip().GetActiveCabinNumber(), task);
        return false;
    }
    
    private bool CabinLevelTaskProcesser(TaskInfo task)
    {
        // 所有开放人族舱位中最高舱位等级
        int level;
        // Computed once per pass, then served from the cache to later CabinLevel tasks. Cabins for
        // which IsLivingCabin is true are left out, and the level is 0 if none remain.
        if (!taskConditions_.TryGetValue(TaskType.CabinLevel, out level))
        {
            level = 0;
            foreach (CabinInfo info in PlayerInfo.GetInstance().GetCurShip().GetCabins())
            {
                if (info.IsLivingCabin())
                {
                    continue;
                }
                level = Mathf.Max(level, info.GetLevel());
            }
            taskConditions_.Add(TaskType.CabinLevel, level);
        }

        if (task.GetTargetValue() <= level)
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(level, task);
        return false;
    }

    private bool FenveviaTaskProcesser(TaskInfo task)
    {
        // Succeeds when the session has a third-party uin id; on failure no progress is shown.
        if (SessionManager.GetInstance().HasThirdUinId())
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        return false;
    }

    private bool ArenaWinCountTaskProcesser(TaskInfo task)
    {
        if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetArenaWinNum())
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(PlayerInfo.GetInstance().GetArenaWinNum(), task);
        return false;
    }

    /// <summary>
    /// Every skill id known to SkillManager starts at 0, owned skills are raised to 1, and sailor
    /// bonuses add only to owned skills, capped at 10. For example, an owned skill with bonus 3
    /// gives 4, an unowned skill with bonus 5 stays 0, and an owned skill with bonus 12 gives 10.
    /// The result is the highest value, cached for the pass.
    /// </summary>
    private bool SkillLevelTaskProcesser(TaskInfo task)
    {
        int level;
        if (!taskConditions_.TryGetValue(TaskType.SkillLevel, out level))
        {
            level = 0;
            // (人族+船员)所有技能等级中的最高等级
            Dictionary<int, int> skillLevels = new Dictionary<int, int>();
            foreach (int id in SkillManager.GetInstance().GetSkillIds())
            {
                // Add throws if GetSkillIds returns the same id twice; owned skills missing from
                // SkillManager are ignored.
                skillLevels.Add(id, 0);
            }

            foreach (var id in PlayerInfo.GetInstance().GetSkills())
            {
                if (skillLevels.ContainsKey(id))
                {
                    skillLevels[id] = 1;
                }
            }

            Dictionary<int, int> additions = PlayerInfo.GetInstance().GetCurShip().GetAllSailorSkills();
            foreach (KeyValuePair<int, int> kv in additions)
            {
                if (skillLevels.ContainsKey(kv.Key))
                {
                    int tmpLevel = skillLevels[kv.Key];
                    if (tmpLevel > 0)
                    {
                        tmpLevel = Mathf.Min(tmpLevel + kv.Value, 10);
                        skillLevels[kv.Key] = tmpLevel;
                    }
                }
            }

            foreach (int v in skillLevels.Values)
            {
                level = Mathf.Max(v, level);
            }
            taskConditions_.Add(TaskType.SkillLevel, level);
        }

        if (task.GetTargetValue() <= level)
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(level, task);
        return false;
    }

    private bool SailorCountTaskProcesser(TaskInfo task)
    {
        if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetCurShip().GetSailorCount())
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(PlayerInfo.GetInstance().GetCurShip().GetSailorCount(), task);
        return false;
    }

    /// <summary>
    /// The sum of GetStar over all sailors of the current ship, cached for the pass.
    /// </summary>
    private bool SailorAllStarTaskProcesser(TaskInfo task)
    {
        int star;
        if (!taskConditions_.TryGetValue(TaskType.SailorAllStar, out star))
        {
            star = 0;
            // （船长+开放舱位上已装备的船员）升星总和
            foreach (SailorInfo sailor in PlayerInfo.GetInstance().GetCurShip().GetSailors())
            {
                star += sailor.GetStar();
            }
            taskConditions_.Add(TaskType.SailorAllStar, star);
        }

        if (task.GetTargetValue() <= star)
        {
            isShowReward_ = true;
            EndTaskProgress(task);
            return true;
        }
        StartTaskProgress(star, task);
        return false;
    }

    /// <summary>
    /// Succeeds at or above the target nobility level, without showing progress.
    /// </summary>
    private bool NobilityLevelTaskProcesser(TaskInfo task)
    {
        if (task.GetTargetValue() <= PlayerInfo.GetInstance().GetNobilityLevel())
        {
            isShowReward_ = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Shows the progress bar with the player's current value.
    /// </summary>
    private void StartTaskProgress(int val, TaskInfo task)
    {
        task.SetDisplayProgress(true);
        task.SetCurrentValue(val);
    }

    private void EndTaskProgress(TaskInfo task)
    {
        // Sets the current value equal to the target, so the bar appears full.
        task.SetDisplayProgress(true);
        task.SetCurrentValue(task.GetTargetValue());
    }

    /// <summary>
    /// Returns started and finished regular tasks in list order; unstarted and ended ones are left
    /// out.
    /// </summary>
    public List<TaskInfo> GetCurrentTasks()
    {
        List<TaskInfo> tasks = new List<TaskInfo>();
        foreach (TaskInfo info in taskList_)
        {
            if (info.IsStart()  || info.IsFinish())
            {
                tasks.Add(info);
            }
        }
        return tasks;
    }

    /// <summary>
    /// Checks regular tasks only, and stops at the first finished one.
    /// </summary>
    public void CheckRewards()
    {
        foreach (TaskInfo info in taskList_)
        {
            if (info.IsFinish())
            {
                isShowReward_ = true;
                return;
            }
        }
        isShowReward_ = false;
    }

    public bool IsShowReward()
    {
        return isShowReward_;
    }

    public bool IsShowNewbieReward()
    {
        return isShowNewbieReward_;
    }

    public bool IsShowSignInReward()
    {
        return isShowSignInReward_;
    }

    public bool IsShowTotalSignInReward()
    {
        return isShowTotalSignInReward_;
    }

    /// <summary>
    /// 检测是否还有新手礼包没有领取
    /// </summary>
    /// <returns></returns>
    public bool HasNewbieReward()
    {
        bool ret =false;
        // Iterates the lookup result directly, so the config must contain at least one
        // NewbieLoginReward task. Returns true if any of them is not yet finished in PlayerInfo.
        foreach (TaskInfo info in GetTasksByType(TaskType.NewbieLoginReward))
        {
            if (!PlayerInfo.GetInstance().HasFinishedTask(info.GetID()))
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// For example, with targets 1 to 7 logins, 3 logins and day 1 already finished, day 1 ends,
    /// days 2 and 3 are ready to claim, and days 4 to 7 start.
    /// </summary>
    public void ProcessNewbieRewardTasks()
    {
        isShowNewbieReward_ = false;
        foreach (TaskInfo info in GetTasksByType(TaskType.NewbieLoginReward))
        {
            if (PlayerInfo.GetInstance().HasFinishedTask(info.GetID()))
            {
                info.SetEndState();
                continue;
            }
            if (info.GetTargetValue() <= PlayerInfo.GetInstance().GetTotalLoginCount())
            {
            	isShowNewbieReward_ = true;
                info.SetFinishState();
                continue;
            }
            info.SetStartState();
        }
    }

    /// <summary>
    /// Works like the newbie tasks, but uses the total sign-in count and requires TotalSignInReward
    /// tasks in the config.
    /// </summary>
    public void ProcessTotalSignInRewardTasks()
    {
        isShowTotalSignInReward_ = false;
        foreach (TaskInfo info in GetTasksByType(TaskType.TotalSignInReward))
        {
            if (PlayerInfo.GetInstance().HasFinishedTask(info.GetID()))
            {
                info.SetEndState();
                continue;
            }
            if (info.GetTargetValue() <= PlayerInfo.GetInstance().GetTotalSignInCount())
            {
                isShowTotalSignInReward_ = true;
                info.SetFinishState();
                continue;
            }
            info.SetStartState();
        }
    }

    public void ProcessDailySignInTasks()
    {
        isShowSignInReward_ = false;
        List<TaskInfo> tasks = GetTasksByType(TaskType.DailySignIn);
        int index;
        // The streak picks the current task and is clamped to the last one. For example, with 7
        // tasks, a streak of 2 ends tasks 0 and 1 and makes task 2 current, while a streak of 10
        // makes task 6 current. An empty list gives index -1, and the loop does nothing.
        if (PlayerInfo.GetInstance().GetContinuitySignInCount() >= tasks.Count)
        {
            index = tasks.Count - 1;
        }
        else
        {
            index = PlayerInfo.GetInstance().GetContinuitySignInCount();
        }

        for (int i = 0; i < tasks.Count; i++)
        {
            if (i < index)
            {
                tasks[i].SetEndState();
                continue;
            }
            if (i == index)
            {
                // The current day is ready to claim unless PlayerInfo already has the daily record
                // 100004, in which case it only starts.
                if (PlayerInfo.GetInstance().HasDailyTaskType(100004))
                {
                    tasks[i].SetStartState();
                }
                else
                {
                    isShowSignInReward_ = true;
                    tasks[i].SetFinishState();
                }
                continue;
            }
            tasks[i].SetStartState();
        }
    }

    /// <summary>
    /// Reads the flags set by the Process methods. With unclaimed newbie rewards it runs 305 if one
    /// is ready, else 306, then 308. Otherwise it runs 306, then 307 if a sign-in or total sign-in
    /// reward is ready, else 308.
    /// </summary>
    public void ShowNewbieIcon()
    {
        if (HasNewbieReward())
        {
            if (TaskManager.GetInstance().IsShowNewbieReward())
            {
                NavigatorManager.GetInstance().RunCommand(305);
            }
            else
            {
                NavigatorManager.GetInstance().RunCommand(306);
            }
            NavigatorManager.GetInstance().RunCommand(308);
        }
        else
        {
            NavigatorManager.GetInstance().RunCommand(306);
            if (TaskManager.GetInstance().IsShowSignInReward() || TaskManager.GetInstance().IsShowTotalSignInReward())
            {
                NavigatorManager.GetInstance().RunCommand(307);
            }
            else
            {
                NavigatorManager.GetInstance().RunCommand(308);
            }
        }
    }

    /// <summary>
    /// Runs navigator command 315 once the first-pay task is finished, otherwise 314.
    /// </summary>
    public void ShowFirstPayIcon()
    {
        if (PlayerInfo.GetInstance().HasFinishedTask(firstPayTask_.GetID()))
        {
            NavigatorManager.GetInstance().RunCommand(315);
        }else
        {
            NavigatorManager.GetInstance().RunCommand(314);
        }        
    }

    public TaskInfo GetFBInviteTask()
    {
        return fbInviteTask_;
    }
}

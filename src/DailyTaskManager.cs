/*
 * Singleton component for daily tasks. Awake registers the instance, and Init fills a table of
 * task definitions, keyed by id, from a config file. Load copies the server's current task id,
 * progress, state and last added experience, and takes the matching definition from that table.
 * ProcessTask then recalculates the state from the progress and, when display is enabled, runs
 * navigator commands chosen by the remaining attempts and the state. Init must run before Load, or
 * every lookup yields no task.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 主动任务管理器
/// </summary>
public class DailyTaskManager : MonoBehaviour
{
    private static DailyTaskManager instance_;

    private const string CONFIG_ROOT = "root";
    private const string CONFIG_FILE = "GameConfigDailyTask";

    private Dictionary<int, DailyTaskInfo> data_ = new Dictionary<int, DailyTaskInfo>();

    private int dailyTaskId_ = 0;
    private int dailyTaskValue_ = 0;
    private DailyTaskState dailyTaskState_;
    private DailyTaskInfo currentTask_ = null;
    private bool isDisplay_ = false;
    private int addExp_ = 0;

    public DailyTaskManager()
    {
    }

    void Awake()
    {
        // A second instance logs an error but still replaces the first as the singleton.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static DailyTaskManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        // Measures how long Init takes and logs the time in seconds.
        TimeSpan start = new TimeSpan(DateTime.Now.Ticks);

        Init();

        TimeSpan end = new TimeSpan(DateTime.Now.Ticks);
        TimeSpan dValue = end.Subtract(start).Duration();

        string elapsedSpan = dValue.TotalSeconds.ToString();

        Debug.Log(GetType().Name + " : " + elapsedSpan);
    }

    public void Init()
    {
        currentTask_ = null;
        MiniJson.JsonValue jsonData = 
            HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            DailyTaskInfo info = new DailyTaskInfo();
            info.Init(jsonData.Get(i));
            // An entry with the same id overwrites an earlier one; Init does not clear the table
            // first, so ids from earlier calls remain.
            data_[info.GetID()] = info;
        }
    }

    public void Clear()
    {
        data_.Clear();
    }

    public void Load(MiniJson.JsonValue jsonData)
    {
        dailyTaskId_ = jsonData.Get("dailyTask").GetInt();
        dailyTaskValue_ = jsonData.Get("dtv").GetInt();
        // The integer status is cast directly to the enum.
        dailyTaskState_ = (DailyTaskState)jsonData.Get("dailyTaskStatus").GetInt();
        addExp_ = jsonData.Get("lastAddExp").GetInt();

        // An id of 0 or less means no task; an id missing from the table also leaves currentTask_
        // null, through Get.
        if (dailyTaskId_ > 0)
        {
            currentTask_ = Get(dailyTaskId_);
        }
        else
        {
            currentTask_ = null;
        }

        ProcessTask();
    }

    public DailyTaskInfo Get(int id)
    {
        DailyTaskInfo info = null;
        data_.TryGetValue(id, out info);
        return info;
    }

    public void UpdateCount(MiniJson.JsonValue jsonData)
    {
        // Progress is replaced only when dtv is present; either way the state is then recalculated
        // from the current value.
        if(!jsonData.Get("dtv").IsNull())
        {
            dailyTaskValue_ = jsonData.Get("dtv").GetInt();
        }

        ProcessTask();
    }

    public bool HasTask()
    {
        return currentTask_ != null;
    }

    public DailyTaskInfo GetCurrentTask()
    {
        return currentTask_;
    }

    public void EnableDisplay()
    {
        isDisplay_ = true;
        DisplayIcon();
    }

    public void DisableDisplay()
    {
        isDisplay_ = false;
    }

    public bool IsDisplay()
    {
        return isDisplay_;
    }

    public void ProcessTask()
    {
        ProcessTaskState();
        DisplayIcon();
    }

    public void ProcessTaskState()
    {
        // UnStart stays UnStart whatever the progress; only an accepted task moves between Start
        // and Finish. E.g. with target 10, progress 10 gives Finish and progress 7 gives Start.
        if (!HasTask() || dailyTaskState_ == DailyTaskState.UnStart)
        {
            return;
        }

        if (dailyTaskValue_ >= currentTask_.GetTargetValue())
        {
            dailyTaskState_ = DailyTaskState.Finish;
        }
        else
        {
            dailyTaskState_ = DailyTaskState.Start;
        }
    }

    public void DisplayIcon()
    {
        if (!IsDisplay())
        {
            return;
        }

        // With attempts left or a current task, command 309 runs plus one command chosen by the
        // state; otherwise only command 310 runs.
        if (PlayerInfo.GetInstance().GetDailyTaskTimes() > 0 || HasTask())
        {
            NavigatorManager.GetInstance().RunCommand(309);
            switch (GetDailyTaskState())
            {
                case DailyTaskState.UnStart:
                    NavigatorManager.GetInstance().RunCommand(311);
                    break;
                case DailyTaskState.Start:
                    NavigatorManager.GetInstance().RunCommand(312);
                    break;
                case DailyTaskState.Finish:
                    NavigatorManager.GetInstance().RunCommand(313);
                    break;
            }
        }
        else
        {
            NavigatorManager.GetInstance().RunCommand(310);
        }
    }

    public int GetDailyTaskValue()
    {
        return dailyTaskValue_;
    }

    public DailyTaskState GetDailyTaskState()
    {
        return dailyTaskState_;
    }

    public int GetAddExp()
    {
        return addExp_;
    }
}

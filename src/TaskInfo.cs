/*
 * Holds one task's config read from JSON plus its runtime state, and turns them into display text
 * for the task list. Init fills the config fields and resets the state to UnStart; the state,
 * progress flag and current value are then set from outside through the setters. CompareTo gives
 * the list order, the type checks drive special handling in the controllers, and the text getters
 * pick a localized format per task type.
 */
using UnityEngine;

using MiniJson;

/// <summary>
/// Implements the non-generic IComparable, so List.Sort on a list of TaskInfo uses CompareTo.
/// </summary>
public class TaskInfo: System.IComparable {
  /// <summary>
  /// Only Start and Finish have state text, and only Finish lets the panel claim the reward.
  /// </summary>
  public enum TaskState {
    UnStart = 0,
    Start = 1,
    Finish = 2,
    End = 3,
  }

  private int id_;
  private TaskType taskType_;
  private int targetValue_;
  private int preTaskId_;
  private RewardInfo reward_;
  private string title_;
  private string targetContent_;
  private int icon_;

  // use for logic
  private TaskState state_;
  /// <summary>
  /// When true the row shows currentValue_ against targetValue_ as progress.
  /// </summary>
  private bool isDisplayProgress_;
  private int currentValue_;

  public TaskInfo() {
  }

  /// <summary>
  /// The reward reads its own fields from the same JSON object. Only the state is reset here; the
  /// progress flag and current value keep whatever they held before.
  /// </summary>
  public void Init(JsonValue jsonData) {
    id_ = jsonData.Get("taskId").GetInt();
    taskType_ = (TaskType)jsonData.Get("type").GetInt();
    targetValue_ = jsonData.Get("targetValue").GetInt();
    preTaskId_ = jsonData.Get("preTaskId").GetInt();
    reward_ = new RewardInfo();
    reward_.InitWithConfig(jsonData);
    title_ = jsonData.Get("rewardTitle").GetString();
    targetContent_ = jsonData.Get("targetContent").GetString();
    icon_ = jsonData.Get("icon").GetInt();
    // logic
    state_ = TaskState.UnStart;
  }

  #region for the sorted list
  /// <summary>
  /// Orders by three keys in turn: finished before unfinished, then daily before non-daily, then
  /// daily money before other daily. A negative result puts this task first, e.g. a finished level
  /// task against an unfinished daily money task returns -1 at the first check. Ties return 0, and
  /// List.Sort is unstable, so tied tasks may appear in any order. Anything that is not a TaskInfo
  /// compares equal.
  /// </summary>
  public int CompareTo(object other) {
    if (!(other is TaskInfo)) {
      return 0;
    }
    TaskInfo otherTask = (TaskInfo)other;
    // finish have the bigger
    if (IsFinish() && !otherTask.IsFinish()) {
      return -1;
    }
    if (!IsFinish() && otherTask.IsFinish()) {
      return 1;
    }
    // daily have the bigger
    if (IsDailyTask() && !otherTask.IsDailyTask()) {
      return -1;
    }
    if (!IsDailyTask() && otherTask.IsDailyTask()) {
      return 1;
    }
    // money have the bigger
    if (IsDailyMoneyTask() && !otherTask.IsDailyMoneyTask()) {
      return -1;
    }
    if (!IsDailyMoneyTask() && otherTask.IsDailyMoneyTask()) {
      return 1;
    }

    return 0;
  }
  #endregion

  #region for states
  public bool IsUnStart() {
    return state_ == TaskState.UnStart;
  }

  public bool IsStart() {
    return state_ == TaskState.Start;
  }

  public bool IsFinish() {
    return state_ == TaskState.Finish;
  }

  public bool IsEnd() {
    return state_ == TaskState.End;
  }

  public void SetUnStartState() {
    state_ = TaskState.UnStart;
  }

  public void SetStartState() {
    state_ = TaskState.Start;
  }

  public void SetFinishState() {
    state_ = TaskState.Finish;
  }

  public void SetEndState() {
    state_ = TaskState.End;
  }

  /// <summary>
  /// Unstarted and ended tasks return an empty string.
  /// </summary>
  public string GetStateText() {
    if (IsStart()) {
      return LanguageManager.GetInstance().GetText("task_state_start");
    }
    if (IsFinish()) {
      return LanguageManager.GetInstance().GetText("task_state_finish");
    }
    return string.Empty;
  }
  #endregion

  #region for check task type
  public bool IsInvideTask() {
    return taskType_ == TaskType.Invalid;
  }

  public bool IsLevelTask() {
    return taskType_ == TaskType.Level;
  }

  public bool IsFenveviaTask() {
    return taskType_ == TaskType.RegisterFenveviaReward;
  }

  public bool IsTranscriptTask() {
    return taskType_ == TaskType.Transcript;
  }

  public bool IsSpecialTask() {
    return IsNewbieLoginRewardTask() 
        || IsTotalSignInRewardTask()
        || IsDailySignInTask()
        || IsFirstPayRewardTask();
  }

  /// <summary>
  /// Eight types count as daily; this decides sort priority and whether a claimed task is recorded
  /// by type or by id.
  /// </summary>
  public bool IsDailyTask() {
    return 
      taskType_ == TaskType.DailyCoin || 
      taskType_ == TaskType.DailyMoney ||
      taskType_ == TaskType.DailyPhysicalPower ||
      taskType_ == TaskType.DailyNobility ||
      taskType_ == TaskType.DailyArenaCount ||
      taskType_ == TaskType.DailyVipMoney ||
      taskType_ == TaskType.DailyNobilityPp ||
      taskType_ == TaskType.DailyFBInvite;
  }

  public bool IsDailyMoneyTask() {
    return taskType_ == TaskType.DailyMoney;
  }

  public bool IsDailyArenaCountTask() {
    return taskType_ == TaskType.DailyArenaCount;
  }

  public bool IsDailyNobilityTask() {
    return taskType_ == TaskType.DailyNobility;
  }

  public bool IsDailyPhysicalPowerTask() {
    return taskType_ == TaskType.DailyPhysicalPower;
  }

  public bool IsDailyVipMoneyTask() {
    return taskType_ == TaskType.DailyVipMoney;
  }

  public bool IsDailyNobilityPpTask() {
    return taskType_ == TaskType.DailyNobilityPp;
  }

  public bool IsRewardTokenLevelTask() {
    return taskType_ == TaskType.RewardTokenLevel;
  }

  public bool IsNewbieLoginRewardTask() {
    return taskType_ == TaskType.NewbieLoginReward;
  }

  public bool IsTotalSignInRewardTask() {
    return taskType_ == TaskType.TotalSignInReward;
  }

  public bool IsDailySignInTask() {
    return taskType_ == TaskType.DailySignIn;
  }

  public bool IsFirstPayRewardTask() {
    return taskType_ == TaskType.FirstPayReward;
  }

  public bool IsDailyFBInviteTask() {
    return taskType_ == TaskType.DailyFBInvite;
  }

  /// <summary>
  /// Any id above zero counts as a prerequisite; zero or negative means none.
  /// </summary>
  public bool HasPreTask() {
    return preTaskId_ > 0;
  }
  #endregion

  #region get and set
  public void SetID(int val) {
    id_ = val;
  }

  public int GetID() {
    return id_;
  }

  public void SetTaskType(TaskType val) {
    taskType_ = val;
  }

  public TaskType GetTaskType() {
    return taskType_;
  }

  public void SetTargetValue(int val) {
    targetValue_ = val;
  }

  public int GetTargetValue() {
    return targetValue_;
  }

  public void SetPreTaskId(int val) {
    preTaskId_ = val;
  }

  public int GetPreTaskId() {
    return preTaskId_;
  }

  public void SetReward(RewardInfo val) {
    reward_ = val;
  }

  public RewardInfo GetReward() {
    return reward_;
  }

  public void SetTitle(string val) {
    title_ = val;
  }

  public string GetTitle() {
    return title_;
  }

  /// <summary>
  /// The localized title is a format string whose placeholders are filled with empty text, except
  /// that for token-level tasks the first placeholder gets the reward sailor's name, e.g. "{0} {1}"
  /// becomes the name followed by a space.
  /// </summary>
  public string GetLocalTitle() {
    string title = string.Empty;
    switch (taskType_) {
    case TaskType.RewardTokenLevel:
      // task name的前半部分
      title = string.Format( LanguageManager.GetInstance().GetText( title_ ),
                             GetTokenSailor().GetLocalName(),
                             "" );
      break;
    default:
      title = string.Format(LanguageManager.GetInstance().GetText(title_), "");
      break;
    }
    return title;
  }

  /// <summary>
  /// Takes the sailor token item from the reward and resolves it to its sailor; used for the
  /// token-level title and the row's token icon.
  /// </summary>
  public SailorInfo GetTokenSailor() {
    var knapsackItem = reward_.GetItem(KnapsackType.SailorToken);
    var sailorItem = KnapsackItemHelper.Create(knapsackItem).GetSailor();
    return sailorItem;
  }

  /// <summary>
  /// Token-level tasks show the token count, e.g. "x3"; daily physical power tasks show nothing;
  /// daily nobility power tasks show the physical power amount; every other type shows
  /// GetRewardValue.
  /// </summary>
  public string GetRewardText() {
    string reward = string.Empty;
    switch(taskType_) {
    case TaskType.RewardTokenLevel:
      reward = "x" + reward_.GetTokenSailorNum();
      break;
    case TaskType.DailyPhysicalPower:
      reward = string.Empty;
      break;
    case TaskType.DailyNobilityPp:
      reward = string.Empty + reward_.GetPhysicalPower();
      break;
    default:
      reward = GetRewardValue().ToString();
      break;
    }

    return reward;
  }
  /// <summary>
  /// Level, count and similar types put targetValue_ into the format; transcript and nobility types
  /// put the name of the chapter or nobility rank looked up by targetValue_; any other type uses
  /// the localized text unformatted.
  /// </summary>
  public string GetLocalContent() {
    string content = string.Empty;
    switch(taskType_) {
    case TaskType.Level:
    case TaskType.RewardTokenLevel:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.Transcript:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), 
          TranscriptManager.GetInstance().GetChapter(targetValue_).GetLocalName());
      break;
    case TaskType.CabinCount:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.CabinLevel:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.ArenaWinCount:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.SkillLevel:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.SailorCount:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.SailorAllStar:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.NobilityLevel:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), 
          NobilityManager.GetInstance().Get(targetValue_).GetLocalName());
      break;
    case TaskType.DailyNobility:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_),
          NobilityManager.GetInstance().Get(targetValue_).GetLocalName());
      break;
    case TaskType.DailyNobilityPp:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_),
          NobilityManager.GetInstance().Get(targetValue_).GetLocalName());
      break;
    case TaskType.DailyVipMoney:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    case TaskType.RegisterFenveviaReward:
      content = string.Format(LanguageManager.GetInstance().GetText(targetContent_), targetValue_);
      break;
    default:
      content = LanguageManager.GetInstance().GetText(targetContent_);
      break;
    }
    return content;
  }

  /// <summary>
  /// Returns the first positive amount in the order coin, money, repute, exp, physical power, e.g.
  /// coin 0 and money 50 gives 50 even if exp is also set; 0 when none is positive.
  /// </summary>
  public int GetRewardValue() {
    if (reward_.GetCoin() > 0) {
      return reward_.GetCoin();
    }
    if (reward_.GetMoney() > 0) {
      return reward_.GetMoney();
    }
    if (reward_.GetRepute() > 0) {
      return reward_.GetRepute();
    }
    if (reward_.GetExp() > 0) {
      return reward_.GetExp();
    }
    if (reward_.GetPhysicalPower() > 0) {
      return reward_.GetPhysicalPower();
    }
    return 0;
  }

  public void SetTargetContent(string val) {
    targetContent_ = val;
  }

  public string GetTargetContent() {
    return targetContent_;
  }

  public void SetIcon(int val) {
    icon_ = val;
  }

  public int GetIcon() {
    return icon_;
  }

  /// <summary>
  /// Sprite name built from the icon number, e.g. icon 7 gives task_icon_7.
  /// </summary>
  public string GetIconName() {
    return "task_icon_" + icon_;
  }

  public void SetDisplayProgress(bool val) {
    isDisplayProgress_ = val;
  }

  public bool IsDisplayProgress() {
    return isDisplayProgress_;
  }

  /// <summary>
  /// Together with the target value this feeds the progress label; nothing here clamps it to the
  /// target.
  /// </summary>
  public void SetCurrentValue(int val) {
    currentValue_ = val;
  }

  public int GetCurrentValue() {
    return currentValue_;
  }
  #endregion
}

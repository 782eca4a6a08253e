/*
 * Panel for the daily task. Init writes the fixed labels, shows the remaining attempts, hides the
 * reward slots and asks the server for the current task. Every server reply is passed to
 * DailyTaskManager.Load, and RefreshUI then rebuilds the title, progress, content, reward slots
 * and button caption from the manager's state. OnHunt is the one button handler: depending on that
 * state it accepts the task, gives it up or claims the reward, each through its own socket command
 * with success and failure callbacks. After giving up or claiming, the panel closes once no
 * attempts remain; otherwise it refreshes.
 */
using UnityEngine;

/// <summary>
/// 主动任务入口控制器
/// </summary>
public class DailyTaskController : UIRootComponent
{
    public Transform titleTrans;
    public Transform remainLabelTrans;
    public Transform taskTitleLabelTrans;
    public Transform taskTitleTrans;
    public Transform contentTrans;
    public UIDraggablePanel contentDragPanel;
    public Transform rewardLabelTrans;
    public Transform buttonLabelTrans;
    /// <summary>
    /// Two reward slots; each is expected to have children named Label and IconSprite, which
    /// AddRewardItem fills.
    /// </summary>
    public GameObject[] rewardItemObjs = new GameObject[MAX_SIZE];

    private const string GUI_PATH = "GUI/DailyTask/DailyTaskPanel";
    private const string TITLE_FORMAT = "{0}[{1}/{2}]";
    private const string LABEL_FORMAT = "{0}: ";

    /// <summary>
    /// Index of the next free reward slot; ResetRewardItems sets it back to 0 and AddRewardItem
    /// advances it.
    /// </summary>
    private int currentIndex_ = 0;
    private const int MAX_SIZE = 2;

    private const string LABEL_NAME = "Label";
    private const string ICON_NAME = "IconSprite";

    public static DailyTaskController Create()
    {
        GameObject go =
            (GameObject)Instantiate(Resources.Load(GUI_PATH));
        DailyTaskController utilityController = go.GetComponent<DailyTaskController>();
        utilityController.Init();
        return utilityController;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_daily_task_title"),
            titleTrans);

        NGUIUtility.SetLabelText(
            string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_task_goal")),
            taskTitleLabelTrans);

        NGUIUtility.SetLabelText(
            LanguageManager.GetInstance().GetText("dialog_label_task_reward"),
            rewardLabelTrans);

        // The button caption stays empty until a task loads, because its text depends on the task
        // state.
        NGUIUtility.SetLabelText(
            string.Empty,
            buttonLabelTrans);

        RefreshRemainTimes();

        ResetRewardItems();

        // The task arrives asynchronously; until LoadTaskSuccess runs, only the fixed labels and
        // the remaining attempts are shown.
        LoadTask();
    }

    private void RefreshUI()
    {
        // With no current task nothing is changed, so labels, slots and caption keep their
        // previous content.
        if (DailyTaskManager.GetInstance().HasTask())
        {
            DailyTaskInfo taskInfo = DailyTaskManager.GetInstance().GetCurrentTask();

            // The title shows progress against the target; e.g. title "Hunt", value 3 and target
            // 10 give "Hunt[3/10]".
            NGUIUtility.SetLabelText(
                string.Format(TITLE_FORMAT, taskInfo.GetTitle(),
                              DailyTaskManager.GetInstance().GetDailyTaskValue(),
                              taskInfo.GetTargetValue()),
                taskTitleTrans);

            NGUIUtility.SetLabelText(taskInfo.GetContent(),
                                     contentTrans);
            // Resets the drag panel so the new content is shown from its start position.
            contentDragPanel.ResetPosition();

            // Rewards fill the slots in a fixed order: coin, money, repute, physical power,
            // experience, then extra items. Only the first two that apply get a slot; e.g. if coin
            // and money are both positive, repute and experience are not shown.
            ResetRewardItems();
            RewardInfo reward = taskInfo.GetReward();
            if (reward.GetCoin() > 0)
            {
                AddRewardItem(KnapsackItem.Create(KnapsackType.Coin, reward.GetCoin()));
            }

            if (reward.GetMoney() > 0)
            {
                AddRewardItem(KnapsackItem.Create(KnapsackType.Money, reward.GetMoney()));
            }

            if (reward.GetRepute() > 0)
            {
                AddRewardItem(KnapsackItem.Create(KnapsackType.Repute, reward.GetRepute()));
            }

            if (reward.GetPhysicalPower() > 0)
            {
                AddRewardItem(KnapsackItem.Create(KnapsackType.PhysicalPower, reward.GetPhysicalPower()));
            }

            // Experience comes from the manager's last added experience, not from the task's
            // RewardInfo.
            if (DailyTaskManager.GetInstance().GetAddExp() > 0)
            {
                AddRewardItem(KnapsackItem.Create(KnapsackType.Exp, DailyTaskManager.GetInstance().GetAddExp()));
            }

            if (reward.HasExtraItems())
            {
                foreach (KnapsackItem item in reward.GetItems())
                {
                    AddRewardItem(item);
                }
            }

            // A state not listed here leaves the previous caption in place.
            switch (DailyTaskManager.GetInstance().GetDailyTaskState())
            {
                case DailyTaskState.UnStart:
                    NGUIUtility.SetLabelText(
                        LanguageManager.GetInstance().GetText("dialog_button_accept_task"),
                        buttonLabelTrans);
                    break;

                case DailyTaskState.Start:
                    NGUIUtility.SetLabelText(
                        LanguageManager.GetInstance().GetText("dialog_button_give_up_task"),
                        buttonLabelTrans);
                    break;

                case DailyTaskState.Finish:
                    NGUIUtility.SetLabelText(
                        LanguageManager.GetInstance().GetText("arena_reward_btn"),
                        buttonLabelTrans);
                    break;
            }
        }
    }

    private void ResetRewardItems()
    {
        currentIndex_ = 0;
        for (int i = 0; i < MAX_SIZE; i++)
        {
            NGUITools.SetActive(rewardItemObjs[i], false);
        }
    }

    private void AddRewardItem(KnapsackItem k)
    {
        // Once both slots are used, further items are dropped without notice.
        if (currentIndex_ >= MAX_SIZE)
        {
            return;
        }

        NGUITools.SetActive(rewardItemObjs[currentIndex_], true);
        Transform labelTrans = rewardItemObjs[currentIndex_].transform.FindChild(LABEL_NAME);
        Transform iconTrans = rewardItemObjs[currentIndex_].transform.FindChild(ICON_NAME);

        // Coin amounts are shortened with CutDownNum; every other type shows its raw number.
        if (k.GetItemType() == KnapsackType.Coin)
        {
            NGUIUtility.SetLabelText(
                CurrencyUtility.CutDownNum(k.GetNum()),
                labelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(
                k.GetNum().ToString(),
                labelTrans);
        }

        NGUIUtility.SetSprite(
            KnapsackItemHelper.Create(k).GetIcon(),
            iconTrans,
            true);

        currentIndex_++;
    }

    private void RefreshRemainTimes()
    {
        NGUIUtility.SetLabelText(
            string.Format(
                LanguageManager.GetInstance().GetText("dialog_daily_task_times_remain_notify"),
                PlayerInfo.GetInstance().GetDailyTaskTimes()),
            remainLabelTrans);
    }

    public void LoadTask()
    {
        // Requests the current daily task; on success it is loaded into the manager and the panel
        // refreshes, and on failure nothing changes.
        SocketNetCommand command = new SocketNetCommand(
            22600,
            new SystemDelegate.NetDelegate(this.LoadTaskSuccess),
            new SystemDelegate.NetDelegate(this.LoadTaskFail));

        SocketManager.GetInstance().Send(command);
    }

    private void LoadTaskSuccess(MiniJson.JsonValue jsonData)
    {
        DailyTaskManager.GetInstance().Load(jsonData);
        RefreshUI();
    }

    private void LoadTaskFail(MiniJson.JsonValue jsonData)
    {
    }

    /// <summary>
    /// Does nothing when there is no current task; otherwise the action matches the caption
    /// RefreshUI set for the same state.
    /// </summary>
    public void OnHunt()
    {
        if (DailyTaskManager.GetInstance().HasTask())
        {
            switch (DailyTaskManager.GetInstance().GetDailyTaskState())
            {
                case DailyTaskState.UnStart:
                    AcceptTask();
                    break;

                case DailyTaskState.Start:
                    GiveUpTask();
                    break;

                case DailyTaskState.Finish:
                    GetReward();
                    break;
            }
        }
    }

    private void AcceptTask()
    {
        SocketNetCommand command = new SocketNetCommand(
            22601,
            new SystemDelegate.NetDelegate(this.AcceptTaskSuccess),
            new SystemDelegate.NetDelegate(this.AcceptTaskFail));

        SocketManager.GetInstance().Send(command);
    }

    private void AcceptTaskSuccess(MiniJson.JsonValue jsonData)
    {
        WeakTipController.Create(
            LanguageManager.GetInstance().GetText("dialog_daily_task_accept_task_notify"));

        DailyTaskManager.GetInstance().Load(jsonData);
        // The accept reply carries the updated count of remaining attempts; it is stored before
        // both refreshes so the remaining-times label shows the new value.
        PlayerInfo.GetInstance().SetDailyTaskTimes(jsonData.Get("availDailyTaskCount").GetInt());
        RefreshUI();
        RefreshRemainTimes();
    }

    private void AcceptTaskFail(MiniJson.JsonValue jsonData)
    {
    }

    private void GiveUpTask()
    {
        SocketNetCommand command = new SocketNetCommand(
            22602,
            new SystemDelegate.NetDelegate(this.GiveUpTaskSuccess),
            new SystemDelegate.NetDelegate(this.GiveUpTaskFail));

        SocketManager.GetInstance().Send(command);
    }

    private void GiveUpTaskSuccess(MiniJson.JsonValue jsonData)
    {
        WeakTipController.Create(
            LanguageManager.GetInstance().GetText("dialog_daily_task_give_up_task_notify"));

        DailyTaskManager.GetInstance().Load(jsonData);

        // Closes when no attempts remain; this reads the player's stored count, which this handler
        // does not update from the reply.
        if (PlayerInfo.GetInstance().GetDailyTaskTimes() <= 0)
        {
            OnClose();
        }
        else
        {
            RefreshUI();
            RefreshRemainTimes();
        }
    }

    private void GiveUpTaskFail(MiniJson.JsonValue jsonData)
    {
    }

    private void GetReward()
    {
        SocketNetCommand command = new SocketNetCommand(
            22603,
            new SystemDelegate.NetDelegate(this.GetRewardSuccess),
            new SystemDelegate.NetDelegate(this.GetRewardFail));

        SocketManager.GetInstance().Send(command);
    }

    private void GetRewardSuccess(MiniJson.JsonValue jsonData)
    {
        // The reward currencies in the reply are processed and credited to the player before the
        // task state is reloaded.
        RewardInfo rewardInfo = NetUtility.ProcessCurrency(jsonData, true);
        PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(rewardInfo);

        DailyTaskManager.GetInstance().Load(jsonData);

        if (PlayerInfo.GetInstance().GetDailyTaskTimes() <= 0)
        {
            OnClose();
        }
        else
        {
            RefreshUI();
            RefreshRemainTimes();
        }
    }

    private void GetRewardFail(MiniJson.JsonValue jsonData)
    {
    }

    /// <summary>
    /// Both the close button and the no-attempts-left branches close the panel through this method.
    /// </summary>
    public void OnClose()
    {
        End();
    }
}

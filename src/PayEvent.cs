/*
 * Describes one reward tier of a PayEventCell, parsed by Init from a server entry: its id,
 * subtype, target values and reward. A single target value is either a fixed amount or, for
 * Specify events, a range whose bounds match. Two values make a low-to-high range. GetName turns
 * the targets into a title, and JudgeState tests a paid value against the bounds. The state and
 * the rewarded count are set from outside.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic; 


public class PayEvent {
    private static string DESC_FORMAT = "{0}";
    private static string DESC_FORMAT_SINGLE = "{0}-{1}";

    private PayEventCell cell_;
    private int id_ = -1;
    private PayEventType type_;
    private int targetValue_;       //具体触发的值  
    private List<int> targetValueList_ = new List<int>();

    private int lowTargetValue_;  //触发的最低值 - 有双限制的时候
    private int upTargetValue_;  //触发的最高值 - 有双限制的时候

    private RewardInfo reward_;
    private PayEventState state_;

    private bool IsRange_;      //是否是双值活动。

    private int rewardedCount_; //已经领奖的次数
    private int subType_;


    public void Init(PayEventCell cell, MiniJson.JsonValue jsonData) {
        cell_ = cell;
        type_ = cell_.GetEventType(); //活动类型在Cell中。

        id_ = jsonData.Get("id").GetInt(); //该活动的ID
        
        // A negative id stops here, which leaves the targets and the reward unset and the state at
        // its default.
        if (id_ < 0) {
            Debug.Log("Error ID PayEvent Create faile!");
            return;
        }

        subType_ = jsonData.Get("type").GetInt();   //活动子类型。

        string tempValue = jsonData.Get("targetValue").GetString(); //条件值--这个请求数据应该注意不是整形，有可能是字符差形式。

        // At least one value is needed, because an empty list falls into the range branch and
        // reading index 0 throws. Beyond two values, only the first two are used.
        GlobalConfigManager.GetListValues(jsonData, targetValueList_, "targetValue"); //针对不同的值，inint分类存储在int的list中。

        //这些代码的作用是为了规避首充双倍，写两边是因为首充的数据结构不同。
        if (targetValueList_.Count == 1) {
            //首充的情况。
            lowTargetValue_ = targetValueList_[0];

            // A Specify event with one value becomes a range with equal bounds, so JudgeState
            // matches only that exact amount. Other types keep a plain target value.
            if (cell_.GetEventType() == PayEventType.Specify) {
                upTargetValue_ = lowTargetValue_;
                IsRange_ = true;
            }
            else {
                targetValue_ = lowTargetValue_;
                IsRange_ = false;
            }
        }
        else {
            //有上下显示
            lowTargetValue_ = targetValueList_[0];
            upTargetValue_ = targetValueList_[1];

            IsRange_ = true;
        }
        targetValueList_.Clear(); //list清0

        reward_ = new RewardInfo();
        reward_.Init(jsonData);

        if (!jsonData.Get("moneyRatio").IsNull()) {
            float max = jsonData.Get("moneyRatio").GetFloat();
            if (max > 0) {
                // The ratio is scaled by 1000 and cut to an integer, so 0.5 adds an ActivityMoney
                // item of 500 to the reward list.
                KnapsackItem msg = KnapsackItem.Create(KnapsackType.ActivityMoney, (int)(max * 1000));
                Debug.Log("add it now " + msg.GetNum());
                reward_.GetItems().Add(msg);
            }
        
        }
        state_ = PayEventState.None;
    }

    public int GetID() {
        return id_;
    }

    public bool IsRange() {
        return IsRange_;
    }

    public string GetName() {
        string conditionValue;

        // A nonzero subtype uses a fixed title key built from the activity id and the
        // subtype.
        if (subType_ != 0) {//首充双倍类似的特殊处理
            return LanguageManager.GetInstance().GetText(string.Format("dialog_pay_evnet_littletitle_{0}_{1}", cell_.GetPayActivityId(), GetEventSubType()));
        }

        //活动金额
        if (IsRange_) {
            // Ranges show low-high, such as 100-500, unless both bounds match, in which case one
            // number shows. Single targets show the target value.
            if (lowTargetValue_ != upTargetValue_) {
                conditionValue = string.Format(DESC_FORMAT_SINGLE, lowTargetValue_, upTargetValue_);
            }
            else {
                conditionValue = string.Format(DESC_FORMAT, upTargetValue_);
            }
        }
        else {
                conditionValue = string.Format(DESC_FORMAT, targetValue_);
        }


        // The title key embeds the activity id and takes the condition text as its argument.
        string tempText = LanguageManager.GetInstance().GetText("dialog_pay_evnet_littletitle_" + cell_.GetPayActivityId() + "_noitify");

        return string.Format(tempText, conditionValue);
        
    }

    public bool IsDiamondShow() {
        return cell_.IsDiamondShow();
    }

    public void SetDiamondSpriteName (UISprite spt ) {
        cell_.SetDiamondSpriteName(spt);
        
    }


    public bool IsShowBtnReward() {
        // The reward button needs both the cell's permission and this tier being in Finish.
        return (cell_.IsCanShowBtnReward() && (state_ == PayEventState.Finish ? true : false));
    }

    public int GetTargetValue() {
        return targetValue_;
    }

    public void SetTargetValue(int targetValue) {
        targetValue_ = targetValue;
    }

    public PayEventType GetEventType() {
        return type_;
    }

    public int GetEventSubType() {
        return subType_;
    }

    public int GetLowTargetValue() {
        return lowTargetValue_;
    }

    public int GetUpTargetValue() {
        return upTargetValue_;
    }

    public RewardInfo GetReward() {
        return reward_;
    }

    public int GetRewardedCount() {
        return rewardedCount_;
    }

    public void SetRewardedCount(int count) {
        rewardedCount_ = count;
    }

    public void SetState(PayEventState state) {
        state_ = state;
    }

    public PayEventState GetState() {
        return state_;
    }

    //判断活动触发条件
    public bool JudgeState(int value) {
        // Both bounds are inclusive, so with 100 and 500 the values 100 and 500 pass and 501
        // fails. targetValue_ is not read.
        if (value <= upTargetValue_ && value >= lowTargetValue_ ) {
            return true;
        }
        return false;
    }

}

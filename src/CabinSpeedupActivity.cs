/*
 * Offers to finish a cabin's build early for money. ShowSpeedUpDialog checks that the cabin may be
 * sped up and opens a money confirmation. Its confirm callback checks eligibility and funds again,
 * then sends a speed-up request for the cabin's index. The server reply settles currency, moves
 * the build end time to now, tells the cabin manager the build finished, recalculates coin
 * capacity and invokes the optional success callback. Both the cost and the eligibility come from
 * the build end time minus the game's current time.
 */
using UnityEngine;

public class CabinSpeedupActivity
{
    private CabinInfo cabinInfo_;
    private SystemDelegate.VoidDelegate successCallback_;

    public delegate void Voidelegate();
    public CabinSpeedupActivity(CabinInfo cabinInfo, SystemDelegate.VoidDelegate successCallback)
    {
        cabinInfo_          = cabinInfo;
        successCallback_    = successCallback;
    }

    private static string MONEY_NOTIFY_KEY = "CabinSpeedUp";
    public void ShowSpeedUpDialog()
    {
        if (!IsPermitSpeedUp())
        {
            return;
        }
        // The dialog text embeds the cost as computed now; the affordability check on confirm
        // recomputes it, so the two can differ if time passes in between.
        UIMoneyConfirmController controller = UIMoneyConfirmController.Create(
            MONEY_NOTIFY_KEY, new SystemDelegate.GoDelegate(OnBuildingSpeedUp), null,
            string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_speedup"), GetBuildingSpeedupMoney())
        );

        if (GuideManager.GetInstance().IsWorking() && controller != null)
        {
            NavigatorManager.GetInstance().PushUI(controller.gameObject);
        }
    }

    private int GetBuildingSpeedupMoney()
    {
        // A build end time already passed costs nothing. For example, an end time 30 s ago gives
        // leftTime -30 and a cost of 0, which OnBuildingSpeedUp treats as nothing to do.
        long leftTime = cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime();
        if (leftTime < 0)
        {
            return 0;
        }
        return GlobalConfig.GetSpeedupMoneyCost(leftTime);
    }

    private bool IsPermitSpeedUp()
    {
        if (cabinInfo_.IsWorking())
        {
            return false;   //工作中的小屋，不能被加速
        }
        // Fewer than 10 seconds left refuses the speed-up with a tip; this includes an end time
        // already passed.
        if (cabinInfo_.GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime() < 10)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_could_not_speedup"));
            return false;
        }
        return true;
    }

    private void OnBuildingSpeedUp(GameObject target)
    {
        if (!IsPermitSpeedUp())
        {
            return;
        }

        int costMoney = GetBuildingSpeedupMoney();
        if (costMoney == 0)
        {
            return;
        }
        if (!PlayerInfo.GetInstance().IsMoneyEnough(costMoney))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        SocketNetCommand cmd = new SocketNetCommand((short)NetCommand.CABIN_BUILD_SPEEDUP, OnBuildingSpeedUpSuccess);
        cmd.AddField("index", this.cabinInfo_.GetIndex());
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnBuildingSpeedUpSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);

        // The end time becomes the current time before the cabin manager is told the build
        // finished.
        cabinInfo_.SetBuildEndTime((int)GameManager.GetInstance().GetCurrentTime());
        CabinManager.GetInstance().BuildFinished(cabinInfo_);
        PlayerManager.GetInstance().CalCoinCapacity();
        if (successCallback_ != null)
        {
            successCallback_();
        }
    }
}

/*
 * Drives the panel shown while viewing a friend's ship. Each detail handler formats a localized
 * tip from the friend's FriendPlayerInfo and shows it at the tapped object. OnReturn asks
 * FriendManager to switch back to the ship scene.
 */
using UnityEngine;

public class FriendPeepUIPanelController : UIComponent {
    
    private FriendPlayerInfo entity_;

    private static string LABEL_NAME = "Label";
    private static string ICON_NAME = "Icon";


    public void OnReturn() {
        FriendManager.GetInstance().OnReturnPlayMode();
    }

    public override void Start() {
        isRootUI_ = true;
        base.Start();
        SetIsMaskInput(false);
        // Caches the friend fetched by FriendManager.FetchFriendData; the handlers below assume it
        // is set.
        entity_ = FriendManager.GetInstance().GetFriendPlayerInfo();
    }

    public void OnCoinDetail(GameObject target) {
        LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_coin_detail" ), entity_.GetCoinCapacity(), entity_.GetCoin()), 20, target.transform.position);
    }

    public void OnMoneyDetail(GameObject target) {
        LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_money_detail"), entity_.GetMoney()), 16, target.transform.position);
    }

    public void OnReputeDetail(GameObject target) {
        LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_repute_detail"), entity_.GetRepute()), 20, target.transform.position);
    }

    public void OnWorkerDetail(GameObject target) {
        LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_worker_detail"), entity_.GetBuilderNum(), entity_.GetBuildingCount()), 16, target.transform.position);
    }

    public void OnShieldDetail(GameObject target) {
        // Integer division by 60 truncates. Example: a difference of 600 gives 10, while 59 gives
        // 0 and shows the not-defended tip.
        long dt = (entity_.GetShiledTime() - GameManager.GetInstance().GetCurrentTime()) / 60;
        if (dt > 0) {
            LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("light_tip_defend_detail"), dt), 18, target.transform.position);
        } else {
            LightTipController.Create(LanguageManager.GetInstance().GetText("light_tip_not_defend_detail"), 18, target.transform.position);
        }
    }
}

/*
 * Holds the display settings for one pay activity. InitJson reads them from a config entry, and
 * PayActiviyManager hands the object out by id.
 */
using System;
using MiniJson;

public class PayActivityUI {

    public PayActivityUI() {
    }

    public void InitJson(MiniJson.JsonValue json) {

        //store init json
        activityType_   = json.Get("activityType").GetInt();
        jumpBtnType_    = json.Get("jumpBtnType").GetInt();
        showCurrencyName_= json.Get("currencyName").GetString();
        topCurrencyName_ = json.Get("topCurrencyName").GetString();
        jumpPage_= json.Get("jumpPage").GetString();
        
    }

    public int GetActivityType() {
        return activityType_;
    }

    public int GetJumpBtnType() {
        return jumpBtnType_;
    }

    public string GetCurrencyName() {
        return showCurrencyName_;
    }

    public string GetTopCurrencyName() {
        return topCurrencyName_;
    }

    public PayAcitivityUIJumpKey GetPage() {
        // jumpPage_ must be a member name of PayAcitivityUIJumpKey. Enum.Parse throws on null or
        // unknown text, and that includes an instance that never got InitJson.
        return  (PayAcitivityUIJumpKey)System.Enum.Parse(typeof(PayAcitivityUIJumpKey), jumpPage_);
    }

    private int activityType_;      //活动类型
    private int jumpBtnType_;       //领取文字按钮类型。
    private string showCurrencyName_;   //展示的是UI界面的货币
    private string topCurrencyName_;
    private string jumpPage_;       


}

/*
 * A confirmation step for spending money that can be skipped per key. Create first asks
 * SessionManager whether the key needs a notice. If not, it skips the dialog, checks the amount,
 * runs the confirm callback at once with null and returns null. Otherwise it loads the panel, and
 * Init sets localized texts plus the notice-choice text formatted with
 * SessionManager.LIMIT_MONEY_NOTIFY_HOUR. OnChoose toggles that choice; OnConfirm records the
 * current time for the key when it is ticked, rechecks funds and ends the dialog.
 */
using UnityEngine;
using MiniJson;

public class UIMoneyConfirmController : UIMaskComponent
{
    private const string GUI_PATH = "GUI/UIMoneyConfirmPanel";
    private const string CHOICE_NORMAL = "choice_normal";
    private const string CHOICE_SELECTED = "choice_selected";

    public Transform titleTrans;
    public Transform enterTrans;
    public Transform cancelTrans;
    public GameObject moneyNotifyObj;

    public Transform choiceTrans;
    public Transform choiceContentTrans;
    public Transform contentTrans;

    protected SystemDelegate.GoDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;

    protected string key_;
    private bool isChoose_ = false;

    protected int money_ = 0;

    public UIMoneyConfirmController()
    {
    }

    public static UIMoneyConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content)
    {
        // A money of 0 skips every funds check.
        return Create(key, confirmFun, cancelFun, content, 0);
    }

    public static UIMoneyConfirmController Create(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content, int money)
    {
        if (!SessionManager.GetInstance().IsMoneyNotify(key))
        {
            // Only positive amounts are checked; on a shortfall a tip is shown and the confirm
            // callback is not run.
            if (money > 0 && !PlayerInfo.GetInstance().IsMoneyEnough(money))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            }
            else if (confirmFun != null)
            {
                confirmFun(null);
            }
            // Callers get null whenever the dialog is skipped.
            return null;
        }
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        UIMoneyConfirmController uiConfirmController = panel.GetComponent<UIMoneyConfirmController>();
        uiConfirmController.Init(key, confirmFun, cancelFun, content, money);
        return uiConfirmController;
    }

    public void Init(string key, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content, int money)
    {
        confirmFun_ = confirmFun;
        cancelFun_ = cancelFun;
        key_ = key;
        money_ = money;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);

        isChoose_ = false;
        // Through Create this is reached only when the notice is on, so the hide branch applies
        // when Init is called directly.
        if (!SessionManager.GetInstance().IsMoneyNotify(key_))
        {
            NGUITools.SetActive(moneyNotifyObj, false);
        }
        else
        {
            // setup the time notify choice content.
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_money_consume_notify"), SessionManager.LIMIT_MONEY_NOTIFY_HOUR), choiceContentTrans);
        }
        NGUIUtility.SetLabelText(content, contentTrans);
    }

    // ui callback
    public void OnChoose()
    {
        // isChoose_ starts false on each Init and flips together with the checkbox sprite.
        if (isChoose_)
        {
            isChoose_ = false;
            NGUIUtility.SetSprite(CHOICE_NORMAL, choiceTrans);
        }
        else
        {
            isChoose_ = true;
            NGUIUtility.SetSprite(CHOICE_SELECTED, choiceTrans);
        }
    }

    // ui callback
    public void OnConfirm()
    {
        if (isChoose_)
        {
            // Stores the current game time under key_ and saves the session straight away.
            SessionManager.GetInstance().SetMoneyNotifyTime(key_, GameManager.GetInstance().GetCurrentTime());
            SessionManager.GetInstance().Save();
        }

        // Funds are checked again at confirm time; on a shortfall the tip replaces the callback,
        // but EndWithMask still closes the dialog.
        if (money_ > 0 && !PlayerInfo.GetInstance().IsMoneyEnough(money_))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
        }
        else if (confirmFun_ != null)
        {
            confirmFun_(gameObject);
        }

        EndWithMask();
    }

    // ui callback
    public void OnCancel()
    {
        if (cancelFun_ != null)
        {
            cancelFun_(gameObject);
        }
        EndWithMask();
    }
}

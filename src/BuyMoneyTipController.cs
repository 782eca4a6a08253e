/*
 * Shows a purchase-success panel from a resource prefab, filling its labels from the message's
 * "deltaMoney" and "orinalDeltaMoney" values and showing a multiplier badge when they differ.
 * Create instantiates the prefab and calls Init. Init sets originDeltaMoney_ and isDouble_, which
 * SyncBasicOver reads later, so Init must run before OnEnter. OnEnter sends a basic-sync socket
 * command. Its reply handler loads the returned data, queues money tips, refreshes the first-pay
 * icon and pending dialogs, then closes the panel.
 */
using MiniJson;
using Holoville.HOTween;

public class BuyMoneyTipController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Message/BuyMoneyTipPanel";
    private const string VALUE_FORMAT = "+ {0}";
    private const short BASIC_INIT_SYNC_COMMAND = 20004;

    public UnityEngine.Transform titleLabelTrans;
    public UnityEngine.Transform enterLabelTrans;
    public UnityEngine.Transform descLabelTrans;
    public UnityEngine.Transform valueTrans;
    public UISprite shineSprite;
    public UnityEngine.GameObject doubleLabelObj;

    private int deltaMoney_;
    private int originDeltaMoney_;
    private bool isDouble_;

    public static BuyMoneyTipController Create(MsgInfo msg)
    {
        // The cast and GetComponent assume the prefab's root is a GameObject that carries this
        // component.
        var obj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        var script = obj.GetComponent<BuyMoneyTipController>();
        script.Init(msg);
        return script;
    }

    public void Init(MsgInfo msg)
    {
        var param = msg.GetData();
        deltaMoney_ = param.Get("deltaMoney").GetInt();
        originDeltaMoney_ = param.Get("orinalDeltaMoney").GetInt();

        // isDouble_ is true whenever the two amounts differ: 200 against 100 gives true, and 100
        // against 100 gives false.
        if(deltaMoney_ == originDeltaMoney_)
        {
            isDouble_ = false;
        }
        else
        {
            isDouble_ = true;
        }

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_buy_money_title"), titleLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_buy_money_success_notify"), descLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterLabelTrans);
        // The value label shows the original amount, not deltaMoney_, so original 100 with delta
        // 200 reads "+ 100".
        NGUIUtility.SetLabelText(string.Format(VALUE_FORMAT, originDeltaMoney_), valueTrans);

        int payTimes = SessionManager.GetInstance().GetRateOf1stPay();
        string shinderContent = "X2";
        // The badge reads "X3" only when the first-pay rate is 3; every other rate shows "X2". The
        // badge is visible only when isDouble_ is set.
        if (payTimes == 3)
        {
            shinderContent = "X3";
        }

        NGUIUtility.SetLabelText(shinderContent, doubleLabelObj.transform);
        NGUITools.SetActive(doubleLabelObj, isDouble_);

        // Fades the shine sprite's alpha to 0.5 over 2 seconds and back again, looping without end
        // (-1 loops, Yoyo).
        HOTween.To(shineSprite, 2f, new TweenParms().Prop("color", new UnityEngine.Color(1f, 1f, 1f, 0.5f)).Loops(-1, LoopType.Yoyo)).Play();
    }

    public void OnEnter()
    {
        // The reply to this command is routed to SyncBasicOver.
        var syncCommand = new SocketNetCommand(BASIC_INIT_SYNC_COMMAND, SyncBasicOver);
        SocketManager.GetInstance().Send(syncCommand);
    }

    private void SyncBasicOver(JsonValue json)
    {
        SignInInitManager.GetInstance().LoadBasicData(json);

        // In the doubled case, two tips are queued, each for the original amount, rather than one
        // tip for deltaMoney_.
        if (isDouble_)
        {
            WeakTipManager.GetInstance().AddMoney(originDeltaMoney_);
            WeakTipManager.GetInstance().AddMoney(originDeltaMoney_);
        }
        else
        {
            WeakTipManager.GetInstance().AddMoney(originDeltaMoney_);
        }

        TaskManager.GetInstance().ShowFirstPayIcon();
        MessageManager.GetInstance().ShowDialogMsg();
        // With more than two UIs open the panel closes through EndWithMask; otherwise it uses
        // plain End.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
    }
}

/*
 * Purchase confirmation dialog. Init builds localized HTML text from a RequireConfig and hands it
 * to htmlObject; NextFrame fades the panel in; OnClose fades it out and then calls End. Subclasses
 * can override the amount and product name that are shown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RequireBuyPanel : UIComponent {
    public GameObject htmlObject;
    public UILabel requireLabel_;

    public UILabel buyLabel_;

    public UILabel closeLabel_;

    protected RequireConfig requireConfig_;
    protected UIPanel panel_;

    public virtual void Init(RequireConfig requireConfig, int type)
    {
        panel_ = gameObject.GetComponent<UIPanel>();
        // The panel starts invisible; PlayAnimation fades it to full alpha over 0.3 s, one frame
        // after NextFrame.
        panel_.alpha = 0;
        requireConfig_ = requireConfig;

        string html = string.Empty;
        // A type of 1 selects one confirm text and any other value selects the other. Both receive
        // the icon key, count and product name as {0}, {1} and {2}.
        if (type == 1)
        {
            //购买资源
            html = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm");
        }
        else
        {
            html = LanguageManager.GetInstance().GetText("dialog_product_buy_confirm_outline");
        }

        string currencyicon = MoneyTypeHelper.GetCurrencyIconKey(requireConfig_.moneyType_) ;

        html = string.Format(html, currencyicon, GetCurrencyCount().ToString(), GetProductName());

        // With DontRequireReceiver, no error is raised when no component on htmlObject has a
        // SetHtml method.
        htmlObject.SendMessage("SetHtml", html, SendMessageOptions.DontRequireReceiver);


        buyLabel_.text = LanguageManager.GetInstance().GetText("dialog_suit_button_buy");
        closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
    }
    
    public override void NextFrame()
    {
        StartCoroutine(PlayAnimation());
    }


    public IEnumerator PlayAnimation()
    {
        yield return 1;
        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
    }

    protected virtual int GetCurrencyCount()
    {
        return requireConfig_.moneyCount_;
    }

    protected virtual string GetProductName()
    {
        return string.Empty;
    }

    public virtual void OnClose()
    {
        HOTween.To(panel_, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
    }



}

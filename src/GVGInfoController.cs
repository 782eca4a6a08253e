/*
 * Tab page for the GVG sign-up screen. Awake registers for the tab's "NextFrame" event, which
 * sends info request 25010 and binds the apply button. A successful reply fills in the rules text,
 * the previous champion panel, the session and the sign-up count, and sets which one of the apply,
 * no-apply and has-apply objects shows. Applying runs in three steps: a confirm dialog, a local
 * coin check, then request 25000, whose reply updates the count or shows an error tip.
 */
using UnityEngine;
using MiniJson;

public class GVGInfoController : MonoBehaviour
{
    public ImageWordsShift wordsShift;
    public GameObject societyLogoObj;
    public GameObject kingView;
    public UITexture societyLogo;
    public UILabel nameLabel;
    public UILabel serivceNameLabel;
    public UILabel enterTimeLabel;
    
    public UILabel applyNum;
    public LanguageGVGTextPair titleTxt;
    public LanguageGVGTextPair lastKingTxt;
    public LanguageGVGTextPair enterTimeTxt;
    public LanguageGVGTextPair serivceTxt;
    public LanguageGVGTextPair rulesTxt;
    public LanguageGVGTextPair applyTxt;
    public LanguageGVGTextPair applyNumTxt;
    
    public LanguageGVGTextPair noApplyTxt;
    public LanguageGVGTextPair hasApplyTxt;
    
    public LanguageGVGTextPair noInfoTxt;
    
    public WidgetsSequence applyNumSeq;
    
    public UIDraggablePanel contentDragPanel;
    
    public UITable uiGrid;
    public UILabel ruleContentLabel;

    
    public GameObject applyBtnObj;
    public GameObject noApplyObj;
    public GameObject hasApplyObj;
    
    public GameObject leftContentObj;
    public GameObject leftNullObj;
    public GameObject societyObj;
    public GameObject enterTimeObj;
    
    public GameObject NullObj;
    
    
    /// <summary>
    /// Tab controller on the same GameObject, fetched in Awake and used only to register the
    /// NextFrame listener.
    /// </summary>
    private TabItemController root_;
    /// <summary>
    /// Society id of the last champion, copied from championInfo on each successful info reply.
    /// </summary>
    private string kingId_;
    
    private bool signUpState_;
    private int signUpCount_;
    
    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController> ();
        // The listener is keyed by this component's instance id, so each page instance registers
        // separately.
        root_.AddEventListener ("NextFrame", NextFrame, GetInstanceID ().ToString ());
    }
    
    public void NextFrame(GameObject go)
    {
        OnInfoRequest();
        // Replaces any earlier onClick, so a repeated NextFrame does not stack apply handlers.
        UIEventListener.Get(applyBtnObj).onClick = OnApply;
    }

    public void OnInfoRequest()
    {
        // Text pairs are refreshed before the request goes out, so the static labels show even if
        // the reply fails.
        lastKingTxt.Refresh();
        rulesTxt.Refresh();
        applyTxt.Refresh();
        enterTimeTxt.Refresh();
        serivceTxt.Refresh();
        applyNumTxt.Refresh();
        noInfoTxt.Refresh();
        
        // The two callbacks are routed back to this component; OnInfoSuccess fills the page and
        // OnInfoFailed switches to the empty-state view.
        SocketNetCommand command = new SocketNetCommand(this, 25010, new CSharpCallbackFun(OnInfoSuccess), new CSharpCallbackFun(OnInfoFailed));
        SocketManager.GetInstance().Send(command);
    }
    
    /// <summary>
    /// Builds the rules text from timeInfo, then shows championInfo if the reply has one, or else
    /// the empty-state objects.
    /// </summary>
    void RefreshChampion(JsonValue json)
    {
        JsonValue timeJson = json.Get("timeInfo");
        string sixteenTime = timeJson.Get("worldGvg16StrongerJobTime").GetString();
        string fouteenTime = timeJson.Get("worldGvgStronger168JobTime").GetString();
        string twelfTime = timeJson.Get("worldGvgStronger84JobTime").GetString();
        string fourTime = timeJson.Get("worldGvgStronger42JobTime").GetString();
        string twoTime = timeJson.Get("worldGvgStronger21JobTime").GetString();
        
        string showTime = LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_rule_content.ToString());
        // The five time strings fill placeholders {0} to {4} of the gvg_rule_content template in
        // the order read above, so the template's placeholder order must match.
        showTime = string.Format(showTime, sixteenTime, fouteenTime, twelfTime, fourTime, twoTime);
        ruleContentLabel.text = showTime;
        // The table is repositioned after the rule text changes so the rows below it follow the
        // new label height.
        uiGrid.Reposition();
        
        JsonValue societyJson = json.Get("championInfo");
        // With no champion, the empty-state object shows and the method returns before kingId_ is
        // touched, so it keeps any value from an earlier reply.
        if (societyJson == null || societyJson.IsNull())
        {
            leftNullObj.SetActive (true);
            leftContentObj.SetActive (false);
            societyLogo.gameObject.SetActive(false);
            return;
        }
        leftNullObj.SetActive (false);
        leftContentObj.SetActive (true);
        nameLabel.text = societyJson.Get("name").GetString ();
        // A logo id of 0 hides both the logo and the king view; a non-zero id with no matching
        // badge part leaves both objects as they were.
        if (societyJson.Get("logo").GetInt() != 0)
        {
            int logoId = societyJson.Get ("logo").GetInt ();
            SailPartType part = SailFactory.GetInstance ().GetBadgePart (logoId);
            if (part != null)
            {
                societyLogoObj.SetActive(true);
                societyLogo.mainTexture = (Texture2D)Resources.Load (part.texturePath_);
                kingView.SetActive (true);
            }
        }
        else
        {
            societyLogoObj.SetActive (false);
            kingView.SetActive (false);
        }
        NullObj.SetActive (false);

        // enterTimeLabel shows the integer 16StrongerCount, not a time.
        enterTimeLabel.text = societyJson.Get ("16StrongerCount").GetInt ().ToString ();
        // A missing or empty areaName shows the not_available text instead of a blank label.
        if (societyJson.Get ("areaName").GetString () == null || societyJson.Get ("areaName").GetString () == string.Empty)
        {
            serivceNameLabel.text = LanguageManager.GetInstance ().GetText (LanguageBudoKey.not_available.ToString ());
        }
        else
        {
            serivceNameLabel.text = societyJson.Get ("areaName").GetString ();
        }
        kingId_ = societyJson.Get("societyId").GetString();
    }
    
    /// <summary>
    /// Order matters: the champion panel and title come first, then the three sign-up objects are
    /// chosen, and last the fight-started or no-society check can hide all three.
    /// </summary>
    void OnInfoSuccess(JsonValue json)
    {
        RefreshChampion(json);
        titleTxt.Refresh (json.Get ("session").GetInt ().ToString ());
        // The session number is also stored in GVGManager so other code can read the current
        // session.
        GVGManager.GetInstance ().SetCurrentSession (json.Get ("session").GetInt ());
        signUpState_ = json.Get("isSignUp").GetBoolean();
        signUpCount_ = json.Get("signUpCount").GetInt();
        applyNum.text = signUpCount_.ToString();
        // The sequence is refreshed after applyNum.text changes so it picks up the new count.
        applyNumSeq.Refresh();
        //已报名
        if(signUpState_)
        {
            applyBtnObj.SetActive(false);
            noApplyObj.SetActive(false);
            hasApplyObj.SetActive(true);
        }
        else
        {
            //邀请的人不能报名
            if (SocietyManager.GetInstance ().GetMySocietyDuty () != 2)
            {
                noApplyObj.SetActive(false);
                applyBtnObj.SetActive(true);
            }
            else
            {
                noApplyObj.SetActive(true);
                applyBtnObj.SetActive(false);
            }
            hasApplyObj.SetActive(false);
        }

        // This overrides the choice above: once the fight has begun, or the player is in no
        // society, none of the three sign-up objects is shown.
        if(json.Get("isFightBegin").GetBoolean() || !SocietyManager.GetInstance().IsJoinSociety())
        {
            applyBtnObj.SetActive(false);
            hasApplyObj.SetActive(false);
            noApplyObj.SetActive(false);
        }
        if (wordsShift != null)
        {
            wordsShift.Refresh();
        }
        
    }
    
    /// <summary>
    /// On failure the status code is read, but the page only switches to the empty-state view.
    /// </summary>
    void OnInfoFailed(JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
            leftNullObj.SetActive (true);
            leftContentObj.SetActive (false);
            societyLogo.gameObject.SetActive(false);
    }
    #region apply
    //报名
    public void OnApply (GameObject go)
    {
        // The confirm text shows GlobalConfigManager.WorldGvgSignUpCostCoin shortened by
        // CurrencyUtility.CutDownNum; ApplyRequest runs only if the player confirms.
        string message = string.Format (LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_apply_cost.ToString()), CurrencyUtility.CutDownNum (GlobalConfigManager.WorldGvgSignUpCostCoin));
        ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm (ApplyRequest, null, message, true);
        dlg.SetIsHideMaskLayer (false);
        
    }
    void ApplyRequest(GameObject go)
    {
        // The coin check uses the cost after SessionManager's discount for id 16, so a discount
        // can let a player with fewer coins than the base cost apply.
        int cost = SessionManager.GetInstance().GetDiscountResult(16, GlobalConfigManager.WorldGvgSignUpCostCoin);
        if(PlayerInfo.GetInstance().GetCoin() < cost)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            // With too few coins a tip shows and no request is sent.
            return;
        }
        SocketNetCommand command = new SocketNetCommand(this, 25000, new CSharpCallbackFun(OnApplySuccess), new CSharpCallbackFun(OnApplyFailed));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(command);
    }
    
    void OnApplySuccess(JsonValue json)
    {
        // Currency in the reply is applied first, then the apply button is swapped for the
        // has-apply object and the count is updated from the reply.
        NetUtility.ProcessCurrency(json, true);
        applyBtnObj.SetActive(false);
        hasApplyObj.SetActive(true);
        signUpCount_ = json.Get("signUpCount").GetInt();
        applyNum.text = signUpCount_.ToString();
        applyNumSeq.Refresh();
    }
    
    /// <summary>
    /// Each known status code maps to its own tip (3900 pause, 3901 overdue, 3902 already applied,
    /// 3904 no society, 3905 no permission); any other code shows nothing.
    /// </summary>
    void OnApplyFailed(JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        if(code == 3900)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_pause.ToString()));
        }
        if(code == 3901)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_apply_overdue.ToString()));
        }
        if(code == 3902)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_has_apply.ToString()));
        }
        if(code == 3904)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_society.ToString()));
        }
        if(code == 3905)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_permission.ToString()));
        }
    }
    #endregion
}

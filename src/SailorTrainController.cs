/*
 * Runs the sailor training tab: it lists the current ship's sailors, shows the selected sailor's
 * stats and token cost, and trains in two steps through socket requests. The first press of the
 * train button has the server roll a stat bonus, which is shown as a pending gain. A second press
 * saves that gain, while giving up or selecting another sailor discards it. isTrain_ and
 * trainBattle_ carry the pending roll between the two steps, and isLock_ blocks further presses
 * until the current check or request finishes. Activating the tab resets the selection and
 * destroys the list, and NextFrame rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class SailorTrainController : TabItemController {
    
    static string GUI_PATH = "GUI/Sailor/SailorTrainPanel";
    static string LABEL_FORMAT = "{0}: ";
    /// <summary>
    /// For a stat label, {0} is the stored bonus and {1} the rolled gain, so 12 and 5 give "12 +5"
    /// with the gain in a color tag.
    /// </summary>
    static string ADD_FORMAT = "{0} [8cc763]+{1}[-]";
    /// <summary>
    /// Used for current/maximum pairs: a train count of 2 of 10 shows "2/10", and 3 tokens against
    /// a cost of 5 shows "3/5".
    /// </summary>
    static string NUM_FORMAT = "{0}/{1}";
    /// <summary>
    /// Sailors below this star count can't be selected; a 3-star sailor is turned away with a tip
    /// that shows 4.
    /// </summary>
    static int LIMIT_STAR = 4;
    
    public Transform giveUpLabelTrans;
    public Transform trainLabelTrans;
    public UIGrid uiGrid;
    public GameObject headShadowObj;
    public Transform tipLableTrans;
    
    public Transform sailorIconTrans;
    public Transform sailorNameTrans;
    public Transform levelTrans;
    
    public Transform hpLabelTrans;
    public Transform hpTrans;
    public Transform attackLabelTrans;
    public Transform attackTrans;
    public Transform armorLabelTrans;
    public Transform armorTrans;
    public Transform motionLabelTrans;
    public Transform motionTrans;
    public Transform criLabelTrans;
    public Transform criTrans;
    public Transform tenacityLabelTrans;
    public Transform tenacityTrans;
    public Transform hitLabelTrans;
    public Transform hitTrans;
    public Transform dodgeLabelTrans;
    public Transform dodgeTrans;
    public Transform trainCountLabelTrans;
    public Transform trainCountTrans;
    
    public Transform consumeLabelTrans;
    public Transform consumeTrans;
    public Transform tokenIconTrans;
    public GameObject tokenIconObj;
    
    public UISprite saveEffect;
    public float effectTime;
    public float effectTargetValue;
    
    SailorTrainListItemController currentItem_;
    protected List<SailorTrainListItemController> sailorItems_ = new List<SailorTrainListItemController>();
    SocketNetCommand loadCommand_;
    /// <summary>
    /// True between a successful roll and its save or give-up; while true, the train button acts as
    /// a save button.
    /// </summary>
    bool isTrain_ = false;
    /// <summary>
    /// The one stat rolled by the last successful train request, or null when no roll is pending.
    /// </summary>
    BattlePropInfo trainBattle_;
    /// <summary>
    /// Snapshot of the sailor and roll being saved, so the save reply applies to them even if the
    /// selection has changed since.
    /// </summary>
    SailorInfo savingSailor_ = null;
    BattlePropInfo savingBattle_ = null;
    /// <summary>
    /// Set by OnTrain and cleared when the reply or check ends, so repeated presses can't send
    /// overlapping requests.
    /// </summary>
    bool isLock_ = false;
    /// <summary>
    /// Created once by RefreshTrainButton and replayed afterwards.
    /// </summary>
    Tweener tweener_;
    
    /// <summary>
    /// Maps a stat key from the server reply to the label that shows its value.
    /// </summary>
    Dictionary<string, Transform> battleTransDic_ = new Dictionary<string, Transform>();
    
    public static SailorTrainController Create() {
        GameObject guiGo = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        
        SailorTrainController controller = guiGo.GetComponent<SailorTrainController>();
        controller.Init();
        return controller;
    }
    
    private void Init() {
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")), criLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);
        
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_consume")), consumeLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_give_up"), giveUpLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_train_consume_tip_notify"), tipLableTrans);
        
        // These keys must match the names in GlobalConfig.BattleProps that the reply can carry.
        // Add throws on a repeated key, so Init must run only once, which Create ensures.
        battleTransDic_.Add("hp", hpTrans);
        battleTransDic_.Add("attack", attackTrans);
        battleTransDic_.Add("armor", armorTrans);
        battleTransDic_.Add("motion", motionTrans);
        battleTransDic_.Add("crit", criTrans);        
        battleTransDic_.Add("tenacity", tenacityTrans);
        battleTransDic_.Add("hit", hitTrans);
        battleTransDic_.Add("dodge", dodgeTrans);
    }
    
    public override void ActiveTab() {
        NGUITools.SetActive(gameObject, true);
        
        // The selection is cleared before OnGiveUp so that ReSelectSailor empties the panel
        // instead of redrawing a stale sailor.
        currentItem_ = null;
        OnGiveUp();
        
        // Token counts are reloaded so the cost line and token checks use current numbers.
        SailorTokenManager.GetInstance().ReLoad();
        ResetShineAnchor();
        // The old rows are destroyed here; the new ones are only created in NextFrame.
        ClearSailors();
        
        base.ActiveTab();
    }
    
    public override void NextFrame() {
        base.NextFrame();
        // Adds one new row per sailor each time it runs, and depends on ActiveTab having removed
        // the previous rows first.
        RefreshSailors();
    }
    
    public override void NextSecFrame() {
        DetectDragPanelMove();
    }
    
    public override void InActiveTab() {
        base.InActiveTab();
        StopAnchorAction();
        NGUITools.SetActive(gameObject, false);
    }
    
    /// <summary>
    /// Drops any pending roll, releases the lock, and redraws the button and panel from the
    /// sailor's stored stats. This also erases the "+value" that TrainRequestSuccess wrote into a
    /// stat label.
    /// </summary>
    public void OnGiveUp () {
        isTrain_ = false;
        trainBattle_ = null;
        UnLock();
        RefreshTrainButton();
        ReSelectSailor();
    }
    
    public void OnTrain () {
        if (currentItem_ == null) {
            return;
        }
        if (IsLock()) {
            return;
        }
        
        SailorInfo sailor = currentItem_.GetSailor();
        // The lock is taken before the checks. Each early exit below unlocks again, and the
        // request paths unlock in their reply handlers.
        Lock();
        
        if (isTrain_) {
            TrainSaveRequest();
        } else {
            // A sailor whose train count already equals its maximum, for example 10 of 10, is
            // refused locally without a request.
            if (sailor.GetTrainCount() >= sailor.GetTrainMaxCount()) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_count_notify"));
                UnLock();
                return;
            }
            
            // Tokens are counted per sailor icon, and one roll needs at least
            // SailorTrainConsumeTokenNum of them.
            if (SailorTokenManager.GetInstance().GetTokenNumByIcon(sailor.GetIcon()) < GlobalConfigManager.SailorTrainConsumeTokenNum) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_token_notify"));
                UnLock();
                return;
            }
            
            TrainRequest();
        }
    }
    
    private void TrainRequest () {
        if (currentItem_.GetSailor().GetIsRisking()) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_train_sailor_in_adventure"));
            UnLock();
            return;
        }
        
        // The request names the sailor by icon, and the reply goes to TrainRequestSuccess or
        // TrainRequestFail.
        SocketNetCommand cmd = new SocketNetCommand(21214, new SystemDelegate.NetDelegate(TrainRequestSuccess), new SystemDelegate.NetDelegate(TrainRequestFail));
        cmd.AddField("icon", currentItem_.GetSailor().GetIcon());
        SocketManager.GetInstance().Send(cmd);        
    }
    
    private void TrainRequestSuccess (MiniJson.JsonValue jsonData) {
        NetUtility.ProcessCurrency(jsonData, true);

        SailorInfo sailor = currentItem_.GetSailor();
        // The token cost line is redrawn after the reply's currency data has been processed.
        NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, SailorTokenManager.GetInstance().GetTokenNumByIcon(sailor.GetIcon()), GlobalConfigManager.SailorTrainConsumeTokenNum), consumeTrans);
        
        // Takes the first stat in BattleProps whose reply value is positive and ignores the rest,
        // so one roll carries one stat. For example, if attack comes back as 5 and its stored
        // bonus is 12, the attack label shows "12 +5". Such a key must be in battleTransDic_, or
        // the lookup throws.
        for (int index=0; index<GlobalConfig.BattleProps.Length; index++) {
            string key = GlobalConfig.BattleProps[index];
            int value = 0;
            if (!string.IsNullOrEmpty(key)) {
                value = jsonData.Get(key).GetInt();
            }
            if (value > 0) {
                trainBattle_ = new BattlePropInfo();
                trainBattle_.Init(key, value);
                NGUIUtility.SetLabelText(string.Format(ADD_FORMAT, sailor.GetBonusValue(key), value), battleTransDic_[key]);
                break;
            }
        }
        
        // From here on, the next OnTrain saves instead of rolling again.
        isTrain_ = true;
        RefreshTrainButton();
        UnLock();
    }
    
    private void TrainRequestFail(MiniJson.JsonValue jsonData) {
        // Codes 2100 and 2101 show the same tips as the local count and token checks; any other
        // code only unlocks.
        int code = NetUtility.GetStatusCode(jsonData);
        if (code == 2100) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_count_notify"));
        }
        else if (code == 2101) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_token_notify"));
        }
        UnLock();
    }
    
    private void TrainSaveRequest () {
        SocketNetCommand cmd = new SocketNetCommand(21215, new SystemDelegate.NetDelegate(TrainSaveRequestSuccess), new SystemDelegate.NetDelegate(TrainSaveRequestFail));
        cmd.AddField("id", currentItem_.GetSailor().GetID());
        // The sailor and roll are snapshotted because OnGiveUp or a new selection may clear
        // trainBattle_ or change currentItem_ before the reply arrives.
        savingSailor_ = currentItem_.GetSailor();
        savingBattle_ = trainBattle_;
        
        // The roll is sent as a one-key object, for example {"attack": 5}.
        MiniJson.JsonValue job = MiniJson.JsonValue.Object();
        job.Add(trainBattle_.GetPropType(), trainBattle_.GetValue());
        cmd.AddField("attrAdd", job);
        SocketManager.GetInstance().Send(cmd);
    }

    private void TrainSaveRequestSuccess(MiniJson.JsonValue jsonData) {
        SailorInfo sailor = savingSailor_;
        // The train count is taken from the reply, while the bonus is added locally from the
        // snapshot.
        sailor.SetTrainCount(jsonData.Get("trainCount").GetInt());
        sailor.AddBonusValue(savingBattle_.GetPropType(), savingBattle_.GetValue());
        
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_save_notify"));
        // Rows are matched to the saved sailor by reference, so only that sailor's row is redrawn.
        foreach (SailorTrainListItemController item in sailorItems_) {
            if (item.GetSailor() == sailor) {
                item.Refresh();
            }
        }
        // Ends the save the same way as giving up: clears the roll, unlocks and redraws. Another
        // sailor selected meanwhile has already given the roll up.
        if (currentItem_ != null && currentItem_.GetSailor() == sailor) {
            OnGiveUp();
        }
    }
    
    private void TrainSaveRequestFail (MiniJson.JsonValue jsonData) {
        int code = NetUtility.GetStatusCode(jsonData);
        // Only 2100 shows a tip here; any failure still releases the lock.
        if (code == 2100) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_train_no_enough_count_notify"));
        }
        UnLock();
    }
    
    private void RefreshTrainButton () {
        if (isTrain_) {
            saveEffect.gameObject.SetActive(true);
            // The tween is built on the first save-mode redraw. Loops(-1) with Yoyo makes the
            // alpha swing back and forth between its start and effectTargetValue, taking
            // effectTime for each pass.
            if (tweener_ == null) {
                tweener_ = HOTween.To(
                    saveEffect, 
                    effectTime, 
                    new TweenParms().Prop("alpha", effectTargetValue)
                    .Loops(-1, LoopType.Yoyo)
                    );
            }
            tweener_.Play();
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_save"), trainLabelTrans);
        } else {
            // The effect is hidden by deactivating its object.
            saveEffect.gameObject.SetActive(false);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_train"), trainLabelTrans);
        }
    }
    
    private void ClearSailors () {
        foreach (SailorTrainListItemController item in sailorItems_) {
            // Each row removes itself; the list is then emptied so RefreshSailors starts from
            // nothing.
            item.End();
        }
        sailorItems_.Clear();
    }
    
    private void RefreshSailors () {
        List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
        foreach(SailorInfo sailor in sailors) {
            // Each row's press calls SelectItem with that row.
            SailorTrainListItemController item = SailorTrainListItemController.Create(sailor, new SailorTrainListItemController.SailorTrainDelegate(SelectItem), uiGrid.gameObject);
            sailorItems_.Add(item);
        }        
        // Repositioned once, after all rows have been added.
        uiGrid.Reposition();
    }
    
    private void SelectItem (SailorTrainListItemController item) {
        // A rejected sailor leaves the current selection and any pending roll unchanged.
        if (item.GetSailor().GetStar() < LIMIT_STAR) {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_train_star_limit_notify"), LIMIT_STAR));
            return;
        }
        
        // The previous row is deselected before the new one is highlighted, so only one row shows
        // as selected.
        if (currentItem_ != null) {
            currentItem_.SetSelect(false);
        }
        currentItem_ = item;
        currentItem_.SetSelect(true);
        
        // Switching sailors discards the previous sailor's unsaved roll and redraws the panel for
        // the new one.
        OnGiveUp();
    }
    
    private void ReSelectSailor() {
        // With no selection, the panel is reset to empty names and zero stats, and the head shadow
        // is shown in place of the icon.
        if (currentItem_ == null) {
            NGUITools.SetActive(sailorIconTrans.gameObject, false);
            NGUITools.SetActive(tokenIconObj, false);
            NGUITools.SetActive(headShadowObj, true);
            
            NGUIUtility.SetLabelText(string.Empty, sailorNameTrans);
            NGUIUtility.SetLabelText(string.Empty, levelTrans);
            NGUIUtility.SetLabelText("0", hpTrans);
            NGUIUtility.SetLabelText("0", attackTrans);
            NGUIUtility.SetLabelText("0", armorTrans);
            // Motion is blanked together with its label instead of being shown as 0.
            NGUIUtility.SetLabelText(string.Empty, motionTrans);
            NGUIUtility.SetLabelText(string.Empty, motionLabelTrans);
            NGUIUtility.SetLabelText("0", criTrans);
            NGUIUtility.SetLabelText("0", tenacityTrans);
            NGUIUtility.SetLabelText("0", hitTrans);
            NGUIUtility.SetLabelText("0", dodgeTrans);
            NGUIUtility.SetLabelText(string.Empty, trainCountLabelTrans);
            NGUIUtility.SetLabelText(string.Empty, trainCountTrans);
            
            NGUIUtility.SetLabelText(string.Empty, consumeTrans);
        } else {
            SailorInfo sailor = currentItem_.GetSailor();
            
            NGUITools.SetActive(sailorIconTrans.gameObject, true);
            NGUITools.SetActive(headShadowObj, false);
            NGUIUtility.SetSprite(sailor.GetIconImage(), sailorIconTrans);
            NGUIUtility.SetLabelText(sailor.GetLocalName(), sailorNameTrans);
            // The star value indexes sailorQualityColors, as in the token list rows.
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()], sailorNameTrans);
            NGUIUtility.SetLabelText(sailor.GetLevel().ToString(), levelTrans);
            
            NGUITools.SetActive(tokenIconObj, true);
            NGUIUtility.SetSprite(sailor.GetIconImage(), tokenIconTrans);
            
            NGUIUtility.SetLabelText(sailor.GetHp().ToString(), hpTrans);
            NGUIUtility.SetLabelText(sailor.GetAttack().ToString(), attackTrans);
            NGUIUtility.SetLabelText(sailor.GetArmor().ToString(), armorTrans);
            // The motion line appears only for a positive motion value, and its label, which may
            // have been blanked, is rewritten here.
            if (sailor.GetMotion() > 0) {
                NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
                NGUIUtility.SetLabelText(sailor.GetMotion().ToString(), motionTrans);
            } else {
                NGUIUtility.SetLabelText(string.Empty, motionTrans);
                NGUIUtility.SetLabelText(string.Empty, motionLabelTrans);
            }
            NGUIUtility.SetLabelText(sailor.GetCri().ToString(), criTrans);
            NGUIUtility.SetLabelText(sailor.GetTenacity().ToString(), tenacityTrans);
            NGUIUtility.SetLabelText(sailor.GetHit().ToString(), hitTrans);
            NGUIUtility.SetLabelText(sailor.GetDodge().ToString(), dodgeTrans);
            NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_train")), trainCountLabelTrans);
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, sailor.GetTrainCount(), sailor.GetTrainMaxCount()), trainCountTrans);
            
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, SailorTokenManager.GetInstance().GetTokenNumByIcon(sailor.GetIcon()), GlobalConfigManager.SailorTrainConsumeTokenNum), consumeTrans);
        }
    }
    
    private void UnLock () {
        isLock_ = false;
    }
    
    private void Lock () {
        isLock_ = true;
    }
    
    private bool IsLock() {
        return isLock_;
    }
}

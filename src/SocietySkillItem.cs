/*
 * Drives one row of the society skill list. Init stores a SocietySkillInfo, sets the fixed labels
 * and icon, and OnRefresh fills the progress bar, level, current and next bonus, and upgrade cost
 * from it. A click first checks for the top level and for the player's coin or diamond balance,
 * then sends request 23326 with the skill id. On success the reply's id, level and times are
 * written into info_, its configs are reloaded with Reset and the row is redrawn.
 */
using UnityEngine;

public class SocietySkillItem : MonoBehaviour {
	public UISprite sptSkillIcon;
	public UISlider bar; 
	public UILabel lbBarText;
	public UILabel lbTitle;	
	public UILabel lbLevel;
	
	public UILabel lbCur;
	public UILabel lbCurValue;
	public UILabel lbNext;
	public UILabel lbNextValue;
	public UILabel lbBtn;
	public UILabel lbCoin;
	public UISprite sptCoin;
	
	public BoxCollider boxCollider_;	
	public GameObject BtnObj;
	
	void Awake() {		
	}
	
	/// <summary>
	/// Turns the collider back on each time the row becomes active, so the row takes input again.
	/// </summary>
	void OnEnable () {
		boxCollider_.enabled = true;		
	}
	
	public void Init(SocietySkillInfo info) {
		info_ = info;		
		
		lbNext.text = LanguageManager.GetInstance().GetText("dialog_society_skill_next_effect");
		lbCur.text = LanguageManager.GetInstance().GetText("dialog_society_skill_cur_effect");
		lbBtn.text = LanguageManager.GetInstance().GetText("dialog_society_skill_btn_study");
		sptSkillIcon.spriteName = GlobalConfig.GetSkillImageName(info_.IconId);			
		OnRefresh();
	}
	
	private void OnRefresh() {
		// The bar is CurStep over MaxStep-1, with MaxStep read from the next level's config: with
		// MaxStep 5, step 2 gives 0.5 and step 4 a full bar.
		bar.sliderValue = info_.CurStep * 1.0f / (info_.MaxStep-1);
		lbBarText.text = string.Format(BAR_FORMAT, info_.CurStep, info_.MaxStep);
		
		lbTitle.text = LanguageManager.GetInstance().GetText (info_.Name);
		lbLevel.text = string.Format(LanguageManager.GetInstance().GetText("dialog_society_skill_lb_level"), info_.Level);
		
		// Percent values are divided by 10 for display, so 25 shows as +2.5%; the [92d481] tag in
		// PAIR_FORMAT is an NGUI color code for the bonus.
		lbCurValue.text = string.Format(PAIR_FORMAT, info_.PropertyName, info_.CurPropertyPercent/10);
		lbNextValue.text = string.Format(PAIR_FORMAT, info_.PropertyName, info_.NextPropertyPercent/10);
		
		// MoneyType 1 is shown as coins, shortened by CurrencyUtility.CutDownNum, and any other
		// type as diamonds; at the top level MoneyNums is 0 because there is no next config.
		if (info_.MoneyType==1) {
			//金币
			sptCoin.spriteName = "coin";
			lbCoin.text = CurrencyUtility.CutDownNum(info_.MoneyNums);
		} else {
			//钻石
			sptCoin.spriteName = "diamond";
			lbCoin.text = string.Format("{0}", info_.MoneyNums);
		}	
		
		// At the top level the next-effect label becomes a max-level notice and the next value and
		// study button are hidden.
		if (info_.IsEndStage()) {
			lbNext.text = LanguageManager.GetInstance().GetText ("dialog_society_skill_maxLv_notify");			
			lbNextValue.gameObject.SetActive (false);			
			BtnObj.SetActive (false);
		}
	}
	
	private static string BAR_FORMAT = "{0}/{1}";
	private static string PAIR_FORMAT = "{0}[92d481]+{1}%";
	private static string COIN_FORMAT = "{0}W";	
	
	private void OnClick() {
		if (info_.IsEndStage()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_skill_maxLv_notify"));
			return;
		}
		
		// Coin (type 1) and diamond (type 2) are checked separately; any other MoneyType goes
		// straight to the request.
		if (info_.MoneyType==1 && !PlayerInfo.GetInstance().IsCoinEnough(info_.MoneyNums)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		
		if (info_.MoneyType==2 && !PlayerInfo.GetInstance().IsMoneyEnough(info_.MoneyNums)) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}
		
		SocketNetCommand sm = new SocketNetCommand(this,23326,new SystemDelegate.NetDelegate(OnLoadSuccess),new SystemDelegate.NetDelegate(OnLoadFail));
		sm.AddField ("buffId", info_.ID);
		SocketManager.GetInstance().Send(sm);
	}
	
	/// <summary>
	/// Applies the currency change carried in the reply, then copies the new id, level and times
	/// into info_.
	/// </summary>
	void OnLoadSuccess(MiniJson.JsonValue json) {		
		// 扣除资源
		NetUtility.ProcessCurrency(json, true);
    	// 属性强化
		info_.ID = json.Get ("buffId").GetInt();
		info_.Level = json.Get ("level").GetInt(); 
		info_.CurStep = json.Get("times").GetInt();	
		// Reset has to follow the field updates so the three configs match the new level before
		// OnRefresh reads them.
		info_.Reset ();
		OnRefresh();
	}
	
	void OnLoadFail(MiniJson.JsonValue json) {
		int sc = json.Get("sc").GetInt();
		// Only status 1052 shows a tip, using a cooldown text key; other codes pass without
		// feedback.
		if (sc != 0 && sc == 1052) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
		}
	}
	
    /// <summary>
    /// Detaches from the parent before Destroy, which Unity carries out at the end of the frame, so
    /// the parent stops counting this row right away.
    /// </summary>
    public void End()
    {	
		transform.parent = null;
        GameObject.Destroy(gameObject);
    }
	
	private SocietySkillInfo info_;
}

/*
 * Activity detail panel built over one PayEventCell. Create instantiates the prefab and Init binds
 * the cell, draws the state-dependent header once, and fills the static labels and the list of
 * reward items. Each frame Update lets the state detector check the cell and rewrites the
 * countdown text. When the cell reaches any state other than Process or Finish, the panel closes
 * itself. The pay or jump button closes the panel and hands control to the cell's JumpButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class PayEventController : UIRootComponent {
    
	public UnityEngine.Transform titleLabelTrans;
	public UnityEngine.Transform closeTrans;

	public UnityEngine.Transform totalLabelTrans;
    public UILabel totalValueTrans;
	public UISprite sptDiamod;

	public UnityEngine.Transform timeLabelTrans;
	public UISprite sptBgTime;
    public UnityEngine.Transform descPrefixTrans;
    public UnityEngine.Transform descTrans;
    public UnityEngine.Transform descReceiveLb;

    public Transform shopButtonTrans;
    public GameObject objBtnJump;
    public UILabel lbBtnJumpLabel;
	
	private static string GUI_PATH = "GUI/Shop/PayEventPanel";
	private static string DESC_FORMAT = "{0}";
	private static string LABEL_FORMAT = "{0}: ";

	private VarDetect stateDetect_;
	
	public UIGrid uiGrid;
	public WidgetsSequence widgetsSequence;
 
	private static int SHOP_X_1 = 43;    
	private static int SHOP_X_2 = -279;
	private PayEventCell payEventCell_;
	private List<PayEventListItemController> data_ = new List<PayEventListItemController>();
	/// <summary>
	/// Cell state captured at Init; DetectCellState compares the live state against this.
	/// </summary>
	private PayAcitivityState payAcitivityState_;
	
	public static PayEventController Create(PayEventCell cell) {
		GameObject panelObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		PayEventController controller = panelObj.GetComponent<PayEventController>();
		controller.Init(cell);
		return controller;
	}
	
	/// <summary>
	/// Order matters: the cell must be stored before DoCellState, the detector and the labels read
	/// it. DoCellState(true) draws the state header once before the list items are built.
	/// </summary>
	public void Init(PayEventCell cell)  {
        RemoveOpenAnimation();
        RemoveCloseAnimation();
		Debug.Log ("PayEventCell---" + cell.testString);
		payEventCell_ = cell;
		payAcitivityState_ = payEventCell_.GetState();
		
		DoCellState(true);
		// The detector is given the state-change check and the full header redraw.
		stateDetect_ = new VarDetect(DetectCellState, DoCellState);
		ReGUI();
		RefreshList();
    }
    //先刷新单值UI，后刷新立刻变化的列表UI， 使UI的刷新感觉更连贯
    public void ReGUI()
    {
        NGUITools.SetActive(shopButtonTrans.gameObject, payEventCell_.IsShowBtnPay());
        NGUITools.SetActive(objBtnJump, payEventCell_.IsShowBtnJump());
        lbBtnJumpLabel.text = payEventCell_.GetBtnJumpText(payEventCell_.GetPayActivityId());
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeTrans);
        NGUIUtility.SetLabelText(payEventCell_.GetName (), titleLabelTrans.transform);
        NGUIUtility.SetLabelText(string.Format(DESC_FORMAT, payEventCell_.GetStrTotal()), totalLabelTrans);
        totalValueTrans.text = payEventCell_.GetValueStr();
        NGUIUtility.SetLabelText(payEventCell_.GetStrDesc(), descTrans);
        int descReceiveType = (int)payEventCell_.GetReceiveType();
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(string.Format("dialog_pay_activity_receive_{0}", descReceiveType)), descReceiveLb);

        payEventCell_.SetTopDiamondSpriteName(sptDiamod);

        widgetsSequence.Refresh();

        // If the label background's right edge passes the jump button's left edge, the button is
        // moved right by the overlap. Example: edge 120 against 100 moves it 20 units.
        Transform bg = totalLabelTrans.parent;
        Bounds boundsLab = NGUIMath.CalculateAbsoluteWidgetBounds(bg);
        Bounds boundsBtn = NGUIMath.CalculateAbsoluteWidgetBounds(objBtnJump.transform);
        float precenSptDiamod = sptDiamod.gameObject.active ? 0 : NGUIMath.CalculateAbsoluteWidgetBounds(sptDiamod.transform).size.x;
        float delta = boundsLab.max.x - precenSptDiamod - boundsBtn.min.x;
        if (delta > 0)
            objBtnJump.transform.localPosition = NGUIUtility.GetRefineVec(objBtnJump.transform.localPosition, Vector3Flag.x, objBtnJump.transform.localPosition.x + delta);
    }
    
	/// <summary>
	/// Closes this panel and the activity manager without animation before opening the target page.
	/// </summary>
	public void OnPay()
	{
        RemoveCloseAnimation();
        EndWithMask();
        PayActiviyManager.GetInstance().OnCloseNoAni();
        payEventCell_.JumpButton();

    }
    
	/// <summary>
	/// Ends the old item controllers before building new ones, so repeated calls do not stack rows;
	/// there is one item per PayEvent, in the cell's order.
	/// </summary>
	private void RefreshList() {
		foreach (PayEventListItemController con in data_) {
			con.End();
		}
		data_.Clear();
		
		foreach (PayEvent payEvent in payEventCell_.GetData()) {
			data_.Add(PayEventListItemController.Create(payEvent, GetRewardCallback, payEventCell_, uiGrid.gameObject));
		}
		uiGrid.Reposition();
			
	}
	
	/// <summary>
	/// Passed to every item so that a claim in one row refreshes all rows.
	/// </summary>
	private void GetRewardCallback() {
		foreach (PayEventListItemController itemController in data_)
		{
			itemController.Refresh();
		}
	}
	
	/// <summary>
	/// The time label is rewritten every frame, whether or not the state changed.
	/// </summary>
	void Update () {
		stateDetect_.Update();
		DoCellState(false);
	}

    //检测cell是不是状态切换，如果是，才刷新UI
	private bool DetectCellState() {
		return payAcitivityState_ != payEventCell_.GetState ();
	}
	
    //cell刷新时，刷新cell表面皇冠的UI显示
	private void DoCellState(bool newState) {
		PayAcitivityState currentState = payEventCell_.GetState();
		long timeLeft = payEventCell_.GetTimeLeft();
		System.TimeSpan curSpan = System.TimeSpan.FromSeconds(timeLeft);
		int idx = curSpan.ToString().IndexOf(".");
		string str = curSpan.ToString();
		if (idx > 0)
			str = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), curSpan.Days, str.Substring(idx + 1));
		
		if (newState) {
			if (timeLabelTrans == null )
				return;
			if (currentState == PayAcitivityState.Process) {
				NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_pay_event_desc")), descPrefixTrans);
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_process_time"), str), timeLabelTrans);
			}else if(currentState == PayAcitivityState.Finish)
            {
                NGUITools.SetActive(descTrans.gameObject, false);
                NGUITools.SetActive(descReceiveLb.gameObject, false);
                NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_acitivity_finish"), descPrefixTrans);
                NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_recevie_time"), str), timeLabelTrans);
			}else{
				OnClose();
			}
			
			UILabel tLabel = timeLabelTrans.GetComponent<UILabel>();
            // magic number加32为背景长度与内容长度的差值
			sptBgTime.transform.localScale = NGUIUtility.GetRefineVec(sptBgTime.transform.localScale,
                Vector3Flag.x, tLabel.relativeSize.x * tLabel.transform.localScale.x + 32);
			return;
		}
		if (timeLabelTrans == null )
			return;
		if (currentState == PayAcitivityState.Process) {
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_process_time"), str), timeLabelTrans);
		}
		else if (currentState == PayAcitivityState.Finish)
        {
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_recevie_time"), str), timeLabelTrans);
		}
        else
			OnClose();
	}

	private void UpdateTime() {
		long leftTime = payEventCell_.GetEventTime() - GameManager.GetInstance().GetCurrentTime();
		leftTime = (long)Mathf.Max(0, leftTime);
		System.TimeSpan span = System.TimeSpan.FromSeconds(leftTime);
	}
	
	private void OnClose() {
		EndWithMask();
	}
}

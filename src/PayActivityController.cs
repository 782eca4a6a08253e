/*
 * Runs the pay-activity tab. The tab's NextFrame event sends two requests: one for the event list
 * and one for the GVG status. The list reply fills the grid with one PayActivityItem per
 * PayEventCell that has not ended. The status reply lays out the discount labels, the GVG block
 * and the grid from top to bottom. Init links the panel to the PayActiviyManager singleton, which
 * calls RefreshList and OnClose through that link and shares its event list with this panel.
 * ActiveTab tears the layout down to fixed start heights, and Update runs the GVG countdown every
 * frame.
 */
using UnityEngine;
using MiniJson;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
public class PayActivityController : MonoBehaviour {
    private static string GUI_PATH = "GUI/Shop/PayActivityPanel";
    private static string COLOR_FORMAT = "  [{0}]{1}";
    
    public ImageWordsShift wordsShift;          //优惠活动字样
    public UIGrid uiGrid;                       //grid
    
    public GameObject discountObj;              //折扣分段指示器
    public GameObject sptDiscountObj;           //不透明的选中

    public UILabel lbDiscountTitle;             //折扣指示栏
    public UILabel lbDiscount;                  //模板折扣数值显示
    public UITable uiTable;                     //折扣label放在table里
    public Color discountColor;
    public UISprite sptBG;                       //最下面底色

    public UIDraggablePanel dragPaneler;        //可拖动 PayPanel的滑动栏

    public GameObject gvgActvityObj;
    public UILabel lbGvgTitle;
    public UILabel lbGvgContent;
    public UILabel lbGvgTime;
    public GameObject gvgFinish;
    public GameObject gvgProccess;

    /// <summary>
    /// After a load this points at the manager's own list, so the manager's Load, OnClear and
    /// OnCloseNoAni change what RefreshList walks.
    /// </summary>
    private List<PayEventCell> data_ = new List<PayEventCell>();
    private List<PayActivityItem> item_ = new List<PayActivityItem>();

    //GVG活动
    private int gvgStatus_ = -1;
    /// <summary>
    /// This is the server time in seconds when the GVG state next changes, and Update counts down
    /// to it against GameManager's current time.
    /// </summary>
    private long gvgTime_ = -1;
    /// <summary>
    /// A successful re-request sets this, and Update reads it once to hide the GVG block and move
    /// the grid back up.
    /// </summary>
    private bool isOver_ = false;   
    /// <summary>
    /// This counts re-requests sent after the countdown runs out. Nothing here resets it, so one
    /// instance asks at most three times.
    /// </summary>
    private int requestTimes_ = 0;      //请求时间次数。
    /// <summary>
    /// This stays true while a re-request is in flight, so Update, which runs every frame, sends no
    /// second one before the reply or failure.
    /// </summary>
    private bool isRequesting_ = false;

    private TabItemController root_;

    public void Start() {
        //字母变换推送程序
        if (wordsShift != null) {
            wordsShift.Refresh();
        }
    }

    /// <summary>
    /// Both tab events are registered under this component's instance id, and the panel is linked
    /// to the manager before any reply can call RefreshList.
    /// </summary>
    public void Awake() {
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        Init();       
    }

    /// <summary>
    /// The list reply fills the grid, and the status reply runs the layout in RePosition.
    /// </summary>
    public void NextFrame(GameObject go) {
        RequestEvent();
        SendGVGStatus();
    }

    private void ActiveTab(GameObject go) {
        // Every discount label except the template lbDiscount is destroyed. Destroy is deferred to
        // the end of the frame, so childCount stays the same while the loop runs.
        if (uiTable.children.Count != 0) {
            Transform tableChild = uiTable.transform;
            for (int i = 0; i < tableChild.childCount; i++) {
                Transform childObj = tableChild.GetChild(i);
                if (childObj.gameObject != lbDiscount.gameObject) {
                    Destroy(childObj.gameObject);
                }
            }
        }

        foreach (PayActivityItem item in item_) {
            item.End();
        }

        item_.Clear();

        Transform gridChild = uiGrid.transform;
        for (int i = 0; i < gridChild.childCount; i++) {
            Transform childObj = gridChild.GetChild(i);
            Destroy(childObj.gameObject);
        }

        // RePosition moves the grid and the GVG block down from wherever they are. Both go back to
        // y 165 here, or each activation would add another offset.
        Vector3 tempVec3 = uiGrid.transform.localPosition;
        tempVec3.y = 165;
        uiGrid.transform.localPosition = tempVec3;

        tempVec3 = gvgActvityObj.transform.localPosition;
        tempVec3.y = 165;
        gvgActvityObj.transform.localPosition = tempVec3;

        uiGrid.hideInactive = false;
        uiTable.hideInactive = false;
        gvgActvityObj.active = false;

        Init();
    }

    private void SendGVGStatus() {
        SocketNetCommand msg = new SocketNetCommand(this, 25009, OnStatusSuccess);
        SocketManager.GetInstance().Send(msg);
    }

    /// <summary>
    /// The layout waits for this reply because RePosition branches on gvgStatus_, which
    /// SetGVGStatus sets first.
    /// </summary>
    private void OnStatusSuccess(MiniJson.JsonValue jsonData) {
        SetGVGStatus(jsonData);
        lbGvgTitle.text = LanguageManager.GetInstance().GetText("dialog_gvg_activity_title");
        lbDiscountTitle.text = LanguageManager.GetInstance().GetText("dialog_pay_event_discount_title");
        
        RePosition();
    }

    //开始调用开始时的初始化
    private void Init() {
        // The manager keeps this reference to reach RefreshList and OnClose. Opening the tab also
        // clears the session's new-activity flag.
        PayActiviyManager.GetInstance().SetPanel(this);
        if (SessionManager.GetInstance().HasNewActivity()) {
            SessionManager.GetInstance().SetHasNewAcitvity(false);
        }
    }

    //设置折扣list的panel
    public void MakeDicountPair(int nums) {
        // The template is shown only while it is cloned, so each copy starts active, and it is
        // hidden again afterwards.
        lbDiscount.gameObject.SetActive(true);
        for (int i = 0; i < nums; ++i) {
            // A stored value of 100 divides to exactly 10 and gets no label.
            if (SessionManager.GetInstance().GetDiscount(i) / 10f == 10f) {
                continue;
            }
            GameObject objDiscount = Instantiate(lbDiscount.gameObject) as GameObject;
            NGUIUtility.SetParent(objDiscount, uiTable.gameObject);             //将折扣插入进label中。

            string context;
            string discount;

            // Text keys count from 1000, so index 0 reads dialog_discount_1000_notify.
            context = LanguageManager.GetInstance().GetText("dialog_discount_" + (i + 1000) + "_notify");
            // Chinese text shows the value divided by ten, so 85 becomes 8.5. Other languages show
            // 100 minus the value, so 85 becomes 15. Index 18 always takes the divided form.
            if (LanguageManager.GetInstance().IsChinese()) {
                discount = System.Convert.ToSingle(SessionManager.GetInstance().GetDiscount(i) / 10f).ToString();
                
            }
            else {
                discount = (100 - SessionManager.GetInstance().GetDiscount(i)).ToString();
                
            }

            //钻石折扣直接输出折扣。
            if (i == 18) {
                discount = System.Convert.ToSingle(SessionManager.GetInstance().GetDiscount(i) / 10f).ToString();
            }

            objDiscount.GetComponent<UILabel>().text = string.Format(context, discount);
        }
        lbDiscount.gameObject.SetActive(false);

        //折扣表多行时的子集控制
        int row = uiTable.transform.childCount / uiTable.columns;
        // Rows are the child count divided by the column count, rounded up. With 2 columns and 5
        // children, 5 / 2 is 2 and the remainder adds a third row. The count includes inactive
        // children, such as the template when it sits under the table.
        if ((uiTable.transform.childCount % uiTable.columns) > 0) {
            row++;
        }

        //修改折扣的长度
        float scaleY = 30 + 25 * row + (row - 1) * 5;
        //最小长度判断
        if (scaleY <= 81) {
            // The height is 30 plus 25 per row plus 5 per gap, with a floor of 81. One row gives
            // 55, which is raised to 81, and three rows give 30 + 75 + 10 = 115.
            scaleY = 81;
        }
        sptBG.transform.localScale = new Vector3(sptBG.transform.localScale.x, scaleY, 1);
        //子集支持。
        if (row == 1) {
            Vector3 pos = uiTable.transform.localPosition;
            pos.y = -5;
            uiTable.transform.localPosition = pos;
        }

        Debug.Log("message : scaleY" + scaleY + "Row" + row + "uiTable.transform.childCount" + uiTable.transform.childCount);
        uiTable.Reposition();
    }

    /// <summary>
    /// This lays out from the positions that ActiveTab reset: the discount block first, then the
    /// GVG block when shown, then the grid.
    /// </summary>
    public void RePosition() {
        uiGrid.hideInactive = true;
        uiTable.hideInactive = true;

        discountObj.SetActive(SessionManager.GetInstance().HasDiscount());

        MakeDicountPair(SessionManager.GetInstance().GetDiscountLength());

        float sptDiscountY = NGUIMath.CalculateAbsoluteWidgetBounds(sptDiscountObj.transform).size.y;
        float gvgCellHeight = 0;
        float discountTotalHeight = 0;

        // The discount block takes its background's y scale plus 40. With a scale of 81 that is
        // 121, so a grid at 165 moves to 44.
        if (discountObj.active) {
            discountTotalHeight = sptBG.transform.localScale.y + 40;
        }

        GvgStateType stateType = (GvgStateType)gvgStatus_;
        // In the none, cancel and blank states the grid moves straight down by the discount
        // height.
        if (stateType == GvgStateType.none || stateType == GvgStateType.cancel || stateType == GvgStateType.blank) {
            Vector3 gridVector3 = uiGrid.transform.localPosition;
            gridVector3.y = gridVector3.y - discountTotalHeight;
            uiGrid.transform.localPosition = gridVector3;
        }
        else {
            // In every other state the GVG block moves down by the discount height and the grid
            // sits one cell height below it. A block at 44 with a cell height of 100 puts the grid
            // at -56.
            gvgCellHeight = uiGrid.cellHeight;

            Vector3 tempVec3 = gvgActvityObj.transform.localPosition;
            tempVec3.y = tempVec3.y - discountTotalHeight;
            gvgActvityObj.transform.localPosition = tempVec3;

            Vector3 gridVector3 = uiGrid.transform.localPosition;
            gridVector3.y = gvgActvityObj.transform.localPosition.y - gvgCellHeight;
            uiGrid.transform.localPosition = gridVector3;
        }
    }

    public void Update() {
        PayActiviyManager.GetInstance().Update();
        GvgStateType stateType = (GvgStateType)gvgStatus_;

        if (stateType == GvgStateType.blank) {
            return;
        }


        // When isOver_ is set and the new state is none or cancel, the block is hidden and the
        // grid moves up once by one cell height plus 5.
        if (stateType == GvgStateType.none || stateType == GvgStateType.cancel) {
            if (isOver_) {
                gvgActvityObj.SetActive(false);
                float gvgCellHeight = uiGrid.cellHeight + 5;

                Vector3 gridVector3 = uiGrid.transform.localPosition;
                gridVector3.y = uiGrid.transform.localPosition.y + gvgCellHeight;
                uiGrid.transform.localPosition = gridVector3;


                isOver_ = false;
            }
        }
        else {

            // The seconds are whole, so TimeSpan.ToString has a dot only after the days. For
            // example, 90061 seconds gives 1.01:01:01, and the format text gets 1 and 01:01:01.
            // Under a day, the plain text such as 01:01:01 is used.
            TimeSpan diff = TimeSpan.FromSeconds(gvgTime_ - GameManager.GetInstance().GetCurrentTime());
            int pos = diff.ToString().IndexOf(".");
            string temp = diff.ToString();
            if (pos > 0) {
                temp = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), diff.Days, temp.Substring(pos + 1));
            }

            if ((gvgTime_ - GameManager.GetInstance().GetCurrentTime()) >= 0) {

                if (stateType == GvgStateType.apply) {
                    lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_apply"), temp);
                }
                if (stateType == GvgStateType.game) {
                    lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_game"), temp);
                }
                if (stateType == GvgStateType.over) {
                    lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_over"), temp);
                }
            }
            else {
                // Once time runs out, the status is asked for again, one request at a time and up
                // to three in all.
                if (requestTimes_ < 3 && !isRequesting_) {
                    isRequesting_ = true;
                    UpdateGVGStatus();
                    requestTimes_++;

                }
            }


        }

    }

    private void UpdateGVGStatus() {
        SocketNetCommand msg = new SocketNetCommand(this, 25009, OnUpdateStatusSuccess, OnUpdateStatusFail);
        SocketManager.GetInstance().Send(msg);
    }

    private void OnUpdateStatusSuccess(MiniJson.JsonValue jsonData) {
        // The in-flight flag is cleared first so Update may send again. The new state is stored
        // and isOver_ is raised for Update to act on.
        isRequesting_ = false;
        SetGVGStatus(jsonData);
        isOver_ = true;

    }

    private void OnUpdateStatusFail(MiniJson.JsonValue jsonData) {
        // Only the flag is cleared. The failed try still counts toward the three, so Update may
        // retry on the next frame.
        isRequesting_ = false;
    }

    /// <summary>
    /// This stores the status and the next change time from the reply, then shows or hides the GVG
    /// block by state. It fills content and time text for the apply, game and over states.
    /// </summary>
    private void SetGVGStatus(MiniJson.JsonValue jsonData) {
        gvgStatus_ = jsonData.Get("status").GetInt();
        GvgStateType gvgStatus = (GvgStateType)gvgStatus_;
        gvgTime_ = jsonData.Get("nextProcessTime").GetLong();

        TimeSpan diff = TimeSpan.FromSeconds(gvgTime_ - GameManager.GetInstance().GetCurrentTime());
        int pos = diff.ToString().IndexOf(".");
        string temp = diff.ToString();
        if (pos > 0) {
            temp = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), diff.Days, temp.Substring(pos + 1));
        }

        if (gvgStatus == GvgStateType.none || gvgStatus == GvgStateType.cancel || gvgStatus == GvgStateType.blank) {
            gvgActvityObj.SetActive(false);


        }
        else {
            gvgActvityObj.SetActive(true);
            
        }

        if (gvgStatus == GvgStateType.apply) {
            lbGvgContent.text = LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_apply");
            lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_apply"), temp);
        }
        if (gvgStatus == GvgStateType.game) {
            lbGvgContent.text = LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_game");
            lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_game"), temp);
        }
        if (gvgStatus == GvgStateType.over) {
            lbGvgContent.text = LanguageManager.GetInstance().GetText("dilog_gvg_activity_content_over");
            lbGvgTime.text = string.Format(LanguageManager.GetInstance().GetText("dialog_gvg_activity_time_over"), temp);
            // The over state swaps the process sprite for the finish sprite, and this method never
            // switches them back.
            gvgProccess.SetActive(false);
            gvgFinish.SetActive(true);
        }
    }

    //刷新
    public void RefreshList() {
        // An empty list returns before the old rows are ended, so the grid keeps what it showed.
        if (data_ != null && data_.Count <= 0) {
            return;
        }

        foreach (PayActivityItem item in item_) {
            item.End();
        }

        item_.Clear();

        foreach (PayEventCell cell in data_) {
            if (cell.GetState() == PayAcitivityState.End) {
                continue;
            }
            item_.Add(PayActivityItem.Create(uiGrid.gameObject, cell));
        }

        uiGrid.Reposition();
        // This restores the scroll value that the manager saved in OnCloseNoAni, or 0 after
        // OnClear.
        dragPaneler.GetComponent<UIScrollBar>().scrollValue = PayActiviyManager.GetInstance().GetPanelDragFy();
    }

    private void RequestEvent() {
        SocketNetCommand msg = new SocketNetCommand(23002, OnLoadSuccess, OnLoadFail);
        SocketManager.GetInstance().Send(msg);
    }

    private void OnLoadSuccess(MiniJson.JsonValue jsonData) {
        //这个是活动模块是否打开
        if (!SessionManager.GetInstance().IsOpenActivity() && !SessionManager.GetInstance().HasDiscount()) {
            // With the activity module closed and no discount, the tab shows its no-data panel and
            // the manager drops its list and scroll value.
            root_.AddNoDataPanel();
            PayActiviyManager.GetInstance().OnClear();
            return;
        }
        root_.RemoveNoDataPanel();
        PayActiviyManager.GetInstance().Load(jsonData);
        // GetData returns the manager's list itself, which Load has just refilled.
        data_ = PayActiviyManager.GetInstance().GetData();

        RefreshList();
    }

    private void OnLoadFail(MiniJson.JsonValue jsonData) {
        int errorCode = NetUtility.GetStatusCode(jsonData);

        // Codes 2800 and 2801 show their own text. Any nonzero code then also shows the server's
        // statusMsg, so those two codes show two tips.
        if (errorCode == 2800) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_event_no_existed_notify"));
        } else if (errorCode == 2801) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_event_fetched_error_notify"));
        }

        if (errorCode != 0) {
            WeakTipController.Create(jsonData.Get("statusMsg").GetString());
        }
    }

    private void OnGVGEnter() {
        SocietyGVGTabController ctrler = SocietyGVGTabController.Create("Society/SocietyGVGTabPanel");
        ctrler.SetIsHideMaskLayer(false);
    }

    public  void OnClose () {
        root_.OnClose();
    }
}

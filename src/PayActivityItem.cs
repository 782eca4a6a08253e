/*
 * Shows one row of the pay-activity list for a PayEventCell. Create clones the prefab under the
 * grid, and Init writes the title and description once. Every frame UpdateState sets the finish or
 * process sprite and the countdown text from the cell. When the cell is in neither Process nor
 * Finish, the item asks the manager to refresh, which rebuilds the grid without End cells. A tap
 * hands the cell to the manager, which opens its detail view.
 */
using UnityEngine;
using System;
using MiniJson;

public class PayActivityItem : ListItemController {
    private static string GUI_PATH = "GUI/SHOP/PayActivityItem";

    private GameObject parent_;
    public UILabel valueLabel;
    public GameObject sptFinish;
    public GameObject sptProccess;
    public UISprite sptBg;
    public UILabel lbTime;
    public UILabel lbTile;
    public UILabel lbDesc;

    private PayEventCell cell_;


    public static PayActivityItem Create(GameObject parent, PayEventCell cell) {
        GameObject host = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(host, parent);
        PayActivityItem item = host.GetComponent<PayActivityItem>();
        item.Init(cell);
        return item;
    }
    public void Init(PayEventCell cell) {
        cell_ = cell;

        NGUIUtility.SetLabelText(cell_.GetName(), lbTile.transform);
        // The description key embeds the activity id, for example dialog_pay_event_desc_5_notify
        // for id 5.
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_pay_event_desc_" + cell_.GetPayActivityId() + "_notify"), lbDesc.transform);

    }
    public void SetState(bool stateProcess) {
        // False shows the finish sprite and true shows the process sprite, so exactly one of them
        // is active.
        if (!stateProcess) {
            sptFinish.SetActive(true);
            sptProccess.SetActive(false);
        }
        else {
            sptFinish.SetActive(false);
            sptProccess.SetActive(true);
        }
    }

    void Update() {
        UpdateState();
    }

    public void UpdateState() {
        PayAcitivityState state = cell_.GetState();
        long timeleft = cell_.GetTimeLeft();
        TimeSpan diff = TimeSpan.FromSeconds(timeleft);
        int pos = diff.ToString().IndexOf(".");
        string temp = diff.ToString();

        if (pos > 0) {
            temp = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_event_time_format"), diff.Days, temp.Substring(pos + 1));
        }

        //是否是进行中的状态
        SetState(cell_.GetIsStateProcess());

        if (state == PayAcitivityState.Process) {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_activity_process_time"), temp), lbTime.transform);

        }
        else if (state == PayAcitivityState.Finish) {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_activity_recevie_time"), temp), lbTime.transform);

        }
        else {
            // The refresh rebuilds every row, this one included, and drops cells that reached End.
            PayActiviyManager.GetInstance().Refresh();
        }
    }

    public void OnButtonDown() {

        PayActiviyManager.GetInstance().OnSelectCell(cell_);
    }


}

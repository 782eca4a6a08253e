/*
 * Keeps the pay-activity data in one shared instance: config entries by activity id, the current
 * event list, the open panel and its saved scroll value. The controller registers with SetPanel
 * and ticks the cells through Update, and items call Refresh and OnSelectCell. Load refills the
 * same list in place, so a reference taken from GetData stays current.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class PayActiviyManager {
    private static string CONFIG_PATH = "GameConfigPayEvent";

    private static PayActiviyManager instance_;
    private PayActivityController payActiviytCtrler_;

    private List<PayEventCell> data_ = new List<PayEventCell>();
    private Dictionary <int, PayActivityUI> dict_ = new Dictionary<int, PayActivityUI>();
    private float panelDragfY;

    public static PayActiviyManager GetInstance() {
        if (instance_ == null) {
            instance_ = new PayActiviyManager();
        }
        return instance_;
    }

    public void InitConfig() {

        MiniJson.JsonValue rootJson = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");

        for (int i = 0; i < rootJson.GetLength(); ++i) {
            JsonValue jsonData = rootJson.Get(i);

            int activityType = jsonData.Get("activityType").GetInt();
            // Entries with an activityType above 3 get no config, and a repeated payActivityId
            // overwrites the earlier entry.
            if (activityType > 3) {
                continue;
            }
            PayActivityUI cell = new PayActivityUI();
            
            cell.InitJson(jsonData);
            dict_[jsonData.Get("payActivityId").GetInt()] = cell;
          
        }

    }

    public PayActivityUI GetPayActivityUI(int id) {     
        if (dict_.ContainsKey(id)) {
            return dict_[id];
        }
        else {
            // An unknown id returns a new, empty instance that is not stored, so its getters
            // return 0 or null.
            return new PayActivityUI();
        }
    }

    public void Load(MiniJson.JsonValue jsonValue) {
        data_.Clear(); 
        
        MiniJson.JsonValue eventList = jsonValue.Get("eventList");
        for (int i = 0; i < eventList.GetLength(); ++i) {

            PayEventCell cell = new PayEventCell();
            cell.Load(eventList.Get(i));
            data_.Add(cell);
        }


    }

    public void Update() {
        foreach (PayEventCell cell in data_) {
            cell.Update();
        }
    }

    public void SetPanel(PayActivityController panel) {
        payActiviytCtrler_ = panel;
    }

    public PayActivityController GetPanel() {
        return payActiviytCtrler_;
    }

    public void Refresh() {
        if (payActiviytCtrler_ != null) {
            payActiviytCtrler_.RefreshList();
        }
    }

    public List<PayEventCell> GetData() {
        return data_;
    }

    public void OnSelectCell(PayEventCell cell) {
        PayEventController.Create(cell);
    }
    public void OnCloseNoAni() {
        //装换为panelDragfY
        panelDragfY = payActiviytCtrler_.dragPaneler.GetComponent<UIScrollBar>().scrollValue;
        payActiviytCtrler_.OnClose();
        payActiviytCtrler_ = null;
        data_.Clear();
    }

    public float GetPanelDragFy() {
        return panelDragfY;
    }

    public void OnClear() {
        //清楚上次的活动记录
        panelDragfY = 0;
        data_.Clear();
    }

}

/*
 * Builds the fish scene picker. Start creates one FishSceneItemController per scene config from
 * FishRankManager and maps it by scene id. NextFrame asks the server for ranks with command 22200,
 * and each response refreshes the manager and then every item. After the first response, Update
 * sends the same request again whenever the manager reports that a refresh is due. A click runs
 * OnRequestFish, which either resumes a saved run or passes its checks and ends in a 22201 start
 * request, whose response saves a log file and loads the FishScene; curSceneItemController_
 * carries the chosen item from click to response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class FishUIPanelController : UIRootComponent {
    public UILabel titleLabel_;
    public UILabel closeLabel_;
    public UILabel settlementLabel_;

    public UIGrid container_;

    public GameObject preFishSceneItem_;

    /// <summary>
    /// Stays false until the first rank response reaches RefreshContent, so Update does not poll
    /// before the items have data.
    /// </summary>
    private bool isStart_;

    public static FishUIPanelController Create() {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Fish/GUI/FishPanel")) as GameObject;
        FishUIPanelController cnt = go.GetComponent<FishUIPanelController>();
        return cnt;
    }

    /// <summary>
    /// Maps scene id to its list item. Start fills it and RefreshContent reads it, expecting an
    /// entry for every config id.
    /// </summary>
    private Dictionary<int, FishSceneItemController> sceneMap_ = new Dictionary<int, FishSceneItemController>();

    public override void Start() {
        base.Start();

        closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
        titleLabel_.text = LanguageManager.GetInstance().GetText("dialog_fish_title");
        settlementLabel_.text = LanguageManager.GetInstance().GetText("dialog_fish_refresh_time");

        FishSceneConfig[] lArray = FishRankManager.GetInstance().GetFishSceneConfigs();
        
        for (int i = 0; i < lArray.Length; i++) {
            FishSceneConfig lConfig = lArray[i];

            string lFilePath = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), lConfig.id_);
            ConfigFileManager.GetInstance().IsEqualMd5(lFilePath);

            FishSceneItemController lController = FishSceneItemController.Create(
                preFishSceneItem_, lArray[i], new FishSceneItemController.FishSceneDelegate(OnRequestFish)
                , container_.gameObject);
            sceneMap_[lConfig.id_] = lController;
        }
    }

    public override void NextFrame() {
       SocketNetCommand command = new SocketNetCommand(this, 22200, ResponseRanks);
       SocketManager.GetInstance().Send(command);
    }

    private void ResponseRanks(JsonValue jsonData) {
        FishRankManager.GetInstance().Refresh(jsonData);

        RefreshContent();
    }

    public void Update() {
        // Checked every frame: each frame in which FishRankManager reports a refresh is due sends
        // another 22200 request.
        if (isStart_ && FishRankManager.GetInstance() .IsRequireRefresh()) {
            SocketNetCommand command = new SocketNetCommand(this, 22200, ResponseRanks);
            SocketManager.GetInstance().Send(command);
        }
    }

    private void RefreshContent() {
        isStart_ = true;

        FishRankData[] lArray = FishRankManager.GetInstance().GetRankInfos();
        FishLastWeekRank[] lastWeekArray = FishRankManager.GetInstance().GetLastWeekRanks();

        foreach (FishSceneConfig lSceneConfig in FishRankManager.GetInstance().GetFishSceneConfigs()) {
            // The rank arrays are indexed by scene id minus one, so id 1 reads element 0; ids must
            // start at 1 and stay within both arrays' lengths.
            FishRankData lInfo = lArray[lSceneConfig.id_ - 1];

            FishLastWeekRank lRank = lastWeekArray[lSceneConfig.id_ - 1];

            sceneMap_[lSceneConfig.id_].RefreshRank(lInfo, lRank);
        }
    }

    private FishSceneItemController curSceneItemController_;
    /// <summary>
    /// Checks run in order: loading guard, coin cap, resumable run, coin cost, paid extra attempts,
    /// then the near-cap warning. A resumable run skips the cost checks and the warning.
    /// </summary>
    public void OnRequestFish(FishSceneItemController itemController) {
        if (HTSceneManager.GetInstance().IsLoadingScene()) {
            return;
        }
        // The clicked item is stored in both curSceneItemController_ and selectItemController_;
        // the start request and its response read curSceneItemController_.
        curSceneItemController_ = itemController;

        Debug.Log("start game ");
        FishSceneConfig lConfig = curSceneItemController_.GetSceneConfig();
        int lCost = lConfig.costCoin_;
        selectItemController_ = itemController;
        if (PlayerInfo.GetInstance().IsCoinFull()) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
            return;
        }
        // The coin a run may earn is taken as a fifth of the cost and truncated: cost 100 gives
        // 20, and cost 7 gives 1.4, stored as 1. It only feeds the near-full warning below.
        int lEarnCoin = (int)(lCost * 0.2f);
        Debug.Log("message : object" + lEarnCoin);
        JsonValue lContinueJson = FishRankManager.GetInstance().GetContinueJson(curSceneItemController_.GetSceneId());
        // A saved unfinished run for this scene loads straight away and skips the coin, attempt
        // and warning checks; pending socket commands are dropped once the load starts.
        if (lContinueJson != null) {
            FishRankManager.GetInstance().RequireRefreshTime();
            if (!GuideManager.GetInstance().IsWorking()) {
                SessionManager.GetInstance().SetPage(SessionManager.Page.Fish);
            }
            FishScene lScene = FishScene.CreateContinue(curSceneItemController_.GetSceneId(), lContinueJson);
            HTSceneManager.GetInstance().LoadScene(lScene);
            SocketManager.GetInstance().ClearAllTasks();
            return;
        }
        if (!PlayerInfo.GetInstance().IsCoinEnough(lCost)) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }

        FishRankData lRank = FishRankManager.GetInstance().GetRankInfo(lConfig.id_);
        // With no free attempts left, the next paid attempt is priced by how many have been bought
        // so far, and the player's money must cover it; nothing is charged here.
        if (lRank.availableCount_ <= 0) {
            int lCost1 = lConfig.GetCountCostMoney(lRank.buyCount_);
            if (!PlayerInfo.GetInstance().IsMoneyEnough(lCost1)) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                return;
            }
        }

        // If the estimated earnings would bring coins near the cap, the player confirms first;
        // otherwise the request goes out at once.
        if (PlayerInfo.GetInstance().IsCoinWillFull(lEarnCoin)) {
            // Confirming goes on through JumpToRequest, as no check is left.
            UIConfirmController.CreateWithText(JumpToRequest, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
            return;
        }
        JumpToRequest(null);
    }

    /// <summary>
    /// Has the confirm dialog's callback signature, so it serves both the dialog and the direct
    /// call in OnRequestFish, which passes null.
    /// </summary>
    public void JumpToRequest(GameObject go) {
        OnRequest(selectItemController_);
    }

    private FishSceneItemController selectItemController_;
    public void OnRequest(FishSceneItemController itemController) {
        // Sends 22201 with the scene id of curSceneItemController_, which OnRequestFish set;
        // OnStartFish runs on success.
        SocketNetCommand command = new SocketNetCommand(this , 22201, OnStartFish, StartFishFail);
        command.AddField("sceneId", curSceneItemController_.GetSceneId());
		SocketManager.GetInstance().Send(command);
    }

    private void StartFishFail(JsonValue json) {
    }

    /// <summary>
    /// Currency changes are applied first. Then the rank refresh time is requested, the session
    /// page is stored outside the guide, the run's id is saved to disk and the remaining fish count
    /// is updated, all before the scene is built.
    /// </summary>
    private void OnStartFish(JsonValue json) {
        NetUtility.ProcessCurrency(json, true);
        FishRankManager.GetInstance().RequireRefreshTime();

        if (!GuideManager.GetInstance().IsWorking()) {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Fish);
        }

        SaveFish(json.Get("id").GetString(), curSceneItemController_.GetSceneId());

        PlayerInfo.GetInstance().SetAvailableFishTimes(json.Get("availableFishTimes").GetInt());
        FishScene lScene = FishScene.Create(curSceneItemController_.GetSceneId(), json);
        
        StartCoroutine(DelayStartGame(lScene));
    }

    /// <summary>
    /// Wraps FishInfo.SetupSave under a root key, writes it to the per-user, per-scene log path,
    /// then registers that path with ConfigFileManager; Start checks the same path when the panel
    /// opens.
    /// </summary>
    private void SaveFish(string key, int sceneId) {
        JsonValue ljson = new JsonValue();
        ljson.Add("root", FishInfo.SetupSave(key, sceneId));
        HTUtility.WriteJsonToFile(ljson, GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId));
        ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId));
    }

    /// <summary>
    /// Waits half a second before loading the scene, then drops pending socket commands; it runs as
    /// a coroutine on this panel.
    /// </summary>
    private IEnumerator DelayStartGame(FishScene fishScene) {
        yield return new WaitForSeconds(0.5f);

        HTSceneManager.GetInstance().LoadScene(fishScene);
        SocketManager.GetInstance().ClearAllTasks();
    }

    public void OnClose() {
        End();
    }
}

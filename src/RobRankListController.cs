/*
 * Builds the pillage ranking dialog from a prefab: it sets the localized labels, creates a rank
 * container, and requests the first REQUEST_RANK_COUNT entries from the server. The reply fills
 * the container and shows how many minutes ago the ranking was refreshed.
 */
using UnityEngine;

public class RobRankListController : UIRootComponent
{
    public GameObject preItem_;

    public UILabel titleLabel_;
    public UILabel closeButtonLabel_;
    public UILabel timeLabel_;

    public GameObject preRankListContainer;
    public GameObject rankListParent;

    private RankListContainer rankListContainer_;

    private static int REQUEST_RANK_COUNT = 15;

    private static string RANK_KEY = "infos";

    /// <summary>
    /// Clones the prefab, then runs Init at once, so the request is sent as soon as the dialog is
    /// created.
    /// </summary>
    public static RobRankListController CreateRobRankList(GameObject preRankList) 
    {
        GameObject go = (GameObject)Instantiate(preRankList);

        RobRankListController controller = go.GetComponent<RobRankListController>();
        
        controller.Init();

        return controller;
    }

    public void Init()
    {
        titleLabel_.text = LanguageManager.GetInstance().GetText("dialog_rob_rank_list_title");
        closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");

        rankListContainer_ = RankListContainer.Create(preRankListContainer,rankListParent,RankType.rob);

        SocketNetCommand cmd = new SocketNetCommand(this, 21903, OnFetchRanks);
        
        // Starts at index 0 and asks for 15 entries.
        cmd.AddField("start", 0);
        cmd.AddField("num", REQUEST_RANK_COUNT);

        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Passes the array under RANK_KEY to the container, then formats the elapsed time into the
    /// localized refresh text.
    /// </summary>
    private void OnFetchRanks(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue rankArray = json.Get(RANK_KEY);
        rankListContainer_.FetchRanks(rankArray);
        //refresh time
        long refreshLong = json.Get("refreshTime").GetLong();
        long currentTime = GameManager.GetInstance().GetCurrentTime();
        long interval = currentTime - refreshLong;//s
        // Truncates to whole minutes, so 150 seconds shows 2.
        long min = (long)(interval / 60f);
        string original = LanguageManager.GetInstance().GetText("dialog_rob_time_refresh");

        original = string.Format(original, min.ToString());
        timeLabel_.text = original;
    }


    public void OnConfirm()
	{
		EndWithMask();
	}

}

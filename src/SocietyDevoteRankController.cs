/*
 * Opens the society contribution ranking window: Init labels the title and close button, creates a
 * devote-type rank list and requests up to RankNumCount entries for this player. The reply's infos
 * array is handed to that list.
 */
using UnityEngine;

public class SocietyDevoteRankController : UIRootComponent
{
    private static string kSplitStr = ".";

	public Transform title_;
	public Transform closeButtonTrans;
    public GameObject preRankListContainer;
    public GameObject rankListParent;

    private RankListContainer rankListContainer_;

    public static SocietyDevoteRankController Create()
    {
        GameObject go = (GameObject)Instantiate((GameObject)Resources.Load("Society/SocietyDevoteRankPanel"));
        SocietyDevoteRankController controller = go.GetComponent<SocietyDevoteRankController>();
        controller.Init();
        return controller;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_rank_devote_title"), title_);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeButtonTrans);

        // Created before the request is sent, so the list exists by the time OnFetchRanks runs.
        rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.devote);

        SocketNetCommand cmd = new SocketNetCommand(20016, OnFetchRanks);
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("num", GlobalConfigManager.RankNumCount);
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnFetchRanks(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue infoJson = json.Get("infos");
        rankListContainer_.FetchRanks(infoJson);
    }

    public void OnConfirm()
    {
        EndWithMask();
    }
}

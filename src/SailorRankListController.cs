/*
 * Panel that shows the sailor rank list. Create instantiates the panel prefab, and Init sets the
 * localized title and close text. Init then builds a sailor-type RankListContainer and fills it
 * from the rank JSON that SailorManager cached in LoadSailorRank, without sending a request.
 * OnConfirm closes the panel through EndWithMask.
 */
using UnityEngine;
using MiniJson;

public class SailorRankListController : UIRootComponent
{
    public Transform title_;
    public Transform closeButtonTrans;

    public GameObject preRankListContainer;
    public GameObject rankListParent;

    private static string kSplitStr = ".";
    private RankListContainer rankListContainer_;

    public static SailorRankListController Create()
    {
        GameObject roomConfigObj = GameObject.Instantiate(Resources.Load("GUI/Sailor/SailorRankListPanel")) as GameObject;

        SailorRankListController controller = roomConfigObj.GetComponent<SailorRankListController>();
        controller.Init();
        return controller;
    }

    public void Init()
    {
        LanguageManager lang = LanguageManager.GetInstance();

        NGUIUtility.SetLabelText(lang.GetText("dailog_sailor_rank_title"), title_);


        NGUIUtility.SetLabelText(lang.GetText("dialog_button_close"), closeButtonTrans);

        rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.sailor);
        // If LoadSailorRank has not run since the last Clear, the cached JSON is null and that
        // null is passed to the container.
        OnFetchRanks(SailorManager.GetInstance().GetSailorRanksJson());
    }

    private void OnFetchRanks(JsonValue json) {
        rankListContainer_.FetchRanks(json);
    }

    public void OnConfirm()
    {   
        EndWithMask();
    }
}

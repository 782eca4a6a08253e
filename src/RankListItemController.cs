/*
 * Builds one row of a ranking list from an ArenaRankData entry and handles a tap on that row.
 * Create clones a prefab under a parent and calls Init, which stores the data and RankType;
 * RefreshInfo then writes the name, icon, rank, level and value into the labels. The RankType
 * picks the caption for the value column in RefreshCountIntro. In OnPeep it also picks which rank
 * page is recorded with SessionManager before the player's friend data is fetched.
 */
using System;
using UnityEngine;

public class RankListItemController : MonoBehaviour
{
    public UILabel nameTxt_;
    public UILabel rankTxt_;
    public UILabel levelTxt_;
    public UILabel coinTxt_;
    public Transform iconTrans_;
    public UILabel introLevelLabel_;
    public UILabel introCoinLavel_;
    public LanguageFriendSocialTextPair peepLabel_;
    public WidgetsSequence rankSequence_;

    private ArenaRankData rankData_;
    private RankType type_;

    public RankListItemController()
    {
    }

    public static RankListItemController Create(GameObject preItem, ArenaRankData rankData, GameObject parent, RankType type)
    {
        // Each call makes a new copy of the prefab, and the local position is adjusted through
        // GetRefineVec only after SetParent has run.
        GameObject obj2 = (GameObject) UnityEngine.Object.Instantiate(preItem);
        NGUIUtility.SetParent(obj2, parent);
        obj2.transform.localPosition = NGUIUtility.GetRefineVec(obj2.transform.localPosition, Vector3Flag.z, -1f);
        // The prefab must carry this component; if it is missing, GetComponent returns null and
        // the Init call throws.
        RankListItemController component = obj2.GetComponent<RankListItemController>();
        component.Init(rankData, type);
        return component;
    }

    public void Init(ArenaRankData rankData, RankType type)
    {
        // type_ has to be stored before RefreshInfo runs, because RefreshCountIntro switches on
        // it.
        this.type_ = type;
        this.rankData_ = rankData;
        this.RefreshInfo();
        this.peepLabel_.Refresh();
    }

    public void OnPeep()
    {
        // While a guide is running no page is recorded, but the friend lookup below still runs.
        if (!GuideManager.GetInstance().IsWorking())
        {
            // Each check compares the same type_, so at most one page is set; a type outside these
            // seven sets none.
            if (this.type_ == RankType.arena)
            {
                SessionManager.GetInstance().SetStepsPage(new ArenaRankPage());
            }
            if (this.type_ == RankType.rob)
            {
                SessionManager.GetInstance().SetStepsPage(new RobRankPage());
            }
            if (this.type_ == RankType.sailor)
            {
                SessionManager.GetInstance().SetStepsPage(new SailorRankPage());
            }
            if (this.type_ == RankType.fame)
            {
                SessionManager.GetInstance().SetStepsPage(new FameRankPage());
            }
            if (this.type_ == RankType.like)
            {
                SessionManager.GetInstance().SetStepsPage(new LikeRankPage());
            }
            if (this.type_ == RankType.devote)
            {
                SessionManager.GetInstance().SetStepsPage(new DevoteRankPage());
            }
            if (this.type_ == RankType.endSea)
            {
                SessionManager.GetInstance().SetStepsPage(new EndlessSeaPage());
            }
        }
        // These checks run whether or not a page was set above; tapping your own row only shows a
        // warning tip and fetches nothing.
        if (this.rankData_.id_ == PlayerInfo.GetInstance().GetUserId())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_self_visit_warning.ToString()));
        }
        else if (!FriendManager.GetInstance().IsLoadFriendData())
        {
            // When friend data is not loaded yet, it is loaded first and LoadFriendsSuccess
            // fetches this row's player, so both branches end in the same FetchFriendData call.
            FriendFetchHelper.LoadFriends(this, new SystemDelegate.VoidDelegate(this.LoadFriendsSuccess));
        }
        else
        {
            FriendManager.GetInstance().FetchFriendData(this.rankData_.id_);
        }
    }

    public void LoadFriendsSuccess()
    {
        FriendManager.GetInstance().FetchFriendData(this.rankData_.id_);
    }

    private void RefreshCountIntro()
    {
        string str = string.Empty;
        // Only the caption key depends on the type; the number shown beside it always comes from
        // rankData_.value_ in RefreshInfo.
        switch (this.type_)
        {
            case RankType.arena:
                str = "arena_rank_reward_diamond_intro";
                break;

            case RankType.sailor:
                str = "dialog_sailor_rank_value_name";
                break;

            case RankType.rob:
                str = "rank_list_rob_point_name";
                break;

            case RankType.fame:
                str = "rank_list_fame_point_name";
                break;

            case RankType.like:
                str = "rank_list_like_point_name";
                break;

            case RankType.devote:
                str = "rank_list_like_point_name";
                break;

            case RankType.endSea:
                str = "rank_endless_sea_max_name";
                break;
        }
        // A colon is appended to the translated caption, so a caption of Points is shown as
        // Points:.
        this.introCoinLavel_.text = LanguageManager.GetInstance().GetText(str) + ":";
    }

    private void RefreshInfo()
    {
        this.RefreshCountIntro();
        this.introLevelLabel_.text = LanguageManager.GetInstance().GetText("basic_level_name") + ":";
        CSNameIconHelper helper = new CSNameIconHelper();
        helper.SetName(this.rankData_.name_, this.rankData_.nobility_, this.nameTxt_.transform, false);
        helper.SetIcon(this.rankData_.icon_, this.iconTrans_, false);
        // rankTxt_ may be left unassigned, and then no rank number is written; the other labels
        // are used without such a check.
        if (this.rankTxt_ != null)
        {
            this.rankTxt_.text = this.rankData_.rank_.ToString();
        }
        this.levelTxt_.text = this.rankData_.level_.ToString();
        this.coinTxt_.text = this.rankData_.value_.ToString();
        // The value label and its caption are made visible on every refresh, before
        // rankSequence_.Refresh runs.
        this.introCoinLavel_.gameObject.SetActive(true);
        this.coinTxt_.gameObject.SetActive(true);
        this.rankSequence_.Refresh();
    }
}

/*
 * Renders one SocietyRankInfo row for both the ranking scroller and the search list, and offers
 * view and join-request buttons. Awake binds the buttons and localizes the static captions once.
 * UpdateItem can then run many times as rows are reused, each time replacing societyId_, which the
 * button handlers pass to SocietyManager.
 */
using UnityEngine;

public class SocietyRankItem : MonoBehaviour
{

    public GameObject btnSocietyView;
    public GameObject btnSocietyRequest;

    public UILabel labSocietyFame;
    public UILabel labSocietyRank;
    public UILabel labSocietyName;
    public UILabel labSocietyOwnerName;
    public UILabel labSocietyCounter;
    public UILabel labSocietyTerroiry;
    public UITexture texLogo;
    public GameObject kingView;

    public LanguageSocietyTextPair tagSocietyRank;
    public LanguageSocietyTextPair tagSocietyName;
    public LanguageSocietyTextPair tagSocietyOwner;
    public LanguageSocietyTextPair tagSocietyCounter;
    public LanguageSocietyTextPair tagSocietyView;
    public LanguageSocietyTextPair tagSocietyRequest;
    public LanguageSocietyTextPair tagSocietyTerriory;

    private string societyId_ = string.Empty;


    public void Awake()
    {
        UIEventListener.Get(btnSocietyView).onClick = OnViewClickEventHandler;
        UIEventListener.Get(btnSocietyRequest).onClick = OnRequestClickEventHandler;

        tagSocietyOwner.Refresh();
        tagSocietyCounter.Refresh();
        tagSocietyView.Refresh();
        tagSocietyRequest.Refresh();
        tagSocietyTerriory.Refresh();

        // The colon is appended after Refresh so that it follows the localized caption.
        tagSocietyOwner.label.text = tagSocietyOwner.label.text+":";
        tagSocietyCounter.label.text = tagSocietyCounter.label.text + ":";
        tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ":";
    }

    public void UpdateItem(SocietyRankInfo data)
    {
        societyId_ = data.GetSocietyID();
        labSocietyFame.text = data.GetSocietyFame().ToString();

        SetRankLabel(data);
        labSocietyTerroiry.text = data.GetChapterCount().ToString();
        labSocietyName.text = data.GetSocietyName();
        labSocietyOwnerName.text = data.GetSocietyLordName();
        // Shown as members over capacity, for example 12/30.
        labSocietyCounter.text = data.GetSocietyMemberNum().ToString() + "/" + data.GetSocietyMaxNum().ToString();

        int badgeID = data.GetSocietyLogo();
        SailPartType type = SailFactory.GetInstance().GetBadgePart(badgeID);
        // When the badge id has no part, both the logo texture and the crown keep whatever this
        // row showed before.
        if (type != null)
        {
            texLogo.mainTexture = Resources.Load(type.texturePath_) as Texture2D;

            //如果是会长，显示王冠，否则反之
            if (data.IsKing())
            {
                kingView.SetActive(true);
            }
            else
            {
                kingView.SetActive(false);
            }
        }
        //rank为item的名字
        gameObject.name = data.GetSocietyRank().ToString();
    }

    void OnViewClickEventHandler(GameObject go)
    {
        // Nothing is requested before UpdateItem has set an id.
        if (societyId_ != null && societyId_ != string.Empty)
        {
            SocietyManager.GetInstance().PullOtherSocietyInfo(societyId_);
        }
    }

    void OnRequestClickEventHandler(GameObject go)
    {
        // A player already in a society gets a tip instead of a join request.
        if (SocietyManager.GetInstance().IsJoinSociety())
        { 
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_has_society_tip"));
            return;
        }
        if (societyId_ != null && societyId_ != string.Empty)
        {
            SocietyManager.GetInstance().PullSocietyJoinInfo(societyId_);
        }
    }

    private void SetRankLabel(SocietyRankInfo data)
    {
        string rankValue = string.Empty;
        int rank = data.GetSocietyRank();
        // Any negative rank shows the no-rank text; 0 and above print as the number.
        if (rank < 0)
        {
            rankValue = LanguageManager.GetInstance().GetText("society_no_rank_tip");
        }
        else
        {
            rankValue = rank.ToString();
        }
        labSocietyRank.text = rankValue;
    }
}

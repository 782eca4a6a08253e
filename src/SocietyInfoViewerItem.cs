/*
 * Fills one member row of the society info panel and opens that member's profile when its view
 * button is clicked. UpdateItem picks the background and the localized role caption from the
 * member's nobility value. It also stores the member's ID for the click handler.
 */
using UnityEngine;

public class SocietyInfoViewerItem : MonoBehaviour
{
    public UILabel labLv;
    public UILabel labFame;
    public UILabel labName;

    public UISprite texHeadIcon;
    public UISprite texBg;
    
    public GameObject btnView;

    private int itemType_ = 0; //0，团长  1， 副团长  2 ，普通
    private string memberGpId_;

    public void Awake()
    {
        UIEventListener.Get(btnView).onClick = OnClickEventHandler;
    }

    public void UpdateItem(SocietyUserInfo data)
    {
        labLv.text = data.GetSocietyUserLevel().ToString();
        labFame.text = data.GetSocietyUserFame().ToString();

        CSNameIconHelper.GetInstance().SetIcon(data.GetSocietyUserIconID(), texHeadIcon.transform, false);
        itemType_ = data.GetSocietyUserNobility();
        memberGpId_ = data.GetSocietyUserID();
        string name = NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().GetNobilityColor(data.GetSocietyUserNobilityColor()), data.GetSocietyUserName());

        // Vice owners and plain members share one background; only the caption differs. Any value
        // other than 0 or 1 is shown as a plain member.
        if (itemType_ == 0) 
        {
            texBg.spriteName = "owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_owner_tag_with_color"), name);
        }
        else if (itemType_ == 1)
        {
            texBg.spriteName = "vice_owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_vice_owner_with_color"), name);
        }
        else
        {
            texBg.spriteName = "vice_owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_member_tag_with_color"), name);
        }
    }

    private void OnClickEventHandler(GameObject go)
    {
        // Viewing one's own entry only shows a tip and fetches nothing.
        if (memberGpId_ == PlayerInfo.GetInstance().GetUserId())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_self_visit_warning.ToString()));
            return;
        }

        // While a guide is running no steps page is set, but the member's data is still fetched.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new SocietyViewerStepsPage());
        }

		FriendManager.GetInstance().FetchFriendData(memberGpId_);
	}
}

/*
 * Displays one row of a society member list and manages a shared action popup. UpdateItem fills
 * the labels from a SocietyUserInfo, then picks the background sprite and name template by
 * nobility: 0 is owner, 1 is vice owner, and any other value is a plain member. The click, select
 * and drag handlers all work on the static lastItem, which is shared by every row. Opening one
 * row's popup therefore hides the popup opened before it, and dragging the list hides it.
 */
using UnityEngine;

public class SocietyMemberItem : MonoBehaviour
{
    public UILabel labLv;
    public UILabel labFame;
    public UILabel labRank;
    public UILabel labName;
    public UILabel labDonate;
    public UILabel labStatus;
	public UILabel lbContribution;
    public UISprite texHeadIcon;
    public UISprite texBg;
    private int itemType_;          //成员类型
    private string memberGpId_;

    private SocietyUserInfo memInfo_;

    /// <summary>
    /// Static, so it holds the popup currently shown across all member rows, not only this row's
    /// popup.
    /// </summary>
    public static SocietyPopupDlg lastItem;

    // Use this for initialization
    public void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickEventHandler;
        UIEventListener.Get(gameObject).onSelect = OnSelectEventHandler;
        UIEventListener.Get(gameObject).onDrag = OnDragEventHandler;
    }

    //别的类可以调用的接口
    public void UpdateItem(SocietyUserInfo data)
    {
        memInfo_ = data;
        labLv.text = data.GetSocietyUserLevel().ToString();
        labFame.text = data.GetSocietyUserFame().ToString();
		lbContribution.text = string.Format(LanguageManager.GetInstance().GetText("dialog_society_contribution_value"),data.GetSocietyUserDonateCount().ToString());
        SetRankLabel(data);
        //测试数据将该字段赋为0
        labDonate.text = "0";
        // Status text is built from the member's last time and the current game time.
        labStatus.text = TimeUtility.GetTimeInfoText(data.GetSocietyUserLastTime(), GameManager.GetInstance().GetCurrentTime());
        CSNameIconHelper.GetInstance().SetIcon(data.GetSocietyUserIconID(), texHeadIcon.transform, false);

        // The nobility value and member id are kept so that the click handler can identify the row
        // later.
        itemType_ = data.GetSocietyUserNobility();
        memberGpId_ = data.GetSocietyUserID();

        //用户名按爵位颜色显示
        string userName = NGUIUtility.GetTextWithColor(
            ColorsFactory.GetInstance().GetNobilityColor(data.GetSocietyUserNobilityColor()), data.GetSocietyUserName());
        if (itemType_ == 0)
        {
            texBg.spriteName = "owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_owner_tag_with_color"), userName);
        }
        else if (itemType_ == 1)
        {
            texBg.spriteName = "vice_owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_vice_owner_with_color"), userName);
        }
        else
        {
            texBg.spriteName = "vice_owner_bg";
            labName.text = string.Format(LanguageManager.GetInstance().GetText("society_member_tag_with_color"), userName);
        }
    }

    public string GetGpID()
    {
        return memberGpId_;
    }

    private void OnSelectEventHandler(GameObject go, bool selected)
    {
        // When the last hit lies inside this row, as with a click on the popup's own buttons, the
        // popup stays visible instead of following the deselect.
        if (UICamera.lastHit.transform != null)
        {
            bool isMyChild = NGUITools.IsChild(transform, UICamera.lastHit.transform);
            if (isMyChild)
            {
                if (lastItem)
                {
                    lastItem.gameObject.SetActive(true);
                    return;
                }
            }
        }

        if (lastItem)
        {
            lastItem.gameObject.SetActive(selected);
        }
    }

    private void OnClickEventHandler(GameObject go)
    {
        // Clicking your own row never opens a popup; it only hides any popup that is open.
        if (PlayerInfo.GetInstance().GetUserId() == memberGpId_)
        {
            if (lastItem)
            {
                lastItem.gameObject.SetActive(false);
            }
            return;
        }

        if (lastItem)
        {
            if (lastItem.gameObject == gameObject) return;//如果点击的是当前同一item，不作任何处理,直接返回
            lastItem.gameObject.SetActive(false);
        }
        // Uses this row's child named "PopupDialog" and hands it memInfo_, so UpdateItem must have
        // run before the row is clicked.
        lastItem = transform.Find("PopupDialog").GetComponent<SocietyPopupDlg>();
        lastItem.SetItemType(memInfo_);
        lastItem.gameObject.SetActive(true);
    }

    private void OnDragEventHandler(GameObject go, Vector2 delta)
    {
        if (lastItem)
        {
            lastItem.gameObject.SetActive(false);
        }
    }

    private void SetRankLabel(SocietyUserInfo data)
    {
        string rankStr = string.Empty;
        int value = data.GetSocietyUserRank();
        // A negative rank shows the localized no-rank tip; for example, -1 shows the tip and 5
        // shows "5".
        if (value < 0)
        {
            rankStr = LanguageManager.GetInstance().GetText("society_no_rank_tip");
        }
        else
        {
            rankStr = value.ToString();
        }
        labRank.text = rankStr;
    }
}

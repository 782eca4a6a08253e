/*
 * Shows the profile of the friend record that FriendManager currently holds: coins, level, name
 * with nobility title, avatar, likes, VIP tier, society badge and armament list. It also lets the
 * viewer like, add or message that player, or step to the previous or next friend. Start caches
 * the record in entity_ and fills the one-time fields. Update then redraws the shield countdown
 * every frame, but redraws the worker label only when the building or builder counts change. Each
 * network action sends a socket command whose callback shows a tip; a successful like also updates
 * the shared record before an animation swaps the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class FriendPlayerInfoController : MonoBehaviour
{
    public Transform coinText;
    public Transform maxCoinText;
    public Transform reputeText;
    public Transform moneyText;
    public Transform workerText;
    public Transform levelText;
    public LanguageFriendSocialTextPair playerNameText;
    public Transform playerImage;
    public Transform shieldTimeTrans;
    public GameObject likeObject;
    public UILabel likeCountLabel;
    public GameObject likedObject;
    public LanguageFriendSocialTextPair peepSwitchIntroLabel;
    public LanguageBasicTextPair peepReturnLabel;
    public GameObject lastShine;
    public GameObject nextShine;
    public GameObject infoObject;
    public GameObject addObject;
    public GameObject armamentExtendObj;
    public AnimationClip extendAnimation;
    public AnimationClip shrinkAnimation;
    public UISprite extendSprite;
    public UISprite upBtnSprite;
    public UISprite downBtnSprite;
    public GameObject preArmamentItemObj;
    public UIGrid armamentGrid;

    public GameObject vipObj;
    public LanguageFriendSocialTextPair vipLabel;

    public UILabel coinLabel;

    public GameObject societyLogoBtn;
    public UITexture societyLogo;
    public GameObject kingView;

    /// <summary>
    /// Assigned in Start; Show and Update read it with no null check. This is fine because Start
    /// runs it before Show, and Unity runs Start before the first Update.
    /// </summary>
    private FriendPlayerInfo entity_;
    /// <summary>
    /// False at creation, so Start shows the down arrow. Only OnExtend flips it.
    /// </summary>
    private bool isExtended_ = false;

    public void Start()
    {
        // Must precede Show(), which reads entity_.
        entity_ = FriendManager.GetInstance().GetFriendPlayerInfo();
        Show();

        // This and the later handlers ask FriendManager for the record rather than using entity_,
        // so they see whatever record it holds at call time.
        FriendPlayerInfo data = FriendManager.GetInstance().GetFriendPlayerInfo();
        if (data.IsLiked())
        {
            likeObject.SetActive(false);
            likedObject.SetActive(true);
        }
        else
        {
            likeObject.SetActive(true);
            likedObject.SetActive(false);
        }

        if (FriendManager.GetInstance().IsFriend())
        {
            infoObject.SetActive(true);
            addObject.SetActive(false);
        }
        else
        {
            infoObject.SetActive(false);
            addObject.SetActive(true);
        }

        likeCountLabel.text = data.GetLikeCount().ToString();

        // Uses the same sprite choice that DelayRefresh makes after each animation.
        if (isExtended_)
        {
            extendSprite.spriteName = upBtnSprite.spriteName;
        }
        else
        {
            extendSprite.spriteName = downBtnSprite.spriteName;
        }

        BuildArmamentListItem();

        // A level of zero or below hides the VIP badge; for example, level 3 shows the badge with
        // "3".
        if (data.GetVipLevel() <= 0)
        {
            vipObj.SetActive(false);
        }
        else
        {
            vipObj.SetActive(true);
            vipLabel.Refresh(data.GetVipLevel().ToString());
        }
                                                    
        // Hidden by default. It is shown only when a society exists and its logo id resolves to a
        // badge part, so an unknown logo leaves it hidden and kingView untouched.
        societyLogoBtn.SetActive(false);
        if (data.GetSociety() != null)
        {
            int logoID = data.GetSociety().GetSocietyLogoID();
            SailPartType partType = SailFactory.GetInstance().GetBadgePart(logoID);
            if (partType != null)
            {
                societyLogoBtn.SetActive(true);
                societyLogo.mainTexture = Resources.Load(partType.texturePath_) as Texture;
                if (data.GetSociety().IsKing())
                {
                    kingView.SetActive(true);
                }
                else
                {
                    kingView.SetActive(false);
                }
            }
        }

        coinLabel.text = CurrencyUtility.GetCommaNum(data.GetCoin()).ToString();
    }

    /// <summary>
    /// Adds one item per armament under the grid, then Reposition lays them out. Existing children
    /// are not cleared, so each call adds another full set.
    /// </summary>
    void BuildArmamentListItem()
    {
        List<ArmamentItem> itemList = FriendManager.GetInstance().GetFriendPlayerInfo().GetArmamentItems();
        foreach (ArmamentItem item in itemList)
        {
            ArmamentListItemController.Create(preArmamentItemObj, item, null, armamentGrid.gameObject);
        }

        armamentGrid.Reposition();
    }

    private static string BLANK_TIME = "00:00";
    private static string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";

    /// <summary>
    /// The -1 starting values make the first Update write the worker label, as long as neither
    /// count is -1.
    /// </summary>
    private int lastBuildingCount_ = -1; 
    private int lastBuildingMaxCount_ = -1;
    // Update is called once per frame
    public void Update()
    {
        if (GameManager.GetInstance().GetCurrentTime() < entity_.GetShiledTime())
        {
            // The difference is passed to FromSeconds, so both times are treated as seconds.
            long time = entity_.GetShiledTime() - GameManager.GetInstance().GetCurrentTime();
            // Total hours and minutes are shown, so days fold into hours. For example, 90061
            // seconds shows as "25:01".
            TimeSpan ts = TimeSpan.FromSeconds(time);
            NGUIUtility.SetLabelText(string.Format(SHIELD_TIME_FORMAT, (int)ts.TotalHours, ts.Minutes), shieldTimeTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(BLANK_TIME, shieldTimeTrans);
        }

        // Shows idle builders over total builders; for example, 5 builders with 2 buildings gives
        // "3/5".
        if (lastBuildingCount_ != entity_.GetBuildingCount() || lastBuildingMaxCount_ != entity_.GetBuilderNum())
        {
            lastBuildingCount_ = entity_.GetBuildingCount();
            lastBuildingMaxCount_ = entity_.GetBuilderNum();
            NGUIUtility.SetLabelText((entity_.GetBuilderNum() - entity_.GetBuildingCount()) + "/" + entity_.GetBuilderNum(), workerText);
        }
    }

    public void Show()
    {
        NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(entity_.GetCoin()).ToString(), coinText);
        NGUIUtility.SetLabelText("Max:" + entity_.GetCoinCapacity(), maxCoinText);
        NGUIUtility.SetLabelText(entity_.GetRepute().ToString(), reputeText);
        NGUIUtility.SetLabelText(entity_.GetMoney().ToString(), moneyText);

        NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(entity_.GetIcon()), playerImage);

        peepSwitchIntroLabel.Refresh();
        peepReturnLabel.Refresh();
        ShowNobility();
        ShowLevelExp();
        // The prev/next arrows glow only for a friend when the list has more than one entry. With
        // a single entry, OnLast and OnNext would wrap back to the same friend.
        lastShine.SetActive(FriendManager.GetInstance().IsFriend() && FriendManager.GetInstance().GetData().Count > 1);
        nextShine.SetActive(FriendManager.GetInstance().IsFriend() && FriendManager.GetInstance().GetData().Count > 1);
    }

    /// <summary>
    /// Passes the user name and the nobility title, colored by nobility level, as the two parts of
    /// the name label.
    /// </summary>
    public void ShowNobility()
    {
        NobilityInfo nobilityInfo = NobilityManager.GetInstance().Get(entity_.GetNobilityLevel());
        string[] texts = new string[2];
        texts[0] = entity_.GetUserName();
        texts[1] = NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().GetNobilityColor(nobilityInfo.GetLevel()), nobilityInfo.GetLocalName());

        playerNameText.Refresh(texts[0], texts[1]);
    }

    public void OnAdd()
    {
        SocketNetCommand command = new SocketNetCommand((short)22003, AddFriendSuccess, AddFriendFail);
        // Sends the social id from FriendManager under "fGpId", while OnLike puts the user id
        // under the same key.
        command.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());

        SocketManager.GetInstance().Send(command);
    }

    void AddFriendSuccess(MiniJson.JsonValue jsonData)
    {
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_notify"), FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
    }

    /// <summary>
    /// Code 2001 is handled like a success and gets the added tip. 2000 gets the already-friend
    /// tip, 2002 the not-found tip and 2004 the list-full tip; any other code shows nothing.
    /// </summary>
    void AddFriendFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 2001)
        {
            AddFriendSuccess(jsonData);
        }
        else if (statusCode == 2000)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
        }
        else if (statusCode == 2002)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName()));
        }
        else if (statusCode == 2004)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
        }
    }

    public void ShowLevelExp()
    {
        NGUIUtility.SetLabelText(entity_.GetLevel().ToString(), levelText);
    }

    public void OnSendMsg()
    {
        // Finds the friend-list entry by user id and opens the message popup for it.
        FriendPlayerInfo data = FriendManager.GetInstance().GetFriendPlayerInfo();
        FriendInfo friendInfo = FriendManager.GetInstance().GetFriendInfo(data.GetUserId());
        FriendSendMsgController.Create(friendInfo);
    }

    public void OnExtend()
    {
        // The flag flips at once, so a second tap during the animation plays the opposite clip.
        // The arrow sprite changes only after the clip ends, in DelayRefresh.
        if (isExtended_)
        {
            armamentExtendObj.animation.Play(shrinkAnimation.name);
            isExtended_ = false;
            StartCoroutine(DelayRefresh(shrinkAnimation));
        }
        else
        {
            armamentExtendObj.animation.Play(extendAnimation.name);
            isExtended_ = true;
            StartCoroutine(DelayRefresh(extendAnimation));
        }
    }

    public void OnLogo(GameObject target)
    {
        // Reads the society without a null check. The badge button is activated in Start only when
        // a society exists.
        LightTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_peep_society_name"), FriendManager.GetInstance().GetFriendPlayerInfo().GetSociety().GetSocietyName()), 13, target.transform.position);
    }

    /// <summary>
    /// After waiting the clip length, it sets the sprite from the current flag, not from the clip.
    /// If several of these coroutines overlap, the last one to finish therefore leaves the arrow
    /// matching the final state.
    /// </summary>
    public IEnumerator DelayRefresh(AnimationClip animationClip)
    {
        yield return new WaitForSeconds(animationClip.length);
        if (isExtended_)
        {
            extendSprite.spriteName = upBtnSprite.spriteName;
        }
        else
        {
            extendSprite.spriteName = downBtnSprite.spriteName;
        }
    }

    public void OnLike()
    {
        FriendPlayerInfo data = FriendManager.GetInstance().GetFriendPlayerInfo();

        // Sends a request only when the record is not yet liked. No failure callback is given, so
        // a failed like changes nothing on screen.
        if (!data.IsLiked())
        {
            SocketNetCommand command = new SocketNetCommand((short)22903, OnLikeSuccess);
            command.AddField("fGpId", data.GetUserId());

            SocketManager.GetInstance().Send(command);
        }
    }

    /// <summary>
    /// Stores the server's praiseCount into the shared record. likeImpl then reads that value back
    /// when it updates the label.
    /// </summary>
    void OnLikeSuccess(MiniJson.JsonValue likeJson)
    {
        FriendManager.GetInstance().GetFriendPlayerInfo().SetLiked(true);
        FriendManager.GetInstance().GetFriendPlayerInfo().SetLikeCount(likeJson.Get("praiseCount").GetInt());

        StartCoroutine(likeImpl());
    }
    public void OnLast()
    {
        FriendPlayerInfo data = FriendManager.GetInstance().GetFriendPlayerInfo();

        int index = FriendManager.GetInstance().GetIndex(data.GetUserId());

        // A negative index means the player is not in the friend list, so there is nothing to step
        // to.
        if (index < 0)
            return;

        --index;
        // Wraps from the first entry to the last; for example, with 4 friends, index 0 becomes -1
        // and then 3.
        index = (index < 0) ? FriendManager.GetInstance().GetFriendsCount() - 1 : index;

        string friendInfoId = FriendManager.GetInstance().GetFriendInfoId(index);
        FriendManager.GetInstance().FetchFriendData(friendInfoId);
    }

    public void OnNext()
    {
        FriendPlayerInfo data = FriendManager.GetInstance().GetFriendPlayerInfo();

        int index = FriendManager.GetInstance().GetIndex(data.GetUserId());

        if (index < 0)
            return;

        ++index;

        // Wraps from the last entry to the first; for example, with 4 friends, index 3 becomes 4
        // and then 0.
        index = (index == FriendManager.GetInstance().GetFriendsCount()) ? 0 : index;

        string friendInfoId = FriendManager.GetInstance().GetFriendInfoId(index);
        FriendManager.GetInstance().FetchFriendData(friendInfoId);
    }

    /// <summary>
    /// Plays the like object's default clip, waits for its length, then swaps to the liked state
    /// and shows the count stored by OnLikeSuccess.
    /// </summary>
    IEnumerator likeImpl()
    {
        likeObject.animation.Play(likeObject.animation.clip.name);
        yield return new WaitForSeconds(likeObject.animation.clip.length);

        likeObject.SetActive(false);
        likedObject.SetActive(true);
        likeCountLabel.text = FriendManager.GetInstance().GetFriendPlayerInfo().GetLikeCount().ToString();
    }
}

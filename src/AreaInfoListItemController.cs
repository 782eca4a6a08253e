/*
 * Renders one arena battle-log row from an ArenaInfo and handles its peep and replay buttons.
 * Create clones a prefab, parents it, adjusts its z and calls Init. Init stores the info, fills
 * every label from it, and then refreshes labelSort and peepLabel_ so they see the finished texts.
 * OnPeep and LoadFriendsSuccess both end in fetching the enemy's friend data, loading the friend
 * list first when it is not loaded yet. End unparents and destroys the row.
 */
using UnityEngine;

public class AreaInfoListItemController : MonoBehaviour
{
    /// <summary>
    /// Separator that is appended after the time text and put in front of a non-empty rank text.
    /// </summary>
    private const string TIME_FORMAT = ", ";
    private const string WIN_SPRITE_NAME = "win";
    private const string LOSE_SPRITE_NAME = "lose";

    public Transform resultSprite;
    public Transform timeLabel;
    public Transform verbLabel;
    public Transform nameLabel;
    public Transform resultLabel;
    public Transform rankLabel;
    public Transform replayBtnLabel;
    public Transform labelTrans;
    public WidgetsSequence labelSort;
    public LanguageFriendSocialTextPair peepLabel_;
    public UIWidget anchorWidget_;

    /// <summary>
    /// Set once in Init; every later handler reads the enemy id and battle data from it.
    /// </summary>
    private ArenaInfo arenaInfo_;
    
    public static AreaInfoListItemController Create(GameObject preItemObj, ArenaInfo arenaInfo, GameObject parent)
    {
        GameObject itemObj = (GameObject)Instantiate(preItemObj);
        NGUIUtility.SetParent(itemObj, parent);
		// Only the z component of the local position is adjusted, to -1.
		itemObj.transform.localPosition =  NGUIUtility.GetRefineVec(itemObj.transform.localPosition, Vector3Flag.z, -1);
        // The prefab must carry this component, otherwise GetComponent returns null and Init
        // throws.
        AreaInfoListItemController item = itemObj.GetComponent<AreaInfoListItemController>();
        item.Init(arenaInfo);
        return item;
    }

    private void Init(ArenaInfo arenaInfo)
    {
        arenaInfo_ = arenaInfo;
        RefreshContent();
        // Runs after RefreshContent so the sort and the peep label work on the texts just set.
        labelSort.Refresh();
        peepLabel_.Refresh();
    }

    public void OnPeep()
    {
		// The steps page is registered only when the guide is not running.
		if(!GuideManager.GetInstance().IsWorking())
		{
        	SessionManager.GetInstance().SetStepsPage(new ArenaInfoPage());
		}

        // Both branches end in FetchFriendData for the enemy; when friend data is not loaded yet,
        // that fetch waits for LoadFriendsSuccess.
        if (!FriendManager.GetInstance().IsLoadFriendData())
        {
            FriendFetchHelper.LoadFriends(this, new SystemDelegate.VoidDelegate(LoadFriendsSuccess));
        }
        else
        {
            FriendManager.GetInstance().FetchFriendData(arenaInfo_.GetEnemyId());
        }
    }

    /// <summary>
    /// Callback passed to FriendFetchHelper.LoadFriends in OnPeep; it continues the peep once the
    /// friend list has loaded.
    /// </summary>
    public void LoadFriendsSuccess()
    {
        FriendManager.GetInstance().FetchFriendData(arenaInfo_.GetEnemyId());
    }

    public void OnReplay(GameObject btnObject)
    {
        LogReplayHelper replayHelper = new LogReplayHelper(arenaInfo_, false);
        replayHelper.OnReplay();
    }

    private void RefreshContent()
    {
        // The replay and time labels are optional in the prefab and are skipped when unassigned.
        if (replayBtnLabel != null)
        {
            SetLabelText("arena_info_btn_replay", replayBtnLabel);
        }

        if (arenaInfo_.IsAttack())
        {
            SetLabelText("arena_info_attack", verbLabel);
        }
        else
        {
            SetLabelText("arena_info_defend", verbLabel);
        }

        NGUIUtility.SetLabelText(arenaInfo_.GetEnemyName(), nameLabel);

        if (timeLabel != null)
        {
			string ti = TimeUtility.GetTimeInfoText(arenaInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime()) + TIME_FORMAT;
            NGUIUtility.SetLabelText(ti, timeLabel);
        }

        NGUIUtility.SetSprite(arenaInfo_.IsWinForMe() ? WIN_SPRITE_NAME : LOSE_SPRITE_NAME, resultSprite);

        string resultStr = arenaInfo_.IsWinForMe() ? LanguageManager.GetInstance().GetText("basic_success") : LanguageManager.GetInstance().GetText("basic_fail");
        // Default rank text; it is replaced below only after an attack win that raised the rank or
        // a defence loss that lowered it.
        string rankStr = LanguageManager.GetInstance().GetText("arena_info_rank_nochange");
        
        // Hidden by default; only the two rank-change cases below show it.
        anchorWidget_.alpha = 0;

        if (arenaInfo_.IsAttack())
        {
            if (arenaInfo_.IsWinForMe())
            {
                // Lower rank numbers are better: last 50 and final 30 give 30 < 50, so the gain is
                // shown.
                if (arenaInfo_.GetFinalRank() < arenaInfo_.GetLastRank())
                {
                    rankStr = LanguageManager.GetInstance().GetText("arena_info_rank");
                    rankStr = string.Format(rankStr, arenaInfo_.GetFinalRankStr());

                    anchorWidget_.alpha = 1;
                    // Forces the y scale positive so the widget is upright for a gain; the defence
                    // branch forces it negative, flipping it.
                    anchorWidget_.transform.localScale = NGUIUtility.GetRefineVec(anchorWidget_.transform.localScale, Vector3Flag.y, Mathf.Abs(anchorWidget_.transform.localScale.y));
                }
            }
        }
        else
        {
            if (!arenaInfo_.IsWinForMe())
            {
                // A final rank above the last one means the player fell, e.g. last 12 and final
                // 20.
                if (arenaInfo_.GetFinalRank() > arenaInfo_.GetLastRank())
                {
                    rankStr = LanguageManager.GetInstance().GetText("arena_info_rank_down");
                    rankStr = string.Format(rankStr, arenaInfo_.GetFinalRankStr());

                    anchorWidget_.alpha = 1;
                    anchorWidget_.transform.localScale = NGUIUtility.GetRefineVec(anchorWidget_.transform.localScale, Vector3Flag.y, -Mathf.Abs(anchorWidget_.transform.localScale.y));
                }
            }
        }

        NGUIUtility.SetLabelText(resultStr, resultLabel);

        if (rankLabel != null)
        {
            // A non-empty rank text gets the separator in front; an empty one is written as is, so
            // no lone separator shows.
            if (rankStr != string.Empty)
            {
                NGUIUtility.SetLabelText(TIME_FORMAT + rankStr, rankLabel);
            }
            else
            {
                NGUIUtility.SetLabelText(rankStr, rankLabel);
            }
        }
    }

    private void SetLabelText(string key, Transform label)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(key), label);
    }

    public void End()
    {
        // Detached first because Destroy only takes effect at the end of the frame; until then the
        // row would still count as a child of its parent.
        transform.parent = null;
        Destroy(gameObject);
    }
}

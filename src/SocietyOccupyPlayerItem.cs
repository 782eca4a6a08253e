/*
 * Shows one lord slot in an occupation list, either as a player's name, icon and level or as a
 * placeholder when the slot is empty. Create builds the row from a prefab and calls Refresh.
 * Refresh stores the lord info and switches between the two sub-panels. A click opens that
 * member's detail view, but only when a lord is set.
 */
using UnityEngine;

public class SocietyOccupyPlayerItem : MonoBehaviour
{
    [System.Serializable]
    public class PlayerDetail
    {
        /// <summary>
        /// Widgets shown when the slot holds a player; obj is the panel switched on and off as a
        /// whole.
        /// </summary>
        public GameObject obj;
        public Transform iconTrans;
        public Transform nameTrans;
        public UILabel levelTxt;
    }
    [System.Serializable]
    public class NoPlayer
    {
        /// <summary>
        /// Widgets for an empty slot; which of the two label pairs gets refreshed depends on
        /// isLord.
        /// </summary>
        public GameObject obj;
        public UILabel lbWaitfing;
        public LanguageSocietyTextPair joinLabel;
        public LanguageSocietyTextPair lordLabel;
    }

    public PlayerDetail detail;
    public NoPlayer noPlayer;

    private SocietyLordInfo lordInfo_;
    private bool isLord_ = false;
    private bool isInit_ = false;

    public static SocietyOccupyPlayerItem Create(GameObject preItemObj, SocietyLordInfo lordInfo, Transform parent, bool isLord)
    {
        GameObject itemGo = HTUtility.BuildPrefab(preItemObj, parent);
        SocietyOccupyPlayerItem item = itemGo.GetComponent<SocietyOccupyPlayerItem>();
        item.Refresh(lordInfo, isLord);
        return item;
    }

    public void Refresh(SocietyLordInfo lordInfo, bool isLord)
    {
        lordInfo_ = lordInfo;
        isLord_ = isLord;
        if (lordInfo == null)
        {
            noPlayer.obj.SetActive(true);
            detail.obj.SetActive(false);
            // The waiting label shows only for non-lord slots: isLord true hides it and refreshes
            // lordLabel, while false shows it and refreshes joinLabel.
            noPlayer.lbWaitfing.gameObject.SetActive(isLord ? false : true);
            if (isLord_)
            {
                noPlayer.lordLabel.Refresh();
            }
            else
            {
                noPlayer.joinLabel.Refresh();
            }
        }
        else
        {
            noPlayer.obj.SetActive(false);
            detail.obj.SetActive(true);
            RefreshPlayer();
        }
    }

    public void SetWaitingLabel(bool isWait)
    {
        noPlayer.lbWaitfing.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads lordInfo_ directly, so it needs a prior Refresh with non-null info; Refresh calls it
    /// only in that case.
    /// </summary>
    public void RefreshPlayer()
    {
        GUIHelpManager.GetInstance().SetName(lordInfo_.GetName(), lordInfo_.GetStar(), detail.nameTrans, false);
        GUIHelpManager.GetInstance().SetIcon(lordInfo_.GetIcon(), detail.iconTrans, false);
        detail.levelTxt.text = lordInfo_.GetLevel().ToString();
    }

    public void OnButtonDown(GameObject go)
    {
        // Empty slots ignore clicks, because Refresh(null, ...) leaves lordInfo_ null.
        if (lordInfo_ != null)
        {
            SocietyMemberDetailController.Create(lordInfo_);
        }
    }

    void Start()
    {

    }
}

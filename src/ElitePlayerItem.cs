/*
 * A list entry for one slot of the elite story team that shows a unit and lets the player reorder
 * the team by dragging. Only entries holding player units react to input. OnDrag creates an
 * EliteDragPlayerItem on the first drag event and moves it with the touch. On release, OnPress
 * raycasts under the last touch for another player entry that the EliteStoryController reports as
 * existing, asks the controller to swap the two, and then refreshes the list. dragObject_ is the
 * state shared between the two handlers.
 */
using UnityEngine;

public class ElitePlayerItem : ListItemController
{
    public Transform iconTrans;
    public Transform nameTrans;
    public GameObject starPoint;
    private GameObject starObject_;
    public UILabel levelTxt;
    public GameObject preDragObject;

    private int index_;//待上阵队伍编号
    private AbilityInfo abilityInfo_;
    private EliteStoryController eliteStoryController_;

    /// <summary>
    /// Null while no drag is in progress; it is set on the first OnDrag and cleared on every
    /// release.
    /// </summary>
    private GameObject dragObject_;

    public static ElitePlayerItem Create(GameObject prePlayerItem, EliteStoryController eliteStoryController,
                                            Transform parent,int index,AbilityInfo abilityInfo)
    {
        GameObject go = HTUtility.BuildPrefab(prePlayerItem, parent);
        ElitePlayerItem script = go.GetComponent<ElitePlayerItem>();
        script.Init(eliteStoryController,index, abilityInfo);
        return script;
    }

    public void Init(EliteStoryController eliteStoryController, int index, AbilityInfo abilityInfo)
    {
        index_ = index;
        abilityInfo_ = abilityInfo;
        eliteStoryController_ = eliteStoryController;

        bool isEnemy = abilityInfo_.GetInfoType() == AbilityInfoType.storyEnemy;
        CSNameIconHelper nameHelper = new CSNameIconHelper();
        nameHelper.SetName(abilityInfo_.GetName(), abilityInfo_.GetStar(), nameTrans, isEnemy);
        nameHelper.SetIcon(abilityInfo_.GetIcon(), iconTrans, isEnemy);

        levelTxt.text = abilityInfo_.GetLevel().ToString();

        // Only player units get a separate star prefab; enemies show their star only through the
        // name helper.
        if (abilityInfo_.GetInfoType() == AbilityInfoType.player)
        {
            AddStar(abilityInfo_.GetStar());
        }
    }

    public int GetIndex()
    {
        return index_;
    }

    public void OnPress(bool isDown)
    {
        // Entries with non-player units can neither start a drag nor act as its source.
        if (abilityInfo_.GetInfoType() != AbilityInfoType.player)
        {
            return;
        }

        // Pressing down does nothing; all the work happens on release.
        if (isDown)
        {
            return;
        }

        Debug.Log("isDown now " + isDown);
        Camera cam = UIManager.GetInstance().camera2D_;
        Ray ray = cam.ScreenPointToRay(UICamera.lastTouchPosition);
        // Only colliders on the "gui" layer are hit. RaycastAll returns every collider along the
        // ray, including this entry's own, which is why the loop below excludes gameObject.
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui"));
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject != gameObject
                && hit.collider.gameObject.GetComponent<ElitePlayerItem>())
            {
                ElitePlayerItem controller = hit.collider.gameObject.GetComponent<ElitePlayerItem>();
                AbilityInfo abilityInfo = controller.GetAbilityInfo();
                // A target holding a non-player unit is skipped, and the search goes on to the
                // next hit.
                if (abilityInfo.GetInfoType() != AbilityInfoType.player)
                {
                    continue;
                }
                // This cast relies on the type check just above.
                PlayerAbilityInfo playerAbilityInfo = (PlayerAbilityInfo)controller.GetAbilityInfo();
                if (controller != this && eliteStoryController_.Exist(playerAbilityInfo))
                {
                    // The first valid target ends the search, so at most one exchange happens per
                    // release. Our own info is known to be a player unit because of the guard at
                    // the top.
                    eliteStoryController_.ExchangeMember((PlayerAbilityInfo)abilityInfo_,playerAbilityInfo);
                    break;
                }
            }
        }

        // The refresh is requested only when a drag copy exists, that is, when OnDrag ran since
        // the last release; a plain tap skips it.
        if (dragObject_ != null)
        {
            eliteStoryController_.RefreshSelectPlayers();
        }


        dragObject_ = null;
    }

    public void OnDrag(Vector2 delta)
    {
        if (abilityInfo_.GetInfoType() != AbilityInfoType.player)
        {
            return;
        }

        if (dragObject_ == null)
        {
            // Created once per drag and parented under this entry.
            dragObject_ = EliteDragPlayerItem.Create(preDragObject, transform,abilityInfo_).gameObject;
            
        }

        Camera cam = UIManager.GetInstance().camera2D_;
        // The copy follows the touch in world space. Its local position is then passed through
        // GetRefineVec with the z flag and -10 to set its depth component.
        Vector3 vec = cam.ScreenToWorldPoint(UICamera.lastTouchPosition);
        dragObject_.transform.position = vec;
        dragObject_.transform.localPosition = NGUIUtility.GetRefineVec(dragObject_.transform.localPosition, Vector3Flag.z, -10);

    }

    public AbilityInfo GetAbilityInfo()
    {
        return abilityInfo_;
    }

    /// <summary>
    /// Any earlier star object is removed first, so calling Init again does not stack stars.
    /// Unparenting detaches it at once, because Object.Destroy only takes effect at the end of the
    /// frame.
    /// </summary>
    private void AddStar(int star)
    {
        if (starObject_ != null)
        {
            starObject_.transform.parent = null;
            Object.Destroy(starObject_);
        }
        // The prefab path is chosen by star count through GlobalConfig.
        starObject_ = (GameObject)Object.Instantiate((GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
        NGUIUtility.SetParent(starObject_, starPoint);
    }
}

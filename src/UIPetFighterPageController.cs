/*
 * Runs the pet battle-lineup page. It shows or hides itself on page-open events, lays out owned
 * pets in three paged columns of slots by pet type, and lets the player drag a pet icon onto a
 * typed fight container, or drag a fighting pet out of one to withdraw it. A press raycasts to
 * record the pressed slot or container in curHitObj and curPetInfo. The first drag turns that into
 * a floating icon copy in curDragObj, and the release calls Drop, which either sends a request and
 * waits or discards the icon at once. Replies to event "23407" arrive in OnFightEventHandler,
 * which uses the container, isReplace, curDragObj and curPetInfo left by Drop to finish a
 * withdrawal or the second step of a swap. The page buttons refill the same fifteen slots from the
 * per-type data lists built in InitUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class UIPetFighterPageController : MonoBehaviour
{

    /// <summary>
    /// Compared against OPEN_PAGE_EVENT payloads; any other page name hides this page.
    /// </summary>
    private const string strUIName = "PET_FIGHT_PAGE";
    private Camera uiCamera;
    /// <summary>
    /// Slot or container hit by the last press; cleared when a drag makes its icon copy or when a
    /// click is handled, so a non-null value at click time means no drag started.
    /// </summary>
    private GameObject curHitObj;
    /// <summary>
    /// Floating icon copy parented under dragPanel while dragging; destroyed on drop or, for
    /// pending requests, when the fight reply arrives.
    /// </summary>
    private GameObject curDragObj;
    public UIGrid grid;
    public GameObject prefab;
    /// <summary>
    /// Pet being pressed or dragged; stays set across a pending request so OnFightEventHandler can
    /// still use it.
    /// </summary>
    private PetInfo curPetInfo;
    public GameObject dragPanel;
    public UIPetDragDropContainer flyContainer;
    public UIPetDragDropContainer swimContainer;
    public UIPetDragDropContainer climbContainer;
    public LanguageTitlesTextPair fightPetName;
    public LanguagePetTextPair fightPetOnlyOne;
    /// <summary>
    /// Source container of a drag out of a fight slot, or the target container while a swap waits
    /// for its reply; read by OnFightEventHandler.
    /// </summary>
    private UIPetDragDropContainer container;
    /// <summary>
    /// True while a drop onto an occupied container waits for the occupant's withdrawal; only the
    /// withdraw branch of Drop sets it back to false.
    /// </summary>
    private bool isReplace;
    public GameObject btnLeft;
    public GameObject btnRight;
    /// <summary>
    /// Largest page count across the three columns; InitUI only ever raises it.
    /// </summary>
    int totalPage;
    private bool isCreated;
    enum Dir { Right, Left };
    /// <summary>
    /// One-based page shown by all three columns at once.
    /// </summary>
    int curPageNum = 1;
    /// <summary>
    /// Slots per column per page; InitUI splits its 15 slots into three runs of perMax.
    /// </summary>
    int perMax = 5;

    private void Awake()
    {

        EventNotificationCenter.GetInstance().AddListener<string>("OPEN_PAGE_EVENT", OnOpenEventHandler);

        // Press, drag and click come from this page's own collider; the real target under the
        // pointer is found by raycasting in OnPressEventHandler.
        UIEventListener.Get(this.gameObject).onPress += this.OnPressEventHandler;
        UIEventListener.Get(this.gameObject).onDrag += this.OnDragEventHandler;
        UIEventListener.Get(this.gameObject).onClick += this.OnClickEventHandler;
        UIEventListener.Get(btnLeft).onClick += this.OnLeftEventHandler;
        UIEventListener.Get(btnRight).onClick += this.OnRightEventHandler;
        // When no camera is found, OnPressEventHandler returns early.
        uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("gui"));
        // Replies carrying a pet id and its new fight state.
        EventNotificationCenter.GetInstance().AddListener<string, bool>("23407", OnFightEventHandler);
        fightPetName.Refresh();
        fightPetOnlyOne.Refresh();
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<string>("OPEN_PAGE_EVENT", OnOpenEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<string, bool>("23407", OnFightEventHandler);
    }

    /// <summary>
    /// 打开页面的事件回调
    /// </summary>
    /// <param name="pageName"></param>
    private void OnOpenEventHandler(string pageName)
    {
        Debug.Log(pageName);
        if (pageName != strUIName)
        {
            HideUI();
            return;
        }
        else
        {
            ShowUI();
        }

    }

    private void InitUI()
    {
        // The fifteen slot objects are built once per page instance; later calls only refill them
        // with data.
        if (!isCreated)
        {
            grid.repositionNow = true;
            flyList.Clear();
            climbList.Clear();
            swimList.Clear();
            for (int i = 0; i < 15; i++)
            {
                GameObject skillEntry = NGUITools.AddChild(grid.gameObject, prefab);
                skillEntry.name = i.ToString();
                if (null != skillEntry)
                {
                    Vector3 vec = skillEntry.transform.localPosition;
                    skillEntry.transform.localPosition = new Vector3(vec.x, vec.y, vec.z - 1);
                    // With perMax 5, indices 0-4 form the fly column, 5-9 the swim column and
                    // 10-14 the climb column.
                    if (i < perMax)
                    {
                        flyList.Add(skillEntry);
                    }
                    else if (i >= perMax && i < 2 * perMax)
                    {
                        swimList.Add(skillEntry);
                    }
                    else if (i >= 2 * perMax && i < 3 * perMax)
                    {
                        climbList.Add(skillEntry);
                    }

                }

            }
            grid.repositionNow = true;
            isCreated = true;
        }
        int flyIndex = 0;
        int climbIndex = 0;
        int swimIndex = 0;
        // Each opening starts again at page one and rebuilds the per-type data lists from
        // PetsCache.
        curPageNum = 1;
        flyDataList.Clear();
        climbDataList.Clear();
        swimDataList.Clear();


        UIFightPetItem fightItem = null;
        // Each cached pet goes to the data list for its config's PetType (1 fly, 2 climb, 3 swim),
        // and only the first perMax of each type fill page one; pets with no config entry or
        // another type are left out.
        foreach (KeyValuePair<string, PetInfo> item in PetManager.Instance.PetsCache)
        {
            PetConfig petConfig = null;
            if (PetManager.Instance.PetConfigTable.TryGetValue(item.Value.PetID, out petConfig))
            {
                if (petConfig.PetType == 1)
                {
                    flyDataList.Add(item.Value);
                    if (flyList.Count > flyIndex)
                    {
                        fightItem = flyList[flyIndex].GetComponent<UIFightPetItem>();
                        fightItem.InitItem(item.Value);
                        flyIndex++;
                    }
                }
                else if (petConfig.PetType == 2)
                {
                    climbDataList.Add(item.Value);
                    if (climbList.Count > climbIndex)
                    {
                        fightItem = climbList[climbIndex].GetComponent<UIFightPetItem>();
                        fightItem.InitItem(item.Value);
                        climbIndex++;
                    }
                }
                else if (petConfig.PetType == 3)
                {
                    swimDataList.Add(item.Value);
                    if (swimList.Count > swimIndex)
                    {
                        fightItem = swimList[swimIndex].GetComponent<UIFightPetItem>();
                        fightItem.InitItem(item.Value);
                        swimIndex++;
                    }
                }


            }

        }

        // Page count is the ceiling of count / perMax: 7 fly pets give 7 / 5 = 1, plus 1 for the
        // remainder, so 2 pages; 0 pets give 0.
        int flyPageCount = flyDataList.Count / perMax;
        if (flyDataList.Count % perMax != 0 && flyDataList.Count != 0) flyPageCount++;
        // Keeps the larger of the current value and this column's count, so after all three
        // columns totalPage is at least the largest column's page count.
        totalPage = totalPage < flyPageCount ? flyPageCount : totalPage;
        Debug.Log(flyPageCount);
        int climbPageCount = climbDataList.Count / perMax;
        if (climbDataList.Count % perMax != 0 && climbDataList.Count != 0) climbPageCount++;
        totalPage = totalPage < climbPageCount ? climbPageCount : totalPage;
        Debug.Log(climbPageCount);
        int swimPageCount = swimDataList.Count / perMax;
        if (swimDataList.Count % perMax != 0 && swimDataList.Count != 0) swimPageCount++;
        totalPage = totalPage < swimPageCount ? swimPageCount : totalPage;
        Debug.Log(swimPageCount);

        // Empties the slots after the pets placed on page one; indexes up to perMax, so each slot
        // list must hold perMax entries.
        for (int i = flyIndex; i < perMax; i++)
        {
            fightItem = flyList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
        for (int i = climbIndex; i < perMax; i++)
        {
            fightItem = climbList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
        for (int i = swimIndex; i < perMax; i++)
        {
            fightItem = swimList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
        List<PetInfo> fightList = PetManager.Instance.GetPetFighters();
        // Containers are emptied first, then each current fighter is passed to the container of
        // its type.
        flyContainer.InitContainer(null);
        climbContainer.InitContainer(null);
        swimContainer.InitContainer(null);
        foreach (PetInfo item in fightList)          //宠物战斗列表
        {
            int petId = item.PetID;
            PetConfig petConfig = null;
            if (PetManager.Instance.PetConfigTable.TryGetValue(petId, out petConfig))
            {
                if (petConfig.PetType == 1)
                {
                    flyContainer.InitContainer(item);
                }
                else if (petConfig.PetType == 2)
                {
                    climbContainer.InitContainer(item);
                }
                else if (petConfig.PetType == 3)
                {
                    swimContainer.InitContainer(item);
                }
            }
        }


    }

    private void HideUI()
    {
        gameObject.SetActive(false);
    }

    private void ShowUI()
    {
        Debug.Log("show PET_FIGHT_PAGE");
        gameObject.SetActive(true);
        // Fades the panel from transparent to opaque over 0.5 seconds with HOTween while InitUI
        // fills the slots.
        UIPanel panel = GetComponent<UIPanel>();
        if (panel)
        {
            panel.alpha = 0;
            HOTween.To(panel, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
        }
        InitUI();
    }


    UIPetDragDropContainer dropContainer;
    /// <summary>
    /// Handles both press and release: on press it records the first raycast hit that is a slot
    /// item (other than this page) or a drag-drop container, taking the pet when it is a slot; on
    /// release it passes the drag icon to Drop.
    /// </summary>
    private void OnPressEventHandler(GameObject sender, bool isPressed)
    {
        if (uiCamera == null)
        {
            return;
        }
        bool check = false;
        Ray inputHitRay = uiCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit[] hitList;
        hitList = Physics.RaycastAll(inputHitRay, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui"));

        foreach (var item in hitList)
        {

            // Overwritten for each hit examined, so afterwards it holds the matched hit's
            // container, the last hit's when none matched, or its earlier value when nothing is
            // hit; OnClickEventHandler uses it to pick whose tip to show.
            dropContainer = item.collider.gameObject.GetComponent<UIPetDragDropContainer>();
            // By C# precedence this reads as (not this page and has a slot item) or has a
            // container.
            if (item.collider.gameObject != this.gameObject && item.collider.gameObject.GetComponent<UIFightPetItem>() || item.collider.gameObject.GetComponent<UIPetDragDropContainer>())
            {
                if (isPressed)
                {
                    curHitObj = item.collider.gameObject;
                    if (curHitObj != null)
                    {
                        var fightPetItem = curHitObj.GetComponent<UIFightPetItem>();
                        if (null != fightPetItem)
                        {
                            curPetInfo = fightPetItem.petInfo;
                        }
                    }
                }
                check = true;
                break;
            }
        }

        if (!isPressed)
        {
            // Drop returns at once when no icon exists, so a plain tap release does nothing here.
            Drop(curDragObj);
        }


    }

    /// <summary>
    /// The first drag event after a press makes the floating icon copy and clears curHitObj so this
    /// happens once per drag; every event then moves the copy to the touch point.
    /// </summary>
    private void OnDragEventHandler(GameObject sender, Vector2 delta)
    {

        if (curHitObj != null)
        {
            var fightPetItem = curHitObj.GetComponent<UIFightPetItem>();
            if (null != fightPetItem)
            {
                curPetInfo = fightPetItem.petInfo;
                // Empty slots and pets already fighting cannot be dragged from the list; curHitObj
                // stays set, so later drag events check again and no icon is made.
                if (curPetInfo == null || curPetInfo.IsFight) return;
                curDragObj = NGUITools.AddChild(dragPanel, fightPetItem.skillIcon.gameObject);

                UISprite mSprite = curDragObj.GetComponent<UISprite>();
                mSprite.atlas = fightPetItem.skillIcon.atlas;
                mSprite.spriteName = fightPetItem.skillIcon.spriteName;
                mSprite.MakePixelPerfect();
                mSprite.depth = 100;
                Vector3 temPos = curDragObj.transform.localPosition;
                temPos = new Vector3(temPos.x, temPos.y, -100f);
                mSprite.MarkAsChanged();

            }
            // When the pressed object is a container, its pet is dragged, and Drop treats the
            // release as a withdrawal if that pet's IsFight is set; for a slot, container ends up
            // null.
            container = curHitObj.GetComponent<UIPetDragDropContainer>();
            if (null != container)
            {
                curPetInfo = container.petInfo;
                curDragObj = NGUITools.AddChild(dragPanel, container.skillIcon.gameObject);

                UISprite mSprite = curDragObj.GetComponent<UISprite>();
                mSprite.atlas = container.skillIcon.atlas;
                mSprite.spriteName = container.skillIcon.spriteName;
                mSprite.MakePixelPerfect();
                mSprite.depth = 100;
                Vector3 temPos = curDragObj.transform.localPosition;
                temPos = new Vector3(temPos.x, temPos.y, -100f);
                mSprite.MarkAsChanged();

            }
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
            this.curHitObj = null;

        }

        if (null != curDragObj)
        {
            // Places the copy at the touch's world position, then fixes its local z at -100.
            Vector3 mPlane = uiCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
            curDragObj.transform.position = mPlane;
            Vector3 temPos = curDragObj.transform.localPosition;
            temPos = new Vector3(temPos.x, temPos.y, -100f);
            curDragObj.transform.localPosition = temPos;
        }

    }

    /// <summary>
    /// Resolves a release: a fighting pet becomes a withdrawal request and a drop onto an occupied
    /// container of matching type starts a swap, both keeping the icon; every other case discards
    /// the icon, after a fight request when the target is an empty container.
    /// </summary>
    private void Drop(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        // Asks PetManager to set the pet Idel and keeps the icon until OnFightEventHandler's
        // withdraw branch destroys it; isReplace false selects that branch.
        if (curPetInfo != null && curPetInfo.IsFight)
        {
            isReplace = false;
            PetManager.Instance.PullFightPetInfo(curPetInfo.ID, (int)FightStatus.Idel);
            return;
        }
        else
        {
            Ray inputHitRay = uiCamera.ScreenPointToRay(UICamera.lastTouchPosition);
            RaycastHit[] hitList = Physics.RaycastAll(inputHitRay, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui"));
            GameObject replaceContainer = null;
            // Takes the first drag-drop container hit other than this page; with none, execution
            // falls through and only discards the icon.
            foreach (var item in hitList)
            {
                if (item.collider.gameObject != this.gameObject && item.collider.gameObject.GetComponent<UIPetDragDropContainer>())
                {//有一个不是自己
                    replaceContainer = item.collider.gameObject;
                    break;
                }

            }
            if (null != replaceContainer)
            {

                UIPetDragDropContainer fightPetItem = replaceContainer.GetComponent<UIPetDragDropContainer>();
                PetConfig petConfig = null;
                if (curPetInfo == null)
                {
                    return;
                }
                if (PetManager.Instance.PetConfigTable.TryGetValue(curPetInfo.PetID, out petConfig))
                {
                    // A pet whose PetType differs from the container's petType is refused with a
                    // tip: the climb-limit text for type 2 containers, the can't-contain text
                    // otherwise; with no config entry this check is skipped.
                    if (petConfig.PetType != fightPetItem.petType)
                    {
                        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drop);
                        NGUITools.Destroy(this.curDragObj);
                        curDragObj = null;
                        curPetInfo = null;
                        if (fightPetItem.petType == 2)
                        {
                            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_climb_limit.ToString()));
                        }
                        else
                        {
                            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_slot_cant_contain.ToString()));
                        }
                        return;//如果放置的位置不是属性的就返回
                    }
                }
                // Occupied container: ask it to set its occupant Idel, remembering it in container
                // with isReplace set, and return early so the icon and curPetInfo survive until
                // the reply places curPetInfo there.
                if (fightPetItem.petInfo != null)
                {                                            //宠物存在
                    isReplace = true;
                    this.container = fightPetItem;               //位置一开始的容器
                    fightPetItem.UpdateContainer(fightPetItem.petInfo.ID, (int)FightStatus.Idel); //请求替换该容器
                    return;
                }

                else
                {
                    if (curPetInfo != null && fightPetItem != null)
                    {
                        // Empty container of matching type: request the dragged pet as Fight; the
                        // icon is discarded below without waiting for the reply.
                        fightPetItem.UpdateContainer(curPetInfo.ID, (int)FightStatus.Fight);
                    }
                }
            }

        }
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drop);

        NGUITools.Destroy(this.curDragObj);
        curDragObj = null;
        curPetInfo = null;
    }

    private void OnClickEventHandler(GameObject sender)
    {
        // curHitObj still set means no drag started, so this shows a tip at the sender's position:
        // the pressed slot's pet when dropContainer is null, otherwise that container's pet.
        if (curHitObj != null)
        {
            Debug.Log(UICamera.selectedObject.name);
            if (dropContainer == null)
            {
                if (curPetInfo != null)
                {
                    UIPetFighterTip.Create(curPetInfo, sender.transform.position);
                }
            }
            else
            {
                if (dropContainer.petInfo != null)
                    UIPetFighterTip.Create(dropContainer.petInfo, sender.transform.position);
            }

        }
        curHitObj = null;
    }


    private void OnLeftEventHandler(GameObject sender)
    {
        // The buttons keep curPageNum within 1..totalPage before TurnPage changes it.
        if (curPageNum > 1) TurnPage(Dir.Left);
    }

    private void OnRightEventHandler(GameObject sender)
    {
        if (curPageNum < totalPage) TurnPage(Dir.Right);
    }

    /// <summary>
    /// Moves all three columns one page and refills their perMax slots from the data lists starting
    /// at (curPageNum - 1) * perMax, reusing climbIndex as the slot counter per column. Example: 7
    /// fly pets, moving to page 2 starts at index 5, fills slots 0 and 1 with pets 5 and 6, and
    /// empties slots 2 to 4.
    /// </summary>
    private void TurnPage(Dir dir)
    {
        if (totalPage == 1) return;
        int flyIndex = 0;
        int climbIndex = 0;
        UIFightPetItem fightItem = null;
        if (dir == Dir.Right)
        {
            curPageNum++;
        }
        else
        {
            curPageNum--;
        }
        flyIndex = (curPageNum - 1) * (perMax);
        for (; flyIndex < flyDataList.Count; flyIndex++)
        {
            // Only the first perMax entries from the start index are shown; the loop runs on
            // without filling more.
            if (climbIndex < flyList.Count)
            {
                fightItem = flyList[climbIndex].GetComponent<UIFightPetItem>();
                fightItem.InitItem(flyDataList[flyIndex]);
                climbIndex++;
            }
        }
        for (int i = climbIndex; i < perMax; i++)
        {
            fightItem = flyList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
        climbIndex = 0;
        flyIndex = (curPageNum - 1) * (perMax);
        for (; flyIndex < climbDataList.Count; flyIndex++)
        {
            if (climbIndex < climbList.Count)
            {
                fightItem = climbList[climbIndex].GetComponent<UIFightPetItem>();
                fightItem.InitItem(climbDataList[flyIndex]);
                climbIndex++;
            }
        }
        for (int i = climbIndex; i < perMax; i++)
        {
            fightItem = climbList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
        climbIndex = 0;
        flyIndex = (curPageNum - 1) * (perMax);
        for (; flyIndex < swimDataList.Count; flyIndex++)
        {
            if (climbIndex < swimList.Count)
            {
                fightItem = swimList[climbIndex].GetComponent<UIFightPetItem>();
                fightItem.InitItem(swimDataList[flyIndex]);
                climbIndex++;
            }
        }
        for (int i = climbIndex; i < perMax; i++)
        {
            fightItem = swimList[i].GetComponent<UIFightPetItem>();
            fightItem.InitItem(null);
        }
    }

    List<GameObject> itemList = new List<GameObject>();
    /// <summary>
    /// Slot objects per column, filled once in InitUI; each holds perMax entries.
    /// </summary>
    List<GameObject> flyList = new List<GameObject>();
    List<GameObject> climbList = new List<GameObject>();
    List<GameObject> swimList = new List<GameObject>();

    /// <summary>
    /// All pets of each type from PetsCache, rebuilt on each InitUI; TurnPage pages through them.
    /// </summary>
    List<PetInfo> flyDataList = new List<PetInfo>();
    List<PetInfo> climbDataList = new List<PetInfo>();
    List<PetInfo> swimDataList = new List<PetInfo>();

    /// <summary>
    /// 战斗宠物的回应
    /// </summary>
    /// <param name="id"></param>
    private void OnFightEventHandler(string id, bool isFight)
    {
        // Finishes requests started in Drop. Not fighting and no swap pending is a withdrawal:
        // destroy the icon and clear the source container. When a swap is pending, the occupant
        // has left, so the dragged pet is requested as Fight in that container. A true isFight
        // changes no drag state.
        if (!isFight && !isReplace)//下阵
        {
            NGUITools.Destroy(curDragObj);
            if (container)
            {
                container.SetContainer(null);
            }
            curDragObj = null;
            curPetInfo = null;
        }
        else  if (!isFight && isReplace)
        {
            if(curPetInfo != null)
            {
                if (null != container)
                {
                    container.UpdateContainer(curPetInfo.ID, (int)FightStatus.Fight);
                    NGUITools.Destroy(curDragObj);
                    container = null;
                    curDragObj = null;
                    curPetInfo = null;
                }
            }
           
        }
     
        // Then refreshes each itemList entry whose ID equals id with that pet from PetsCache.
        foreach (GameObject go in itemList)
        {
            var skillEntry = go.GetComponent<UIFightPetItem>();
            if (skillEntry.ID == id)
            {
                skillEntry.InitItem(PetManager.Instance.PetsCache[id]);
            }
        }
    }

}

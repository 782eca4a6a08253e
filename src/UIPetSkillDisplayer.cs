/*
 * Drives the pet skill page. It copies the cached pets into a list, pages through them with
 * wrapping left and right buttons, and shows the chosen slot's skill beside a refreshed candidate.
 * It sends refresh and learn requests to PetManager. Slot choices arrive as ClickEvent broadcasts
 * from the slot tiles, and results arrive as PetRefreshSkill and PetLearnSkill events. The pending
 * refresh lives in PetManager's CurRefresh* fields, where -1 means none, and ClearSkillData resets
 * it. Listeners are added in Awake and removed only in OnDestroy, so they keep firing while the
 * page is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPetSkillDisplayer : MonoBehaviour
{
    public LanguagePetTextPair lbRefreshCost;
    public GameObject btnRefresh;
    public GameObject btnLearn;
    public GameObject btnLeft;
    public GameObject btnRight;
    public GameObject btnSkillTip;
    public UISprite texSelectedIcon;
    public UISprite texNewIcon;
    public UILabel labPropNum;
    public UILabel labNewPropNum;
    public LanguagePetTextPair labSelectedDesc;
    public LanguagePetTextPair labNewDesc;
    public UILabel labPageDesc;


    /// <summary>
    /// Slot chosen through ClickEvent. It is null until a slot is picked and again after
    /// ClearSkillData, and the refresh and learn buttons do nothing while it is null.
    /// </summary>
    PetSkillInfo slotInfo;
    string curPetID;
    int curPetSlotID;
    /// <summary>
    /// Index into petList of the pet on show; the paging buttons wrap it at both ends.
    /// </summary>
    public int curIndex = 0;
    public UIPetSkillItem petSkillItem;
    /// <summary>
    /// Snapshot of PetsCache values rebuilt in each OnEnable, in the dictionary's enumeration
    /// order, so paging follows that order.
    /// </summary>
    List<PetInfo> petList = new List<PetInfo>();
    const string COLOR_NUMS_FORMAT = "[92d481]+{0}[-]";
    /// <summary>
    /// Tooltip from the skill-tip button; OnDisable destroys it when the page hides.
    /// </summary>
    LightTipController tip;

    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<string, PetSkillInfo>(UIPetSkillSlotItem.ClickEvent, OnSkillSeletedEventHandler);
        UIEventListener.Get(btnRefresh).onClick += OnRefreshClickEventHandler;
        UIEventListener.Get(btnLearn).onClick += OnLearnClickEventHandler;
        EventNotificationCenter.GetInstance().AddListener(((short)EventTypeEnum.PetRefreshSkill).ToString(), OnRefreshSuccessEventHandler);
        EventNotificationCenter.GetInstance().AddListener(((short)EventTypeEnum.PetLearnSkill).ToString(), OnLearnSuccessEventHanlder);
        UIEventListener.Get(btnLeft).onClick += delegate(GameObject go)
        {
            if (petList.Count == 0)
            {
                return;
            }
            // Clearing the shared selection before redrawing lets the new pet's slot "1" select
            // itself in InitSlot, and drops the old pet's tile as the highlighted one.
            UIPetSkillSlotItem.lastItem = null;
            // Wraps backwards: with 3 pets, index 0 goes to 2.
            if(curIndex > 0)
            {
                curIndex--;
            }
            else
            {
                curIndex = petList.Count - 1;
            }
            petSkillItem.UpdateSkillItem(petList[curIndex].ID);
            petSkillItem.gameObject.name = petList[curIndex].ID;
            // The page count is taken from PetsCache, which matches petList only while the cache
            // is unchanged since OnEnable.
            labPageDesc.text = (curIndex + 1) + "/" + PetManager.Instance.PetsCache.Count;
        };
        UIEventListener.Get(btnRight).onClick += delegate(GameObject go)
        {
            if (petList.Count == 0)
            {
                return;
            }
            UIPetSkillSlotItem.lastItem = null;
            // Wraps forwards: with 3 pets, index 2 goes to 0.
            if(curIndex < petList.Count - 1)
            {
                curIndex++;
            }
            else
            {
                curIndex = 0;
            }
            petSkillItem.UpdateSkillItem(petList[curIndex].ID);
            petSkillItem.gameObject.name = petList[curIndex].ID;
            labPageDesc.text = (curIndex + 1) + "/" + PetManager.Instance.PetsCache.Count;
        };

        UIEventListener.Get(btnSkillTip).onClick += delegate(GameObject go)
        {
            // The tip describes the highlighted tile's skill through the static lastItem, and
            // nothing opens if that skill ID has no config entry.
            if(UIPetSkillSlotItem.lastItem != null)
            {
                PetSkillConfig config = null;
                if (!PetManager.Instance.PetSkillConfigTable.TryGetValue(UIPetSkillSlotItem.lastItem.slotInfo.SkillID, out config))
                {
                    return;
                }
                tip = LightTipController.Create(LanguageManager.GetInstance().GetText(config.SkillDesc), 10, go.transform.position);
            }
        };

        // Broadcast by a slot tile when the user confirms leaving a slot with a pending refresh,
        // so both the labels and the pending state are dropped.
        EventNotificationCenter.GetInstance().AddListener("ClearRefreshInfoEvent", OnClearInfoEventHandler);
        EventNotificationCenter.GetInstance().AddListener<string>(UIPetController.OPEN_PAGE_EVENT, OnOpenEventHandler);
    }

    // The pet panel's tabs show this page on its name and hide it on the others'.
    void OnOpenEventHandler(string pageName)
    {
        gameObject.SetActive(pageName == "PET_SKILL_PAGE");
    }

    void OnEnable()
    {
        // Every time the page is shown, labels and icons are blanked and the list restarts at the
        // first pet.
        lbRefreshCost.Refresh(string.Format("{0}", GlobalConfigManager.ConsumeExpOfRefreshSkill));
        labSelectedDesc.label.text = string.Empty;
        labNewDesc.label.text = string.Empty;
        labPropNum.text = string.Empty;
        labNewPropNum.text = string.Empty;
        if(PetManager.Instance.PetsCache.Count == 0)
        {
            // With no pets the label shows 0 over the maximum pet count rather than over the cache
            // size.
            labPageDesc.text = 0 + "/" + GlobalConfigManager.MaxCountOfPet;
        }
        else
        {
            labPageDesc.text = 1 + "/" + PetManager.Instance.PetsCache.Count;
        }
        petList.Clear();
        texSelectedIcon.gameObject.SetActive(false);
        texNewIcon.gameObject.SetActive(false);

        foreach(KeyValuePair<string,PetInfo> kvp in PetManager.Instance.PetsCache)
        {
            petList.Add(kvp.Value);
        }
        curIndex = 0;
        if(petList.Count == 0)
        {
            petSkillItem.gameObject.SetActive(false);
            return;
        }
        else
        {
            petSkillItem.gameObject.SetActive(true);
            // Same reset as in the paging buttons, so slot "1" can take the default highlight.
            UIPetSkillSlotItem.lastItem = null;
            petSkillItem.UpdateSkillItem(petList[curIndex].ID);
            petSkillItem.gameObject.name = petList[curIndex].ID;
        }
    }

    void OnDisable()
    {
        if(null != tip)
        {
            GameObject.Destroy(tip.gameObject);
            tip = null;
        }
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<string, PetSkillInfo>(UIPetSkillSlotItem.ClickEvent, OnSkillSeletedEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(((short)EventTypeEnum.PetRefreshSkill).ToString(), OnRefreshSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(((short)EventTypeEnum.PetLearnSkill).ToString(), OnLearnSuccessEventHanlder);
        EventNotificationCenter.GetInstance().RemoveListener("ClearRefreshInfoEvent", OnClearInfoEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<string>(UIPetController.OPEN_PAGE_EVENT, OnOpenEventHandler);
    }

    /// <summary>
    /// Clears the visible labels, this page's selection, and PetManager's pending refresh together.
    /// </summary>
    void OnClearInfoEventHandler()
    {
        ResetPanelData();
        ClearSkillData();
    }

    #region Event Handler

    /// <summary>
    /// Shows the chosen slot on the "selected" side. The value shown is the stored PropNum scaled
    /// by the pet's level bonus in thousandths, matching the tiles' own figures.
    /// </summary>
    void OnSkillSeletedEventHandler(string petID, PetSkillInfo slotInfo)
    {
        if (slotInfo == null)
        {
            return;
        }
        this.slotInfo = slotInfo;
        curPetID = petID;
        curPetSlotID = slotInfo.SkillSlotID;
        int skillID = slotInfo.SkillID;
        PetSkillConfig skillConfig = null;
        if (PetManager.Instance.PetSkillConfigTable.TryGetValue(skillID, out skillConfig))
        {
            string text = LanguageManager.GetInstance().GetText(skillConfig.SkillName);
            PetInfo curPetData = PetManager.Instance.PetsCache[petID];
            PetLvConfig lvConfig = PetManager.Instance.GetLvConfig(curPetData.Lv, PetManager.Instance.PetConfigTable[curPetData.PetID].Quality);
            // Bonus part only, truncated toward zero: PropNum 100 with Percent 155 gives
            // 100*1155*0.001-100 = 15.5, which becomes 15, so curPropNum is 115.
            int percent = (int)(slotInfo.PropNum * (1000 + lvConfig.Percent) * 0.001 - slotInfo.PropNum);
            int curPropNum = slotInfo.PropNum + percent;
            // The cap is scaled by the same bonus and truncated: SkillMaxNum 300 with Percent 155
            // gives 346.5, which becomes 346.
            int maxNum = (int)(skillConfig.SkillMaxNum * (1 + 0.001f * lvConfig.Percent));
            // Three parts go to the label pair: the name joined to the current value, the scaled
            // cap, and an empty third part.
            labSelectedDesc.Refresh(new string[3] { text + curPropNum, string.Format("{0}", maxNum), string.Empty });
            texSelectedIcon.gameObject.SetActive(true);
            texSelectedIcon.spriteName = skillConfig.SkillIconID.ToString();
            labPropNum.text = "+" + curPropNum;
        }
        else
        {
            texSelectedIcon.gameObject.SetActive(false);
            labPropNum.text = string.Empty;
            labSelectedDesc.label.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_skill_unlock_notify.ToString());
        }
    }

    void OnRefreshClickEventHandler(GameObject sender)
    {
        if (slotInfo == null)
        {
            return;
        }
        PetInfo curPetInfo = PetManager.Instance.PetsCache[curPetID];
        if(curPetInfo == null)
        {
            return;
        }

        // The warning only informs; the request on the next line is sent whether or not it
        // appears.
        if (curPetInfo.CurExp - GlobalConfigManager.ConsumeExpOfRefreshSkill < 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_skill_no_enough_exp.ToString()));
        }
        // The candidate is read back later from PetManager's CurRefresh* fields by
        // OnRefreshSuccessEventHandler.
        PetManager.Instance.PullRefreshPetSkillInfo(curPetID, slotInfo.SkillSlotID, slotInfo.SkillID);
    }

    /// <summary>
    /// Fills the "new" side from PetManager's pending candidate (skill ID, value and pet ID), not
    /// from the selected slot, scaling the value the same way as the selected side.
    /// </summary>
    void OnRefreshSuccessEventHandler()
    {
        int curPetSkillID = PetManager.Instance.CurRefreshSkillID;
        PetSkillConfig skillConfig = null;
        if (PetManager.Instance.PetSkillConfigTable.TryGetValue(curPetSkillID, out skillConfig))
        {
            string text = LanguageManager.GetInstance().GetText(skillConfig.SkillName);
            PetInfo curPetData = PetManager.Instance.PetsCache[PetManager.Instance.CurRefreshPetID];
            PetLvConfig lvConfig = PetManager.Instance.GetLvConfig(curPetData.Lv, PetManager.Instance.PetConfigTable[curPetData.PetID].Quality);
            int percent = (int)(PetManager.Instance.CurRefreshSkillProp * (1000 + lvConfig.Percent) * 0.001 - PetManager.Instance.CurRefreshSkillProp);
            int curPropNum = PetManager.Instance.CurRefreshSkillProp + percent;
            int maxNum = (int)(skillConfig.SkillMaxNum * (1 + 0.001f * lvConfig.Percent));
            labNewDesc.Refresh(new string[3] { text + curPropNum, string.Format("{0}", maxNum), string.Empty });
            texNewIcon.gameObject.SetActive(true);
            texNewIcon.spriteName = skillConfig.SkillIconID.ToString();
            labNewPropNum.text = "+" + curPropNum;
        }
        else
        {
            labSelectedDesc.label.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_skill_unlock_notify.ToString());
        }
    }

    void OnLearnClickEventHandler(GameObject sender)
    {
        // Learning needs both a chosen slot and a pending candidate; -1 is the "nothing pending"
        // value that ClearSkillData writes.
        if (slotInfo == null || PetManager.Instance.CurRefreshSkillID == -1)
        {
            return;
        }
        // Only the pet and slot are sent; the skill learned is whatever candidate PetManager
        // holds.
        PetManager.Instance.PullLearnPetSkillInfo(curPetID, slotInfo.SkillSlotID);
    }

    /// <summary>
    /// After learning, both sides are blanked and the selected side is redrawn from the pet's
    /// updated SkillList entry whose slot ID equals CurRefreshSkillSlot. PetManager's CurRefresh*
    /// values are left as they are.
    /// </summary>
    void OnLearnSuccessEventHanlder()
    {
        ResetPanelData();
        PetInfo curPetInfo = PetManager.Instance.PetsCache[curPetID];
        if(curPetInfo == null)
        {
            return;
        }
        List<PetSkillInfo> list = curPetInfo.SkillList;
        if(list == null)
        {
            return;
        }
        foreach(PetSkillInfo info in list)
        {
            if(info.SkillSlotID == PetManager.Instance.CurRefreshSkillSlot)
            {
                this.slotInfo = info;
                PetSkillConfig skillConfig = null;
                if (PetManager.Instance.PetSkillConfigTable.TryGetValue(info.SkillID, out skillConfig))
                {
                    string text = LanguageManager.GetInstance().GetText(skillConfig.SkillName);
                    PetInfo curPetData = PetManager.Instance.PetsCache[PetManager.Instance.CurRefreshPetID];
                    PetLvConfig lvConfig = PetManager.Instance.GetLvConfig(curPetData.Lv, PetManager.Instance.PetConfigTable[curPetData.PetID].Quality);
                    int percent = (int)(slotInfo.PropNum * (1000 + lvConfig.Percent) * 0.001 - slotInfo.PropNum);
                    int curPropNum = slotInfo.PropNum + percent;
                    int maxNum = (int)(skillConfig.SkillMaxNum * (1 + 0.001f * lvConfig.Percent));
                    labSelectedDesc.Refresh(new string[3] { text + curPropNum, string.Format("{0}", maxNum), string.Empty });
                    texSelectedIcon.gameObject.SetActive(true);
                    texSelectedIcon.spriteName = skillConfig.SkillIconID.ToString();
                    labPropNum.text = "+" + curPropNum;
                }
            }
        }
    }

    /// <summary>
    /// Resets this page's selection and PetManager's pending refresh to empty and -1, the values
    /// the learn button and the slot tiles test for.
    /// </summary>
    void ClearSkillData()
    {
        slotInfo = null;
        curPetID = string.Empty;
        PetManager.Instance.CurRefreshPetID = string.Empty;
        PetManager.Instance.CurRefreshSkillSlot = -1;
        PetManager.Instance.CurRefreshSkillID = -1;
        PetManager.Instance.CurRefreshSkillProp = -1;
    }

    /// <summary>
    /// Only visuals are blanked here; the selection and the pending refresh are kept.
    /// </summary>
    void ResetPanelData()
    {
        texSelectedIcon.gameObject.SetActive(false);
        texNewIcon.gameObject.SetActive(false);
        labSelectedDesc.label.text = string.Empty;
        labNewDesc.label.text = string.Empty;
        labPropNum.text = string.Empty;
        labNewPropNum.text = string.Empty;
    }

    #endregion
}

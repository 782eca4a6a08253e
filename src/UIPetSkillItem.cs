/*
 * Draws one pet's card on the skill page: name, level, an experience bar, a quality star prefab, a
 * 3D model, and six skill slot tiles. The displayer calls UpdateSkillItem when paging, and the
 * card calls it again itself after refresh and learn events. It keeps petID so those handlers can
 * redraw the same pet. An added-slot event updates only the new slot and the one after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPetSkillItem : MonoBehaviour
{
    /// <summary>
    /// X scale of the bar at 100 percent.
    /// </summary>
    const float barLen = 144f;

    public GameObject prefab;
    public UIGrid grid;
    public UILabel labName;
    public UILabel labLv;
    public UILabel labExp;
    public UISprite bar;
    public GameObject starObj;
    public GameObject model;
    public GameObject modelParent;

    private string petID;
    public UIPetSkillSlotItem[] slots;
    /// <summary>
    /// Tiles from the skill count up to this number are drawn empty, so slots must hold at least
    /// six entries.
    /// </summary>
    private int slotNum = 6;

    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener(((short)EventTypeEnum.PetRefreshSkill).ToString(), OnRefreshSuccessEventHandler);
        EventNotificationCenter.GetInstance().AddListener(((short)EventTypeEnum.PetLearnSkill).ToString(), OnLearnSuccessEventHanlder);
        EventNotificationCenter.GetInstance().AddListener<string, PetSkillInfo>(((short)EventTypeEnum.PetAddSkillSlot).ToString(), OnAddSlotEventHandler);
        // Animates the model placed in the scene before any pet is drawn; later models get the
        // same call in UpdateSkillItem.
        PetAnimationAuto.Get(model.transform.GetChild(0).gameObject);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(((short)EventTypeEnum.PetRefreshSkill).ToString(), OnRefreshSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(((short)EventTypeEnum.PetLearnSkill).ToString(), OnLearnSuccessEventHanlder);
        EventNotificationCenter.GetInstance().RemoveListener<string, PetSkillInfo>(((short)EventTypeEnum.PetAddSkillSlot).ToString(), OnAddSlotEventHandler);
    }

    public void UpdateSkillItem(string petId)
    {
        petID = petId;
        PetInfo curPetInfo = PetManager.Instance.PetsCache[petId];
        if(curPetInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        List<PetSkillInfo> skillList = curPetInfo.SkillList;
        if(skillList == null)
        {
            return;
        }
        int slotCount = 0;
        // Slot IDs are 1-based, so slot ID 1 fills slots[0].
        foreach(PetSkillInfo info in skillList)
        {
            int slotIndex = info.SkillSlotID;
            UIPetSkillSlotItem slot = slots[slotIndex - 1];
            slot.InitSlot(petId, info);
            slotCount++;
        }
        // Assumes skills occupy slot IDs 1 up to their count: with 2 skills, slots[2] to slots[5]
        // are drawn empty.
        for(int i = slotCount; i < slotNum; i++)
        {
            UIPetSkillSlotItem slot = slots[i];
            slot.InitSlot(petId, null);
        }

        // Tells the NGUI grid to lay out its children again on its next update.
        grid.repositionNow = true;
        PetConfig petConfig;
        if(PetManager.Instance.PetConfigTable.TryGetValue(curPetInfo.PetID, out petConfig))
        {
            string petName = petConfig.PetName;
            int lv = curPetInfo.Lv;
            int quality = petConfig.Quality;

            // The star is swapped for the prefab of this pet's quality at the same local position;
            // nothing is shown if starObj is unset.
            if(null != starObj)
            {
                Vector3 pos = new Vector3(starObj.transform.localPosition.x, starObj.transform.localPosition.y, starObj.transform.localPosition.z);
                GameObject.Destroy(starObj);
                starObj = NGUITools.AddChild(gameObject,  Resources.Load(GlobalConfig.GetSailorStarPrefab(quality)) as GameObject);
                starObj.transform.localPosition = pos;
            }

            
            // Shows the next level's requirement, capped at level 10: level 4 reads level 5's
            // limit, while level 10 reads its own.
            int level = (lv + 1) > 10 ? lv : lv+1;
            PetLvConfig levelConfig = PetManager.Instance.GetLevelConfig(level, curPetInfo.PetID);
            //宠物升级限制修改为与角色等级一致
            int totalExp = 1;
            if (levelConfig != null)
            {
                totalExp = levelConfig.UpgradeLvLimit;
            }
            int curExp = curPetInfo.CurExp;
            labName.text = petName;
            labLv.text = lv.ToString();
            labExp.text = curExp + "/" + totalExp;
            UpdateBar(curExp, totalExp);
        }

        // The old model is removed at once and a new one is loaded from the skill-page model
        // folder by model ID, falling back to 101 when the pet has no config. The new model is set
        // to its parent's layer so the UI camera renders it.
        if(null != model)
        {
            GameObject.DestroyImmediate(model);
            model = null;
            PetConfig pet;
            int modelID = 101;
            if(PetManager.Instance.PetConfigTable.TryGetValue(curPetInfo.PetID, out pet))
            {
                modelID = pet.PetModelID;
            }
            string filePath = "Pet/Models/SkillPage/" + modelID;
            GameObject obj = NGUITools.AddChild(modelParent, Resources.Load(filePath) as GameObject);
            model = obj;
            PetAnimationAuto.Get(obj.transform.GetChild(0).gameObject);
            NGUITools.SetLayer(obj, modelParent.layer);
        }
    }

    /// <summary>
    /// The fill is clamped to 0..1 and applied as x scale: 50/200 gives 0.25 and a width of 36. A
    /// total of 0 counts as 1.
    /// </summary>
    private void UpdateBar(float curExp, float totalExp)
    {
        totalExp = totalExp == 0 ? 1 : totalExp;
        float percent = curExp / totalExp;
        percent = percent > 1 ? 1 : percent;
        percent = percent < 0 ? 0 : percent;
        
        Vector3 scale = bar.transform.localScale;
        bar.transform.localScale = new Vector3(barLen * percent, scale.y, scale.z);
    }

    /// <summary>
    /// Redrawing runs InitSlot on every tile, which hides their masks, so the highlight is put back
    /// on the shared selected tile.
    /// </summary>
    void OnRefreshSuccessEventHandler()
    {
        UpdateSkillItem(petID);
        if(null != UIPetSkillSlotItem.lastItem)
        {
            UIPetSkillSlotItem.lastItem.SetSelected(true);
        }
    }

    void OnLearnSuccessEventHanlder()
    {
        UpdateSkillItem(petID);
        if(null != UIPetSkillSlotItem.lastItem)
        {
            UIPetSkillSlotItem.lastItem.SetSelected(true);
        }
    }

    /// <summary>
    /// Slot IDs are 1-based: adding slot 3 fills slots[2] with the new info and redraws slots[3] as
    /// empty, which can then offer the next purchase. IDs past the array's end are skipped.
    /// </summary>
    void OnAddSlotEventHandler(string id, PetSkillInfo info)
    {
        if(info.SkillSlotID - 1 < slots.Length)
        {
            slots[info.SkillSlotID - 1].InitSlot(id, info);
        }
        if(info.SkillSlotID < slots.Length)
        {
            slots[info.SkillSlotID].InitSlot(id, null);
        }
    }
}

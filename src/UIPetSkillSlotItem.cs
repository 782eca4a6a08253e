/*
 * One skill slot tile, whose slot number is its GameObject name ("1", "2", …), which is parsed and
 * compared with slot IDs, skill counts and config limits. InitSlot gives the tile one of three
 * looks: a learned skill that can be clicked, the next slot that can be bought, or a locked slot.
 * Clicking broadcasts ClickEvent with the pet ID and slot info, and the static lastItem tracks the
 * one highlighted tile across all tiles. A confirm dialog guards leaving a slot that has a pending
 * refresh, and the add button prices a new slot before asking PetManager to add it.
 */
using UnityEngine;

public class UIPetSkillSlotItem : MonoBehaviour
{
    [HideInInspector]
    public const string ClickEvent = "SKILL_SLOT_CLICK_EVENT";

    public UILabel desc;
    public UISprite icon;
    public UILabel propNum;
    public UISprite mask;
    
    public GameObject btnAddSlot;
    public GameObject unlock;

    /// <summary>
    /// Shared by every tile, so only one mask shows at a time; the page clears it when changing
    /// pets.
    /// </summary>
    public static UIPetSkillSlotItem lastItem;
    public PetSkillInfo slotInfo;
    private string petID;
    /// <summary>
    /// Only x and z are reused; y is set to 0 for a skill icon and -4 for the empty icon.
    /// </summary>
    private Vector3 iconPos;
    const string COLOR_NUMS_FORMAT = "[92d481]+{0}[-]";
    void Awake()
    {
        iconPos = new Vector3(-61, 0, -20);
        propNum.gameObject.SetActive(false);
        // InitSlot replaces these handlers, so they only matter before the first InitSlot call.
        if(slotInfo != null)
        {
            UIEventListener.Get(gameObject).onClick = OnClickEventHandler;
        }
        else
        {
            UIEventListener.Get(btnAddSlot).onClick = OnAddSlotClickHandler;            
        }
    }
	
    /// <summary>
    /// The tile's name must parse as an integer, and id must be present in PetsCache.
    /// </summary>
    public void InitSlot(string id, PetSkillInfo info)
    {
        slotInfo = info;
        petID = id;

        if(null != mask)
        {
            mask.gameObject.SetActive(false);
        }

        //init enpty slot
        if(info == null)
        {
            propNum.gameObject.SetActive(false);
            propNum.text = string.Empty;
            desc.text = string.Empty;

            PetConfig pc = null;
            // Without a pet config, the tile returns here with its previous unlock and add-button
            // state.
            if (!PetManager.Instance.PetConfigTable.TryGetValue(PetManager.Instance.PetsCache[id].PetID, out pc))
				return;
            // Only the tile right after the learned skills can be bought: with 2 skills, tile "3"
            // shows the add button while 2 is below MaxSkillSlotNum.
            if (gameObject.name == (PetManager.Instance.PetsCache[id].SkillList.Count + 1).ToString())
            {
                if (pc != null)
                {
                    if (PetManager.Instance.PetsCache[id].SkillList.Count < pc.MaxSkillSlotNum)
                    {
                        unlock.SetActive(false);
                        btnAddSlot.SetActive(true);
                        UIEventListener.Get(btnAddSlot).onClick = OnAddSlotClickHandler;
                    }
                    else
                    {
                        unlock.SetActive(true);
                        btnAddSlot.SetActive(false);
                        UIEventListener.Get(btnAddSlot).onClick = null;
                    }
                }
                else
                {
                    unlock.SetActive(true);
                    btnAddSlot.SetActive(false);
                    UIEventListener.Get(btnAddSlot).onClick = null;
                }
            }
            else
            {
                unlock.SetActive(true);
                btnAddSlot.SetActive(false);
                UIEventListener.Get(btnAddSlot).onClick = null;
            }            

            //pet lock by level
            UIEventListener.Get(gameObject).onClick = null;
            // Tiles beyond the pet's slot limit get the empty-skill sprite, while tiles within it
            // get the "000" sprite, moved down 4 units.
            if (pc.MaxSkillSlotNum < int.Parse(gameObject.name))
            {
                icon.spriteName = "emtySkillIcon";
            }
            else
            {
                 icon.gameObject.transform.localPosition = new Vector3(iconPos.x, -4, iconPos.z);
                 icon.spriteName = "000"; //empty icon
            }               
            icon.MakePixelPerfect();
            return;
        }
        else
        {
            UIEventListener.Get(gameObject).onClick = OnClickEventHandler;
        }
        int skillID = slotInfo.SkillID;
        PetSkillConfig skillConfig = null;
        PetInfo curPetData = PetManager.Instance.PetsCache[id];
        PetLvConfig lvConfig = PetManager.Instance.GetLvConfig(curPetData.Lv, PetManager.Instance.PetConfigTable[curPetData.PetID].Quality);

        if (PetManager.Instance.PetSkillConfigTable.TryGetValue(skillID, out skillConfig))
        {
            unlock.SetActive(false);
            btnAddSlot.SetActive(false);
            // Same per-mille scaling as the page: PropNum 100 with Percent 155 shows 115.
            int percent = (int)(info.PropNum * (1000 + lvConfig.Percent) * 0.001 - info.PropNum);
            int curPropNum = info.PropNum + percent;
            desc.text = LanguageManager.GetInstance().GetText(skillConfig.SkillName) + "+" + curPropNum;
            icon.gameObject.transform.localPosition = new Vector3(iconPos.x, 0, iconPos.z);
            icon.spriteName = skillConfig.SkillIconID.ToString();
            icon.MakePixelPerfect();
            propNum.gameObject.SetActive(true);
            propNum.text = "+" + curPropNum;
        }
        else
        {
            // A skill ID without config is drawn as locked and cannot show a value.
            desc.text = string.Empty;
            propNum.gameObject.SetActive(false);
            unlock.SetActive(true);
            icon.gameObject.transform.localPosition = new Vector3(iconPos.x, -4, iconPos.z);
            icon.spriteName = "000"; //empty icon
            icon.MakePixelPerfect(); 
        }
        // default hightlight the first skill slot
        if (gameObject.name == "1" && lastItem == null)
        {
            // Selects tile "1" by default and broadcasts ClickEvent so the page shows its skill;
            // the null sender is not read.
            OnClickEventHandler(null);
        }
    }

    /// <summary>
    /// Matches the new slot to this tile by name; the tile after it switches to the add button and
    /// is not clickable.
    /// </summary>
    public void OnAddSlotEventHandler(string id, PetSkillInfo info)
    {
        if(info.SkillSlotID.ToString() == gameObject.name)
        {
            InitSlot(id, info);
            UIEventListener.Get(btnAddSlot).onClick = null;
            UIEventListener.Get(gameObject).onClick = OnClickEventHandler;
        }
        else if((info.SkillSlotID + 1).ToString() == gameObject.name)
        {
            unlock.SetActive(false);
            btnAddSlot.SetActive(true);
            UIEventListener.Get(gameObject).onClick = null;
        }
    }

    public void SetSelected(bool isSelected)
    {
        if(null != mask)
        {
            mask.gameObject.SetActive(isSelected);
        }
    }

    /// <summary>
    /// While a refresh is pending, choosing any other slot first asks to give up the candidate.
    /// Confirming broadcasts ClearRefreshInfoEvent before the switch, and cancelling changes
    /// nothing. Clicking the pending slot itself selects it directly.
    /// </summary>
    void OnClickEventHandler(GameObject sender)
    {
        if (PetManager.Instance.CurRefreshSkillID != -1)
        {
            if (gameObject.name != PetManager.Instance.CurRefreshSkillSlot.ToString())
            {
                ConfirmDlg confirm = ConfirmDlg.CreateConfirm(
                delegate(GameObject go)
                {
                    EventNotificationCenter.GetInstance().Broadcast("ClearRefreshInfoEvent");
                    if (null != lastItem)
                    {
                        lastItem.mask.gameObject.SetActive(false);
                    }
                    mask.gameObject.SetActive(true);
                    lastItem = this;
                    EventNotificationCenter.GetInstance().Broadcast<string, PetSkillInfo>(ClickEvent, petID, slotInfo);
                },
                null,
                LanguageManager.GetInstance().GetText(LanguagePetKey.pet_give_up_learn.ToString()));
                confirm.SetIsHideMaskLayer(false);
                confirm.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
                return;
            }
        }

        // Moves the single highlight to this tile and tells the page which slot is now chosen.
        if (null != lastItem)
        {
            lastItem.mask.gameObject.SetActive(false);
        }
        mask.gameObject.SetActive(true);
        lastItem = this;
        EventNotificationCenter.GetInstance().Broadcast<string, PetSkillInfo>(ClickEvent, petID, slotInfo);
    }

    void OnAddSlotClickHandler(GameObject sender)
    {
        if (string.IsNullOrEmpty(petID))
        {
            return;
        }
        
        // Price comes from the tile's distance past the current slot count. With CurSkillSlotNum
        // 2, tile "4" gives an expandNum of 1 and reads ConsumeMoneyOfAddSkill[1], while tile "3"
        // gives 0 and keeps 50.
        int moneyRequire = 50;
        PetConfig config = null;
        // Without a pet config, no dialog opens.
        if(PetManager.Instance.PetConfigTable.TryGetValue(PetManager.Instance.PetsCache[petID].PetID, out config))
        {
            int curSlotCount = config.CurSkillSlotNum;
            int expandNum = int.Parse(gameObject.name) - curSlotCount - 1;
            if(expandNum > 0)
            {
                moneyRequire = GlobalConfigManager.ConsumeMoneyOfAddSkill[expandNum];
            }
            // The price shown in the dialog and checked on confirm is the value after
            // SessionManager's discount.
            moneyRequire = SessionManager.GetInstance().GetDiscountResult(10, moneyRequire);
            ConfirmDlg confirm = ConfirmDlg.CreateHtmlConfirm(
            delegate(GameObject go)
            {
                // Money is checked only when the user confirms; if it is short, a tip appears and
                // no request is sent.
                if(PlayerInfo.GetInstance().GetMoney() < moneyRequire)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                }
                else
                {
                    PetManager.Instance.PullAddSkillSlot(petID);
                }
            },
            null,
            string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_expand_skill_slot.ToString()), moneyRequire));
            confirm.SetIsHideMaskLayer(false);
            confirm.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
        }
    }
}

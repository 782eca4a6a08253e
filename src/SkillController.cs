/*
 * Skill loadout panel: it lays out every available skill in a grid, shows six equip slots and lets
 * the player drag skills between them while keeping the slot table in step with the server. Create
 * loads the prefab and Init sets texts, and NextFrame then reads PlayerInfo and builds the nodes.
 * A press records the item under the pointer, the first drag turns it into a floating copy, and
 * release resolves the drop against the item under the pointer. Each slot change backs up
 * skillSelected_, updates nodes and dictionary at once, then sends all six slots; a failed send
 * restores the backup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SkillController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Skill/SkillPanel";
    private const string SKILL_ITEM_PATH = "GUI/Skill/SkillItem";
    private const string SKILL_ITEM_DROP_PATH = "GUI/Skill/SkillDragItem";
    private const string SKILL_LOCK_PATH = "GUI/Skill/SkillLock";
    private const string ATLAS_GRAY_NAME = "Atlas/SkillGrayIconAtlas";
    private const string ATLAS_NAME = "Atlas/SkillIconAtlas";
    /// <summary>
    /// Grid layout: nine columns spaced 90 apart, with rows 90 apart going down.
    /// </summary>
    private const int MAX_COL_COUNT = 9;
    private const int OFFSET_X = 90;
    private const int OFFSET_Y = 90;
    
    public GameObject skillPoint;
    public GameObject skillSelectedPoint;
    public Transform closeTrans;
    public Transform resetLabelTrans;
    public Transform titleTrans;
    
    private Dictionary<int, int> skillAvailable_;    //可以装备的技能（0表示技能未学习）
    private Dictionary<int, int> skillSelected_;    //装备的技能索引从1开始 1-6个
    /// <summary>
    /// Grid node for each available skill id, reused by RefreshUI after a reset.
    /// </summary>
    private Dictionary<int, GameObject> skillAllObjs_ = new Dictionary<int, GameObject>();
    /// <summary>
    /// Snapshot of skillSelected_ taken before each change, restored when the server rejects the
    /// save.
    /// </summary>
    private Dictionary<int, int> skillSelectedBackup_ = new Dictionary<int, int>();
    /// <summary>
    /// Slot node for each slot index.
    /// </summary>
    private Dictionary<int, GameObject> skillSelectedObj_ = new Dictionary<int, GameObject>();
    private GameObject skillLockObj_;
    
    private Camera uiCamera_;
    /// <summary>
    /// Item pressed but not yet dragged; the first drag clears it so the following click does not
    /// open details.
    /// </summary>
    private GameObject currentHitObject_;
    private GameObject currentSkillObject_;    //正在拖拽的技能
    
    private SocketNetCommand loadCommand_;
    private bool isFromMainOpen_;
    /// <summary>
    /// The exact slot array last sent, committed to PlayerInfo only on success.
    /// </summary>
    private JsonValue skillJson_;
    private SystemDelegate.VoidDelegate closeCallback_;

    /**********************Enter or Exit*********************/
    public static SkillController Create(bool isFromMainOpen)
    {
        // Only texts are set here; the grid and slots are built later in NextFrame.
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        SkillController controller = obj.GetComponent<SkillController>();
        controller.Init(isFromMainOpen);
        return controller;
    }

    public void Init(bool isFromMainOpen)
    {
        this.isFromMainOpen_ = isFromMainOpen;
        // A panel not opened from the main screen drops its open animation here and its close
        // animation in OnClose.
        if (!isFromMainOpen_)
        {
            RemoveOpenAnimation();
        }
        
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_reset"), resetLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_skill_title"), titleTrans);
    }
    public override void NextFrame()
    {
        // Builds one grid node per available skill and one node per slot. A running column counter
        // starts a new row at every nonzero multiple of nine, so the tenth skill (col 9) lands at
        // x 0, y -90 from skillPoint. The dictionary's enumeration order decides placement.
        InitSkills();
        uiCamera_ = UIManager.GetInstance().GetUICamera().camera;
        int row = 0;
        int col = 0;
        foreach (int id in skillAvailable_.Keys)
        {
            if ((col > 0) && ((col % MAX_COL_COUNT) == 0))
            {
                ++row;
            }
            GameObject skillNode = CreateSkillNode(id, (int)skillAvailable_[id], false, 0,
                                                    (col % MAX_COL_COUNT) * OFFSET_X,
                                                    -row * OFFSET_Y, skillPoint);
            skillAllObjs_[id] = skillNode;
            ++col;
        }
        foreach (int key in skillSelected_.Keys)
        {
            int level;
            if (!skillAvailable_.TryGetValue(skillSelected_[key], out level))
            {
                level = 0;
            }
            // Slot nodes sit key*90 to the right of skillSelectedPoint. An id missing from
            // skillAvailable_, such as 0 for an empty slot, is drawn at level 0.
            GameObject skillNode = CreateSkillNode(skillSelected_[key], level, true, key,
                                                    key * OFFSET_X,
                                                    0, skillSelectedPoint);
            skillSelectedObj_[key] = skillNode;
            // Slot 6 is covered by a lock unless the player has expanded the slots.
            if ((key == 6) && (!PlayerInfo.GetInstance().IsExpandSkillSlot()))
            {
                skillLockObj_ = CreateSkillLock(skillNode);
            }
        }
    }
    private void InitSkills()
    {
        // Levels are recalculated before both tables are read, so the icons show current levels.
        PlayerManager.GetInstance().CalSkillLevel();
        skillSelected_ = PlayerInfo.GetInstance().GetSelectedSkills();
        skillAvailable_ = PlayerInfo.GetInstance().GetSkillAvailable();
    }

    public void OnPress(bool isDown)
    {
        if (null == uiCamera_)
        {
            return;
        }

        bool isHit = false;
        Ray ray = uiCamera_.ScreenPointToRay(UICamera.lastTouchPosition);
        // Only the gui layer is tested; the panel's own collider and objects without SkillItem are
        // skipped, and the first match wins.
        foreach (RaycastHit hit in Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui")))
        {
            if ((hit.collider.gameObject != gameObject)
                && (null != (hit.collider.gameObject.GetComponent<SkillItem>())))
            {
                if (true == isDown)
                {
                    SelectSkill(hit.collider.gameObject);
                }
                else
                {
                    HandleSelectSkill(hit.collider.gameObject);
                }
                isHit = true;
                break;
            }
        }

        // With no item under the pointer, the drop goes to HandleNoHitSelectSkill, which acts only
        // while a drag copy exists.
        if (false == isHit)
        {
            HandleNoHitSelectSkill();
        }

        // The drag copy is destroyed on release only after the drop has been handled.
        if (false == isDown)
        {
            ClearCurrentSelect();
        }
    }

    public void OnDrag(Vector2 delta)
    {
        // The first drag event turns the pressed item into a drag copy and forgets it, which also
        // keeps OnClick from opening details after a drag.
        if (null != currentHitObject_)
        {
            CreateSkillDrag(currentHitObject_);
            currentHitObject_ = null;
        }

        if (null != currentSkillObject_)
        {
            Vector3 cursorPosition = uiCamera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
            currentSkillObject_.transform.position = cursorPosition;
            // Local z -10 keeps the copy on its own depth, apart from nodes at -1 and locks at -2.
            Vector3 p1 = currentSkillObject_.transform.localPosition;
            p1.z = -10.0f;
            currentSkillObject_.transform.localPosition = p1;
        }
    }

    public void OnClick()
    {
        // Details open only for a press with no drag in between; the hit is cleared either way.
        if (null != currentHitObject_)
        {
            ShowSkillDetail(currentHitObject_);
        }
        currentHitObject_ = null;
    }

    //解锁技能槽
    public void OnUnlockSlot(GameObject target)
    {
        ShowUnlockSkillSlotConfirm();
    }

    //显示技能详情
    public void ShowSkillDetail(GameObject target)
    {
        SkillItem item = target.GetComponent<SkillItem>();
        int id = item.GetID();
        if (id <= 0) //无技能
        {
            return;
        }
        // An unlearned skill (level 0) shows its level-1 details; id must be a key of
        // skillAvailable_.
        int level = Mathf.Max(1, skillAvailable_[id]);
        SkillInfo skill = SkillManager.GetInstance().GetSkillInfo(id, level);
        SkillManager.GetInstance().ShowSkill(skill);
    }
    
    //选择技能
    public void SelectSkill(GameObject target)
    {
        currentHitObject_ = target;
    }

    //创建拖动上阵技能
    private void CreateSkillDrag(GameObject target)
    {
        // Destroys any earlier drag copy first. Empty slots and unlearned skills cannot be
        // dragged.
        ClearCurrentSelect();
        SkillItem item = target.GetComponent<SkillItem>();
        if ((item.IsSelected()) && (item.GetID() == 0))
        {
            return;
        }
        if (skillAvailable_[item.GetID()] == 0)
        {
            return;
        }
        currentSkillObject_ = (GameObject)Instantiate(Resources.Load(SKILL_ITEM_DROP_PATH));
        // Setting parent keeps the world transform and so changes localScale, so the prefab's
        // scale is saved before and restored after.
        Vector3 p1 = currentSkillObject_.transform.localScale;
        currentSkillObject_.transform.parent = transform;
        Vector3 cursorPosition = uiCamera_.ScreenToWorldPoint(UICamera.lastTouchPosition);
        currentSkillObject_.transform.position = cursorPosition;
        Vector3 p2 = currentSkillObject_.transform.localPosition;
        p2.z = -10.0f;
        currentSkillObject_.transform.localPosition = p2;
        currentSkillObject_.transform.localScale = p1;

        NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(item.GetID()), currentSkillObject_.transform.FindChild("SkillIcon"));
        SkillItem dragItem = currentSkillObject_.GetComponent<SkillItem>();
        // The copy carries the source id, slot flag and slot index so the drop handler knows where
        // it came from.
        dragItem.SetID(item.GetID());
        dragItem.SetSelected(item.IsSelected());
        dragItem.SetIndex(item.GetIndex());
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
    }

    //点击技能目标
    public void HandleSelectSkill(GameObject target)
    {
        if (null == currentSkillObject_)
        {
            return;
        }
        SkillItem hitItem = target.GetComponent<SkillItem>();
       	if (null == hitItem)
	    {
		    return;
	    }
        SkillItem dragItem = currentSkillObject_.GetComponent<SkillItem>();
        // Dropping onto an item with the same id does nothing.
        if (hitItem.GetID() == dragItem.GetID())
        {
            return;
        }
        // From a slot: onto a grid item it empties the source slot, and onto another slot nothing
        // happens. From the grid: a locked target only shows the unlock notice, and this is tested
        // before the slot flag because the locked slot is also a slot. Onto a slot, a skill
        // already equipped elsewhere moves there, otherwise it replaces the slot's skill. Onto the
        // grid nothing happens.
        if (true == dragItem.IsSelected())
        {
            if (!hitItem.IsSelected())
            {
                RemoveSelectedSkill(dragItem);
            }
        }
        else
        {
            if (hitItem.IsLock())
            {
                ShowUnlockSkillSlotConfirm();
            }
            else if (true == hitItem.IsSelected())
            {
                if (ContainsSkill(dragItem.GetID()))
                {
                    // Points the copy at the slot that already holds the skill so the move empties
                    // it, e.g. skill 7 in slot 2 dropped on slot 4 leaves slot 4 = 7 and slot 2 =
                    // 0.
                    SetSelectedSkillIndex(dragItem);
                    MoveSelectedSkill(dragItem, hitItem);
                }
                else
                {
                    //替换上阵技能
                    ReplaceSelectedSkill(dragItem, hitItem);
                }
            }
        }
    }

    public void HandleNoHitSelectSkill()
    {
        if (null == currentSkillObject_)
        {
            return;
        }
        SkillItem dragItem = currentSkillObject_.GetComponent<SkillItem>();
        // Releasing a slot's copy over empty space unequips it; a grid copy is just dropped.
        if (dragItem.IsSelected())
        {
            RemoveSelectedSkill(dragItem);
        }
    }

    /// <summary>
    /// Reset is refused when the player already owns every skill, and then when money is short;
    /// otherwise a confirm dialog shows the cost.
    /// </summary>
    public void OnReset()
    {
        //判断金币
        if (PlayerInfo.GetInstance().GetSkills().Count >= SkillManager.GetInstance().GetSkillCount())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_all_skills_full_not_reset_notify"));
            return;
        }
        if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.ResetPlayerSkillsMoneyNum))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
        UIConfirmController.CreateWithText(OnResetConfirm, null, string.Format(LanguageManager.GetInstance().GetText("dialog_all_skills_reset_notify"), GlobalConfigManager.ResetPlayerSkillsMoneyNum));
    }

    public void OnResetConfirm(GameObject go)
    {
        // Nothing changes locally until the reply arrives in OnResetSuccess.
        SocketNetCommand command = new SocketNetCommand(21605, OnResetSuccess);
        SocketManager.GetInstance().Send(command);
    }

    public void OnResetSuccess(JsonValue jsonData)
    {
        // Money is deducted locally only after the server replies. The returned skills and slots
        // then replace PlayerInfo's, and the existing nodes are redrawn rather than rebuilt.
        WeakTipManager.GetInstance().DecMoney(GlobalConfigManager.ResetPlayerSkillsMoneyNum);
        PlayerInfo.GetInstance().CostMoney(GlobalConfigManager.ResetPlayerSkillsMoneyNum);
        PlayerInfo.GetInstance().SetSkills(jsonData.Get("skills"));
        PlayerInfo.GetInstance().SetSelectedSkills(jsonData.Get("selectedSkills"));
        InitSkills();
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Reuses the nodes made in NextFrame, so every available id must already have a grid node.
        // Slots are redrawn with isSave false because skillSelected_ is already their source.
        foreach (int id in skillAvailable_.Keys)
        {
            SetSkillIcon(id, skillAvailable_[id], skillAllObjs_[id]);
        }
        foreach (int key in skillSelected_.Keys)
        {
            int level;
            if (!skillAvailable_.TryGetValue(skillSelected_[key], out level))
            {
                level = 0;
            }
            ReplaceSelectedSkill(key, skillSelected_[key], false);
        }
    }

    public void SetCloseCallback(SystemDelegate.VoidDelegate closeCallback)
    {
        closeCallback_ = closeCallback;
    }
    /**********************Enter or Exit*********************/
    public void OnClose()
    {
        if (!isFromMainOpen_)
        {
            RemoveCloseAnimation();
        }
        // The callback runs before the guide check, so it fires even when an active guide drag
        // action keeps the panel open by skipping End.
        if (closeCallback_ != null)
        {
            closeCallback_();
        }
        if (GuideManager.GetInstance().IsDragAction())
        {
            return;
        }
        End();
    }
    
    /********************Handle Skill Data**********************/
    //移除上阵技能
    private void RemoveSelectedSkill(SkillItem dragItem)
    {
        BackupSelectedSkills();
        // Empties the slot the dragged copy came from.
        ReplaceSelectedSkill(dragItem.GetIndex(), 0, true);
        PushSelectedSkillsToServer();
    }
    //替换上阵技能
    private void ReplaceSelectedSkill(SkillItem dragItem, SkillItem targetItem)
    {
        BackupSelectedSkills();
        // Overwrites the target slot with the dragged id, unequipping whatever it held.
        ReplaceSelectedSkill(targetItem.GetIndex(), (int)dragItem.GetID(), true);
        PushSelectedSkillsToServer();
    }
    //替换位置
    private void MoveSelectedSkill(SkillItem dragItem, SkillItem targetItem)
    {
        BackupSelectedSkills();
        // The target gets the id first, then the source slot set by SetSelectedSkillIndex is
        // emptied; the two differ because their ids differ.
        ReplaceSelectedSkill(targetItem.GetIndex(), (int)dragItem.GetID(), true);
        ReplaceSelectedSkill(dragItem.GetIndex(), 0, true);
        PushSelectedSkillsToServer();
    }
    //保存上阵技能到服务器
    private void PushSelectedSkillsToServer()
    {
        // An active guide step ends as soon as a change is pushed.
        if (GuideManager.GetInstance().IsWorking())
        {
            GuideManager.GetInstance().EndAction();
        }
        loadCommand_ = new SocketNetCommand(21600,
                                            OnSaveSelectedSkillsSuccess,
                                            OnSaveSelectedSkillsFail);
        JsonValue skillJson = JsonValue.Array();
        // Slots 1 to 6 are sent in order, so skillSelected_ must hold all six keys; empty slots
        // send 0.
        for (int i = 1; i <= 6; ++i)
        {
            skillJson.Add(skillSelected_[i]);
        }
        // The sent array is kept so that success stores exactly what was sent.
        skillJson_ = skillJson;
        loadCommand_.AddField("skillIds", skillJson);
        SocketManager.GetInstance().Send(loadCommand_);
    }
    private void OnSaveSelectedSkillsSuccess(JsonValue jsonData)
    {
        //保存数据
        PlayerInfo.GetInstance().SetSelectedSkills(skillJson_);
    }
    private void OnSaveSelectedSkillsFail(JsonValue jsonData)
    {
        //回滚数据
        RollBackSelectedSkills();
    }

    private void ClearCurrentSelect()
    {
        // The drop sound plays only when a copy actually existed.
        if (null != currentSkillObject_)
        {
            Destroy(currentSkillObject_);
            currentSkillObject_ = null;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drop);
        }
    }

    private GameObject CreateSkillNode(int skillId, int level, bool isSelected, int pos, float xOffset, float yOffset, GameObject referObj)
    {
        GameObject skillObject = (GameObject)Instantiate(Resources.Load(SKILL_ITEM_PATH));
        Vector3 p1 = skillObject.transform.localScale;
        // Same scale-preserving reparent as the drag copy. The node sits at referObj's local
        // position plus the offsets, at z -1, and starts unlocked.
        skillObject.transform.parent = transform;
        Vector3 p2 = skillObject.transform.localPosition;
        p2.x = referObj.transform.localPosition.x + xOffset;
        p2.y = referObj.transform.localPosition.y + yOffset;
        p2.z = -1.0f;
        skillObject.transform.localPosition = p2;
        skillObject.transform.localScale = p1;

        SetSkillIcon(skillId, level, skillObject);
        
        SkillItem item = skillObject.GetComponent<SkillItem>();
        item.SetID(skillId);
        item.SetSelected(isSelected);
        item.SetIndex(pos);
        item.SetLock(false);

        return skillObject;
    }

    private GameObject CreateSkillLock(GameObject skillNode)
    {
        GameObject lockObj = (GameObject)Instantiate(Resources.Load(SKILL_LOCK_PATH));
        Vector3 p1 = lockObj.transform.localScale;
        lockObj.transform.parent = transform;
        Vector3 p2 = lockObj.transform.localPosition;
        // The overlay is placed over the slot node at z -2.
        p2.x = skillNode.transform.localPosition.x;
        p2.y = skillNode.transform.localPosition.y;
        p2.z = -2.0f;
        lockObj.transform.localPosition = p2;
        lockObj.transform.localScale = p1;
        
        // The slot is flagged locked so drops onto it show the unlock notice.
        SkillItem item = skillNode.GetComponent<SkillItem>();
        item.SetLock(true);
        
        UIButtonMessage buttonMsg = lockObj.GetComponent<UIButtonMessage>();
        if (null != buttonMsg)
        {
            // Button messages from the overlay go to this panel.
            buttonMsg.target = gameObject;
        }
        return lockObj;
    }

    private void SetSkillIcon(int skillId, int level, GameObject target)
    {
        // Level 0 (unlearned or empty) uses the gray atlas, a blank level label and the nullNow
        // cover. Any other level uses the color atlas and a cover chosen by the skill's cast time.
        NGUIUtility.SetLabelText((level != 0) ? level.ToString() : string.Empty, target.transform.FindChild("Level"));
        if (level == 0)
        {
            NGUIUtility.SetAtlas(ATLAS_GRAY_NAME, target.transform.FindChild("SkillIcon"),
                                GlobalConfig.GetSkillImageName(skillId), false);
            //技能冷却时间
            SetSkillCover(BattleSkillCastTime.nullNow, target);
        }
        else
        {
            NGUIUtility.SetAtlas(ATLAS_NAME, target.transform.FindChild("SkillIcon"),
                                GlobalConfig.GetSkillImageName(skillId), false);
            //技能冷却时间
            SetSkillCover(SkillManager.GetInstance().GetSkillCastTime(skillId), target);
        }
        UISprite iconSprite = target.transform.FindChild("SkillIcon").GetComponent<UISprite>();
        // Id 0 marks an empty slot, drawn faint at alpha 0.3.
        if (skillId == 0)
        {
            iconSprite.alpha = 0.3f;
        }
        else
        {
            iconSprite.alpha = 1.0f;
        }
    }
    private void SetSkillCover(BattleSkillCastTime castTime, GameObject target)
    {
        NGUIUtility.SetSprite(GlobalConfig.GetSkillCover((int)castTime), target.transform.FindChild("Cover"));
    }

    private bool ContainsSkill(int skillId)
    {
        return skillSelected_.ContainsValue(skillId);
    }
    private void SetSelectedSkillIndex(SkillItem dragItem)
    {
        foreach (KeyValuePair<int, int> kv in skillSelected_)
        {
            // Takes the first slot that holds the id.
            if (kv.Value == dragItem.GetID())
            {
                dragItem.SetIndex(kv.Key);
                break;
            }
        }
    }

    private void ShowUnlockSkillSlotConfirm()
    {
        // Only shows a notice; nothing is unlocked here.
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("skill_slot_unlock_notify"), 3));
    }
    private void UnlockSkillSlot()
    {
        // Removes the overlay and unlocks slot 6; does nothing when there is no overlay.
        if (null != skillLockObj_)
        {
            Destroy(skillLockObj_);
            skillLockObj_ = null;
            GameObject skillNode = skillSelectedObj_[6];
            SkillItem item = skillNode.GetComponent<SkillItem>();
            item.SetLock(false);
        }
    }

    /********************Skill Backup**********************/
    private void BackupSelectedSkills()
    {
        // Each snapshot replaces the previous one, so only the latest change can be undone.
        skillSelectedBackup_.Clear();
        foreach (KeyValuePair<int, int> kv in skillSelected_)
        {
            skillSelectedBackup_.Add(kv.Key, kv.Value);
        }
    }

    private void RollBackSelectedSkills()
    {
        if (null != skillSelectedBackup_)
        {
            // Restores every backed-up slot, then redraws all slots without saving, since the
            // dictionary is already restored.
            foreach (KeyValuePair<int, int> kv in skillSelectedBackup_)
            {
                skillSelected_[kv.Key] = kv.Value;
            }
            foreach (KeyValuePair<int, int> kv in skillSelected_)
            {
                ReplaceSelectedSkill(kv.Key, kv.Value, false);
            }
        }
    }

    private void ReplaceSelectedSkill(int index, int skillId, bool isSave)
    {
        // index must be a slot key. The node's id is set first and read back for the level lookup,
        // which gives 0 for ids not in skillAvailable_, such as 0. skillSelected_ changes only
        // when isSave is true, so redraw-only callers pass false.
        GameObject target = skillSelectedObj_[index];
        SkillItem targetItem = target.GetComponent<SkillItem>();
        targetItem.SetID(skillId);
        int level;
        if (!skillAvailable_.TryGetValue(targetItem.GetID(), out level))
        {
            level = 0;
        }
        SetSkillIcon(targetItem.GetID(), level, target);
        if (isSave)
        {
            skillSelected_[index] = (int)targetItem.GetID();
        }
    }
}

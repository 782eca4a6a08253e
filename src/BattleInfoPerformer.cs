/*
 * Drives one side's battle information panel, a Unity component that shows the ship's HP bars,
 * skill and buff icons, a turn counter, society or area labels and a row of player portraits.
 * Create instantiates the attack or defend prefab and calls Init, which measures icon spacing from
 * sample objects and builds hidden portrait icons. StartGame then fills the panel from a ship's
 * log JSON and can be called again for a later ship. Battle events arrive through Cast, Instance,
 * PlayBuff, MountBuff, UnmountBuff and UpdateHp, and OnEventFinish stops the icon highlight one of
 * them started. Update eases the delayed HP bar toward a target that is set a short time after
 * each HP change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoPerformer : MonoBehaviour, BattlePerformer
{
    /// <summary>
    /// Pairs a skill or buff id and level with the icon object built for it; skills and buffs use
    /// the same shape.
    /// </summary>
    public class SkillViewContent
    {
        public int skillId_;
        public GameObject object_;
        public int level_;
    }

    public UILabel lbArenaSociety;
    public UILabel lbSociety;
    public GameObject skillPreObj_;
    public GameObject buffPreObj_;
    public GameObject skillSample1_;
    public GameObject skillSample2_;
    public GameObject skillSample3_;
    public GameObject buffSample1_;
    public GameObject buffSample2_;
    public Transform turnsText_;
    public GameObject turnObj_;
    public Transform hpText_;
    public UISlider hpProgress_;
    public UISlider delayHpProgress_;
    /// <summary>
    /// Slider units per second by which Update lowers the delayed HP bar.
    /// </summary>
    public float delaySpeed_;
    /// <summary>
    /// Seconds to wait after an HP change before the delayed bar gets its new target.
    /// </summary>
    public float delayTime_;
    public BaseUserInfoTransContent userInfo_;
    public PropBarAnimation btnAnimation_;
    public GameObject starPointObj;
    /// <summary>
    /// lines[0] and lines[1] are how many portraits the first and second grids take; portraits
    /// beyond their sum go to uiGrids[2].
    /// </summary>
    public UIGrid[] uiGrids;
    public int[] lines;
    public GameObject fameObj_;
    public UILabel fameLab_;

    private SkillViewContent[] skillViewContents_;
    private SkillViewContent[] buffViewContents_;
    /// <summary>
    /// Ids of the buffs currently mounted; RefreshBuffs rebuilds the buff icons from it, so
    /// mounting a duplicate id still shows one icon.
    /// </summary>
    private HashSet<int> buffSet_ = new HashSet<int>();
    /// <summary>
    /// Spacing between icon slots, measured in Init from the positions of the sample objects.
    /// </summary>
    private float skillInterval_;
    private float skillIntervalY_;
    private float buffInterval_;
    /// <summary>
    /// Whether the prop bar is open; Init loads it from the session for this side, and OnShowProp
    /// saves it when toggled.
    /// </summary>
    private bool isOpen_ = true;
    /// <summary>
    /// Portrait icon ids in JSON order; entry 0 has no object in iconList_, so iconList_[k] belongs
    /// to entry k+1.
    /// </summary>
    private List<int> iconMaps_ = new List<int>();
    /// <summary>
    /// Value that the delayed HP bar eases down toward.
    /// </summary>
    private float targetDelayProgress_ = 1f;

    private BattleInfo turnBattleInfo_;
    /// <summary>
    /// Turns counted by AddTurnCount and shown in turnsText_.
    /// </summary>
    private int myTurnCount_;
    private SocietyInfo societyInfo_ = new SocietyInfo();
    private bool isDefend_;
    private List<IconPlayerController> iconList_ = new List<IconPlayerController>();

    /// <summary>
    /// Entry of iconMaps_ for the current ship; the portraits show the entries that follow it.
    /// </summary>
    private int curPlayerIndex_;
    private string societyName_;

    /// <summary>
    /// Icon whose tweens are running; OnEventFinish turns them off and clears this field.
    /// </summary>
    private SkillViewContent activeContent_;

    /// <summary>
    /// Skill and buff icons are named this plus their index, and the info buttons read the index
    /// back from the name's last character, so the index is read as a single digit.
    /// </summary>
    private const string SKILL_PREFIX = "skill";
    /// <summary>
    /// In guide battles a ship with this literal name shows the local player's name instead.
    /// </summary>
    private const string PLAYER_NAME = "player";

    /// <summary>
    /// Relative anchor offset used together with the top-right side when the panel belongs to the
    /// defending side.
    /// </summary>
    private static Vector2 defend_ui_offset = new Vector2(-0.01f, -0.04f);
    /// <summary>
    /// Loads the defend or attack prefab from Resources, instantiates it and runs Init on it; the
    /// prefab must carry this component.
    /// </summary>
    public static BattleInfoPerformer Create(bool isDefend, MiniJson.JsonValue iconsJson)
    {
        GameObject source;
        if (!isDefend)
        {
            source = (GameObject)GameObject.Instantiate(Resources.Load("WarFare/BattleInfoPerformer"));
        }
        else
        {
            source = (GameObject)GameObject.Instantiate(Resources.Load("WarFare/BattleDefendInfoPerformer"));
        }
        BattleInfoPerformer performer = source.GetComponent<BattleInfoPerformer>();
        performer.Init(isDefend, iconsJson);
        return performer;
    }


    /// <summary>
    /// Attaches the panel to the UI anchor, places the buff samples by battle type, measures
    /// spacing and hides the samples. It then restores the saved open state and builds one hidden
    /// portrait for each icon id after the first.
    /// </summary>
    public void Init(bool isDefend, MiniJson.JsonValue iconsJson)
    {
        isDefend_ = isDefend;
        // Reparenting keeps the world transform, which can change localScale, so the prefab's
        // scale is saved first and put back.
        Vector3 scale = transform.localScale;
        transform.parent = UIManager.GetInstance().GetAnchor().transform;
        transform.localScale = scale;

        UIAnchor anchor = transform.GetComponent<UIAnchor>();
        if (isDefend)
        {
            anchor.side = UIAnchor.Side.TopRight;
            anchor.relativeOffset = defend_ui_offset;
        }

        // gvgLog battles place both buff samples at y -233 instead of -158.7337; buffInterval_
        // uses only x, so buff spacing is the same either way.
        if (BattleManager.GetInstance().GetBattleParams().GetBattleType() == BattleSourceType.gvgLog)
        {
            Vector3 pos = buffSample1_.transform.localPosition;
            pos.y = -233f;
            buffSample1_.transform.localPosition = pos;

            Vector3 pos2 = buffSample2_.transform.localPosition;
            pos2.y = -233f;
            buffSample2_.transform.localPosition = pos2;
        }
        else
        {
            Vector3 pos = buffSample1_.transform.localPosition;
            pos.y = -158.7337f;
            buffSample1_.transform.localPosition = pos;

            Vector3 pos2 = buffSample2_.transform.localPosition;
            pos2.y = -158.7337f;
            buffSample2_.transform.localPosition = pos2;
        }


        // Sample 2 sits one column from sample 1 and sample 3 one row from it, so moving the
        // samples in the prefab changes the whole icon grid.
        skillInterval_ = skillSample2_.transform.localPosition.x - skillSample1_.transform.localPosition.x;
        skillIntervalY_ = skillSample3_.transform.localPosition.y - skillSample1_.transform.localPosition.y;
        buffInterval_ = buffSample2_.transform.localPosition.x - buffSample1_.transform.localPosition.x;

        // The samples only supply positions and a template to BuildSkillIcon, so they are hidden.
        skillSample3_.SetActive(false);
        skillSample2_.SetActive(false);
        skillSample1_.SetActive(false);
        buffSample1_.SetActive(false);
        buffSample2_.SetActive(false);

        if (SystemConstant.DEVELOP_MODE)
        {
            turnObj_.SetActive(true);
        }
        else
        {
            turnObj_.SetActive(false);
        }

        // Clears any x rotation that the prefab or the new parent left on the panel.
        Vector3 euler = transform.localEulerAngles;
        euler.x = 0f;
        transform.localEulerAngles = euler;

        // The open state is stored separately for each side; the flag passed is true for the
        // attacking panel.
        isOpen_ = SessionManager.GetInstance().IsBattleInfoOpen(!isDefend_);
        if (iconsJson != null && !iconsJson.IsNull())
        {
            for (int i = 0; i < iconsJson.GetLength(); i++)
            {
                int iconId = iconsJson.Get(i).GetInt();
                iconMaps_.Add(iconId);
            }

            // Portraits start at entry 1. Example with lines {3,3}: entries 1-3 go to grid 0,
            // entries 4-6 to grid 1, and entry 7 and later to grid 2.
            for (int i = 1; i < iconsJson.GetLength(); i++)
            {
                GameObject iconObj = (GameObject)GameObject.Instantiate(Resources.Load("WarFare/IconPanel"));
                iconObj.SetActive(false);
                // Prefixing the index gives each portrait a distinct name.
                iconObj.name = i + iconObj.name;
                if (i <= lines[0])
                {
                    NGUIUtility.SetParent(iconObj, uiGrids[0].gameObject);
                }
                else if (i > lines[0] && i <= (lines[0] + lines[1]))
                {
                    NGUIUtility.SetParent(iconObj, uiGrids[1].gameObject);
                }
                else
                {
                    NGUIUtility.SetParent(iconObj, uiGrids[2].gameObject);
                }
                IconPlayerController controller = iconObj.GetComponent<IconPlayerController>();
                controller.SetHide();
                iconList_.Add(controller);
            }

            // Only one grid is repositioned here, chosen by the total count, which includes entry
            // 0. Example with lines {3,3} and 5 ids: 5 falls in (3, 6], so only uiGrids[1] is
            // repositioned.
            if (iconsJson.GetLength() > 1 && iconsJson.GetLength() <= lines[0])
            {
                // A count below lines[0] moves grid 0 to x 0 on the attack side and to x -147 on
                // the defend side; a count equal to lines[0] uses -48.5 and -100.
                if (iconsJson.GetLength() < lines[0])
                {
                    if (!isDefend_)
                    {
                        Vector3 uiPos = uiGrids[0].transform.localPosition;
                        uiPos.x = 0;
                        uiGrids[0].transform.localPosition = uiPos;
                    }
                    else
                    {
                        Vector3 uiPos = uiGrids[0].transform.localPosition;
                        uiPos.x = -147;
                        uiGrids[0].transform.localPosition = uiPos;
                    }
                }
                else
                {
                    if (!isDefend_)
                    {
                        Vector3 uiPos = uiGrids[0].transform.localPosition;
                        uiPos.x = -48.5f;
                        uiGrids[0].transform.localPosition = uiPos;
                    }
                    else
                    {
                        Vector3 uiPos = uiGrids[0].transform.localPosition;
                        uiPos.x = -100;
                        uiGrids[0].transform.localPosition = uiPos;
                    }
                }

                uiGrids[0].Reposition();
            }
            else if (iconsJson.GetLength() > lines[0] && iconsJson.GetLength() <= (lines[0] + lines[1]))
            {
                uiGrids[1].Reposition();
            }
            else if (iconsJson.GetLength() > (lines[0] + lines[1]))
            {
                uiGrids[2].Reposition();
            }
        }

        // A new panel starts at the first entry; StartGame may advance it.
        curPlayerIndex_ = 0;
    }

    /// <summary>
    /// The argument must be a JsonValue object, since IsNull is called on it. With data, the label
    /// is filled from SocietyInfo; without it, the label is blanked and its parent object hidden.
    /// </summary>
    public void InitSociety(MiniJson.JsonValue societyInfo)
    {
        if (!societyInfo.IsNull())
        {
            societyInfo_.Init(societyInfo);
            lbSociety.text = GetSocietyName();
        }
        else
        {
            lbSociety.text = string.Empty;
            lbSociety.transform.parent.gameObject.SetActive(false);
        }
    }

    public string GetSocietyName()
    {
        return societyInfo_.GetSocietyName();
    }


    /// <summary>
    /// Fills the panel for one ship from its log JSON. Because it can run again for a later ship,
    /// it destroys the previous skill icons, clears the buffs and may advance curPlayerIndex_.
    /// </summary>
    public void StartGame(MiniJson.JsonValue logShipJson)
    {
        MiniJson.JsonValue shipJson = logShipJson.Get("ship");

        MiniJson.JsonValue societyJson = shipJson.Get("society");
        bool isSailor = false;
        // isSailor stays false when the key is absent; any positive value sets it.
        if (!shipJson.Get("isSailor").IsNull())
        {
            isSailor = shipJson.Get("isSailor").GetInt() > 0 ? true : false;
        }

        
        // GVG battles show the area and society name in the arena label and hide the parent of the
        // normal society label.
        if (BattleManager.GetInstance().GetBattleParams().IsInGVG())
        {
            lbSociety.transform.parent.gameObject.SetActive(false);
            lbArenaSociety.gameObject.SetActive(true);
            lbArenaSociety.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.normal_format.ToString()), shipJson.Get("areaName").GetString(), societyJson.Get("name").GetString());
        }
        else
        {
            lbArenaSociety.gameObject.SetActive(false);
            InitSociety(societyJson);
        }


        // Each call makes a new BattleInfo holding this ship's hp_ and hpMax_, which UpdateHp
        // later changes.
        turnBattleInfo_ = new BattleInfo();
        turnBattleInfo_.Init(logShipJson);

        SetHpProgress();
        // The delayed bar starts with the current HP fraction as its target, e.g. hp 300 of hpMax
        // 1200 gives 0.25.
        targetDelayProgress_ = 1f * turnBattleInfo_.hp_ / (1f * turnBattleInfo_.hpMax_);

        BattleParams battleParam = BattleManager.GetInstance().GetBattleParams();
        // isModel is true only for the defending panel in story or star battles, or in endless-sea
        // battles with a sailor ship.
        bool isModel = (battleParam.IsInStory() || battleParam.IsInStar() || (battleParam.IsInEndlessSea() && isSailor)) && isDefend_;

        if (battleParam.IsInStory())
        {
            int nobility = logShipJson.Get("nobility").GetInt();
            // A story defender with nobility above zero gets a star prefab chosen by its nobility,
            // replacing whatever starPointObj held.
            if (nobility > 0 && isDefend_)
            {
                HTUtility.ClearChildren(starPointObj);
                GameObject starObj = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(nobility)));
                NGUIUtility.SetParent(starObj, starPointObj);
            }
        }

        if (battleParam.IsShowFameInfo())
        {
            fameObj_.SetActive(true);
            fameLab_.text = shipJson.Get("fame").GetInt().ToString();
        }
        else
        {
            fameObj_.SetActive(false);
        }

        string playerName = logShipJson.Get("name").GetString();
        int icon = logShipJson.Get("icon").GetInt();
        // In guide battles the literal name player becomes the local user name, other names are
        // treated as language keys, and icon -1 means the local player's icon. Both values are
        // written back into logShipJson before PlayerAbilityInfo reads it.
        if (battleParam.IsGuide())
        {
            if (playerName.Equals(PLAYER_NAME))
            {
                playerName = PlayerInfo.GetInstance().GetUserName();
            }
            else
            {
                playerName = LanguageManager.GetInstance().GetText(playerName);
            }
            logShipJson.Add("name", playerName);
            
            if (icon == -1)
            {
                icon = PlayerInfo.GetInstance().GetIcon();
            }
            logShipJson.Add("icon", icon);
        }

        PlayerAbilityInfo info = new PlayerAbilityInfo();
        info.Init(logShipJson);
     
        // When hpMax is present, its value is passed to SetHp and replaces the HP that Init read.
        if (!logShipJson.Get("hpMax").IsNull())
        {
            info.SetHp(logShipJson.Get("hpMax").GetInt());
        }

        // Treasure battles treat the ship name as a language key.
        if (battleParam.IsTreasure())
        {
            info.SetName(LanguageManager.GetInstance().GetText(info.GetName()));
        }
        userInfo_.CreateFromJson(info, isModel);

        // The index advances only when isLastAttackWin_ equals IsLogicDefend. So a logically
        // defending side moves on after an attack win, and an attacking side after an attack loss.
        if (battleParam.isFirstField_)
        {
            curPlayerIndex_ = 0;
        }
        else
        {
            if (battleParam.isLastAttackWin_ == IsLogicDefend())
            {
                curPlayerIndex_++;
            }
            
        }

        MiniJson.JsonValue skillsJson = logShipJson.Get("skills");
        // The previous ship's icons are destroyed immediately, not at frame end as Destroy would
        // do, before the new icons are built.
        if (skillViewContents_ != null)
        {
            foreach (SkillViewContent skillContent in skillViewContents_)
            {
                GameObject.DestroyImmediate(skillContent.object_);
            }
        }
        skillViewContents_ = new SkillViewContent[skillsJson.GetLength()];
        // Skills go three to a row. Example: index 4 gives column 4 % 3 = 1 and row 4 / 3 = 1, so
        // its offsets are one skillInterval_ and one skillIntervalY_ from sample 1.
        int skillMax = 6;
        for (int i = 0; i < skillsJson.GetLength(); i++)
        {
            int skillId = skillsJson.Get(i).Get("id").GetInt();
            int level = skillsJson.Get(i).Get("level").GetInt();
            skillViewContents_[i] = BuildSkillIcon(skillId, level, skillPreObj_, skillSample1_, skillInterval_ * (i % (skillMax / 2)), skillIntervalY_ * (i / (skillMax / 2)), i);
        }

        // Buffs from the previous ship are dropped; RefreshBuffs then destroys their icons and
        // builds none.
        buffSet_.Clear();
        RefreshBuffs();

        // Portrait k shows the entry k places after curPlayerIndex_ and turns gray once that
        // position wraps past the last id. Example with 4 ids and curPlayerIndex_ 1: portraits 1
        // and 2 show ids 2 and 3 normally, and portrait 3 shows id (1+3)%4 = 0 in gray.
        for (int i = 1; i < iconMaps_.Count; i++)
        {
            iconList_[i-1].SetShow();
            
            if (curPlayerIndex_ + i > iconMaps_.Count - 1)
            {
                iconList_[i - 1].SetGray(iconMaps_[(curPlayerIndex_ + i) % iconMaps_.Count], isModel);
            }
            else
            {
                iconList_[i - 1].SetNormal(iconMaps_[(curPlayerIndex_ + i) % iconMaps_.Count], isModel);
            }
        }
    }

    /// <summary>
    /// PlayAnimation is the animation OnShowProp plays when closing, so a panel saved as closed is
    /// closed here when the battle starts.
    /// </summary>
    public void StartBattle()
    {
        if (!isOpen_)
        {
            StartCoroutine(btnAnimation_.PlayAnimation());
        }
    }

    /// <summary>
    /// The inner call resolves to Unity's static Object.Destroy and removes the whole panel object,
    /// not this method.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }


    /// <summary>
    /// Highlights the cast skill's icon and adds a turn when the skill's cast time is Attack. An
    /// event with skill 0 also adds a turn.
    /// </summary>
    public void Cast(BattleEvent battleEvent)
    {
        activeContent_ = GetSkillContent(battleEvent.GetSkill());
        if (activeContent_ != null)
        {
            SkillInfo skillInfo = SkillManager.GetInstance().GetSkillInfo(activeContent_.skillId_, activeContent_.level_);
            if (skillInfo.GetCastTime() == BattleSkillCastTime.Attack)
            {
                AddTurnCount();
            }
            SkillActive(activeContent_, true);
        }

        if (battleEvent.GetSkill() == 0)
        {
            AddTurnCount();
        }
    }

    /// <summary>
    /// Highlights the skill's icon without counting a turn.
    /// </summary>
    public void Instance(BattleEvent battleEvent)
    {
        activeContent_ = GetSkillContent(battleEvent.GetSkill());
        if (activeContent_ != null)
        {
            SkillActive(activeContent_, true);
        }
    }


    /// <summary>
    /// Looks the id up among the buff icons instead of the skill icons.
    /// </summary>
    public void PlayBuff(BattleEvent battleEvent)
    {
        activeContent_ = GetBuffContent(battleEvent.GetSkill());
        if (activeContent_ != null)
        {
            SkillActive(activeContent_, true);
        }
    }

    public void Die()
    {

    }

    /// <summary>
    /// Adding an id already in the set leaves the set unchanged, but all buff icons are still
    /// rebuilt.
    /// </summary>
    public void MountBuff(BattleEvent battleEvent)
    {
        buffSet_.Add(battleEvent.GetSkill());
        RefreshBuffs();
    }

    /// <summary>
    /// Removing an id that is absent leaves the set unchanged; the icons are rebuilt either way.
    /// </summary>
    public void UnmountBuff(BattleEvent battleEvent)
    {
        buffSet_.Remove(battleEvent.GetSkill());
        RefreshBuffs();
    }

    /// <summary>
    /// Does nothing once the player is finished. The button's name ends in the icon index given by
    /// BuildSkillIcon, e.g. skill4 selects skillViewContents_[4]. Closing the tip unpauses the
    /// battle through OnCloseSkill.
    /// </summary>
    public void OnShowSkillInfo(GameObject skillInfoBtn)
    {
        if (BattleManager.GetInstance().IsPlayerFinish())
        {
            return;
        }

        string name = skillInfoBtn.name;
        int skillIndex = int.Parse(name.Substring(name.Length - 1));
        SkillViewContent skillViewContent = skillViewContents_[skillIndex];
        SkillInfo skillInfo = SkillManager.GetInstance().GetSkillInfo(skillViewContent.skillId_, skillViewContent.level_);

        SkillTipDetailController skillController = (SkillTipDetailController)SkillManager.GetInstance().ShowSkill(skillInfo);

        skillController.SetCloseCallback(OnCloseSkill);
    }

    /// <summary>
    /// Works like OnShowSkillInfo, but the index selects from buffViewContents_, whose icons are
    /// also named with the skill prefix.
    /// </summary>
    public void OnShowBuffInfo(GameObject skillInfoBtn)
    {
        if (BattleManager.GetInstance().IsPlayerFinish())
        {
            return;
        }

        string name = skillInfoBtn.name;
        int skillIndex = int.Parse(name.Substring(name.Length - 1));
        SkillViewContent skillViewContent = buffViewContents_[skillIndex];
        SkillInfo skillInfo = SkillManager.GetInstance().GetSkillInfo(skillViewContent.skillId_, skillViewContent.level_);
       
        SkillTipDetailController skillController = (SkillTipDetailController)SkillManager.GetInstance().ShowSkill(skillInfo);

        skillController.SetCloseCallback(OnCloseSkill);
    }

    public void Pause(bool isPause)
    {

    }

    public void OnCloseSkill()
    {
        BattleManager.GetInstance().Pause(false);
    }

    /// <summary>
    /// Stops the tweens started by the last Cast, Instance or PlayBuff and restores the icon's
    /// widget alpha.
    /// </summary>
    public void OnEventFinish()
    {
        if (activeContent_ != null)
        {
            SkillActive(activeContent_, false);
        }
        activeContent_ = null;
    }

    public bool IsPerformFinish()
    {
        return true;
    }

    public int GetHp()
    {
        return turnBattleInfo_.hp_;
    }

    public int GetHpMax()
    {
        return turnBattleInfo_.hpMax_;
    }

    /// <summary>
    /// GetHpHurt is added, so a negative value lowers HP, and the result is clamped to [0, hpMax_].
    /// Example: hp 100, hpMax 500 and a value of -150 give -50, which is clamped to 0. The main bar
    /// updates at once; the delayed bar's target waits delayTime_.
    /// </summary>
    public void UpdateHp(BattleEvent battleEvent)
    {

        turnBattleInfo_.hp_ += battleEvent.GetHpHurt();

        turnBattleInfo_.hp_ = Mathf.Max(turnBattleInfo_.hp_, 0);
        turnBattleInfo_.hp_ = Mathf.Min(turnBattleInfo_.hp_, turnBattleInfo_.hpMax_);

        if (SystemConstant.DEVELOP_MODE)
        {
            Debug.Log("hp cut down is " + battleEvent.GetHpHurt());
        }
        SetHpProgress();

        StartCoroutine(AssignDelayHpProgress());
    }

    /// <summary>
    /// Each HP update starts its own coroutine, and each one sets the target from the HP at the
    /// moment its wait ends.
    /// </summary>
    public IEnumerator AssignDelayHpProgress()
    {
        yield return new WaitForSeconds(delayTime_);
        targetDelayProgress_ = 1f * turnBattleInfo_.hp_ / (1f * turnBattleInfo_.hpMax_);
    }

    /// <summary>
    /// While above the target, the delayed bar drops delaySpeed_ per second, e.g. 0.5 at a delta of
    /// 0.02 gives 0.01 per frame; otherwise it snaps to the target, so HP gains show at once. Local
    /// z is also forced to 0 every frame.
    /// </summary>
    public void Update()
    {
        float val = delayHpProgress_.sliderValue;
        if (val > targetDelayProgress_)
        {
            delayHpProgress_.sliderValue = val - delaySpeed_ * Time.deltaTime;
        }
        else
        {
            delayHpProgress_.sliderValue = targetDelayProgress_;
        }

        Vector3 pos = transform.localPosition;
        pos.z = 0f;
        transform.localPosition = pos;
    }

    /// <summary>
    /// Does nothing while the bar animation is running. Otherwise it plays the close or open
    /// animation, flips the state and saves it for this side.
    /// </summary>
    public void OnShowProp()
    {
        if (btnAnimation_.IsFinish())
        {
            if (isOpen_)
            {
                StartCoroutine(btnAnimation_.PlayAnimation());
            }
            else
            {
                StartCoroutine(btnAnimation_.PlayRevertAnimation());
            }
            isOpen_ = !isOpen_;
            SessionManager.GetInstance().SetBattleInfoOpen(!isDefend_, isOpen_);
            SessionManager.GetInstance().Save();
        }
    }

    /// <summary>
    /// HP at or below zero forces the bar to 0; the label shows hp/hpMax, e.g. 300/1200.
    /// </summary>
    private void SetHpProgress()
    {
        float barVal = 1f * turnBattleInfo_.hp_ / (1f * turnBattleInfo_.hpMax_);
        hpProgress_.sliderValue = turnBattleInfo_.hp_ <= 0 ? 0f : barVal;
        NGUIUtility.SetLabelText(turnBattleInfo_.hp_ + "/" + turnBattleInfo_.hpMax_, hpText_);
    }

    /// <summary>
    /// Offsets are truncated to int for BattleSkillUIContent.Create. The icon is named SKILL_PREFIX
    /// plus index so the info buttons can find it, and is pushed to z -5.
    /// </summary>
    private SkillViewContent BuildSkillIcon(int skillId, int level, GameObject uiObj, GameObject sample, float offsetX, float offsetY, int index)
    {
        SkillViewContent content = new SkillViewContent();
        content.skillId_ = skillId;

        BattleSkillUIContent skillUIContent = BattleSkillUIContent.Create(uiObj, sample, gameObject, (int)offsetX, (int)offsetY, skillId, level);

        content.object_ = skillUIContent.gameObject;
        content.object_.name = SKILL_PREFIX + index;
        content.level_ = level;

        Vector3 pos = content.object_.transform.localPosition;
        pos.z = -5f;
        content.object_.transform.localPosition = pos;

        return content;
    }

    /// <summary>
    /// Enables or disables every tween under the icon. On disable it sets each widget of the icon's
    /// UIPanel back to alpha 1, so the icon root must carry a UIPanel.
    /// </summary>
    private void SkillActive(SkillViewContent skillViewContent, bool isEnable)
    {
        GameObject skillObj = skillViewContent.object_;

        UITweener[] tweens = skillObj.transform.GetComponentsInChildren<UITweener>();

        foreach (UITweener tween in tweens)
        {
            tween.enabled = isEnable;
        }

        if (!isEnable)
        {
            UIPanel panel = skillObj.transform.GetComponent<UIPanel>();
            for (int i = 0; i < panel.widgets.size; i++)
            {
                UIWidget widget = panel.widgets[i];
                widget.alpha = 1f;
            }
        }
    }

    private SkillViewContent GetSkillContent(int skillId)
    {
        return GetViewContent(skillId, skillViewContents_);
    }

    private SkillViewContent GetBuffContent(int skillId)
    {
        return GetViewContent(skillId, buffViewContents_);
    }

    /// <summary>
    /// Linear search that returns the first match or null; contents must be non-null, so StartGame
    /// has to run before any event lookup.
    /// </summary>
    private SkillViewContent GetViewContent(int skillId, SkillViewContent[] contents)
    {
        for (int i = 0; i < contents.Length; i++)
        {
            if (contents[i].skillId_ == skillId)
            {
                return contents[i];
            }
        }
        return null;
    }

    private void AddTurnCount()
    {
        myTurnCount_++;
        NGUIUtility.SetLabelText(myTurnCount_.ToString(), turnsText_);
    }

    /// <summary>
    /// Destroys every buff icon and builds one for each id in buffSet_, in the set's enumeration
    /// order. In the last argument, index++ runs after buffInterval_ * index is computed, so the
    /// first buff sits at offset 0 and the next at one buffInterval_.
    /// </summary>
    private void RefreshBuffs()
    {
        if (buffViewContents_ != null)
        {
            foreach (SkillViewContent skillContent in buffViewContents_)
            {
                Destroy(skillContent.object_);
            }
        }

        buffViewContents_ = new SkillViewContent[buffSet_.Count];
        int index = 0;
        foreach (int eachBuffId in buffSet_)
        {
            // Id 22 takes the higher of this side's and the enemy's skill level; other ids take
            // this side's level first.
            if (eachBuffId == 22)
            {
                buffViewContents_[index] = BuildSkillIcon(eachBuffId, GetSkillHighLevel(eachBuffId), buffPreObj_, buffSample1_, buffInterval_ * index, 0, index++);
            }
            else
            {
                buffViewContents_[index] = BuildSkillIcon(eachBuffId, GetSkillBuffLevel(eachBuffId), buffPreObj_, buffSample1_, buffInterval_ * index, 0, index++);
            }
        }
    }

    /// <summary>
    /// Public so the opposing panel can read this side's skill levels; returns null before
    /// StartGame or when no skill matches.
    /// </summary>
    public SkillViewContent FindSkillViewContent(int skillId)
    {
        if (skillViewContents_ == null)
        {
            return null;
        }

        foreach(SkillViewContent content in skillViewContents_)
        {
            if (content.skillId_ == skillId)
            {
                return content;
            }
        }

        return null;
    }

    /// <summary>
    /// Prefers this side's skill level, then the enemy panel's, then 1. Example: a buff missing
    /// from our skills but at level 3 among the enemy's gets level 3.
    /// </summary>
    private int GetSkillBuffLevel(int buff)
    {
        SkillViewContent myContent = FindSkillViewContent(buff);
        if (myContent != null)
        {
            return myContent.level_;
        }

        BattleInfoPerformer enemy = BattleManager.GetInstance().GetInfoPerformer(!isDefend_);
        if (enemy == null)
        {
            return 1;
        }
        SkillViewContent enemyContent = enemy.FindSkillViewContent(buff);
        if (enemyContent != null)
        {
            return enemyContent.level_;
        }

        return 1;
    }

    private int GetSkillLevel(int buff)
    {
        SkillViewContent myContent = FindSkillViewContent(buff);
        if (myContent != null)
        {
            return myContent.level_;
        }

        return 1;
    }

    /// <summary>
    /// The enemy is the panel that GetInfoPerformer returns for the opposite side flag; a missing
    /// panel or skill yields 1.
    /// </summary>
    private int GetEnemySkillLevel(int buff)
    {
        BattleInfoPerformer enemy = BattleManager.GetInstance().GetInfoPerformer(!isDefend_);
        if (enemy == null)
        {
            return 1;
        }
        SkillViewContent enemyContent = enemy.FindSkillViewContent(buff);
        if (enemyContent != null)
        {
            return enemyContent.level_;
        }

        return 1;
    }

    /// <summary>
    /// With isRevert_ set, the shown side and the logical side swap, so a defend panel counts as
    /// attacker.
    /// </summary>
    private bool IsLogicDefend()
    {
        bool isRevert = BattleManager.GetInstance().GetBattleParams().isRevert_;
        return isRevert ? !isDefend_ : isDefend_;
    }


    /// <summary>
    /// Example: own level 2 and enemy level 4 give 4; an id absent on both sides gives 1.
    /// </summary>
    private int GetSkillHighLevel(int buff)
    {
        int level = Mathf.Max(GetSkillLevel(buff), GetEnemySkillLevel(buff));
        return level;
    }
}

/*
 * Drives a pet page that shows or hides itself on page-open events, tracks the scroller's focused
 * item in curParam and curType, and wires buttons to hatch, free, upgrade and scroll. Button
 * handlers only check the focused item and ask PetManager for a request. Results come back as
 * notification events, whose handlers update curParam and curType and redraw. UpdatePetDesc
 * rebuilds the skill icons from the cached pet, and isUpgrade makes the first redraw after an
 * upgrade animate the stat gain. UpdateFoodDesc refreshes the three food counters.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class UIPetPageController : MonoBehaviour {

    private const string strUIName = "PET_PAGE";

    private const string openPageEvent = "OPEN_PAGE_EVENT";

    /// <summary>
    /// These ids are turned into event names with ToString, so hatch success is listened for under
    /// the name "23400".
    /// </summary>
    private const short notiIdPetHatchSucc = 23400;
    private const short notiIdPetUpgradeSucc = 23402;
    private const short notiIdPetFreeSucc = 23403;

    //按钮
    public GameObject btnHatchPet;
    public GameObject btnFreePet;
    public GameObject btnUpgrade;

    public GameObject btnLeft;
    public GameObject btnRight;

    //文本
    public UILabel labFightScene;
    public UILabel labPetType;
    public UILabel labFood1;
    public UILabel labFood2;
    public UILabel labFood3;
    public UILabel labBtnName;
    public UILabel labContainerDesc;

    public LanguagePetTextPair levelUpText;
    public LanguagePetTextPair petAttrText;
    public LanguagePetTextPair petStoreFoodText;
    public LanguagePetTextPair petTypeText;
    public LanguagePetTextPair petFightSceneText;

    //技能
    public GameObject skillPrefab;
    public GameObject grid;

    //滚动器
    public UIPetScroller scroller;

    //飞船
    public SuitShipRotate shipRotate;

    //当前type
    private UIPetScroller.ItemType curType;

    //当前param
    private string curParam = string.Empty;

    //已刷新技能图标集
    private List<GameObject> skillList = new List<GameObject>();

    /// <summary>
    /// Set only by OnUpgradeSuccessEventHandler and cleared at the end of UpdatePetDesc, so only
    /// the redraw right after an upgrade plays the number animation.
    /// </summary>
    private bool isUpgrade = false;

    void Awake()
    {
        NGUITools.FindCameraForLayer(LayerMask.NameToLayer("gui"));

        // Each notification listener added in Awake is removed in OnDestroy with the same name and
        // type arguments.
        EventNotificationCenter.GetInstance().AddListener<string>(openPageEvent, OnOpenEventHandler);

        //焦点事件
        UIPetScroller.onFocusEventHandler += delegate(GameObject go, UIPetScroller.ItemType type)
        {
            
            // A null object means nothing is focused. The page then resets to ItemType.None, the
            // button shows the free text, and UpdatePetDesc shows the empty pet labels.
            if(go)
            {
                //容错宠物，前期无技能
                if (go.name.Contains("2001_"))
                {
                    // Names containing "2001_" or "2002_" collapse to the bare id, so an object
                    // named "2001_a" gives curParam "2001". Any other name is used whole as the
                    // cache key.
                    curParam = "2001";
                }
                else if (go.name.Contains("2002_"))
                {
                    curParam = "2002";
                }
                else
                {
                    curParam = go.name;
                }
                

                curType = type;
            }
            else
            {
                curParam = string.Empty;
                curType = UIPetScroller.ItemType.None;
            }

            Debug.Log("刷新说明面板信息curParam ==" + curParam);

            // Only eggs get the hatch label. Every other type, None included, shows the free
            // label.
            if(curType == UIPetScroller.ItemType.Egg)
            {
                labBtnName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_hatch.ToString());
            }
            else
            {
                labBtnName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_free.ToString());
            }

            UpdatePetDesc();
        };

        //舍弃
        UIEventListener.Get(btnFreePet).onClick += (GameObject go) =>
        {
            // Freeing is ignored when nothing is focused, when an egg is focused, or while the
            // scroller is animating.
            if (string.IsNullOrEmpty(curParam) || curType == UIPetScroller.ItemType.Egg || scroller.isMoving) return;

            ConfirmDlg dlg = ConfirmDlg.CreateConfirm(delegate(GameObject sender)
                {
                    PetConfig conf;
                    // Quality 3 pets need a second confirmation before the free request is sent.
                    // Other qualities send it straight after the first dialog. If the pet's PetID
                    // has no config entry, nothing is sent.
                    if(PetManager.Instance.PetConfigTable.TryGetValue(PetManager.Instance.PetsCache[curParam].PetID,out conf))
                    {
                        if(conf.Quality == 3)
                        {
                            UIAuthConfirmController ctrl = UIAuthConfirmController.CreateWithText(
                            delegate(GameObject sender2)
                            {
                                PetManager.Instance.PullFreePetInfo(curParam);
                            },
                            delegate(GameObject sender3)
                            {

                            },string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_is_free_high_pet.ToString()), conf.Quality));
                            // The second dialog gets final depth -750, while the first dialog gets
                            // -700.
                            ctrl.SetFinalDepth(-750);
                            ctrl.SetIsHideMaskLayer(false);
                        }
                        else
                        {
                            PetManager.Instance.PullFreePetInfo(curParam);
                        }
                        
                    }
                },delegate(GameObject sender) {

                },LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_is_free_pet.ToString()),true);
            dlg.SetFinalDepth(-700);
            dlg.SetIsHideMaskLayer(false);
        };

        // The free result arrives as notification 23403 carrying a string id.
        EventNotificationCenter.GetInstance().AddListener<string>(notiIdPetFreeSucc.ToString(),OnFreeSuccessEventHandler);

        //培养
        UIEventListener.Get(btnUpgrade).onClick += (GameObject go) =>
        {
            // The egg check runs before the empty and moving checks, so an egg shows the tip even
            // while the scroller moves.
            if(curType == UIPetScroller.ItemType.Egg)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_cant_upgrade.ToString()));
                return;
            }

            if (string.IsNullOrEmpty(curParam) || scroller.isMoving) return;

            PetInfo info = null;

            if(PetManager.Instance.PetsCache.TryGetValue(curParam,out info))
            {
                // Level 10 and above counts as the maximum and only shows a tip. A pet missing
                // from the cache still has its request sent.
                if(info.Lv >= 10)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_max_lv.ToString()));
                    return;
                }
            }
            PetManager.Instance.PullUpgradePetInfo(curParam);
        };

        EventNotificationCenter.GetInstance().AddListener(notiIdPetUpgradeSucc.ToString(), OnUpgradeSuccessEventHandler);

        //孵化
        UIEventListener.Get(btnHatchPet).onClick += (GameObject go) =>
        {
            if(string.IsNullOrEmpty(curParam) || curType != UIPetScroller.ItemType.Egg || scroller.isMoving) return;

            // Hatching is blocked once the cache count reaches MaxCountOfPet. For example, with a
            // maximum of 5 and 5 pets cached, only the tip appears.
            if (PetManager.Instance.PetsCache.Count >= GlobalConfigManager.MaxCountOfPet)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_has_max_pet.ToString()));
                return;
            }
            
            // curParam must be a numeric id here, since int.Parse throws FormatException
            // otherwise.
            PetManager.Instance.PullHatchPetInfo(int.Parse(curParam));
        };

        EventNotificationCenter.GetInstance().AddListener<string, JsonValue> (notiIdPetHatchSucc.ToString(), OnHatchSuccessEventHandler);

        //左右切换
        UIEventListener.Get(btnLeft).onClick += (GameObject go) =>
        {
            if (scroller.isMoving) return;

            // The left button loops with Arrangement.Right and the right button with
            // Arrangement.Left. Both are ignored while the scroller is moving.
            scroller.Loop(UIPetScroller.Arrangement.Right);
        };

        UIEventListener.Get(btnRight).onClick += (GameObject go) =>
        {
            if (scroller.isMoving) return;

            scroller.Loop(UIPetScroller.Arrangement.Left);
        };

        InitUI();
    }

    //释放时
    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<string>(openPageEvent, OnOpenEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<string, JsonValue>(notiIdPetHatchSucc.ToString(), OnHatchSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(notiIdPetUpgradeSucc.ToString(), OnUpgradeSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<string>(notiIdPetFreeSucc.ToString(), OnFreeSuccessEventHandler);
    }

    /// <summary>
    /// Any page-open event for a name other than PET_PAGE hides this page.
    /// </summary>
    void OnOpenEventHandler(string pageName)
    {
        if (pageName != strUIName)
        {
            this.HideUI();
            return;
        }

        this.ShowUI();
    }

    private void InitUI()
    {
        // Sets the state shown before any focus event arrives: the hatch label, pet_null in both
        // info labels, and the food counts.
        scroller.SetCache();

        levelUpText.Refresh();
        petAttrText.Refresh();
        petStoreFoodText.Refresh();
        petTypeText.Refresh();
        petFightSceneText.Refresh();

        labBtnName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_hatch.ToString());
        labPetType.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
        labFightScene.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
        UpdateFoodDesc();
    }

    private void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    private void ShowUI()
    {
        Debug.Log("show PET_PAGE");
        this.gameObject.SetActive(true);
        UIPanel panel = this.GetComponent<UIPanel>();
        if (panel != null)
        {
            // Alpha is reset to 0 and then tweened by HOTween to 1 over one second, so each show
            // fades in. Both panels are then refreshed.
            panel.alpha = 0f;
            HOTween.To(panel, 1, new TweenParms().Prop("alpha", 1)).Play();
        }
        UpdateFoodDesc();
        UpdatePetDesc();
    }

    private void OnFreeSuccessEventHandler(string id)
    {
        // When the last pet is gone, the icons are cleared and curParam is emptied, so
        // UpdatePetDesc falls to its empty branch. curType stays as it was. If other pets remain,
        // curParam is left unchanged here.
        if(PetManager.Instance.PetsCache.Count == 0)
        {
            foreach (GameObject go in skillList)
            {
                Destroy(go);
            }
            skillList.Clear();
            curParam = string.Empty;
            labPetType.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
            labFightScene.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
        }

        UpdateFoodDesc();
        UpdatePetDesc();
    }
    //孵化完成事件处理
    private void OnHatchSuccessEventHandler(string id, JsonValue jsonData)
    {
        // An empty id puts the focus back on an egg with no parameter. Otherwise the hatched id
        // becomes the focused Pet. In both cases the button is then set to the free label.
        if(string.IsNullOrEmpty(id))
        {
            curParam = string.Empty;
            curType = UIPetScroller.ItemType.Egg;
        }
        else
        {
            curParam = id;
            curType = UIPetScroller.ItemType.Pet;
        }

        UpdateFoodDesc();
        UpdatePetDesc();

        labBtnName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_free.ToString());
    }

    private void OnUpgradeSuccessEventHandler()
    {
        // Must be set before UpdatePetDesc, because that call reads the flag and then clears it.
        isUpgrade = true;
        UpdatePetDesc();
    }

    //刷新我的零食
    private void UpdateFoodDesc()
    {
        KnapsackItem food = KnapsackManager.GetInstance().Get(KnapsackType.PetFood);
        KnapsackItem gemfood = KnapsackManager.GetInstance().Get(KnapsackType.PetGemFood);
        KnapsackItem advancedfood = KnapsackManager.GetInstance().Get(KnapsackType.PetAdvancedFood);

        // A food type missing from the knapsack leaves its label blank instead of showing "x0".
        labFood1.text = string.Empty;
        labFood2.text = string.Empty;
        labFood3.text = string.Empty;

        if (food != null)
        {
            labFood1.text = "x" + food.GetNum();
        }

        if (gemfood != null)
        {
            labFood2.text = "x" + gemfood.GetNum();
        }

        if (advancedfood != null)
        {
            labFood3.text = "x" + advancedfood.GetNum();
        }
    }

    //刷新我的宠物
    private void UpdatePetDesc()
    {
        // Fills the container text with the cached pet count as the first argument and
        // MaxCountOfPet as the second.
        labContainerDesc.text = string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_container_desc.ToString()),PetManager.Instance.PetsCache.Count,GlobalConfigManager.MaxCountOfPet);

        //恢复默认状态
        foreach (GameObject go in skillList)
        {
            // Old icons are destroyed before the rebuild, so repeated calls do not stack duplicate
            // skill entries.
            Destroy(go);
        }

        skillList.Clear();

        UIGrid g = grid.GetComponent<UIGrid>();
        g.repositionNow = true;

        if(curType == UIPetScroller.ItemType.Pet && !string.IsNullOrEmpty(curParam))
        {
            //查实体
            PetInfo info = null;

            // If curParam is not cached, the method returns after clearing the icons. The type
            // labels keep their old text, and isUpgrade is not reset on this path.
            if(!PetManager.Instance.PetsCache.TryGetValue(curParam,out info))
            {
                return;
            }

            int petID = info.PetID;

            //查宠物配置
            PetConfig conf = PetManager.Instance.PetConfigTable[petID];

           
            // Fetches the level configs for the current level and the one below at the pet's
            // quality. A null preLvConfig makes the previous value fall back to the bare PropNum.
            PetLvConfig lvConfig = PetManager.Instance.GetLvConfig(info.Lv, conf.Quality);
            PetLvConfig preLvConfig = PetManager.Instance.GetLvConfig(info.Lv - 1, conf.Quality);

            if(conf != null)
            {
                labPetType.text = LanguageManager.GetInstance().GetText(PetManager.Instance.PetTypeDesc[conf.PetType]);
                labFightScene.text = conf.PetEnvironmentDesc;

                //拉技能List
                List<PetSkillInfo> temp = info.SkillList;

                foreach (PetSkillInfo psInfo in temp)
                {
                    PetSkillConfig skillConf = null;
                    // Skills with no config entry are skipped, so the icon count can be lower than
                    // the size of SkillList.
                    if (!PetManager.Instance.PetSkillConfigTable.TryGetValue(psInfo.SkillID, out skillConf))
                    {
                        continue;
                    }

                    int iconID = skillConf.SkillIconID;
                    string propName = LanguageManager.GetInstance().GetText(skillConf.SkillName);

                    //拉技能prefab
                    GameObject prefab = NGUITools.AddChild(grid, skillPrefab);
                    // Each icon is a fresh child of grid built from skillPrefab, and it is
                    // activated explicitly.
                    prefab.SetActive(true);

                    CurrencyAnimEffect animEffect = prefab.GetComponent<CurrencyAnimEffect>();

                    Transform icon1 = prefab.transform.Find("Icon");
                    Transform skillDesc = prefab.transform.Find("SkillDesc");

                    UISprite iconSprite = icon1.gameObject.GetComponent<UISprite>();
                    iconSprite.spriteName = iconID.ToString();
                    // The icon's starting scale is stored on the effect for its animation.
                    animEffect.SetOriginScale(iconSprite.gameObject.transform.localScale);

                    UILabel skillLabel = skillDesc.gameObject.GetComponent<UILabel>();
                    //设置技能
                    int num = (int)(psInfo.PropNum* (1000 + lvConfig.Percent) * 0.001);
                    int preNum = psInfo.PropNum;
                    if (preLvConfig!=null)
                    {
                        // With a previous Percent of 100, preNum is 220. After an upgrade the
                        // effect then animates from 220 by a gain of 10.
                        preNum = (int)(psInfo.PropNum * (1000 + preLvConfig.Percent) * 0.001);
                    }
                    if (null!= animEffect)
                    {
                        animEffect.prefix = propName + "+";
                    }
                    if (this.isUpgrade)
                    {
                        animEffect.Play(preNum, num - preNum);
                    }
                    // The label always ends at the final value, whether or not the animation
                    // plays.
                    skillLabel.text = propName + "+" + num;
                    //存到缓存的列表中
                    skillList.Add(prefab);
                }
            }

            // Repositions again after the children are added, so the grid lays out the new icons.
            g.repositionNow = true;
        }
        else
        {
            labPetType.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
            labFightScene.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_null.ToString());
        }
        // Cleared so that later redraws, such as those on focus changes, show plain values without
        // the animation.
        isUpgrade = false;

    }
}

/*
 * Drives the panel that opens for a business cabin. It shows hourly output, the cabin's first
 * military bonus, an icon and a description, and it routes the extra button to that cabin type's
 * feature page. Create loads the prefab and calls Init, which locks entry when the player's level
 * is below the cabin's required level. The feature mapping keys on the model object name. Some
 * names depend on the client cut version or on holdings such as warships, pet eggs or sailors;
 * when a check fails, the button shows a tip instead of opening a page. RefreshUI redraws the
 * level figures and the extra info.
 */
using UnityEngine;
using MiniJson;
using System;

public class BusinessCabinController : WorkCabinController
{
    public Transform cabinAdditionLabelTrans;
    public Transform cabinAdditionTrans;
    public Transform speedTrans;
    public Transform unitTrans;

    public Transform sailorAdditionLabelTrans;
    public Transform sailorAdditionTrans;
    public Transform sailorSpeedTrans;
    public Transform unit2Trans;
    public Transform extraBtnTrans_;
    public Transform descLabelTrans_;
    public Transform iconTrans_;
    public UILabel noPermissionLabel_;
    public GameObject enterObj_;
    public BoxCollider enterCollider_;

    /// <summary>
    /// This Resources path is loaded and instantiated on every Create.
    /// </summary>
    private static string GUI_PATH = "GUI/Cabin/BusinessCabinPanel";
    /// <summary>
    /// ToHour multiplies by this value to turn the per-unit rates from GetBusinessProps into
    /// per-hour label values.
    /// </summary>
    private static int HOUR_MUL = 6;
    /// <summary>
    /// This message is sent with DontRequireReceiver, so a prefab with no handler still works.
    /// </summary>
    private static string WIDGET_HELPER_FUNCTION = "RecieveWidgetHelperKey";

    /// <summary>
    /// Each call builds a new panel instance and initialises it for the given cabin.
    /// </summary>
    public static BusinessCabinController Create(CabinBehavior activeCabin)
    {
        GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        BusinessCabinController control = prefab.GetComponent<BusinessCabinController>();
        control.Init(activeCabin);
        return control;
    }

    public override void Init(CabinBehavior activeCabin)
    {
        base.Init(activeCabin);

        CabinNamesConfig cabinNameConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinInfo_.GetCabinNameId());
        // The cabin name id goes to any component on the panel that handles this message.
        gameObject.SendMessage(WIDGET_HELPER_FUNCTION, cabinInfo_.GetCabinNameId(), SendMessageOptions.DontRequireReceiver);

        // When the player is below the configured level, the lock label text is set and entry is
        // disabled. Whether the label is visible depends on the model name.
        if (PlayerInfo.GetInstance().GetLevel() < cabinNameConfig.level_)
        {
            string objName = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
            // The format receives the required level and the localised function name, in that
            // order.
            string levelValue = string.Format(LanguageManager.GetInstance().GetText("dialog_cabin_no_enough_level"), 
                                    cabinNameConfig.level_,
                                    LanguageManager.GetInstance().GetText(cabinNameConfig.functionLocalName_));
            noPermissionLabel_.text = levelValue;
            // For these named models, the lock label is shown only when the client cut version
            // reaches the listed version constant. Below it, the cabin stays locked but shows no
            // label. Any other model always shows the label.
            if (objName == "Maze")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else if (objName == "Metall")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else if (objName == "Budo")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else if (objName == "Artifact")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_23)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else if (objName == "Divine")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else if (objName == "EndlessSea")
            {
                if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
                {
                    noPermissionLabel_.gameObject.SetActive(false);
                }
                else
                {
                    noPermissionLabel_.gameObject.SetActive(true);
                }
            }
            else
            {
                noPermissionLabel_.gameObject.SetActive(true);
            }
            
            // Destroying the collider, as well as hiding the enter object, stops taps from
            // reaching the entry while locked. The field is set to null so the check does not try
            // to destroy it twice.
            enterObj_.SetActive(false);
            if (enterCollider_ != null)
            {
                Destroy(enterCollider_);
                enterCollider_ = null;
            }
        }
        else
        {
            // With enough level, the entry is shown and the lock label hidden.
            enterObj_.SetActive(true);
            noPermissionLabel_.gameObject.SetActive(false);
        }

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unitTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_per_hour"), unit2Trans);
    }

    /// <summary>
    /// GetBusinessProps returns x as the cabin's rate and y as the sailor addition. Both go through
    /// ToHour; for example, x = 50 gives a label of 300.
    /// </summary>
    void ShowCurrentLevel()
    {
        Vector2 props = CabinManager.GetInstance().GetBusinessProps(cabinInfo_, cabinInfo_.GetLevel());
        NGUIUtility.SetLabelText(ToHour((int)props.x).ToString(), speedTrans);
        string text = string.Format(ADD_VALUE_FORMAT, ToHour((int)props.y));
        NGUIUtility.SetLabelText(text, sailorSpeedTrans);


        // Only the first military bonus is shown. The cabin row uses its value and the sailor row
        // its additional value, so the array must be non-empty.
        BattlePropInfo[] bonuses = CabinManager.GetInstance().GetMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
        BattlePropInfo cabinProp = bonuses[0];
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, cabinProp.GetPropTypeText()), cabinAdditionLabelTrans);
        NGUIUtility.SetLabelText(cabinProp.GetValue().ToString(), cabinAdditionTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, cabinProp.GetPropTypeText()), sailorAdditionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, cabinProp.GetAdditionalValue()), sailorAdditionTrans);
    }

    /// <summary>
    /// The base refresh runs first, then the level figures and the icon with description are
    /// redrawn.
    /// </summary>
    public override void RefreshUI()
    {
        base.RefreshUI();
        ShowCurrentLevel();
        ShowExtraInfo();
    }

    public void ShowExtraInfo()
    {
        SetCabinIcon(iconTrans_, cabinInfo_);
        string extraInfo = cabinInfo_.GetCabinDesc();
        NGUIUtility.SetLabelText(extraInfo, descLabelTrans_);
    }

    /// <summary>
    /// The sprite name comes from the model object's name. When the factory has no model for this
    /// name id, the default state model of the cabin type is loaded from Resources instead. If the
    /// atlas has no sprite by that name, the sprite named default is used. Returns null only when
    /// cabinInfo is null.
    /// </summary>
    public UISprite SetCabinIcon(Transform parent, CabinInfo cabinInfo)
    {
        if (cabinInfo == null)
        {
            return null;
        }

        int cabinId = cabinInfo.GetCabinNameId();
        GameObject modelObject = CabinFactory.GetInstance().GetModelObject(cabinId);
        if (modelObject == null)
        {
            CabinStateObject stateObj = CabinFactory.GetInstance().GetStateModels(cabinInfo.GetCabinType());
            modelObject = (GameObject)Resources.Load(stateObj.default_.modelPath);
        }
        string spriteName = modelObject.name;
        UIAtlas.Sprite sprite = null;
        UISprite widget = parent.GetComponent<UISprite>();
        UIAtlas atlas = widget.atlas;
        sprite = atlas.GetSprite(spriteName);
        if (sprite == null)
        {
            spriteName = "default";
            sprite = atlas.GetSprite(spriteName);
        }
        widget.spriteName = spriteName;
        // After the name is set, the sprite is refreshed and resized to its native pixel size.
        widget.GetAtlasSprite();
        widget.MakePixelPerfect();
        return widget;
    }

    /// <summary>
    /// Each recognised model name sets a page id and, for most, a page sound. Any name not listed,
    /// or a version-gated name on a client below its version constant, leaves panelId at -1. That
    /// path shows the developing tip instead of opening a page.
    /// </summary>
    public void OnExtra()
    {
        String modelObjectName = CabinFactory.GetInstance().GetModelObjectName( this.cabinInfo_.GetCabinNameId() );
        int panelId = -1;

        Debug.Log("[BusinessCabinController] Cabin ID : " + modelObjectName);

        if (modelObjectName == "Bar")
        {
            panelId = 21000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageBar);
        }
        else if (modelObjectName == "Jail")
        {
            panelId = 20000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PagePrison);
        }
        else if (modelObjectName == "Tailor")
        {
            panelId = 80000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageTailor);
        }
        else if (modelObjectName == "Club")
        {
            panelId = 23000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Library")
        {
            panelId = 24000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
        }
        else if (modelObjectName == "Fish")
        {
            panelId = 100000;
        }
        else if (modelObjectName == "Smithy")
        {
            panelId = 120000;
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageEquip);
        }
        else if (modelObjectName == "Cheese")
        {
            panelId = 130000;
        }
        else if (modelObjectName == "Casino")
        {
            panelId = 140000;
        }
        else if (modelObjectName == "Convoy")
        {
            // Convoy needs at least one warship. Otherwise a tip is shown and the method returns
            // without the developing message.
            if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
                return;
            }
            panelId = 150000;
        }
        else if (modelObjectName == "Pet")
        {
            KnapsackItem eggKnap =  KnapsackManager.GetInstance().Get(KnapsackType.PetEgg);
            KnapsackItem advEggKnap = KnapsackManager.GetInstance().Get(KnapsackType.AdvancedPetEgg);

            // Pet opens if the player has any egg of either kind or any cached pet. For example, 0
            // eggs, 0 advanced eggs and 0 pets gives 0, which is refused.
            if (eggKnap.GetNum() + advEggKnap.GetNum() + PetManager.Instance.PetsCache.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("pet_is_empty"));
                return;
            }
            panelId = 160000;
        }
        else if (modelObjectName == "Maze")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                // Maze needs at least one sailor on the current ship.
                bool mazeIsEmpty = (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0);
                if (mazeIsEmpty)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText
                        (LanguageMazeKey.maze_empty_sailor.ToString()));
                    return;
                }
                panelId = 180000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        else if (modelObjectName == "Divine")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                panelId = 170000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        else if (modelObjectName == "Metall")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                panelId = 190000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        else if (modelObjectName == "Budo")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_21)
            {
                panelId = 320000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        else if (modelObjectName == "Artifact")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
            {
                panelId = 330000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        else if (modelObjectName == "EndlessSea")
        {
            if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
            {
                panelId = 31000;
            }
            else
            {
                Debug.Log("[BusinessCabinController]Version to low");
            }
        }
        // Before the page opens, SetNoPermitAnim(true) and EndWithMask close this panel.
        if (panelId > 0)
        {
            SetNoPermitAnim(true);
            EndWithMask();
            NavigatorManager.GetInstance().OpenPage(panelId); 
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing"));
        }
    }

    private int ToHour(int val)
    {
        return (val * HOUR_MUL);
    }
}

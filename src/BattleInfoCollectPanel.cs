/*
 * Builds the panel that breaks the player's battle attributes down by source. On Awake it
 * refreshes the localized header labels and asks PlayerManager for one BattleInfo per source. Each
 * BattleInfo is wrapped in a BattleInfoCollectType with a language key, and one
 * BattleInfoCollectItem row is created per entry in the grid, in list order. The total row comes
 * first and is colored. The society-skill row is derived as what remains of the total after the
 * value, ship-rate and boss-sailor parts are taken out. Closing goes through the UIRootComponent
 * that the attribute requires on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class BattleInfoCollectPanel : MonoBehaviour
{
    public GameObject preItem;
    public UIGrid container;

    public LanguageTitlesTextPair panelNameLabel;

    public LanguageBasicTextPair nameIntroLabel;
    public LanguagePropTextPair hpIntroLabel;
    public LanguagePropTextPair attackIntroLabel;
    public LanguagePropTextPair armorIntroLabel;
    public LanguagePropTextPair motionIntroLabel;
    public LanguagePropTextPair hitIntroLabel;
    public LanguagePropTextPair dodgeIntroLabel;
    public LanguagePropTextPair criticalIntroLabel;
    public LanguagePropTextPair tenacityIntroLabel;

    private UIRootComponent root_;

    /// <summary>
    /// The rows are built before root_ is looked up, so ReGUI and AddItems must not use root_.
    /// </summary>
    private void Awake()
    {
        ReGUI();
        AddItems();
        root_ = gameObject.GetComponent<UIRootComponent>();
        root_.SetFinalDepth(-500f);
        root_.SetIsHideMaskLayer(false);
    }

    private void AddItems()
    {
        // 添加各种属性信息
        List<BattleInfoCollectType> items = new List<BattleInfoCollectType>();

        BattleInfo totalInfo = PlayerManager.GetInstance().GetBattleInfo();
        BattleInfo valueInfo = PlayerManager.GetInstance().GetValueBattleInfo();
        BattleInfo shipRateInfo = PlayerManager.GetInstance().GetShipRateBattleInfo(valueInfo);
        BattleInfo bossSailorInfo = PlayerManager.GetInstance().GetBossSailorBattleInfo(valueInfo);
        // The society-skill share is derived, not queried. Starting from a clone of the total, it
        // subtracts the value, boss-sailor and ship-rate infos in turn. For example, hp values of
        // 1000 total, 700 value, 50 boss-sailor and 100 ship-rate leave 150 for this row. The
        // ship-rate and boss-sailor infos are both computed from valueInfo.
        BattleInfo socStyInfo = ((totalInfo.Clone().Sub(valueInfo)).Sub(bossSailorInfo)).Sub(shipRateInfo);

        BattleInfoCollectType type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_total_intro.ToString(),
            totalInfo,
            false);
        // Only the total row gets the highlight color. Every row here is built with the rate flag
        // off, so all values show as whole numbers.
        type.SetIsSpecailColor(true);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_base_intro.ToString(),
            PlayerManager.GetInstance().GetBasicBattleInfo(),
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_cabin_intro.ToString(),
            PlayerManager.GetInstance().GetCabinBattleInfo(),
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_sailor_ability_intro.ToString(),
            PlayerManager.GetInstance().GetSailorBattleInfo(),
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_sailor_train_intro.ToString(),
            PlayerManager.GetInstance().GetSailorTrainBattleInfo(),
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_spar_intro.ToString(),
            PlayerManager.GetInstance().GetCrystalBattleInfo(),
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_equip_intro.ToString(),
            PlayerManager.GetInstance().GetArmamentBattleInfo(),
            false);
        items.Add(type);

        // The ship row's source depends on the selected ship. A warship shows its own value info;
        // otherwise the row shows the ship-rate info that was also subtracted for the
        // society-skill row.
        if (WarShipManager.GetInstance().GetSelectedShipInfo().IsWarShip())
        {
            type = new BattleInfoCollectType(
                LanguageBasicKey.battle_info_warship_intro.ToString(),
                PlayerManager.GetInstance().GetShipValueBattleInfo(),
                false);
        }
        else
        {
            type = new BattleInfoCollectType(
                LanguageBasicKey.battle_info_warship_intro.ToString(),
                shipRateInfo,
                false);
        }
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_sailor_token_intro.ToString(),
            bossSailorInfo,
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_society_skill_intro.ToString(),
            socStyInfo,
            false);
        items.Add(type);

        type = new BattleInfoCollectType(
            LanguageBasicKey.battle_info_pet_intro.ToString(),
            PlayerManager.GetInstance().GetPetsBattleInfo(),
            false);
        items.Add(type);

        // The artifact and divine rows appear only when the session's cut version reaches the
        // matching version constant. Each check stands alone.
        if(SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
        {
            type = new BattleInfoCollectType(
                LanguageBasicKey.battle_info_artifact_intro.ToString(),
                PlayerManager.GetInstance().GetArtifactsBattleInfo(),
                false);
            items.Add(type);
        }

        if(SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
        {
            type = new BattleInfoCollectType(
                LanguageBasicKey.battle_info_divine_intro.ToString(),
                PlayerManager.GetInstance().GetDivineBattleInfo(),
                false);
            items.Add(type);
        }

        // The grid children are created in list order, and this order sets the order of the rows.
        foreach (BattleInfoCollectType i in items)
        {
            BattleInfoCollectItem.Create(preItem, container.gameObject, i);
        }
    }

    /// <summary>
    /// Refreshes the fixed title and column labels, each a language text pair, so they show the
    /// current language.
    /// </summary>
    private void ReGUI()
    {
        panelNameLabel.Refresh();
        nameIntroLabel.Refresh();
        hpIntroLabel.Refresh();
        attackIntroLabel.Refresh();
        armorIntroLabel.Refresh();
        motionIntroLabel.Refresh();
        hitIntroLabel.Refresh();
        dodgeIntroLabel.Refresh();
        criticalIntroLabel.Refresh();
        tenacityIntroLabel.Refresh();
    }

    /// <summary>
    /// Close button handler. It ends the panel through the root component that Awake fetched.
    /// </summary>
    public void OnBtnDown()
    {
        root_.End();
    }
}

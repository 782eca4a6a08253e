/*
 * Fills one sign's stat panel with its name, its astrology name, the player's progress in it, and
 * the attribute bonus its stars grant in total and so far. Refresh reads the player's star id,
 * looks up the sign and the current star, and then writes the labels. The sign of the current star
 * is compared with the shown sign to pick one of three cases. Either the shown sign is current, or
 * it is earlier and fully cleared, or it is later with nothing cleared.
 */
using UnityEngine;

public class DivinePropView : MonoBehaviour {

    private const int NUM = 100;

    private const string colon_ = ":";
    private const string prefix_ = "+";

    public LanguageDivineTextPair astrologyLabel;
    public UILabel astrologyTxt;
    public CurrencyAnimEffect astrologyAnimEffect;

    public LanguageDivineTextPair progressLabel;
    public UILabel progressTxt;
    public CurrencyAnimEffect progressAnimEffect;

    public LanguageDivineTextPair allAttrAddLabel;
    public UILabel allAttrAddTxt;
    public CurrencyAnimEffect allAttrAddAnimEffect;

    public LanguageDivineTextPair attrAddedLabel;
    public UILabel attrAddedTxt;
    public CurrencyAnimEffect attrAddedAnimEffect;

    public UILabel signName;

    private int starId_ = 101;
    private StarConfig star_;
    private SignConfig sign_;

    /// <summary>
    /// Each of the four caption pairs receives the ':' suffix once, before any Refresh.
    /// </summary>
    void Awake() {
        this.astrologyLabel.AddStr(colon_);
        this.progressLabel.AddStr(colon_);
        this.allAttrAddLabel.AddStr(colon_);
        this.attrAddedLabel.AddStr(colon_);
    }

    public void Refresh(int signId) {
        this.starId_ = PlayerInfo.GetInstance().GetStarId();
        this.sign_ = DivineManager.GetInstance().GetSign(signId);
        // GetStar returns null when the stored id has no config; star_ is read only in the
        // current-sign case.
        this.star_ = DivineManager.GetInstance().GetStar(this.starId_);

        RefreshSignName();
        RefreshData();
    }

    private void RefreshSignName() {
        this.signName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(sign_.GetSignId()).ToString());
        this.astrologyTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetAstrologyName(sign_.GetAstrologyId()));
    }

    private void RefreshData() {
        string progressText = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_progress_desc.ToString());

        // In the current sign, the shown count is the current star's index minus one, so an index
        // of 5 shows 4, over the index of the highest star id.
        if (GlobalConfig.CalSignId(starId_) == sign_.GetSignId())
        {
            progressText = string.Format(progressText, GlobalConfig.CalStarIndex(star_.GetStarId()) - 1, GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
        }
        else
        {
            // A later current sign means this sign is passed and shows the full count; an earlier
            // current sign shows 0.
            if (GlobalConfig.CalSignId(starId_) > sign_.GetSignId())
            {
                progressText = string.Format(progressText, GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()), GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
            }
            else
            {
                progressText = string.Format(progressText, 0, GlobalConfig.CalStarIndex(DivineManager.GetInstance().GetEndStarId()));
            }
        }

        progressTxt.text = progressText;


        string reward1 = null;
        string reward2 = null;

        int num1 = 0;
        int num2 = 0;

        int addNum1 = 0;
        int addNum2 = 0;


        // The sign must have stars, since GetStars returns null otherwise. Reward names are
        // overwritten each pass, so the last star's names are shown, while the amounts sum over
        // all the sign's stars.
        foreach (StarConfig item in DivineManager.GetInstance().GetStars(sign_.GetSignId()))
        {
            reward1 = LanguageManager.GetInstance().GetText(item.GetReward1());
            reward2 = LanguageManager.GetInstance().GetText(item.GetReward2());

            num1 += item.GetNum1();
            num2 += item.GetNum2();

            // Gained amounts follow the same three cases: stars below the current one, every star
            // of a passed sign, and none for a later sign.
            if (GlobalConfig.CalSignId(starId_) == sign_.GetSignId())
            {
                if (item.GetStarId() < star_.GetStarId())
                {
                    addNum1 += item.GetNum1();
                    addNum2 += item.GetNum2();
                }
            }
            else
            {
                if (GlobalConfig.CalSignId(starId_) > sign_.GetSignId())
                {
                    addNum1 += item.GetNum1();
                    addNum2 += item.GetNum2();
                }
            }
        }

        string formatStr = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_attr_add.ToString());

        // Total and gained lines share one localized format, filled as name, amount, name, amount.
        string allAttrStr = string.Format(formatStr, reward1, num1, reward2, num2);

        allAttrAddTxt.text = allAttrStr;

        string addedStr = string.Format(formatStr, reward1, addNum1, reward2, addNum2);
        attrAddedTxt.text = addedStr;

    }

}

/*
 * Shows a warship level config as a name-and-level title, eight combat stat labels, a step
 * progress bar and step markers. Refresh with one config shows that config. Refresh with two shows
 * the old config's stats and title with the new config's step progress. AddCurrency animates each
 * stat from the old value by its difference to the new one. Awake appends colons to the captions,
 * resets the values to the prefix and hides all step markers. Awake and both Refresh overloads are
 * virtual for subclasses.
 */
using UnityEngine;

public class WarShipPropView : MonoBehaviour {

    /// <summary>
    /// Put in front of every stat value written to the text labels.
    /// </summary>
    public string prefix = string.Empty;
    public UILabel nameLevelTxt;

    public LanguageWarshipTextPair buildStepLabel;

    public LanguagePropTextPair hpLabel;
    public UILabel hpTxt;
    public CurrencyAnimEffect hpAnimEffect;

    public LanguagePropTextPair attackLabel;
    public UILabel attackTxt;
    public CurrencyAnimEffect attackAnimEffect;

    public LanguagePropTextPair armorLabel;
    public UILabel armorTxt;
    public CurrencyAnimEffect armorAnimEffect;

    public LanguagePropTextPair motionLabel;
    public UILabel motionTxt;
    public CurrencyAnimEffect motionAnimEffect;

    public LanguagePropTextPair hitLabel;
    public UILabel hitTxt;
    public CurrencyAnimEffect hitAnimEffect;

    public LanguagePropTextPair dodgeLabel;
    public UILabel dodgeTxt;
    public CurrencyAnimEffect dodgeAnimEffect;

    public LanguagePropTextPair critLabel;
    public UILabel critTxt;
    public CurrencyAnimEffect critAnimEffect;

    public LanguagePropTextPair tenacityLabel;
    public UILabel tenacityTxt;
    public CurrencyAnimEffect tenacityAnimEffect;
    public UISlider process;

    /// <summary>
    /// Bar fill per step index, so steps 0 to 6 are valid; for example step 3 fills to 0.52.
    /// </summary>
    public float[] sliderValues = new float[] { 0, 0.21f, 0.37f, 0.52f, 0.676f,0.83f,1f};

    /// <summary>
    /// The first step-count markers are shown; step 2 lights markers 0 and 1.
    /// </summary>
    public GameObject[] stepObjs;
    
    private string colon = ":";


    public virtual void Awake() 
    {
	
        // Each caption gets a trailing colon once, at Awake.
        hpLabel.AddStr(colon);
        attackLabel.AddStr(colon);
        armorLabel.AddStr(colon);
        motionLabel.AddStr(colon);
        hitLabel.AddStr(colon);
        dodgeLabel.AddStr(colon);
        critLabel.AddStr(colon);
        tenacityLabel.AddStr(colon);

        if(buildStepLabel != null)
        {
            buildStepLabel.Refresh();
        }

        hpTxt.text = prefix;
        attackTxt.text = prefix;
        armorTxt.text = prefix;
        motionTxt.text = prefix;
        hitTxt.text = prefix;
        dodgeTxt.text = prefix;
        critTxt.text = prefix;
        tenacityTxt.text = prefix;
        foreach (GameObject obj in stepObjs)
        {
            obj.SetActive(false);
        }

    }


    public virtual void Refresh(WarShipLevelConfig levelConfig)
    {
        if (nameLevelTxt != null)
        {
            // The localized format takes two arguments: the suit name, then the level.
            string str = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());
            
            str = string.Format(str, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(levelConfig.GetId())), levelConfig.GetLevel().ToString());
            nameLevelTxt.text = str;
            // The color is picked by level, so sailorQualityColors needs an entry for every level
            // shown.
            nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[levelConfig.GetLevel()];
        }
        hpTxt.text = prefix + levelConfig.GetHp();
        attackTxt.text = prefix + levelConfig.GetAttack();
        armorTxt.text = prefix + levelConfig.GetArmor();
        motionTxt.text = prefix + levelConfig.GetMotion();
        hitTxt.text = prefix + levelConfig.GetHit();
        dodgeTxt.text = prefix + levelConfig.GetDodge();
        critTxt.text = prefix + levelConfig.GetCritical();
        tenacityTxt.text = prefix + levelConfig.GetTenacity();

        if (process != null)
        {
            // The config's step must be within sliderValues' range.
            process.sliderValue = sliderValues[levelConfig.GetStep()];
        }

        for (int i = 0; i < stepObjs.Length; i++)
        {
            if (i < levelConfig.GetStep())
            {
                stepObjs[i].SetActive(true);
            }
            else
            {
                stepObjs[i].SetActive(false);
            }

        }
    
    }

    public virtual void Refresh(WarShipLevelConfig olc, WarShipLevelConfig nlc)
    {

        if (nameLevelTxt != null)
        {
            string str = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());

            // Title and stats come from the old config, while bar and markers below follow the new
            // one.
            str = string.Format(str, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(olc.GetId())),olc.GetLevel().ToString());
            nameLevelTxt.text = str;
            nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[olc.GetLevel()];
        }

        hpTxt.text = prefix + olc.GetHp();
        attackTxt.text = prefix + olc.GetAttack();
        armorTxt.text = prefix + olc.GetArmor();
        motionTxt.text = prefix + olc.GetMotion();
        hitTxt.text = prefix + olc.GetHit();
        dodgeTxt.text = prefix + olc.GetDodge();
        critTxt.text = prefix + olc.GetCritical();
        tenacityTxt.text = prefix + olc.GetTenacity();

        if (process != null)
        {
            process.sliderValue = sliderValues[nlc.GetStep()];
        }

        for (int i = 0; i < stepObjs.Length;i++ )
        {
            if (i < nlc.GetStep())
            {
                stepObjs[i].SetActive(true);
            }
            else
            {
                stepObjs[i].SetActive(false);
            }

        }
    
    }

    public void AddCurrency(WarShipLevelConfig olc, WarShipLevelConfig nlc)
    {
        if (nameLevelTxt != null)
        {
            string str = LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString());

            str = string.Format(str, LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(olc.GetId())), olc.GetLevel().ToString());
            nameLevelTxt.text = str;
            nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[olc.GetLevel()];
        }
        // Play gets the start value and the change, which is negative when the new stat is lower.
        hpAnimEffect.Play(olc.GetHp(), nlc.GetHp()-olc.GetHp());

        attackAnimEffect.Play(olc.GetAttack(), nlc.GetAttack()-olc.GetAttack());

        armorAnimEffect.Play(olc.GetArmor(), nlc.GetArmor()-olc.GetArmor());

        motionAnimEffect.Play(olc.GetMotion(), nlc.GetMotion()-olc.GetMotion());

        hitAnimEffect.Play(olc.GetHit(), nlc.GetHit()-olc.GetHit());

        dodgeAnimEffect.Play(olc.GetDodge(), nlc.GetDodge()-olc.GetDodge());

        critAnimEffect.Play(olc.GetCritical(), nlc.GetCritical()-olc.GetCritical());

        tenacityAnimEffect.Play(olc.GetTenacity(), nlc.GetTenacity()-olc.GetTenacity());

        if (process != null)
        {
            process.sliderValue = sliderValues[nlc.GetStep()];
        }

        
        for (int i = 0; i < stepObjs.Length; i++)
        {
            if (i < nlc.GetStep())
            {
                stepObjs[i].SetActive(true);
            }
            else
            {
                stepObjs[i].SetActive(false);
            }

        }
    }

    /// <summary>
    /// Writes text only when the label is present.
    /// </summary>
    private void TestAssagn(UILabel lab, string text)
    {
        if (lab != null)
        {
            lab.text = text;
        }
    }
}

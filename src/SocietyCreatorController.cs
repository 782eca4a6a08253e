/*
 * Builds the create-society page: Start fills a grid with the logos whose config has no money
 * count, and a click selects one logo and records its ID. The create button checks name, logo and
 * coin balance in that order and only then asks SocietyManager to create the society. Enabling
 * resets the logo choice, and disabling restores the placeholder texts and clears the logo
 * highlight, so each showing starts fresh.
 */
using UnityEngine;
/// <summary>
/// 军团创建界面
/// </summary>
public class SocietyCreatorController : MonoBehaviour
{

    public GameObject logoPrefab;
    public GameObject btnCreate;

    public UIInput inputName;
    public UIInput inputDesc;
    public UILabel labCost;

    public LanguageSocietyTextPair tagSocietyName;
    public LanguageSocietyTextPair tagSocietyCreate;
    public LanguageSocietyTextPair tagSocietyCreateBtn;
    public LanguageSocietyTextPair tagInputNameTip;
    public LanguageSocietyTextPair tagInputDescTip;

    public TableAdjust createIntroTable;

    private GameObject curLogo;
    private SocietyLogoContent lastLogo;
    private string societyName = string.Empty;
    private string societyRemark = string.Empty;
    /// <summary>
    /// -1 means no logo chosen; OnCreateEventHandler refuses to go on while it holds this value.
    /// </summary>
    private int logoID = -1;
    /// <summary>
    /// Cleared on the first click of each input and not set back within this component, so the
    /// alpha change in the click handlers happens once per instance.
    /// </summary>
    private bool societyNameEmpty = true;
    private bool societyDescEmpty = true;
    private bool firstInputDesc = true;

    //军团创建界面
    public void Awake()
    {
        UIEventListener.Get(btnCreate).onClick = OnCreateEventHandler;
        UIEventListener.Get(inputName.gameObject).onClick = OnInputNameClickEventHandler;
        UIEventListener.Get(inputDesc.gameObject).onClick = OnIputDescClickEventHandler;
        UIEventListener.Get(inputDesc.gameObject).onInput = OnInputEventHandler;
        tagSocietyName.Refresh();
        tagSocietyCreate.Refresh();
        tagSocietyCreateBtn.Refresh();
        tagInputNameTip.Refresh();
        tagInputDescTip.Refresh();

        inputName.label.text = LanguageManager.GetInstance().GetText("society_society_name_tip");
        // The description placeholder is indented with eight spaces; OnDisable writes the same
        // text back.
        inputDesc.label.text = "        " + LanguageManager.GetInstance().GetText("society_society_desc_tip");
        // Shows the coin cost that OnCreateEventHandler later checks against the player's balance.
        labCost.text = CurrencyUtility.CutDownNum(GlobalConfigManager.CostCoinOfCreateSociety);
    }

    public void Start()
    {
        GameObject go = null;
        GameObject parent = logoPrefab.transform.parent.gameObject;
        SocietyLogoConfig[] configArray = SocietyManager.GetInstance().GetLogoConfigArray();
        for (int i = 0; i < configArray.Length; i++)
        {
            // Logos with a positive money count are left out of the grid.
            if (configArray[i].GetMoneyCount() > 0) continue;
            
            go = NGUITools.AddChild(parent, logoPrefab);
            go.SetActive(true);
            // Each item is named after its logo ID and shows that logo; OnLogoClickEventHandler
            // reads the ID back through SocietyLogoContent.
            go.name = configArray[i].GetLogoId().ToString();
            go.GetComponent<SocietyLogoContent>().SetLogo(configArray[i].GetLogoId());
            UIEventListener.Get(go).onClick = OnLogoClickEventHandler;
        }
        parent.GetComponent<UIGrid>().repositionNow = true;

        inputDesc.transform.parent.gameObject.GetComponent<UIDraggablePanel>().repositionClipping = true;

        createIntroTable.Reposition();
    }

    public void OnEnable(){
        // Runs each time the page is shown, so a logo must be picked again before creating.
        logoID = -1;
    }

    public void OnDisable()
    {
        inputName.label.text = LanguageManager.GetInstance().GetText("society_society_name_tip");
        inputDesc.label.text = "        " + LanguageManager.GetInstance().GetText("society_society_desc_tip");
        // Half alpha marks the text as placeholder; the click handlers raise it to 1.
        inputName.label.alpha = 0.5f;
        inputDesc.label.alpha = 0.5f;

        if(lastLogo){
            lastLogo.SelectItem(false);
        }

    }
    
    void OnCreateEventHandler(GameObject go)
    {
        societyName = inputName.text;
        societyRemark = inputDesc.text;
        Debug.Log(societyName + " " + societyRemark);
        // Checks run in the order name, logo, coins; the first failure shows its tip and nothing
        // is sent.
        if(string.IsNullOrEmpty(societyName)){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_name_cant_be_null"));
            return;
        }

        if(logoID == -1){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_log_cant_be_null"));
            return;
        }

        if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.CostCoinOfCreateSociety))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_money_is_not_enough"));
            return;
        }

        SocietyManager.GetInstance().PullSocietyCreateInfo(logoID, societyName, societyRemark);
        
    }

    void OnInputNameClickEventHandler(GameObject go)
    {
        if (societyNameEmpty)
        {
            inputName.label.text.Trim();
            inputName.label.alpha = 1f;
            societyNameEmpty = false;
        }
        
    }

    void OnIputDescClickEventHandler(GameObject go)
    {
        if (societyDescEmpty)
        {
            inputDesc.label.text.Trim();
            inputDesc.label.alpha = 1f;
            societyDescEmpty = false;
        }
        
    }

    void OnInputEventHandler(GameObject go, string desc)
    {
    }

    void OnLogoClickEventHandler(GameObject go)
    {
        // logoID changes only when the clicked object has SocietyLogoContent; the previous item is
        // unhighlighted before the new one is highlighted, so at most one stays selected.
        SocietyLogoContent content = go.GetComponent<SocietyLogoContent>();
        if(content){
            logoID = content.GetId();
        }

        if(lastLogo){
            lastLogo.SelectItem(false);
        }
        lastLogo = content;
        if (lastLogo)
        {
            lastLogo.SelectItem(true);
        }
    }

    private void OnDestroy()
    {
    }
}

/*
 * Tab page that shows and edits the society description and name. Init fills the labels from
 * SocietyManager's cached society info, then asks the server for the current description and
 * replaces the label when the reply arrives. A name-edit event keeps the name label current until
 * OnDestroy removes the listener. Saving sends the label text to the server and reports success or
 * a known failure with a short tip.
 */
using UnityEngine;

public class SocietyDescribeController : TabItemController
{
    private static string GUI_PATH = "Society/SocietyDescPanel";

    public UILabel lbHeadDesc;
    public UILabel lbBtnUpdate;
    public UILabel lbDesc;
    public LanguageSocietyTextPair lbNameIntro;
    public UILabel lbNameTxt;
    public LanguageSocietyTextPair lbResetName;
    public GameObject resetNameBtn;



    
    public static SocietyDescribeController Create()
    {
        GameObject go = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        SocietyDescribeController czc = go.GetComponent<SocietyDescribeController>();
        // Init runs here rather than in Awake, so an instance made without Create is not filled
        // in.
        czc.Init();
        return czc;
    }

    
    public void Init()
    {
        lbHeadDesc.text = LanguageManager.GetInstance().GetText("dialog_society_describe_title");
        lbBtnUpdate.text = LanguageManager.GetInstance().GetText("dialog_suit_button_equip");
        // The cached text is shown first; the reply to OnRequest may replace it.
        string strDesc = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyDesc();

        lbNameIntro.Refresh();
        lbResetName.Refresh();
        lbNameTxt.text = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
        UIEventListener.Get(resetNameBtn).onClick = OnResetName;


        InitDescLabel(strDesc);
        OnRequest();

        SocietyManager.GetInstance().AddEventListener("SOCIETY_INFO_EDIT_EVENT", () =>
        {
            lbNameTxt.text = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
        }, this.GetInstanceID().ToString());

        
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_INFO_EDIT_EVENT", this.GetInstanceID().ToString());
    }

    public void OnPermissonCheck()
    {
        BoxCollider labBC = lbDesc.gameObject.GetComponent<BoxCollider>();
        BoxCollider btnBC = lbBtnUpdate.transform.parent.gameObject.GetComponent<BoxCollider>();
        // Any duty other than SOCIETY_DUTY_COMMEN enables the colliders on the description label
        // and update button, so those members can tap them; common members cannot.
        if (SocietyManager.GetInstance().GetMySocietyDuty() != (int)EnumSocietyPosition.SOCIETY_DUTY_COMMEN)
        {
            labBC.enabled = true;
            btnBC.enabled = true;
        }
        else
        {
            labBC.enabled = false;
            btnBC.enabled = false;
        }
    }

    public void InitDescLabel(string strDesc)
    {
        // Falls back to the default text when the given description is empty or the label
        // currently holds no text.
        if (strDesc == string.Empty || lbDesc.text == string.Empty)
        {
            lbDesc.text = LanguageManager.GetInstance().GetText("dialog_society_describe_default_desc");
        }
        else
        {
            lbDesc.text = strDesc;
        }
    }


    public void OnRequest() {
        // Sends the user ID and society ID with a signature; on success the reply's des field goes
        // into the label and into the manager's stored description.
        SocketNetCommand cmd = new SocketNetCommand(23316,
                                                    OnRequestSuccess);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("societyId", SocietyManager.GetInstance().GetMySocietyId());
        cmd.UseSign();
        SocketManager.GetInstance().Send(cmd);
	}

    private void OnRequestSuccess(MiniJson.JsonValue jsondata) {
        InitDescLabel(jsondata.Get("des").GetString());
        SocietyManager.GetInstance().FlushDescReset(jsondata.Get("des").GetString());
    }
    private void OnRequsetFail(MiniJson.JsonValue jsondata) {
        int ret = NetUtility.GetStatusCode(jsondata);
        if (ret == 1003)
        {
            Debug.Log(" 军团不存在!");
        }
    }


    public void BtnUpdateSocietyDesc() {
        OnUpdateSocietyDesc();
    }

    public void OnUpdateSocietyDesc() {
        SocketNetCommand cmd = new SocketNetCommand(23317,
                                                    OnUpdateSocietyDescSuccess, OnUpdateSocietyDescFail);
        cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
        // The text sent is whatever the label holds at that moment, which can be the default text
        // set by InitDescLabel.
        cmd.AddField("des", lbDesc.text);
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnUpdateSocietyDescSuccess(MiniJson.JsonValue jsondata) {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_describe_update_success"));
    }
    private void OnUpdateSocietyDescFail(MiniJson.JsonValue jsondata) {
        int ret = NetUtility.GetStatusCode(jsondata);
        // Status 3005 shows the permission tip and 3002 the sensitive-word tip; other codes show
        // no tip.
        if (ret == 3005)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_not_enough_permission"));
        }
        else if (ret == 3002)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_describe_sensitive"));
        }
    }

    void OnResetName(GameObject go)
    {
        // A name-reset card in the knapsack is required to open the reset dialog; without one only
        // a tip is shown.
        if (KnapsackManager.GetInstance().HasItem(KnapsackType.NameResetCard))
        {
            ResetNameController.CreateForSociety();
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_reset_card"));
        }
    }
}

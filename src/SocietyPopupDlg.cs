/*
 * Builds the action popup shown for a society member, choosing the buttons from the viewer's own
 * duty and the target member's nobility. SetItemType must run before the popup is used. It records
 * the target's id and sets the button captions. Then, case by case, it activates buttons, stacks
 * them 42 units apart, binds click handlers and stretches the background. The handlers send visit,
 * promote, demote, kick or transfer requests for the stored id, with kick and transfer first
 * asking for confirmation, and the popup hides once a request is sent.
 */
using UnityEngine;

public class SocietyPopupDlg : MonoBehaviour
{
    public GameObject btnVisit;
    public GameObject btnUpOrDown;
    public GameObject btnKick;
    public GameObject btnTransfer;
    public UISprite bg; //背景用来改长度的

    int itemType_;  //0 公会长   1 副官   2-3 成员
    int step_ = 45;   //标签间距45
    /// <summary>
    /// Background height for the three-button layout; the four-button layout adds 50, giving 204.
    /// </summary>
    int len_ = 154;    
    int myType_ = -1;   //0 公会长   1 副官   2-3 成员
    /// <summary>
    /// Id of the member the popup was opened for; every request handler sends this id.
    /// </summary>
    string myId_ = string.Empty;

    /// <summary>
    /// 处理弹框类型
    /// </summary>
    public void SetItemType(SocietyUserInfo data)
    {
        // The target's nobility and the viewer's duty use the codes noted beside the fields, so
        // the branches below compare them directly.
        itemType_ = data.GetSocietyUserNobility();
        myId_ = data.GetSocietyUserID();
        myType_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyDuty();

        btnVisit.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
        btnKick.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_kick");
        btnUpOrDown.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_demotion");
        btnUpOrDown.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_upgrade");
        btnTransfer.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_transfer");
        // Transfer starts hidden and is shown again only when a leader views a deputy.
        btnTransfer.gameObject.SetActive(false);

        //如果自己是会长
        if (myType_ == 0)
        {
            //对自己的弹框 0
            if (itemType_ == 0)
            {
                // A leader's own entry gets no popup.
                gameObject.SetActive(false);
            }
            // target is 副官
            else if (itemType_ == 1)
            {
                gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = true;
                btnKick.active = true;
                btnTransfer.gameObject.SetActive(true);
                // Four buttons stacked top to bottom: visit at 42, up/down at 0, transfer at -42,
                // kick at -84.
                btnVisit.transform.localPosition = new Vector3(0, 42, 0);
                btnUpOrDown.transform.localPosition = Vector3.zero;
                btnTransfer.transform.localPosition = new Vector3(0, -42, 0); ;
                btnKick.transform.localPosition = new Vector3(0, -84, 0);

                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                // For a deputy the up/down button demotes, and its caption is switched to the
                // demotion text just below.
                UIEventListener.Get(btnUpOrDown).onClick = OnDownEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;
                UIEventListener.Get(btnTransfer).onClick = OnTransferEventHandler;
                btnUpOrDown.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_demotion"); ;
                
                // Background stretched to len_ + 50 = 204 to fit the fourth button.
                bg.gameObject.transform.localScale = new Vector3(bg.gameObject.transform.localScale.x, len_ + 50, bg.gameObject.transform.localScale.z);
            }
            else
            {
                // Leader viewing a plain member: three buttons at 42, 0 and -42, with up/down
                // bound to promotion.
                gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = true;
                btnKick.active = true;
                btnVisit.transform.localPosition = new Vector3(0, 42, 0);
                btnUpOrDown.transform.localPosition = Vector3.zero;
                btnKick.transform.localPosition = new Vector3(0, -42, 0);

                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                UIEventListener.Get(btnUpOrDown).onClick = OnUpEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;

                btnUpOrDown.transform.FindChild("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_upgrade");
                bg.gameObject.transform.localScale = new Vector3(bg.gameObject.transform.localScale.x, len_, bg.gameObject.transform.localScale.z);
            }
        }
        //如果自己是副官
        else if (myType_ == 1)
        {
            // A deputy viewing the leader or another deputy can only visit, so the other buttons
            // are hidden and the background shrinks to 68.
            if (itemType_ == 0 || itemType_ == 1)
            {
                gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = false;
                btnKick.active = false;
                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;

                bg.gameObject.transform.localScale = new Vector3(bg.gameObject.transform.localScale.x, 68, bg.gameObject.transform.localScale.z);
            }
            else
            {
                // A deputy viewing a plain member may visit or kick; kick moves to the origin and
                // the background becomes 110 high.
                gameObject.active = true;
                btnVisit.active = true;
                btnUpOrDown.active = false;
                btnKick.active = true;
                UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
                UIEventListener.Get(btnKick).onClick = OnKickEventHandler;
                btnKick.transform.localPosition = Vector3.zero;
                bg.gameObject.transform.localScale = new Vector3(bg.gameObject.transform.localScale.x, 110, bg.gameObject.transform.localScale.z);
            }
        }
        //普通队员
        else
        {
            // A plain member gets only the visit action, whoever the target is.
            gameObject.active = true;
            btnVisit.active = true;
            btnUpOrDown.active = false;
            btnKick.active = false;
            UIEventListener.Get(btnVisit).onClick = OnVisitEventHandler;
            bg.gameObject.transform.localScale = new Vector3(bg.gameObject.transform.localScale.x, 68, bg.gameObject.transform.localScale.z);
        }
    }

    //会长将其转让
    void OnTransferEventHandler(GameObject go)
    {
        // Transfer goes through a confirmation dialog, with OnSureTransfer passed as its callback;
        // the popup stays open until that callback runs.
        UIConfirmController.CreateWithText(OnSureTransfer, null, LanguageManager.GetInstance().GetText("dialog_society_tranfer_prompt_tip")).SetFinalDepth(-100);
    }

    void OnSureTransfer(GameObject go)
    {
        SocietyManager.GetInstance().PullSocietyTransfer(myId_);
        gameObject.SetActive(false);
    }

    void OnVisitEventHandler(GameObject go)
    {
        Debug.Log("todo: 参观");
		// The return page is recorded only when no guide is running; after that the member's
		// friend data is fetched for the visit.
		if (!GuideManager.GetInstance().IsWorking ())
		{
			SessionManager.GetInstance().SetStepsPage(new SocietyPage());
		}
		FriendManager.GetInstance().FetchFriendData(myId_);
        gameObject.SetActive(false);
    }

    void OnDownEventHandler(GameObject go)
    {
        Debug.Log("todo: 降职");
        SocietyManager.GetInstance().PullSocietyDemotion(myId_);
        gameObject.SetActive(false);
    }

    void OnUpEventHandler(GameObject go)
    {
        Debug.Log("todo : 升职");
        int num =SocietyManager.GetInstance().GetSocietyInfo().GetSocietyViceOwners().Count;

        // Promotion is refused with a tip when the vice-owner count equals
        // GlobalConfigManager.MaxNumOfSocietyViceLord, and the popup stays open in that case.
        if (num == GlobalConfigManager.MaxNumOfSocietyViceLord)
        {
            UIConfirmController.CreateInfoPanel(null, LanguageManager.GetInstance().GetText("society_max_vice_owner_tip"));
            return;
        }

        SocietyManager.GetInstance().PullSocietyUpgrade(myId_);
        gameObject.SetActive(false);
    }

    void OnKickEventHandler(GameObject go)
    {
        Debug.Log("todo : 踢出");

        // Kick is confirmed the same way as transfer, through OnSureKick.
        UIConfirmController.CreateWithText(OnSureKick, null, LanguageManager.GetInstance().GetText("dialog_society_kick_tip")).SetFinalDepth(-100);
    }

    void OnSureKick(GameObject go)
    {
        SocietyManager.GetInstance().pullSocietyKick(myId_);
        gameObject.SetActive(false);
    }


}

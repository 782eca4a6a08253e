/*
 * Runs the dialog that converts tokens of one sailor (data_) into tokens of another sailor of the
 * same star, picked from a list. Init labels the panel, draws both sides with RefreshUI and fills
 * the list from SailorTokenManager; picking a row makes it currentItem_ and redraws. OnSwitch
 * checks the request and sends a socket command. On success the player's switch counters are
 * updated, SailorTokenSwitchAnim plays, and the panel redraws once it ends. isSwitchAnim blocks
 * new requests from the moment of sending until a failure or the end of the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SailorTokenSwitchController : UIRootComponent
{
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	public Transform switchLabelTrans;
	public Transform destListLabelTrans;
	public Transform destTokenTrans;
	public Transform originTokenTrans;
	public Transform tipConsumeDiamondLabelTrans;
	public GameObject tipConsumeDiamondHtml;
	public Transform tipConsumeCoinLabelTrans;
	public GameObject tipConsumeCoinHtml;
	public Transform iconTrans;
	public GameObject starPointObj;
	public Transform nameTrans;
	public Transform numTrans;
	public Transform destIconTrans;
	public GameObject destStarPointObj;
	public Transform destNameTrans;
	public Transform destNumTrans;
	public GameObject destIconBgObj;
	public SailorTokenSwitchAnim tokenSwitchAnim;
	public Transform selectTipLabelTrans;

	/// <summary>
	/// Local y of the diamond tip line: noDiamondLabelYPos when free switches remain and the line
	/// shows the remaining count, hasDiamondLabelYPos when it shows a diamond cost.
	/// </summary>
	public float noDiamondLabelYPos = 9;
	public float hasDiamondLabelYPos = 12.5f;

	private const string GUI_PATH = "GUI/Sailor/SailorTokenSwitchPanel";

	/// <summary>
	/// List rows created by RefreshList; currentItem_ is the selected one, or null.
	/// </summary>
	private List<SailorTokenSwitchListItemController> items_ = new List<SailorTokenSwitchListItemController>();
    private SailorTokenSwitchListItemController currentItem_;
	private SailorTokenInfo data_;
	private GameObject starObject_;
	private GameObject destStarObject_;

	private bool isSwitchAnim = false;

	public static SailorTokenSwitchController Create(SailorTokenInfo data)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
		SailorTokenSwitchController controller = obj.GetComponent<SailorTokenSwitchController>();
		controller.Init(data);
		return controller;
	}

	void Init(SailorTokenInfo data)
	{
		data_ = data;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_button_close"), closeTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_button_switch"), switchLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_dest_list_sailor_token"), destListLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_label_dest_sailor_token"), destTokenTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_label_origin_sailor_token"), originTokenTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_sailor_token_switch_select_notify"), selectTipLabelTrans);

	    this.RefreshUI();
	    this.RefreshList();
		ResetShineAnchor ();
	}

    private void RefreshUI()
    {
        NGUIUtility.SetSprite(data_.GetIcon(), iconTrans);
        
        // The star prefab is replaced rather than stacked: the old one is detached and destroyed
        // before a new one is parented.
        if (starObject_ != null) {
            starObject_.transform.parent = null;
            DestroyObject(starObject_);
        }
        starObject_ = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(data_.GetStar())));
        NGUIUtility.SetParent(starObject_, starPointObj);

        NGUIUtility.SetLabelText(data_.GetName(), nameTrans);
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[data_.GetStar()], nameTrans);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), data_.GetNum()), numTrans);
        
        string str = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_consume_coin_notify");
        // The coin cost is looked up from the lifetime switch count, the same value OnSwitch
        // checks against the player's coins.
        str = string.Format(str, GlobalConfigManager.GetSailorTokenSwitchCoin(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount()));
        tipConsumeCoinHtml.SendMessage("SetHtml", str, SendMessageOptions.DontRequireReceiver);

	    // With no free switches left, the tip shows a diamond price keyed on the paid switch
	    // count; otherwise it shows how many free switches remain.
	    if (PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes() <= 0) {
	        str = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_consume_diamond_notify");
	        str = string.Format(str, GlobalConfigManager.GetSailorTokenSwitchDiamod(PlayerInfo.GetInstance().GetSailorTokenSwitchCount()));
	        tipConsumeDiamondHtml.SendMessage("SetHtml", str, SendMessageOptions.DontRequireReceiver);

            Vector3 diamondLabelPos = tipConsumeDiamondHtml.transform.localPosition;
	        diamondLabelPos.y = hasDiamondLabelYPos;
	        tipConsumeDiamondHtml.transform.localPosition = diamondLabelPos;
	    } else {
            str = LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_count_notify");
            str = string.Format(str, PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes());
            tipConsumeDiamondHtml.SendMessage("SetHtml", str, SendMessageOptions.DontRequireReceiver);

            Vector3 diamondLabelPos = tipConsumeDiamondHtml.transform.localPosition;
	        diamondLabelPos.y = noDiamondLabelYPos;
	        tipConsumeDiamondHtml.transform.localPosition = diamondLabelPos;
	    }
		
	    // With nothing selected, the target side is blanked: the tip is shown, the icon and
	    // background are hidden, the star is removed and both labels are emptied.
	    if (currentItem_ == null) {
			NGUITools.SetActive(selectTipLabelTrans.gameObject, true);
            NGUITools.SetActive(destIconTrans.gameObject, false);
			NGUITools.SetActive(destIconBgObj, false);
			if (destStarObject_ != null) {
				destStarObject_.transform.parent = null;
				DestroyObject(destStarObject_);
			}

            NGUIUtility.SetLabelText(string.Empty, destNameTrans);
            NGUIUtility.SetLabelText(string.Empty, destNumTrans);
	    } else {
            NGUITools.SetActive(selectTipLabelTrans.gameObject, false);
            NGUITools.SetActive(destIconTrans.gameObject, true);
	        NGUITools.SetActive(destIconBgObj, true);
            
            SailorTokenInfo info = currentItem_.GetData();
            NGUIUtility.SetSprite(info.GetIcon(), destIconTrans);
			
			if (destStarObject_ != null) {
				destStarObject_.transform.parent = null;
				DestroyObject(destStarObject_);
			}
            
            destStarObject_ = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(info.GetStar())));
            NGUIUtility.SetParent(destStarObject_, destStarPointObj);

            NGUIUtility.SetLabelText(info.GetName(), destNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()], destNameTrans);
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), info.GetNum()), destNumTrans);
	    }
    }

    public void RefreshList()
    {
        List<SailorTokenInfo> list = SailorTokenManager.GetInstance().GetTokensByStar(data_.GetStar());
        // Candidates share the origin's star and have tokens. Removing data_ works because the
        // manager returns the same instances it stores, and List.Remove compares by reference
        // here, since SailorTokenInfo does not override Equals.
        list.Remove(data_);
        foreach (SailorTokenInfo info in list) {
            // Each row calls OnSelectItem when it is picked.
            items_.Add(SailorTokenSwitchListItemController.Create(info, OnSelectItem, uiGrid.gameObject));
        }
        uiGrid.Reposition();
		DetectDragPanelMove();
    }

    public void OnSwitch()
    {
        // Ignores presses while a switch request or its animation is in progress.
        if (isSwitchAnim) {
            return;
        }

        // The checks run in this order: selection, then coins, then origin count. The first
        // failure shows its tip and stops.
        if (currentItem_ == null) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_select_token_notify"));
            return;
        }
        if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.GetSailorTokenSwitchCoin(PlayerInfo.GetInstance().GetSailorTokenSwitchAllCount()))) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        if (data_.GetNum() <= 0) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_no_enough_token_notify"));
            return;
        }

        // Sends the origin id as sId and the target id as tId. The flag is raised before Send so
        // that it covers the time until SwitchSuccess or SwitchFail answers.
        SocketNetCommand command = new SocketNetCommand((short) 21213, SwitchSuccess, SwitchFail);
        command.AddField("sId", data_.GetID());
        command.AddField("tId", currentItem_.GetData().GetID());
        isSwitchAnim = true;
        SocketManager.GetInstance().Send(command);
    }

    private void SwitchSuccess(MiniJson.JsonValue jsonData)
    {
        // The free-times check reads the value from before this reply, because availableTimes is
        // stored only further down. The paid count therefore rises only when no free switch was
        // left, while the lifetime count rises on every success.
        if (PlayerInfo.GetInstance().GetAvailableSwitchSailorTokenTimes() <= 0) {
            PlayerInfo.GetInstance().IncSailorTokenSwitcCount();
        }
        PlayerInfo.GetInstance().IncSailorTokenSwitcAllCount();
        NetUtility.ProcessCurrency(jsonData, true);

        // Redraws the selected row, then stores the number of free switches the server reports as
        // remaining.
        currentItem_.Refresh();
        PlayerInfo.GetInstance().SetAvailableSwitchSailorTokenTimes(jsonData.Get("availableTimes").GetInt());

	    tokenSwitchAnim.DoAnim();
	    StartCoroutine(WaitAnim());
    }

    private void SwitchFail(MiniJson.JsonValue jsonData)
    {
        // Clears the guard so the player can try again; no tip is shown here.
        isSwitchAnim = false;
    }

	IEnumerator WaitAnim()
	{
		// Keeps the guard raised while polling the animation every 0.2 s. The success tip and the
		// redraw come only after it ends.
		isSwitchAnim = true;

		while(!tokenSwitchAnim.IsFinish()) {
			yield return new WaitForSeconds(0.2f);
		}

		isSwitchAnim = false;
		WeakTipManager.GetInstance().AddTipMessage(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_success_notify"));
        RefreshUI();
	}

    public void OnSelectItem(SailorTokenSwitchListItemController item)
    {
        // Only one row is selected at a time: the previous one is deselected before the new one is
        // marked.
        if (currentItem_ != null) { 
            currentItem_.SetSelect(false);
        }
        currentItem_ = item;
        currentItem_.SetSelect(true);
        
        RefreshUI();
    }

    public void OnClose()
	{
		// Closing is refused while the switch animation is still running.
		if (!tokenSwitchAnim.IsFinish ()) {
			return;
		}

		EndWithMask();
	}
}

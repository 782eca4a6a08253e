/*
 * Runs a decomposition tab: the player picks a bag item on the left and an element on the right,
 * chooses an amount with buttons, and sends a decompose request to the server. Events from the
 * required TabItemController drive its life: ActiveTab rebuilds both lists and hides the panels,
 * and FinishSwitch fades them in. SetBagItem, SetElementItem, ChgSlider and UpdateNum share the
 * selection state (curItem_, curElementItem_, config_, total_, chgValue_), and amounts change only
 * once config_ is set. A successful reply runs OnAnim, which locks the lists, plays the furnace
 * animation, then rereads counts and resets the amount.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Awake reads TabItemController straight away, so Unity is made to add one to the same GameObject.
/// </summary>
[RequireComponent(typeof(TabItemController))]
public class ElementPanel : MonoBehaviour {

    /// <summary>
    /// 分解表
    /// </summary>
    public UITable uiTable;
    /// <summary>
    /// 背包物品的Prefab
    /// </summary>
    public GameObject preItem;
    /// <summary>
    /// 左节点
    /// </summary>
    public GameObject leftMountObj;
    /// <summary>
    /// Transform of the label showing how many of the selected bag item are left after the chosen
    /// amount.
    /// </summary>
    public Transform leftNumTrans;
    /// <summary>
    /// 精灵的Prefab
    /// </summary>
    public GameObject preSelectElement;
    /// <summary>
    /// 右节点
    /// </summary>
    public GameObject rightMountObj;

    /// <summary>
    /// Parent of the element slots; it stays hidden from ActiveTab until the tab switch animation
    /// finishes.
    /// </summary>
    public GameObject elementsObj;
    public GameObject preElement;
    
    /// <summary>
    /// One mount per element; RefreshElement fills them in order, so there must be at least as many
    /// mounts as element items in the knapsack.
    /// </summary>
    public GameObject[] elementsMountObj;

    /// <summary>
    /// 转化之炉中精灵的预制
    /// </summary>
    public GameObject preEleInHearth;

    /// <summary>
    /// 转化之炉挂节点
    /// </summary>
    public GameObject elementInHearthMountObj;

    /// <summary>
    /// Rows showing the consumed and gained amounts; it is repositioned after each label change.
    /// </summary>
    public TableAdjust ExchangeTable;
    public UILabel lbTextLeft;
    public UILabel lbTextRight;
    /// <summary>
    /// Shown only while both a bag item and an element are selected and an amount is being
    /// displayed.
    /// </summary>
    public GameObject toObj;
    public UISlider slider;
    
    /// <summary>
    /// Panels faded from alpha 0 to 1 over 0.5 seconds once the tab switch finishes.
    /// </summary>
    public UIPanel[] panels;

    /// <summary>
    /// 选中精灵，绿色表特效
    /// </summary>
    public GameObject preSelectElementEffect;

    /// <summary>
    /// 打开背包，绿色门特效
    /// </summary>
    public GameObject preOpenDoorEffect;

    public GameObject selectBagItemEffectMountObj;

    public GameObject selectEleEfectMountObj;

    /// <summary>
    /// 分解提示文字
    /// </summary>
    public LanguageMetallTextPair deCompIntroText;

    /// <summary>
    /// 合成提示文字
    /// </summary>
    public LanguageMetallTextPair mergeIntroText;


    public LanguageMetallTextPair deCompBtnLabel;

    /// <summary>
    /// 为空时提示文本
    /// </summary>
    public UILabel[] lbNullTexts;

    TabItemController tabroot_;

    /// <summary>
    /// Selected bag item; null when nothing is chosen or when no decomposition config exists for
    /// the chosen item.
    /// </summary>
    ElementBagItem curItem_;

    /// <summary>
    /// Copy of the selected item's data, shown on the left, whose count OnAnim updates after each
    /// decomposition.
    /// </summary>
    KnapsackItem copyItemData_;

    /// <summary>
    /// Decomposition config for the selected item; its Num is the step size for every amount
    /// change.
    /// </summary>
    MetallConfig config_;

    /// <summary>
    /// Amount requested from the server as "num"; it changes in steps of config_.Num, starts at 0
    /// and never goes above total_.
    /// </summary>
    public int chgValue_;

    /// <summary>
    /// Count of the selected bag item when it was chosen, or after the last decomposition; it caps
    /// chgValue_.
    /// </summary>
    int total_;

    MetallTabPanel metallTabPanel_;

    /// <summary>
    /// Bag item clones in the left table, destroyed and rebuilt by RefreshData.
    /// </summary>
    private List<GameObject> itemList_ = new List<GameObject>();

    /// <summary>
    /// Element clones in the mounts, destroyed and rebuilt by RefreshElement.
    /// </summary>
    private List<GameObject> elementList_ = new List<GameObject>();

    ElementItemController curElementItem_;

    /// <summary>
    /// Preview of the chosen element under rightMountObj, whose count text shows the result after
    /// decomposition.
    /// </summary>
    ElementItemController eleItemController_;

    /// <summary>
    /// Data of the chosen element, used to build the preview, the furnace element and the gained
    /// amount.
    /// </summary>
    KnapsackItem copyElementData_;
    /// <summary>
    /// 转化之炉中精灵
    /// </summary>
    ElementItemController eleInHearthController_;

    void Awake()
    {
        tabroot_ = gameObject.GetComponent<TabItemController>();
        // Listeners are keyed by this component's instance id, so several panels can register on
        // the same tab.
        tabroot_.AddEventListener("PostStart", PostStart, GetInstanceID().ToString());
        tabroot_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("InActiveTab", InActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("finishSwitchtTabAnim", FinishSwitch, GetInstanceID().ToString());

        // Empty-state labels start blank.
        foreach (UILabel lb in lbNullTexts)
			lb.text = string.Empty;

        toObj.SetActive(false);
        deCompIntroText.Refresh();
        mergeIntroText.Refresh();
        deCompBtnLabel.Refresh();
    }

    void Start()
    {

    }
    void PostStart(GameObject go)
    {
        metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent(typeof(MetallTabPanel));
        metallTabPanel_.RunStandyAnim();
    }
    void OnDestroy()
    {
    }

    /// <summary>
    /// Panels go to alpha 0 and the element slots are hidden here; FinishSwitch shows them again
    /// once the tab switch animation ends.
    /// </summary>
    void ActiveTab(GameObject go)
    {
        gameObject.SetActive(true);
        foreach (UIPanel p in panels)
        {
            p.alpha = 0f;
        }
        // The panel reference is fetched again here as well as in PostStart.
        metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent(typeof(MetallTabPanel));
        metallTabPanel_.StopSmallSmokes();
        RefreshData();
        elementsObj.SetActive(false);
    }
    void FinishSwitch(GameObject go)
    {
        elementsObj.SetActive(true);
        foreach (UIPanel p in panels)
        {
            HOTween.To(p, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
        }
        metallTabPanel_.PlaySmallSmokes();
    }
    /// <summary>
    /// Rebuilds the bag list from the knapsack plus sailor tokens, then the element list, and
    /// resets the amount to zero.
    /// </summary>
    void RefreshData()
    {
        ClearSeletedGUI();
        foreach (var obj in itemList_)
        {
            DestroyImmediate(obj);
        }
        itemList_.Clear();
        // The template is active only while clones are made, so each clone starts active while the
        // template itself stays hidden.
        preItem.gameObject.SetActive(true);
        List<KnapsackItem> datas = KnapsackManager.GetInstance().GetItems();
        
        foreach (KnapsackItem data in datas)
        {
            //处理伙伴碎片
            if ((int)data.GetItemType() >= 100000
                || data.GetItemType() == KnapsackType.SailorToken)
            {
                continue;
            }
            else
            {
                if (data.GetNum() <= 0)
                {
                    continue;
                }
                if (KnapsackManager.GetInstance().GetItemGroupType(data.GetItemType()) == KnapsackGroupType.MetallElement)
                {
                    continue;
                }
                if (KnapsackManager.GetInstance().GetItemGroupType(data.GetItemType()) == KnapsackGroupType.MazeTools)
                {
                    continue;
                }
                //魔法石不需要分解
                if (data.GetItemType() == KnapsackType.MagicStone)
                {
                    continue;
                }
                GameObject item = (GameObject)Instantiate(preItem);
                NGUIUtility.SetParent(item, uiTable.gameObject);
                ElementBagItem controller = item.GetComponent<ElementBagItem>() ;
                controller.Init(data);
                itemList_.Add(item);
            }
        }
        // Each sailor token with a positive count becomes a synthetic KnapsackItem built from JSON
        // with type 200, the token id as its data string and its count.
        foreach (SailorTokenInfo token in SailorTokenManager.GetInstance().GetTokens())
        {
            if (token.GetNum() <= 0)
            {
                continue;
            }
            //塞成背包物品需要的结构.
            MiniJson.JsonValue json = MiniJson.JsonValue.Object();
            json.Add("type", 200);
            json.Add("data", token.GetID().ToString());
            json.Add("num", token.GetNum());
            KnapsackItem data = new KnapsackItem();
            data.Init(json);
            GameObject item = (GameObject)Instantiate(preItem);
            NGUIUtility.SetParent(item, uiTable.gameObject);
            ElementBagItem controller = item.GetComponent<ElementBagItem>();
            controller.Init(data);
            itemList_.Add(item);
        }
        preItem.gameObject.SetActive(false);
        uiTable.Reposition();
        RefreshElement();
        // With the old item objects destroyed, a destroyed curItem_ tests false in Unity, so
        // ChgSlider(0) takes its else branch and clears the labels.
        chgValue_ = 0;
        ChgSlider(0);
    }

    public void RefreshElement()
    {
        foreach (var obj in elementList_)
        {
            DestroyImmediate(obj);
        }
        elementList_.Clear();

        preElement.gameObject.SetActive(true);
        List<KnapsackItem> datas = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
        int i = 0;
        // Mount index i grows with each element, so the first element goes into
        // elementsMountObj[0], the second into [1], and so on.
        foreach (KnapsackItem data in datas)
        {
            ElementItemController item = ElementItemController.Create(preElement, data);
            NGUIUtility.SetParent(item.gameObject, elementsMountObj[i++]);
            item.selectCallback = this.SelectElementItem;
            elementList_.Add(item.gameObject);
        }
        preElement.gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears the left item display and its count label, and destroys the right element preview.
    /// </summary>
    public void ClearSeletedGUI()
    {
        foreach (Transform childTransform in leftMountObj.transform)
        {
            DestroyImmediate(childTransform.gameObject);
        }
        NGUIUtility.SetLabelText(null, leftNumTrans);
        NGUITools.SetActive(leftNumTrans.gameObject, false);
        if (eleItemController_ != null)
        {
            DestroyImmediate(eleItemController_.gameObject);
            eleItemController_ = null;
        }
    }

    public void InActiveTab(GameObject go)
    {

    }

    /// <summary>
    /// Adds chgValue to chgValue_ when both selections and a config exist; otherwise clears the
    /// labels and slider.
    /// </summary>
    void ChgSlider(int chgValue)
    {
        if (curElementItem_ && curItem_)
        {
            // Rejects a step that would go past total_: with total_ 10 and chgValue_ 9, a step of
            // 3 returns, since 10 - 9 = 1 is less than 3.
            if (total_ - chgValue_ < chgValue)
            {
                return;
            }
            if (null == config_)
            {
                return;
            }

            chgValue_ += chgValue;
            Debug.Log(chgValue_ + "chgValue_ ");
            // A negative step below zero is clamped to 0 and returns before the labels are
            // updated.
            if (chgValue_ < 0)
            {
                chgValue_ = 0;
                return;
            }
            // The slider's maximum is total_ rounded down to a multiple of Num: total_ 10 and Num
            // 3 give 9, so chgValue_ 3 sets it to 3/9. If total_ is below Num the slider stays at
            // 0.
            if (total_ - total_ % config_.Num >= config_.Num)
            {
                slider.sliderValue = (float)chgValue_ / (total_ - total_ % config_.Num);
            }
            else
            {
                slider.sliderValue = 0f;
            }
            toObj.SetActive(true);
            // Left shows chgValue_ times Num; right shows chgValue_ times the element amount the
            // config gives for the chosen element type.
            lbTextLeft.text = (chgValue_ * config_.Num).ToString();
            copyElementData_ = curElementItem_.GetData().Copy();
            lbTextRight.text = (chgValue_ * config_.GetElementNumByKnapsackType(copyElementData_.GetItemType())).ToString();
            ExchangeTable.Reposition();
        }
        else
        {
            lbTextLeft.text = string.Empty;
            lbTextRight.text = string.Empty;
            toObj.SetActive(false);
            slider.sliderValue = 0f;
        }
    }

    void OnMaxBtn()
    {
		if(curItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}
		
		if(curElementItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
        // chgValue_ is reset first so the single step lands exactly on the rounded-down maximum.
        chgValue_ = 0;
        ChgSlider(total_ - total_ % config_.Num);
        UpdateNum();
    }
	void OnDecompose ()
	{
        if (metallTabPanel_.IsAnim())
        {
            return;
        }
		if(curItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}

		if(curElementItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}

        // A zero amount is refused before anything is sent.
        if (chgValue_ == 0)
        {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_target_mount_no_empty.ToString()));
			return;
		}

		SocketNetCommand socket = new SocketNetCommand(this, 23701, 
		                                               new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestSucceess)),
		                                               new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestFail)));
		socket.AddField("bagType", curItem_.GetData().GetID());
		// The item's data string is sent as is, or as an empty string when it is null or empty.
		string strData = curItem_.GetData().GetData() == string.Empty ||
				string.IsNullOrEmpty(curItem_.GetData().GetData()) ? string.Empty : curItem_.GetData().GetData();
		Debug.Log("strData: " + strData);
		socket.AddField("data", strData);
		socket.AddField("num", chgValue_);
		socket.AddField("elementId", curElementItem_.GetData().GetID());
		SocketManager.GetInstance().Send(socket);
	}
	void OnRequestSucceess(MiniJson.JsonValue json)
	{
        // The reply JSON is kept until OnAnim has played the animation and can apply it.
        StartCoroutine(OnAnim(json));
    }

    private IEnumerator OnPlaySound()
    {
        yield return new WaitForSeconds(0.15f);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Decompose);
    }

    /// <summary>
    /// Runs after a successful reply: locks input, plays the effects, waits for the animation
    /// length, then applies the reply and refreshes all counts.
    /// </summary>
    IEnumerator OnAnim(MiniJson.JsonValue json)
    {
        // SetAnim(true) is sent to every clone; objects without a receiver are skipped because of
        // DontRequireReceiver.
        foreach (GameObject go in this.elementList_)
        {
            go.SendMessage("SetAnim", true, SendMessageOptions.DontRequireReceiver);
        }
        foreach (GameObject go in this.itemList_ )
        {
            go.SendMessage("SetAnim", true, SendMessageOptions.DontRequireReceiver);
        }
        StartCoroutine(OnPlaySound());
        BuildElementInHearth();
        metallTabPanel_.PlayAnim(metallTabPanel_.elementalRun);
        metallTabPanel_.PlayBigSmokes();
        metallTabPanel_.StopSmallSmokes();
        
        HTUtility.BuildPrefab(preOpenDoorEffect, transform);
        yield return new WaitForSeconds(metallTabPanel_.elementalRun.length);
        // Currency and item changes from the reply are applied only after the animation wait, so
        // the counts read below are the new ones.
        NetUtility.ProcessCurrency(json, true);
        KnapsackItem curItemData = KnapsackManager.GetInstance().Get(curItem_.GetData().GetItemType());

        //宝典碎片
        if (curItem_.GetData().IsSailorToken())
        {
            SailorTokenInfo token = SailorTokenManager.GetInstance().GetToken(long.Parse(curItem_.GetData().GetData()));
            curItemData = token.GetKnapsackItem();
        }
        KnapsackItem curElementItemData = KnapsackManager.GetInstance().Get(curElementItem_.GetData().GetItemType());

        // The shared item data and the left and right copies all get the new counts.
        curItem_.GetData().SetNum(curItemData.GetNum());
        curItem_.UpdateItem(curItem_.GetData());
        curElementItem_.GetData().SetNum(curElementItemData.GetNum());
        curElementItem_.UpdateItem(curElementItem_.GetData());

        copyItemData_.SetNum(curItemData.GetNum());
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(copyItemData_, leftNumTrans, leftMountObj);
        copyElementData_.SetNum(curElementItemData.GetNum());
        eleItemController_.UpdateItem(copyElementData_);

        if (eleInHearthController_ != null)
        {
            DestroyImmediate(eleInHearthController_.gameObject);
        }
        // When the item is used up, the whole list is rebuilt; otherwise total_ becomes the
        // remaining count and one step of Num is preselected again.
        if (curItem_.GetData().GetNum() == 0)
        {
            RefreshData();
            ClearSeletedGUI();
            chgValue_ = 0;
            ChgSlider(0);
        }
        else
        {
            chgValue_ = 0;
            total_ = curItem_.GetData().GetNum();
            ChgSlider(config_.Num);
        }
        metallTabPanel_.StopBigSmokes();
        metallTabPanel_.PlaySmallSmokes();
        // The lock from the start is released before UpdateNum refreshes the preview labels.
        foreach (GameObject go in this.elementList_)
        {
            go.SendMessage("SetAnim", false, SendMessageOptions.DontRequireReceiver);
        }
        foreach (GameObject go in this.itemList_)
        {
            go.SendMessage("SetAnim", false, SendMessageOptions.DontRequireReceiver);
        }
        UpdateNum();
    }
	void OnRequestFail(MiniJson.JsonValue json)
	{
		
	}

    void OnAddBtn()
    {
		if(curItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}

		if(curElementItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
        ChgSlider(config_.Num);
        UpdateNum();
    }

    void OnSubBtn()
    {
		if(curItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_bagitem.ToString()));
			return;
		}

		if(curElementItem_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_element.ToString()));
			return;
		}
        ChgSlider(-config_.Num);
        UpdateNum();
    }
    /// <summary>
    /// Clicks are ignored while the tab animation runs.
    /// </summary>
    public void SelectItem(ElementBagItem item)
    {
        if (metallTabPanel_.IsAnim() )
        {
            return;
        }
        SetBagItem(item);
    }

    public void SelectElementItem(ElementItemController item)
    {
        if (metallTabPanel_.IsAnim() )
        {
            return;
        }
        SetElementItem(item);
    }
    bool IsElementItem(ElementBagItem item)
    {
        return KnapsackManager.GetInstance().GetItemGroupType(item.GetData().GetItemType()) == KnapsackGroupType.MetallElement;
    }

    bool IsSailorToken(ElementBagItem item)
    {
        return item.GetData().GetItemType() == KnapsackType.SailorToken;
    }
	/// <summary>
	/// Selecting the same item again does nothing; a new item deselects the old one, is moved to z
	/// -1, and needs a decomposition config or its selection is undone.
	/// </summary>
	public void SetBagItem(ElementBagItem item)
	{
        if (curItem_ == item)
        {
            return;
        }
		if(curItem_)
		{
			curItem_.ClearSeleted();
		}
		curItem_ = item;
		Vector3 localPostion = curItem_.transform.localPosition;
		localPostion.z = -1;
		curItem_.transform.localPosition = localPostion;
		copyItemData_ = curItem_.GetData().Copy();
            config_ = MetallManager.GetInstance().GetConfig(copyItemData_.GetID(), copyItemData_.GetData(), false);
        if (null == config_)
        {
            Debug.Log("ElementPanel \t----有相应的物品，但是没有相应的物品的分解配置");
            curItem_.ClearSeleted();
            curItem_ = null;
            return;
        }
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(copyItemData_, leftNumTrans, leftMountObj);
		// total_ comes from the live item count, not the copy, so it caps the amounts that follow.
		total_ = curItem_.GetData().GetNum();
        chgValue_ = 0;
        // One step of Num is preselected; ChgSlider does this only when an element is already
        // chosen.
        ChgSlider(config_.Num);
        // The preview count is recomputed only when the right preview already shows a number.
        if (null != eleItemController_ && eleItemController_.numTxt.text != string.Empty)
        {
            UpdateNum();
        }
        NGUITools.AddChild(selectBagItemEffectMountObj, preSelectElementEffect);
    }

    /// <summary>
    /// Left label becomes the item count minus the consumed amount; the preview becomes the
    /// element's current count plus the gained amount.
    /// </summary>
    void UpdateNum()
    {
        if (lbTextLeft.text != null)
        {
            // A used-up item clears the selection display instead of showing a remainder.
            if (curItem_.GetData().GetNum() == 0)
            {
                ClearSeletedGUI();
                return;
            }
            NGUIUtility.SetLabelText((curItem_.GetData().GetNum() - Convert.ToInt32(lbTextLeft.text)).ToString(), leftNumTrans);
            eleItemController_.numTxt.text = (Convert.ToInt32(curElementItem_.numTxt.text) + Convert.ToInt32(lbTextRight.text)).ToString();
        }
        else
        {
            NGUIUtility.SetLabelText(curItem_.GetData().GetNum().ToString(), leftNumTrans);
            eleItemController_.numTxt.text = (Convert.ToInt32(curElementItem_.numTxt.text) + Convert.ToInt32(lbTextRight.text)).ToString();
        }
    }
	/// <summary>
	/// Selecting the same element again does nothing; otherwise the old one is deselected, the new
	/// one is moved to z -1, and the right preview is rebuilt from its data.
	/// </summary>
	public void SetElementItem(ElementItemController item)
	{
        if (curElementItem_ == item)
        {
            return;
        }
		if(curElementItem_)
		{
			curElementItem_.ClearSeleted();
		}
		curElementItem_ = item;
		Vector3 localPostion = curElementItem_.transform.localPosition;
		localPostion.z = -1;
		curElementItem_.transform.localPosition = localPostion;
		// Unlike SetBagItem, no Copy() is taken here; ChgSlider assigns a copy later.
		copyElementData_ = curElementItem_.GetData();
        preSelectElement.SetActive(true);
        if (eleItemController_ != null)
        {
            DestroyImmediate(eleItemController_.gameObject);
        }
        eleItemController_ = ElementItemController.Create(preSelectElement, copyElementData_);
        NGUIUtility.SetParent(eleItemController_.gameObject, rightMountObj);
        preSelectElement.SetActive(false);
        chgValue_ = 0;
        // Without a config, meaning no bag item is chosen, the amount stays at zero.
        if (config_ != null)
        {
            ChgSlider(config_.Num);
        }
        // The preview count is recomputed only when the left count label already shows a value.
        if (null != leftNumTrans && leftNumTrans.GetComponent<UILabel>().text != string.Empty)
        {
            UpdateNum();
        }
        NGUITools.AddChild(selectEleEfectMountObj, preSelectElementEffect);
    }
    /// <summary>
    /// Replaces any previous furnace element with a new one built from the chosen element's data.
    /// </summary>
    void BuildElementInHearth()
    {
        preEleInHearth.SetActive(true);
        if (eleInHearthController_ != null)
        {
            DestroyImmediate(eleInHearthController_.gameObject);
        }
        eleInHearthController_ = ElementItemController.Create(preEleInHearth, copyElementData_);
        NGUIUtility.SetParent(eleInHearthController_.gameObject, elementInHearthMountObj);
        preEleInHearth.SetActive(false);
    }
}

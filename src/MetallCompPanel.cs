/*
 * Drives the smelting tab. When the tab activates, it rebuilds the list of recipe items from the
 * manager's recipe table and the ring of element slots from the knapsack. Picking a recipe
 * (SetCurItem) looks up the target item and the recipe config, shows the target in the center
 * slot, and calls AddElements to label each element slot owned/required and set isCanComp_. OnComp
 * checks that flag and several other guards before sending the smelt request. On success, OnAnim
 * plays the furnace animation, applies the server result and refreshes the counts. metallTabPanel_
 * is fetched in ActiveTab, so tab activation must come before FinishSwitch, selection and
 * smelting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(TabItemController))]
public class MetallCompPanel : MonoBehaviour
{
    private TabItemController tabroot_;
    /// <summary>
    /// Selected recipe row; null until SetCurItem runs, and cleared again by every RefreshData.
    /// </summary>
    private MetallCompBagItem curItem_;
    /// <summary>
    /// Copy of the target knapsack item with its count set to the recipe's output Num; it is shown
    /// in the center slot, and its ID and data go into the smelt request.
    /// </summary>
    private KnapsackItem targetItemCopyData_;
    /// <summary>
    /// Recipe config of the current selection; while it is null, AddElements returns early and
    /// leaves isCanComp_ true.
    /// </summary>
    private MetallConfig config_;
    private MetallTabPanel metallTabPanel_;

    [SerializeField]
    public UITable uiTable;
    public GameObject preItem;
    [SerializeField]
    public InnerElementItem centerMountObj;
    public GameObject elementsObj;
    public GameObject preElement;
    public GameObject[] elementsMountObj;
    public UIPanel[] panels;


    [System.Serializable]
    public class InnerElementItem
    {
        public GameObject mountObj;
        public UILabel numText;
    }
    public LanguageMetallTextPair chooseCompBagIntro;
    public LanguageMetallTextPair finalBagItemIntro;
    public LanguageMetallTextPair compBtnName;
    public GameObject preRecipeFinishEffect;

    /// <summary>
    /// Arguments are passed as (required, owned), so the label reads owned/required: owning 12 of a
    /// required 10 gives 12/10.
    /// </summary>
    private static string FORMAT = "{1}/{0}";
    /// <summary>
    /// NGUI color markup that paints only the owned count red, used when the player has fewer than
    /// required: need 10, own 3 renders 3/10 with the 3 in red.
    /// </summary>
    private static string COLOR_FORMAT = "[FF0000]{1}[-]/{0}";

    List<GameObject> itemList_ = new List<GameObject>();
    /// <summary>
    /// Element slot controllers keyed by the element's knapsack type as an int; AddElements indexes
    /// this map for every owned element, so each type InitElements placed must still be present.
    /// </summary>
    Dictionary<int, ElementItemController> elementMap_ = new Dictionary<int, ElementItemController>();
    /// <summary>
    /// True when every element meets the current recipe's need; AddElements recomputes it, and
    /// OnComp refuses to send while it is false.
    /// </summary>
    bool isCanComp_ = true;
    public float openDoorDelayTime = 0.15f;

    void Awake()
    {
        tabroot_ = gameObject.GetComponent<TabItemController>();
        tabroot_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("InActiveTab", InActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("finishSwitchtTabAnim", FinishSwitch, GetInstanceID().ToString());
        Init();
    }
    void Start()
    {
    }

    void Init()
    {
        chooseCompBagIntro.Refresh();
        finalBagItemIntro.Refresh();
        compBtnName.Refresh();
    }

    private void OnDestroy()
    {
    }

    private void ActiveTab(GameObject go)
    {
        gameObject.SetActive(true);
        // Panels start fully transparent and are faded in by FinishSwitch once the tab switch
        // animation ends.
        foreach(UIPanel panel in panels){
            panel.alpha = 0;
        }
        metallTabPanel_ = (MetallTabPanel)tabroot_.GetComponent();
        metallTabPanel_.StopSmallSmokes();

        RefreshData();

        // 这里用个假象调整界面布局
        elementsObj.SetActive(false);
    }

    private void FinishSwitch(GameObject go)
    {
        elementsObj.SetActive(true);
        foreach (UIPanel panel in panels)
        {
            // Fades each panel from the zero alpha set in ActiveTab to fully opaque over half a
            // second.
            HOTween.To(panel, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
        }
        metallTabPanel_.PlaySmallSmokes();
    }

    private void RefreshData()
    {
        // 数据清空
        centerMountObj.mountObj.SetActive(false);
        // Resets selection state so a reopened tab starts with no recipe chosen and no leftover
        // config or target copy.
        curItem_ = null;
        targetItemCopyData_ = null;
        config_ = null;

        // 原料的刷新
        InitElements();

        // 左侧背包物品的刷新
        foreach (GameObject item in itemList_)
        {
            // Immediate destruction removes the old rows now, so uiTable.Reposition later in this
            // call lays out only the new rows.
            DestroyImmediate(item);
        }
        itemList_.Clear();
        // The template is active only while the rows are cloned and is hidden again right after.
        preItem.gameObject.SetActive(true);
        Dictionary<KnapsackType, MetallConfig> dict = MetallManager.GetInstance().GetConfigCompMap();
        foreach (KeyValuePair<KnapsackType, MetallConfig> pair in dict)
        {
            MetallConfig config = pair.Value;
            // Builds a one-count knapsack item per recipe, with the recipe config's ID as its type
            // and empty data.
            MiniJson.JsonValue json = MiniJson.JsonValue.Object();
            json.Add("type", (int)config.ID);
            json.Add("data", string.Empty);
            json.Add("num", 1);
            KnapsackItem item = new KnapsackItem();
            item.Init(json);
            MetallCompBagItem bagItemController = MetallCompBagItem.Create(preItem, item);
            NGUIUtility.SetParent(bagItemController.gameObject, uiTable.gameObject);
            itemList_.Add(bagItemController.gameObject);
        }
        preItem.gameObject.SetActive(false);
        uiTable.Reposition();
        // Puts the furnace in its closed idle state; SetCurItem switches it to the open state on
        // the first selection.
        metallTabPanel_.SetMetalluryStandy(metallTabPanel_.closeHearthStandy);
    }

    public bool IsLock()
    {
        // A recipe counts as locked when the knapsack holds no item of the recipe row's own type;
        // curItem_ must be non-null, which OnComp checks first.
        return KnapsackManager.GetInstance().Get(curItem_.GetData().GetItemType()) == null;
    }

    public void InActiveTab(GameObject go)
    {
    }

    // 初始化熔炼炉周边的原料格子
    public void InitElements()
    {
        foreach (ElementItemController each in elementMap_.Values)
        {
            DestroyImmediate(each.gameObject);
        }
        elementMap_.Clear();

        preElement.gameObject.SetActive(true);
        // 原背包中拥有的原料填入
        List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
        // Slots are filled in the order the knapsack returns the element items, so
        // elementsMountObj needs at least as many entries as there are element items.
        int count = 0;
        foreach (KnapsackItem item in items)
        {
            ElementItemController controller = ElementItemController.Create(preElement, item);
            NGUIUtility.SetParent(controller.gameObject, elementsMountObj[count++]);
            // A second item of the same type would replace the map entry for that type.
            elementMap_[(int)item.GetItemType()] = controller;
        }
        preElement.gameObject.SetActive(false);
    }

    public void AddElements()
    {
        // Starts true and is lowered by any element whose owned count is below the recipe's need.
        isCanComp_ = true;
        if (config_ == null)
        {
            return;
        }

        List<KnapsackItem> items = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.MetallElement);
        foreach (KnapsackItem item in items)
        {
            ElementItemController controller = elementMap_[(int)item.GetItemType()];
            controller.UpdateItem(item);
            // A negative count falls through to the plain format; a count from zero up to one
            // below the need gets the red markup.
            controller.SetNumValue(item.GetNum() >= 0 && item.GetNum() < config_.GetElementNumByKnapsackType(item.GetItemType()) ?
                string.Format(COLOR_FORMAT, config_.GetElementNumByKnapsackType(item.GetItemType()), item.GetNum()) : string.Format(FORMAT, config_.GetElementNumByKnapsackType(item.GetItemType()), item.GetNum()));
            // An element the recipe does not list reads as a need of zero, so it is always enough.
            bool enough = item.GetNum() >= config_.GetElementNumByKnapsackType(item.GetItemType());
            if (!enough)
            {
                isCanComp_ = false;
            }
        }
    }

    public void SetCurItem(MetallCompBagItem item)
    {
        // Re-selecting the same row does nothing, so the hearth animation is not replayed.
        if (curItem_ == item)
        {
            return;
        }
        // With a previous selection, only its highlight is cleared; the hearth opening animation
        // plays only on the first selection after RefreshData.
        if (curItem_)
        {
            curItem_.ClearSeleted();
        }
        else
        {
            metallTabPanel_.PlayAnim(metallTabPanel_.openHearth);
            metallTabPanel_.SetMetalluryStandy(metallTabPanel_.openHearthStandy);
        }
        curItem_ = item;
        Vector3 postion = curItem_.transform.localPosition;
        postion.z = -1;
        curItem_.transform.localPosition = postion;

        // Recipe item types sit 1000000 above their target item types, matching the ids Save in
        // MetallManager writes, so recipe type 1000005 looks up target type 5.
        KnapsackItem targetItem = KnapsackManager.GetInstance().Get((KnapsackType)(curItem_.GetData().GetItemType() - 1000000));
        if (targetItem == null)
        {
            Debug.Log("MetallCompPanel          --------有相应的配方，但是没有相应的物品");
            // A null copy makes OnComp return without sending a request.
            targetItemCopyData_ = null;
            return;
        }
        targetItemCopyData_ = targetItem.Copy();
        config_ = MetallManager.GetInstance().GetConfig(curItem_.GetData().GetID(), true);
        // The center slot shows the recipe's output count rather than the owned count.
        targetItemCopyData_.SetNum(config_.Num);

        if (!centerMountObj.mountObj.activeSelf)
        {
            centerMountObj.mountObj.SetActive(true);
        }
        GUIHelpManager.GetInstance().CreateKnapsackInfoItem(targetItemCopyData_, centerMountObj.mountObj);

        // 原料填充
        AddElements();
        OnRecipeGUI();
    }

    public void OnRecipeGUI()
    {
        if (config_ == null)
        {
            return;
        }
    }

    private void OnComp()
    {
        // No new request is sent while metallTabPanel_ reports an animation.
        if (metallTabPanel_.IsAnim())
        {
            return;
        }

        if (curItem_ == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_choose_comp.ToString()));
            return;
        }

        if (!isCanComp_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_no_enough_element.ToString()));
            return;
        }

        if (IsLock())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_no_target_recipe.ToString()));
            return;
        }

        if (targetItemCopyData_ == null)
        {
            return;
        }

        // Success starts OnAnim; the failure callback takes no action.
        SocketNetCommand cmd = new SocketNetCommand(this, 23702, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestSucceess)), new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestFail)));
        cmd.AddField("bagType", targetItemCopyData_.GetID());
        // A null data string is sent as empty.
        string data = string.IsNullOrEmpty(targetItemCopyData_.GetData()) ? string.Empty : targetItemCopyData_.GetData();
        cmd.AddField("data", data);
        SocketManager.GetInstance().Send(cmd);
    }

    void OnRequestSucceess(MiniJson.JsonValue json)
    {
        StartCoroutine(OnAnim(json));
    }

    void OnRequestFail(MiniJson.JsonValue json)
    {

    }

    IEnumerator OnRecipeFinishEffect()
    {
        // Waits openDoorDelayTime seconds before spawning the finish effect under this panel.
        yield return new WaitForSeconds(openDoorDelayTime);
        HTUtility.BuildPrefab(preRecipeFinishEffect, transform);
    }

    IEnumerator OnPlaySound()
    {
        yield return new WaitForSeconds(0.15f);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Compound);
    }

    IEnumerator OnAnim(MiniJson.JsonValue json)
    {
        foreach (GameObject item in itemList_)
        {
            // Rows get SetAnim true for the length of the animation and false at the end; rows
            // without a receiver are ignored.
            item.SendMessage("SetAnim", true, SendMessageOptions.DontRequireReceiver);
        }

        StartCoroutine(OnPlaySound());

        metallTabPanel_.PlayBigSmokes();
        metallTabPanel_.StopSmallSmokes();
        metallTabPanel_.PlayAnim(metallTabPanel_.metalluryRun);
        StartCoroutine(OnRecipeFinishEffect());

        // The server result is applied only after the whole metalluryRun clip length has elapsed,
        // so currency and counts change when the animation ends.
        yield return new WaitForSeconds(metallTabPanel_.metalluryRun.length);

        NetUtility.ProcessCurrency(json, true);

        if (!centerMountObj.mountObj.activeSelf)
        {
            centerMountObj.mountObj.SetActive(true);
        }
        GUIHelpManager.GetInstance().CreateKnapsackInfoItem(targetItemCopyData_, centerMountObj.mountObj);
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMetallKey.metall_comp_success.ToString()));
        // Recounts elements against the same recipe using the updated knapsack, which also
        // recomputes isCanComp_.
        AddElements();

        metallTabPanel_.StopBigSmokes();
        metallTabPanel_.PlaySmallSmokes();

        foreach (GameObject item in itemList_)
        {
            item.SendMessage("SetAnim", false, SendMessageOptions.DontRequireReceiver);
        }
    }
}

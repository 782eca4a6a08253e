/*
 * Lets the player pick one of three shield items and use it. Awake wires the buttons and builds
 * one cell per shield type in fixed order, preselecting the first shield that is owned. A click
 * selects only owned shields and updates the duration label. Confirm sends the chosen item ID;
 * success stores the new shield time and closes the panel, and failure shows a tip for one status
 * code.
 */
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class RobShieldSelectPanel : MonoBehaviour
{
    private const string ICON_NAME = "Background";
    private const string NUM_NAME = "num";
    private const string SELECT_NAME = "okSprite";
    private const string BG_NAME = "Sprite";

    public UIGrid shieldGrid;
    public GameObject preShieldObj;
    public LanguageBasicTextPair robShieldUseTimeLabel;

    public LanguageTitlesTextPair titleLabel;
    public LanguageBasicTextPair closeLabel;
    public LanguageBasicTextPair confirmLabel;

    public GameObject closeObj;
    public GameObject confirmObj;

    class ShieldItem
    {
        public GameObject obj;
        public KnapsackItem item;
        public bool IsSelect;
        public GameObject bgObj;
    }

    private UIRootComponent root_;

    /// <summary>
    /// Cells are built and searched in this order, which also sets which owned shield gets
    /// preselected.
    /// </summary>
    private static readonly KnapsackType[] SHIELD_ITEMS
        = new KnapsackType[3] 
        { KnapsackType.BronzeShield, 
           KnapsackType.SilverShield, 
           KnapsackType.GoldShield 
        };

    private ShieldItem[] shieldItems_;
    private ShieldItem curSelectItem_;
    /// <summary>
    /// Gets the UIRootComponent, which RequireComponent guarantees, before any handler that closes
    /// the panel through root_.
    /// </summary>
    void Awake()
    {
        root_ = gameObject.GetComponent<UIRootComponent>();

        UIEventListener.Get(closeObj).onClick = OnClose;
        UIEventListener.Get(confirmObj).onClick = OnConfirm;
        titleLabel.Refresh();
        closeLabel.Refresh();
        confirmLabel.Refresh();

        Refresh();
    }

    private void Refresh()
    {
        // The template is activated while cells are cloned, so the copies start active, and
        // deactivated again afterwards.
        preShieldObj.SetActive(true);
        shieldItems_ = new ShieldItem[SHIELD_ITEMS.Length];
        int index = 0;
        bool isOk = false;
        foreach (KnapsackType type in SHIELD_ITEMS)
        {
            shieldItems_[index] = CreateShieldItem(type);
            // Only the first cell with an owned item is selected; later owned cells are skipped.
            if (!isOk)
            {
                if (shieldItems_[index].item != null)
                {
                    OnSelectShieldImpl(shieldItems_[index]);
                    isOk = true;
                }              
                
            }
            index++;
        }
        shieldGrid.Reposition();
        preShieldObj.SetActive(false);
        // When no shield is owned, nothing is selected and the duration label is left unchanged.
        if (curSelectItem_ == null)
        {
            return;
        }
        // Subtracts a fixed base from the item ID and looks up that shield's duration; integer
        // division truncates, so 5400 becomes 1.
        int shieldType = curSelectItem_.item.GetID() - 2301;
        int time = GlobalConfigManager.GetPillageShieldTime(shieldType) / 3600;
        robShieldUseTimeLabel.Refresh(time.ToString());
    }

    /// <summary>
    /// Clones the template under the grid and sets its icon from the type's numeric value. It links
    /// the bag item only when at least one is owned, so a null item means none are available.
    /// </summary>
    private ShieldItem CreateShieldItem(KnapsackType type)
    {
        ShieldItem sItem = new ShieldItem();
        sItem.obj = NGUITools.AddChild(shieldGrid.gameObject, preShieldObj);
        Transform iconTs = sItem.obj.transform.Find(ICON_NAME);
       
        Transform numTs = sItem.obj.transform.Find(NUM_NAME);
        NGUIUtility.SetSprite(((int)type) + string.Empty, iconTs);
        KnapsackItem item = KnapsackManager.GetInstance().Get(type);
        if (item == null || item.GetNum() <= 0)
        {
            numTs.gameObject.SetActive(false);
        }
        else
        {
            sItem.item = item;
            numTs.gameObject.GetComponent<UILabel>().text = item.GetNum().ToString();
        }
        UIEventListener.Get(sItem.obj).onClick = OnShiledSelect;
        return sItem;
    }

    /// <summary>
    /// Clicking the already selected cell does nothing; otherwise the old checkmark is hidden
    /// before curSelectItem_ moves and the new one is shown after.
    /// </summary>
    private void OnSelectShieldImpl(ShieldItem item)
    {
        if (item == curSelectItem_)
        {
            return;
        }
        if (curSelectItem_ != null)
        {
            Transform tsOld = curSelectItem_.obj.transform.Find(SELECT_NAME);
            EnableSelectSprite(false, curSelectItem_);
        }

        curSelectItem_ = item;

        EnableSelectSprite(true, curSelectItem_);
    }

    /// <summary>
    /// Acts on whichever item is curSelectItem_ at the time of the call, which is why
    /// OnSelectShieldImpl calls it before and after reassigning.
    /// </summary>
    private void EnableSelectSprite(bool isSelect, ShieldItem item)
    {
        Transform ts = curSelectItem_.obj.transform.Find(SELECT_NAME);
        ts.gameObject.SetActive(isSelect);
    }

    /// <summary>
    /// Finds the cell whose object was clicked; clicks on unknown objects are ignored.
    /// </summary>
    private void OnShiledSelect(GameObject go)
    {
        ShieldItem clickItem = null;
        int id = 0;
        foreach (ShieldItem item in shieldItems_)
        {
            if (item.obj == go)
            {
                clickItem = item;
                break;
            }
            id++;
        }

        if (clickItem == null)
        {
            return;
        }

        
        // A shield the player does not own shows a tip and keeps the current selection.
        if (clickItem.item == null)
        {
            var textBasic = LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_no_item_in_bag.ToString());
            WeakTipController.Create(textBasic);
            return;
        }
        else
        {
            OnSelectShieldImpl(clickItem);
            int shieldType = curSelectItem_.item.GetID() - 2301;
            int time = GlobalConfigManager.GetPillageShieldTime(shieldType) / 3600;
            robShieldUseTimeLabel.Refresh(time.ToString());
        }
    }
    private void OnConfirm(GameObject go)
    {

        // With nothing usable selected, the panel just closes without sending a request.
        if (curSelectItem_ == null || curSelectItem_.item == null || curSelectItem_.item.GetNum() <= 0)
        {
            root_.EndWithMask();
            return;
        }


        SocketNetCommand cmd = new SocketNetCommand(this, 21912, new CSharpCallbackFun(OnUseRobShieldSuccess), new CSharpCallbackFun(OnUseRobShieldFail));
        
        cmd.AddField("type", curSelectItem_.item.GetID());
        
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Applies currency changes from the reply, stores the returned shield time, shows a success
    /// tip and closes the panel.
    /// </summary>
    private void OnUseRobShieldSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        Debug.Log("shieldTime:" + json.Get("shieldTime").GetLong());
        PlayerInfo.GetInstance().SetShieldTime(json.Get("shieldTime").GetLong());
        var tip = LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_using_success_tip.ToString());
        WeakTipController.Create(tip);
        root_.EndWithMask();

    }

    /// <summary>
    /// Only status 3800 shows a tip; any other failure leaves the panel open with no message.
    /// </summary>
    private void OnUseRobShieldFail(MiniJson.JsonValue json)
    {
        int code = NetUtility.GetStatusCode(json);
        if (code == 3800)
        {
            var tip = LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shiled_pass_time.ToString());
            WeakTipController.Create(tip);
            
        }
    }

    private void OnClose(GameObject go)
    {
        root_.EndWithMask();
    }

}

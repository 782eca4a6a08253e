/*
 * A recipe cell in the metall compose list: it shows an item and lets the player select it or look
 * at its details. Init builds the item display and checks whether the knapsack holds that type,
 * graying the cell and marking its name with "1" if not, "0" if so. A click is ignored during
 * animation; an unowned cell opens the unlock detail panel, a selected cell forwards to
 * OnRewardDetail, and any other cell lights its border and reports itself to the parent
 * MetallCompPanel.
 */
using UnityEngine;

public class MetallCompBagItem : MonoBehaviour
{
    /// <summary>
    /// 物品节点
    /// </summary>
    public GameObject mountObj;
    /// <summary>
    /// 边框
    /// </summary>
    public UISprite sptBorder;
    /// <summary>
    /// 背包中物品Prefab
    /// </summary>
    public GameObject preBagItem;
    KnapsackItem data_;

    GameObject bagItem_;

    /// <summary>
    /// True when the knapsack holds this item's type; a false value routes clicks to the unlock
    /// panel.
    /// </summary>
    bool hasReceipt;

    /// <summary>
    /// Set through SetAnim, which senders reach by message, so that clicks are ignored while an
    /// animation plays.
    /// </summary>
    private bool isAnim_;

    

    /// <summary>
    /// Instantiates the prefab and initializes its MetallCompBagItem with the given data.
    /// </summary>
    public static MetallCompBagItem Create(GameObject preItem, KnapsackItem item)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(preItem);
        MetallCompBagItem ctrl = obj.GetComponent<MetallCompBagItem>();
        ctrl.Init(item);
        return ctrl;
    }

    void Awake()
    {
    }
	void Start ()
    {
	}
    public void Init( KnapsackItem item)
    {
        data_ = item;
        sptBorder.gameObject.SetActive( false );
        // Uses the supplied item prefab when there is one, otherwise the default info item.
        if ( preBagItem != null)
        {
            bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItemByPrefab( item, (GameObject)preBagItem, mountObj );
        }
        else
        {
          bagItem_  = GUIHelpManager.GetInstance().CreateKnapsackInfoItem( item, mountObj );
        }
        KnapsackItem _item = KnapsackManager.GetInstance().Get(item.GetItemType());
        if (_item == null)
        {
            hasReceipt = false;
            SetGray();
            // Every Init call adds another prefix character to the object name.
            this.gameObject.name = "1" + this.gameObject.name;
        }
        else
        {
            hasReceipt = true;
            this.gameObject.name = "0" + this.gameObject.name;
        }
        UIEventListener.Get( gameObject).onClick = OnSelectItem;

    }
    public KnapsackItem GetData()
    {
        return data_;
    }

    public void ClearSeleted()
    {
        sptBorder.gameObject.SetActive( false );
    }
    public void SetGray()
    {
        // RequireReceiver makes Unity log an error when nothing in the item display handles
        // SetGray.
        bagItem_.BroadcastMessage( "SetGray", SendMessageOptions.RequireReceiver );
    }

    void OnSelectItem(GameObject go)
    {
        //播放动画时，忽略点击事件
        if (isAnim_)
        {
            return;
        }
        if (!hasReceipt)
        {
            UIComponent cmp =  MetallReceipeUnlockDetailPanel.Create(data_); ;
            // The unlock panel is raised to the second top layer, and its render queue is updated
            // to match.
            cmp.SetFinalDepth( UIManager.SECOND_TOP_LAYER_Z);
            RenderQueueModifier q = cmp.gameObject.AddComponent<RenderQueueModifier>();
            q.DoUpdate();
            return;
        }

        //点亮物品右键
        if ( sptBorder.gameObject.activeSelf)
        {
            bagItem_.SendMessage("OnRewardDetail", go );
            return;
        }
        sptBorder.gameObject.SetActive( true);
        NGUITools.FindInParents<MetallCompPanel>(gameObject).SetCurItem(this);
    }

    public void SetAnim(bool isAnim)
    {
        isAnim_ = isAnim;
    }
}

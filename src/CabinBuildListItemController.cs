/*
 * Builds one row of the cabin build list, showing the cost, the name, the icon and up to two
 * bonuses, and forwards a tap to the list through callback_. For a Money row, the type is switched
 * to CabinChangeCard when the rebuild costs money and the player owns a change card. This switch
 * changes both the cost display and the money check the list makes later.
 */
using UnityEngine;
using MiniJson;

public class CabinBuildListItemController : MonoBehaviour
{
    public Transform buildIconTrans;
    public Transform buildButtonTrans;
    public Transform iconTrans;
    public Transform nameTrans;
    public Transform descTrans;

    private KnapsackType type_;
    private CabinValueConfig config_;
    public delegate void CabinListDelegate(CabinBuildListItemController item);
    public CabinListDelegate callback_;

    /// <summary>
    /// The bonus slots are filled in order by Init. A slot without a bonus may be hidden.
    /// </summary>
    public GameObject[] bonusValues_ = new GameObject[MAX_ATTR_SIZE];
    private static string GUI_PATH = "GUI/Cabin/CabinBuildListItem";
    private static string LABEL_FORMAT = "{0}:";
    private static int MAX_ATTR_SIZE = 2;
    private static string LABEL_NAME = "Label";
    private static string VALUE_NAME = "Value";

    public static CabinBuildListItemController Create(KnapsackType type, CabinValueConfig config, CabinListDelegate callback, GameObject parent)
    {
        GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        // The row is parented to the grid, and z is set to -1.
        NGUIUtility.SetParent(prefab, parent);

        Vector3 localPosition = prefab.transform.localPosition;
        localPosition.z = -1;
        prefab.transform.localPosition = localPosition;

        CabinBuildListItemController control = prefab.GetComponent<CabinBuildListItemController>();
        control.Init(type, config, callback);
        return control;
    }

    private void Init(KnapsackType type, CabinValueConfig config, CabinListDelegate callback)
    {
        type_ = type;
        config_ = config;
        this.callback_ = callback;

        // The swap only happens when the rebuild is not free and the player owns a change card.
        // GetItemType then reports CabinChangeCard.
        if (type_ == KnapsackType.Money)
        {
            if (config_.rebuildCostMoney_ > 0 &&  KnapsackManager.GetInstance().HasItem(KnapsackType.CabinChangeCard))
            {
                type_ = KnapsackType.CabinChangeCard;
            }
        }

        switch (type_)
        {
            case KnapsackType.Coin:
                NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), buildIconTrans);
                NGUIUtility.SetLabelText(config_.costCoin_.ToString(), buildButtonTrans);
                break;
            case KnapsackType.Money:
                // A free rebuild hides the cost icon and moves the label 20 units left on x to
                // fill the gap.
                if (config_.rebuildCostMoney_ > 0)
                {
                    NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), buildIconTrans);
                    NGUIUtility.SetLabelText(config_.rebuildCostMoney_.ToString(), buildButtonTrans);
                }
                else
                {
                    NGUITools.SetActive(buildIconTrans.gameObject, false);
                    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_free_of_charge"), buildButtonTrans);
                    buildButtonTrans.localPosition = NGUIUtility.GetRefineVec(buildButtonTrans.localPosition, Vector3Flag.x, -20);
                }
                break;
            case KnapsackType.CabinChangeCard:
                NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.CabinChangeCard), buildIconTrans);
                // A card rebuild always costs one card.
                NGUIUtility.SetLabelText("x1", buildButtonTrans);
                break;
        }

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(config_.id_.ToString())), nameTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("cabin_add_prop_desc"), descTrans);
        NGUIUtility.SetSprite(config_.id_.ToString(), iconTrans, true);

        // Bonuses fill the slots in order. On a third bonus the method returns early. With exactly
        // one bonus, index ends at 1 and the second slot is hidden. With zero bonuses, no slot is
        // hidden here.
        int index = 0;
        foreach (BattlePropInfo bonus in config_.GetBonus())
        {
            if (index > (MAX_ATTR_SIZE - 1))
            {
                return;
            }
            ShowBonus(bonus, bonusValues_[index++]);
        }
        if (index == (MAX_ATTR_SIZE - 1))
        {
            NGUITools.SetActive(bonusValues_[index], false);
        }
    }


    /// <summary>
    /// Each slot needs children named Label and Value. The slot is activated once filled.
    /// </summary>
    private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj)
    {
        Transform labelTrans = bonusValueObj.transform.FindChild(LABEL_NAME);
        Transform valueTrans = bonusValueObj.transform.FindChild(VALUE_NAME);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), labelTrans);
        NGUIUtility.SetLabelText(bonus.GetValue().ToString(), valueTrans);
        NGUITools.SetActive(bonusValueObj, true);
    }

	#region Getter & Setter

    public CabinValueConfig GetConfig()
    {
        return config_;
    }

    public KnapsackType GetItemType()
    {
        return type_;
    }

    public int RebuildCostMoney()
    {
        return config_.rebuildCostMoney_;
    }
	#endregion

	/// <summary>
	/// A row with no callback ignores taps.
	/// </summary>
	public void OnButtonDown(GameObject sender)
    {
        if (callback_ == null)
        {
            return;
        }
        callback_(this);
    }
}

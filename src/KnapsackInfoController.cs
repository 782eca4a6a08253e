/*
 * Fills a knapsack tab with the player's items and currency totals. Awake registers ActiveTab with
 * the TabItemController on the same object, so each activation rebuilds the list and refreshes the
 * diamond, coin, slot and pirate coin labels. Init destroys the old rows and then gathers items in
 * three passes: ordinary items, then Crystal group items sorted by KnapsackGroupComparer, then
 * sailor tokens. Only positive counts are kept. The gathered items are sorted together by
 * KnapsackNewGroupComparer, and one row is created for each from preInfoObj.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController)) ]
public class KnapsackInfoController : MonoBehaviour
{
    public LanguageBasicTextPair emptyLabel;
    public UITable uiTable;
    public GameObject preInfoObj;
    public UILabel lbDiamond;
    public UILabel lbCoin;
    public UILabel lbPirateCoin;
    public UILabel lbSlot;
    public UILabel lbAmount;

    private TabItemController root_;
	/// <summary>
	/// Row objects from the last build, destroyed at the start of the next Init.
	/// </summary>
	private List<GameObject> itemObjs_ = new List<GameObject>();
	/// <summary>
	/// Items gathered for the current build. They are sorted as a whole before any row is created.
	/// </summary>
	private List<KnapsackItem> items_ = new List<KnapsackItem>();

    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // The listener is keyed by this component's instance id.
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    void ActiveTab(GameObject go)
    {
        Init();
        lbDiamond.text = PlayerInfo.GetInstance().GetMoney().ToString();
        lbCoin.text = PlayerInfo.GetInstance().GetCoin().ToString();
        lbSlot.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
        lbPirateCoin.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
    }

    public void Init()
    {
		foreach (GameObject o in itemObjs_)
		{
			// DestroyImmediate removes the old rows at once, so the table's reposition sees only
			// the new rows.
			DestroyImmediate(o);
		} 
		itemObjs_.Clear();
		items_.Clear();
		
        List<KnapsackItem> items = KnapsackManager.GetInstance().GetItems();
        foreach (KnapsackItem k in items)
        {
            // This pass skips types at or above 100000, sailor tokens, empty stacks, and the
            // Crystal and MazeTools groups. Crystal items and sailor tokens are added by the later
            // passes; MazeTools items never are.
            if ((int)k.GetItemType() >= 100000 || k.GetItemType() == KnapsackType.SailorToken)
            {
                continue;
            }

            if (k.GetNum() <= 0)
            {
                continue;
            }

            if (KnapsackManager.GetInstance().GetItemGroupType(k.GetItemType()) == KnapsackGroupType.Crystal)
            {
                continue;
            }

            if (KnapsackManager.GetInstance().GetItemGroupType(k.GetItemType()) == KnapsackGroupType.MazeTools)
            {
                continue;
            }

            Additems(k);
        }

        List<KnapsackItem> pirateCoins = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
        // Crystal items are sorted here, but the final sort over all items decides the row order.
        pirateCoins.Sort(new KnapsackGroupComparer());
        foreach (KnapsackItem pc in pirateCoins)
        {
            if (pc.GetNum() > 0)
            {
                Additems(pc);
            }
        }

        List<SailorTokenInfo> sailorTokens = SailorTokenManager.GetInstance().GetTokens();
        foreach (SailorTokenInfo s in sailorTokens)
        {
            // Sailor tokens come from SailorTokenManager rather than from the knapsack list.
            KnapsackItem k = s.GetKnapsackItem();
            if (k.GetNum() > 0)
            {
                Additems(k);
            }
        }

		items_.Sort(new KnapsackNewGroupComparer());

		foreach (KnapsackItem i in items_)
		{
			AddItem(i);
		}
        uiTable.repositionNow = true;
    }

	private void Additems(KnapsackItem k)
	{
		items_.Add(k);
	}
	
	private void AddItem(KnapsackItem k)
	{
		KnapsackInfoItemController item = KnapsackInfoItemController.Create(preInfoObj, uiTable.gameObject, k);
		itemObjs_.Add(item.gameObject);
	}
}

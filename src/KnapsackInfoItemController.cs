/*
 * Builds one knapsack row. Create clones the template as a child of the parent, activates the
 * clone and calls Init. Init sets the name label and has GUIHelpManager fill the slot object.
 * Sailor tokens show the sailor's name colored by star quality; other items show the knapsack item
 * name.
 */
using UnityEngine;

public class KnapsackInfoItemController : MonoBehaviour
{
    public GameObject slotObject;
    public UILabel nameLabel;

    private KnapsackItem item_;

    public static KnapsackInfoItemController Create(GameObject preInfoObj, GameObject parent, KnapsackItem item)
    {
        GameObject obj = NGUITools.AddChild(parent, preInfoObj);
        // The clone is activated explicitly, so an inactive template can serve as the source.
        obj.SetActive(true);
        KnapsackInfoItemController controller = obj.GetComponent<KnapsackInfoItemController>();
        controller.Init(item);
        return controller;
    }

    public void Init(KnapsackItem item)
    {
        item_ = item;
			if(item.GetItemType() == KnapsackType.SailorToken)
			{
				nameLabel.text = GetSailorName();
			}
			else
			{
	            nameLabel.text = KnapsackManager.GetInstance().GetItemName(item_.GetItemType());	
			}
            
            GUIHelpManager.GetInstance().CreateKnapsackInfoItem(item_, slotObject);            
    }
	
	private SailorInfo GetSailor()
	{
		SailorInfo info = null;
		// The item's data string is parsed as a long sailor id. Non-numeric data throws a
		// FormatException.
		info = SailorTokenManager.GetInstance().GetSailor(long.Parse (item_.GetData()));

		return info;
	}
	
	private string GetSailorName()
	{
		SailorInfo info = GetSailor();
        // The star value indexes the quality color array, and the sailor's local name fills the
        // token text's format.
        return NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()], 
		                       string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token"), info.GetLocalName()));
	}
}

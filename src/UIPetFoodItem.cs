/*
 * Runs a food button for one knapsack item type that shows how many the player owns and feeds the
 * selected pet on click. Awake subscribes to the click, to the server feed, hatch and free
 * responses, to a delayed refresh event and to scroller focus changes; OnDestroy removes the
 * notification listeners. The selected pet id comes from the focused scroller item and from hatch
 * and free responses. A click either asks PetManager to feed that pet or shows a short tip
 * explaining why feeding is not possible.
 */
using UnityEngine;

public class UIPetFoodItem : MonoBehaviour
{
    public KnapsackType foodType;
    public int foodNum;
    public UILabel labNum;

    public const string FeedPetFoodEvent = "FEED_PET_FOOD_EVENT";
    /// <summary>
    /// Empty while an egg is focused, after a pet is freed, or before any focus event arrives.
    /// </summary>
    private string curPetID;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += new UIEventListener.VoidDelegate(OnFeedFoodEventHandler);

        // A successful feed response refreshes the count, since one item has been used up.
        EventNotificationCenter.GetInstance().AddListener(((short)PetBreedCS.PetBreedFeedRS).ToString(), new EventNotificationCenter.Callback(OnFeedSuccessEventHandler));
        EventNotificationCenter.GetInstance().AddListener<string, MiniJson.JsonValue>(((short)PetBreedCS.PetBreedHatchRS).ToString(), this.OnHatchSuccessEventHandler);
        EventNotificationCenter.GetInstance().AddListener<string>(((short)PetBreedCS.PetBreedFreeRS).ToString(), this.OnFreeSuccessEventHandler);
        EventNotificationCenter.GetInstance().AddListener("event_delay_refresh_pet_egg", new EventNotificationCenter.Callback(OnDelayRefreshFoodNum));
        
        UIPetScroller.onFocusEventHandler += new UIPetScroller.OnFocusHandler(onFocusEventHandler);
        UpdateFoodNum();
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(((short)PetBreedCS.PetBreedFeedRS).ToString(), new EventNotificationCenter.Callback(OnFeedSuccessEventHandler));
        EventNotificationCenter.GetInstance().RemoveListener<string>(((short)PetBreedCS.PetBreedFreeRS).ToString(), this.OnFreeSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<string, MiniJson.JsonValue>(((short)PetBreedCS.PetBreedHatchRS).ToString(), this.OnHatchSuccessEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener("event_delay_refresh_pet_egg", new EventNotificationCenter.Callback(OnDelayRefreshFoodNum));
    }

    public void SetFoodType(KnapsackType type)
    {
        foodType = type;
        UpdateFoodNum();
    }

    public void OnFeedFoodEventHandler(GameObject go)
    {
        // The count is refreshed first so the checks below use the current bag contents.
        UpdateFoodNum();
        if (foodNum > 0 && !string.IsNullOrEmpty(curPetID))
        {
            int uid = 1;
            // PetFood sends item id 2101, PetGemFood sends 2102, and any other food type sends
            // 2103.
            if (foodType == KnapsackType.PetFood)
            {
                uid = 2101;
            }
            else if (foodType == KnapsackType.PetGemFood)
            {
                uid = 2102;
            }
            else
            {
                uid = 2103;
            }
            if (uid == 1)
                return;
            PetManager.Instance.PullFeedPetInfo(curPetID, uid);
            return;
        }

        // Reached when feeding is not possible: with eggs in the bag and no pet selected, the egg
        // tip is shown. Otherwise the lack-of-food tip is shown only if the count is zero. A
        // positive count with no pet and no eggs shows nothing.
        KnapsackItem eg = KnapsackManager.GetInstance().Get(KnapsackType.PetEgg);
        KnapsackItem adv_eg = KnapsackManager.GetInstance().Get(KnapsackType.AdvancedPetEgg);
        if (eg.GetNum() + adv_eg.GetNum() > 0 && string.IsNullOrEmpty(curPetID))
        {
            WeakTipController.Create(
                            LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_egg_not_eat.ToString())));
            return;
        }

        if (foodNum <= 0)
        {
            WeakTipController.Create(
                            LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_lack_food.ToString())));
        }
    }

    private void OnFeedSuccessEventHandler()
    {
        UpdateFoodNum();
    }

    private void UpdateFoodNum()
    {
        KnapsackItem item = KnapsackManager.GetInstance().Get(foodType);
        // A missing knapsack entry leaves both the previous count and the label unchanged.
        if (item == null)
        {
            return;
        }
        foodNum = item.GetNum();
        labNum.text = string.Empty;
        if (item != null)
        {
            // A count of 3 is shown as "x3".
            labNum.text = "x" + foodNum;
        }
    }

    void onFocusEventHandler(GameObject go, UIPetScroller.ItemType type)
    {
        // A null focus target leaves the selection unchanged.
        if (go)
        {
            if (type == UIPetScroller.ItemType.Egg)
            {
                // Focusing an egg clears the selection so a click cannot feed it.
                curPetID = string.Empty;
                return;
            }
            // Any other focused item is treated as a pet, and its GameObject name is used as the
            // pet id.
            curPetID = go.name;
        }
    }

    private void OnFreeSuccessEventHandler(string id)
    {
        // The freed pet can no longer be fed, so the selection is cleared.
        curPetID = string.Empty;
    }

    private void OnHatchSuccessEventHandler(string id, MiniJson.JsonValue jsonData)
    {
        // The newly hatched pet becomes the feeding target.
        curPetID = id;
    }

    private void OnDelayRefreshFoodNum()
    {
        UpdateFoodNum();
    }
}

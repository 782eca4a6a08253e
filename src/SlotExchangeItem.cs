/*
 * Shows one row of a slot-score exchange list: an item's name and quantity, its discounted score
 * price, an icon and a discount ribbon. Pressing the row's button sends an exchange request to the
 * server. Create instantiates the row under the controller's exchange table and calls Init.
 * ExchangeBtnActive chooses between the exchange button, a not-enough-score label and an
 * already-owned label. Success and failure replies both go through PostExchange, which tells the
 * owning controller and re-evaluates the button state.
 */
using UnityEngine;
using MiniJson;

public class SlotExchangeItem : MonoBehaviour 
{
	public Transform nameTrans;
    public UILabel valueLabel;
    public StoryRewardController iconController;
    public LanguageSlotTextPair exchangeLabel;
    public GameObject exchangeButtonObj;
    public LanguageSlotTextPair noScoreLabel;
    public LanguageSlotTextPair alreadyOwnLabel;
    public GameObject discountObj;
    public UILabel lbDiscount;
    /// <summary>
    /// NGUI color markup tints the quantity and [-] ends the tint, so an item "Anchor" with count 3
    /// shows as "Anchor [34e23c]x3[-]".
    /// </summary>
    private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

	private SlotExchangeConfig slotExchangeConfig_;
    private SlotExchangeController slotExchangeController_;
    private SocketNetCommand loadCommand_;
    public static SlotExchangeItem Create(GameObject preObj , SlotExchangeConfig slotExchangeConfig,
        SlotExchangeController slotExchangeController)
    {
        GameObject go = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(go, slotExchangeController.GetExchangeTableObj());
        // After parenting, local z is set to -1 and the other two coordinates are kept.
        go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1);

        SlotExchangeItem script = go.GetComponent<SlotExchangeItem>();
        script.Init(slotExchangeConfig, slotExchangeController);
        return script;
    }
	

   public void Init(SlotExchangeConfig slotExchangeConfig , SlotExchangeController  slotExchangeController)
   {
        slotExchangeController_ = slotExchangeController;
       slotExchangeConfig_ = slotExchangeConfig;
        
       exchangeLabel.Refresh();
        NGUIUtility.SetLabelText(  string.Format(NAME_FORMATE,  KnapsackItemHelper.Create(slotExchangeConfig_.item).GetName() , slotExchangeConfig_.item.GetNum() ) , nameTrans );
        // The price is the configured score passed through the session discount keyed 8. The same
        // call is repeated in ExchangeBtnActive and OnExchange, so the label, the button state and
        // the request check all use one figure.
        int score = SessionManager.GetInstance().GetDiscountResult(8,slotExchangeConfig_.score);
        valueLabel.text = score.ToString();
       ExchangeBtnActive();

     
        iconController.Init(slotExchangeConfig_.item);
   }


   public void ExchangeBtnActive()
   {
       int score = SessionManager.GetInstance().GetDiscountResult(8,slotExchangeConfig_.score);
       // If the item is a suit ship that is already owned, the button is hidden and the score
       // check is skipped.
       if (slotExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(slotExchangeConfig_.item.GetSuitShipId()))
       {
           exchangeButtonObj.SetActive(false);
           alreadyOwnLabel.label.gameObject.SetActive(true);
           alreadyOwnLabel.Refresh();
       }
       else
       {
           // Equal score is enough: a 500-point price with exactly 500 slot points shows the
           // button.
           if (score <= PlayerInfo.GetInstance().GetSlotScore())
           {
               exchangeButtonObj.SetActive(true);
               noScoreLabel.label.gameObject.SetActive(false);
           }
           else
           {
               noScoreLabel.label.gameObject.SetActive(true);
               exchangeButtonObj.SetActive(false);
               noScoreLabel.Refresh();
           }
       }
       RefreshDisCountObj();
   }

    /// <summary>
    /// 刷新折扣显示
    /// </summary>
    void RefreshDisCountObj()
    {
        // The value is read as the percent still paid, so anything below 100 means a discount is
        // active and the ribbon is shown.
        int interest = SessionManager.GetInstance().GetDiscount(8);
        string content = LanguageManager.GetInstance().GetText("dialog_discount_ribbon_intro");
        if (interest < 100)
        {
            discountObj.SetActive(true);
            string disStr;
            // Chinese text shows the fraction paid in tenths, so 80 becomes "8". Other languages
            // show the percent taken off, so 80 becomes "20".
            if (LanguageManager.GetInstance().IsChinese())
            {
                disStr = string.Format(content, (interest * 1.0f / 10).ToString());
            }
            else
            {
                disStr = string.Format(content, (100 - interest).ToString());
            }

            lbDiscount.text = disStr;
        }
        else
            discountObj.SetActive(false);
    }


   public void OnExchange(GameObject exchangeObj)
   {
       int score = SessionManager.GetInstance().GetDiscountResult(8, slotExchangeConfig_.score);
       // Unlike ExchangeBtnActive, score is checked before ownership here. An owned ship with too
       // little score therefore shows the score tip.
       if (!PlayerInfo.GetInstance().IsSlotScoreEnough(score))
       {
           WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSlotKey.slot_exchange_no_enough_score.ToString()));
       }
       else if (slotExchangeConfig_.item.IsSuitShip() && WarShipManager.GetInstance().HasWarship(slotExchangeConfig_.item.GetSuitShipId()))
       {
           WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_knapsack_already_have"));
       }
       else
       {
           // The request carries the item type and count. The server's reply is routed to
           // OnExchangeSuccess or OnExchangeFail.
           loadCommand_ = new SocketNetCommand(this, (short)Protocol.CommandId.EXCHANGE_SLOT, OnExchangeSuccess, OnExchangeFail);
           loadCommand_.AddField("type", (int)slotExchangeConfig_.item.GetItemType());
           loadCommand_.AddField("num", slotExchangeConfig_.item.GetNum());
           SocketManager.GetInstance().Send(loadCommand_);
       }
   }

   /// <summary>
   /// Shared by the success and failure paths: the owning controller is notified first, then this
   /// row's button state is recomputed.
   /// </summary>
   private void PostExchange()
   {
       slotExchangeController_.PostExchange();
       ExchangeBtnActive();
   }

   public void OnExchangeSuccess(JsonValue json)
   {
       // Currency in the reply is processed before PostExchange, so the button re-check runs after
       // it.
       NetUtility.ProcessCurrency(json, true);
       PostExchange();
       // Only a successful exchange adds 1 to the recipe task keyed 12.
       RecipeTaskManager.GetInstance().UpdateTaskAdd(12, 1);
   }

   public void OnExchangeFail(JsonValue json)
   {
       PostExchange();
   }
}

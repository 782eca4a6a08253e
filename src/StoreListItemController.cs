/*
 * Shows one store offer row and buys it. Create parents the prefab under the store controller's
 * table, and Init fills in the name with count, the currency icon, the price, the buy button and
 * the discount ribbon. OnBuy checks funds and the friend-store level gate before sending the buy
 * command. Both reply handlers notify the list callback and recompute the ribbon, and a successful
 * reply also reloads StoreManager and marks the item bought.
 */
using UnityEngine;
using MiniJson;

public class StoreListItemController : ListItemController {
    const string GUI_PATH = "GUI/Store/StoreListItem";
    /// <summary>
    /// Shows the name then the count, with the count wrapped in NGUI colour markup; for example, a
    /// name and 3 display as "name x3" with x3 tinted.
    /// </summary>
    const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
    public Transform nameTrans;
    public Transform moneyTrans;
    public Transform priceTrans;
    public Transform buyLabelTrans;
    public GameObject buyButtonObj;
    public StoryRewardController iconController;
    public GameObject discountObj;						// 限时折扣遮罩层
    public UILabel discountLabel;						// 折扣说明

    StoreItem item_;
    SocketNetCommand loadCommand_;
    StoreController storeController_;
    ListDelegate listCallback_;

    public static StoreListItemController Create(StoreItem item, ListDelegate callback, StoreController storeController) {
        GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(gameObj, storeController.GetStoreTableObj().gameObject);
        gameObj.transform.localPosition = NGUIUtility.GetRefineVec(gameObj.transform.localPosition, Vector3Flag.z, -1);

        StoreListItemController controller = gameObj.GetComponent<StoreListItemController>();
        controller.Init(item, storeController, callback);
        return controller;
    }

    public void Init(StoreItem item, StoreController storeController, ListDelegate callback) {
        item_ = item;
        storeController_ = storeController;
        listCallback_ = callback;

        NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, KnapsackItemHelper.Create(item_.GetItem()).GetName(), item_.GetNum()), nameTrans);
        NGUIUtility.SetSprite(item_.GetCurrencyIcon(), moneyTrans, true);
        if (item_.IsCoinType()) {
            // Coin prices are shortened through CurrencyUtility.CutDownNum, and every other
            // currency prints the full number.
            NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(item_.GetCurrency()), priceTrans);
        }
        else {
            NGUIUtility.SetLabelText(item_.GetCurrency().ToString(), priceTrans);
        }

        RefreshButton();
        iconController.Init(item_.GetItem());
        RefreshDisCountObj();
    }

    void RefreshButton() {
        // The button is hidden for either bought state, while the label still shows which of the
        // three states applies.
        NGUITools.SetActive(buyButtonObj, !item_.IsBuy());

        StoreItemBuyState state = item_.GetBuyState();
        if (state == StoreItemBuyState.bought) {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought"), buyLabelTrans);
        }
        else if (state == StoreItemBuyState.boughtByOthers) {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought_by_other"), buyLabelTrans);
        }
        else if (state == StoreItemBuyState.notBuy) {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_buy"), buyLabelTrans);
        }
    }

    public void OnBuy() {
        // The funds check uses the discounted value from GetCurrency, which is the same value
        // shown on the row.
        if (!MoneyTypeHelper.CheckEnough(item_.GetCurrencyType(), item_.GetCurrency())) {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
            return;
        }

        if (storeController_.IsFriendStore() && PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfFriendStore) {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_permit_buy.ToString()), GlobalConfigManager.BaseLevelOfFriendStore));
            return;
        }

        // The command is kept in loadCommand_ so that End can flag the latest request with
        // SetDestroy.
        loadCommand_ = new SocketNetCommand(22501, new SystemDelegate.NetDelegate(BuySuccess), new SystemDelegate.NetDelegate(BuyFail));
        // fGpId is added only in a friend's store, while id, item type and data go with every
        // purchase.
        if (storeController_.IsFriendStore()) {
            loadCommand_.AddField("fGpId", storeController_.GetFriendId());
        }
        loadCommand_.AddField("id", item_.GetID());
        loadCommand_.AddField("type", item_.GetItem().GetID());
        loadCommand_.AddField("data", item_.GetItem().GetData());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    void BuySuccess(JsonValue jsonData) {
        NetUtility.ProcessCurrency(jsonData, true);
        StoreManager.GetInstance().Load(jsonData);
        // The item is marked as bought by others in a friend's store and as bought by the player
        // otherwise, before the button and ribbon are refreshed.
        item_.Buy(storeController_.IsFriendStore());
        RefreshButton();

        if (listCallback_ != null) {
            listCallback_(this);
        }

        RefreshDisCountObj();

        RecipeTaskManager.GetInstance().UpdateTaskAdd(10, 1);
    }

    void BuyFail(JsonValue jsonData) {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        // Only statuses 1048 and 2600 show a tip, but the callback and the ribbon refresh run for
        // every failure.
        if (statusCode == 1048) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_store_refresh_buy_fail_notify"));
        }
        if (statusCode == 2600) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_store_already_buy_notify"));
        }

        if (listCallback_ != null) {
            listCallback_(this);
        }

        RefreshDisCountObj();
    }

    private void RefreshDisCountObj() {
        // Bought items never show the ribbon.
        if(item_.IsBuy()) {
            discountObj.SetActive(false);
            return;
        }

        int discount = SessionManager.GetInstance().GetDiscount(2);
        string intro = LanguageManager.GetInstance().GetText("dialog_discount_ribbon_intro");
        // A value below 100 means a discount applies. Chinese text gets discount / 10, so 80 gives
        // 8, and other languages get 100 - discount, so 80 gives 20.
        if (discount < 100) {
            discountObj.SetActive(true);

            string discountStr;
            if(LanguageManager.GetInstance().IsChinese()) {
                discountStr = string.Format(intro, (1.0f * discount / 10));
            } else {
                discountStr = string.Format(intro, 100-discount);
            }
            discountLabel.text = discountStr;
        } else
        {
            discountObj.SetActive(false);
        }
    }

    public StoreItem GetItem() {
        return item_;
    }

    public override void End() {
        if (loadCommand_!= null) {
            loadCommand_.SetDestroy(true);
        }

        base.End();
    }
}

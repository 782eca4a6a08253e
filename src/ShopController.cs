/*
 * Runs the shop panel. Create instantiates it and Init sets its labels and the direct-pay button,
 * and when NextFrame runs, the goods list is requested from the server, stored in ShopManager and
 * built into rows. Tapping a row calls OnSelectItem, which either opens account binding or starts
 * a purchase, through the VelneVia SDK directly or through a server order followed by the
 * platform's pay call. The direct-pay button fetches a token and opens a channel-specific URL.
 * isLock_ and currentItem_ carry state from the tap to the asynchronous order replies.
 */
using System.Collections.Generic;
using static SystemDelegate;
using MiniJson;
using UnityEngine;

public class ShopController : UIRootComponent
{
    private static string GUI_PATH = "GUI/Shop/ShopPanel";

    public Transform titleTrans;
    public Transform closeLabelTrans;
    public UITable uiTable;
    public Transform totalMoneyLabelTrans;

    /// <summary>
    /// Row chosen in the last OnSelectItem; BuyItemSuccess reads its goods data when the order
    /// reply arrives.
    /// </summary>
    private ShopItemController currentItem_;
    /// <summary>
    /// Set when a purchase starts and cleared by BuyItemFail. While it is set, OnSelectItem shows a
    /// limit tip instead of buying.
    /// </summary>
    private bool isLock_;
    public GameObject payBtn_;
    public UILabel payLabel_;

    public static ShopController Create()
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        ShopController shopController = go.GetComponent<ShopController>();
        shopController.Init();
        return shopController;
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_shop_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
        // The money total is read once here, and nothing in this class updates it afterwards.
        NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);

        payLabel_.text = LanguageManager.GetInstance().GetText("pay_directly_btn_name");
        // The button's visibility is decided once, at Init, by IsShowPayBtn.
        payBtn_.active = IsShowPayBtn();
    }

    private bool IsShowPayBtn()
    {
        //没有账号中心
        if (!SessionManager.GetInstance().IsOpenSocial())
        {
            return false;
        }

        // The checks run in order, and the first match decides. Garvofen and QuickGame accounts
        // never get the button, even with a URL configured.
        if (GamePlatform.GetInstance().IsGarvofenPlatform())
        {
            return false;
        }

        if (SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame)
        {
            return false;
        }
        ChannelType channelType = GamePlatform.GetInstance().GetChannelType();
        // The ESA channel group is checked before the TW and TH channel types, so an ESA channel
        // uses only DirectPayUrlEsa. Each branch shows the button only when its URL is non-empty,
        // and DirectToPay picks its URL in the same order.
        if (GamePlatform.GetInstance().IsEsaChannelGroup())
        {
            if (string.IsNullOrEmpty(GlobalConfigManager.DirectPayUrlEsa))
            {
                return false;
            }

            return true;
        }

        if (channelType == ChannelType.velnevia_tw)
        {
            if (string.IsNullOrEmpty(GlobalConfigManager.DirectPayUrlTw))
            {
                return false;
            }

            return true;
        }

        if (channelType == ChannelType.velnevia_th)
        {
            if (string.IsNullOrEmpty(GlobalConfigManager.DirectPayUrlTh))
            {
                return false;
            }

            return true;
        }

        // Any channel outside these three cases gets no button.
        return false;
    }

    public override void NextFrame()
    {
        RequestGoods();
    }

    private void RequestGoods()
    {
        SocketNetCommand command = new SocketNetCommand(
            301, RequestGoodsSuccess);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        // A signed request to the SLB host and port, carrying only the store id.
        command.UseSign();
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(command);
    }

    private void RequestGoodsSuccess(JsonValue jsonData)
    {
        // ShopManager replaces its list with the reply's goods array. A null array leaves the list
        // empty, and then no rows are built.
        ShopManager.GetInstance().SetGoods(jsonData.Get("goods"));
        RefreshUI();
    }

    private void RefreshUI()
    {
        List<GoodsInfo> goods = ShopManager.GetInstance().GetGoods();
        foreach (GoodsInfo item in goods)
        {
            // Each row calls OnSelectItem when tapped. Reposition lays out the table once, after
            // all rows exist.
            ShopItemController.Create(item, OnSelectItem, uiTable.gameObject);
        }
        uiTable.Reposition();
    }

    public void OnSelectItem(ShopItemController item)
    {
        if (GamePlatform.GetInstance().GetPlatformType() == PlatformType.Dummy)
        {
            return;
        }

        // VelneVia QuickGame accounts outside the ESA group must bind an account before buying, so
        // the binding dialog opens and no purchase starts.
        if (SessionManager.GetInstance().IsOpenSocial()
            && GamePlatform.GetInstance().IsVelneViaPlatform()
            && !GamePlatform.GetInstance().IsEsaChannelGroup()
            && SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame)
        {
            VelneViaLoginBindingController controller = VelneViaLoginBindingController.Create();
            controller.SetIsHideMaskLayer(false);
            return;
        }

        // Blocks a second purchase while an earlier one holds the lock.
        if (isLock_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shop_buy_limit_notify"));
            return;
        }

        // Stored before buying because BuyItemSuccess reads the goods from currentItem_ when the
        // server replies.
        currentItem_ = item;
        if (GamePlatform.GetInstance().IsVelneViaPlatform())
        {
            DirectBuyItem(item.GetData());
        }
        else
        {
            BuyItem(item.GetData());
        }
    }

    public void OnPayDirect(GameObject btnObj)
    {
        SocketNetCommand command = new SocketNetCommand(401, FetchPayTokenSuccess, FetchPayTokenFail);
        command.UnAddGID();
        command.SetDoGlobalHandle(false);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);

        // Facebook accounts send the third-party account; VelneVia accounts send the username and
        // password; other account types send only accountType.
        if (SessionManager.GetInstance().GetAccountType() == AccountType.VelneviaFacebook)
        {
            command.AddField("account", VelneViaLoginManager.GetInstance().GetThirdAccount());
        }
        else if (SessionManager.GetInstance().GetAccountType() == AccountType.Velnevia)
        {
            command.AddField("account", VelneViaLoginManager.GetInstance().GetUserName());
            command.AddField("password", VelneViaLoginManager.GetInstance().GetPassword());
        }
        command.AddField("accountType", SessionManager.GetInstance().GetAccountType());
        SocketManager.GetInstance().Send(command);
    }

    private void FetchPayTokenSuccess(JsonValue json)
    {
        string token = string.Empty;
        // A null token field gives an empty string, as a failed fetch does, so the pay page opens
        // in both cases.
        if (!json.Get("token").IsNull())
        {
            token = json.Get("token").GetString();
        }
        DirectToPay(token);
    }

    private void FetchPayTokenFail(JsonValue json)
    {
        DirectToPay(string.Empty);
    }

    private void DirectToPay(string token)
    {
        if (GamePlatform.GetInstance().IsEsaChannelGroup())
        {
            // The configured URL is unescaped first, and then any {0} placeholder receives the
            // token, which is empty after a failed fetch. A channel that matches none of the three
            // branches opens nothing.
            MobileSDK.GoURL(string.Format(JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.DirectPayUrlEsa), token));
        }
        else if (GamePlatform.GetInstance().GetChannelType() == ChannelType.velnevia_tw)
        {
            MobileSDK.GoURL(string.Format(JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.DirectPayUrlTw), token));
        }
        else if (GamePlatform.GetInstance().GetChannelType() == ChannelType.velnevia_th)
        {
            MobileSDK.GoURL(string.Format(JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.DirectPayUrlTh), token));
        }
    }

    public void BuyItem(GoodsInfo goods)
    {
        // The lock is set before sending; in this class only the failure reply clears it.
        isLock_ = true;
        SocketNetCommand command = new SocketNetCommand(
            302, BuyItemSuccess, BuyItemFail);
        command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        command.AddField("loginId", SessionManager.GetInstance().GetLoginId());
        command.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
        command.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
        command.AddField("goodId", goods.GetID());
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        command.AddField("roleName", PlayerInfo.GetInstance().GetUserName());
        SocketManager.GetInstance().Send(command);
    }

    private void BuyItemSuccess(JsonValue jsonData)
    {
        string outTradeNo = jsonData.Get("orderNo").GetString();
        float totalPrice = jsonData.Get("price").GetFloat();

        GoodsInfo goods = currentItem_.GetData();
        if (GamePlatform.GetInstance().IsNDPlatform())
        {
            // ND platforms pay through UniPay with the order number, the goods id and name and the
            // price from the reply. Other platforms pass the order number and the goods' IAP id to
            // Pay.
            GamePlatform.GetInstance().UniPay(outTradeNo,
                goods.GetID().ToString(), goods.GetName(), totalPrice, totalPrice, 1, string.Empty);
        }
        else
        {
            GamePlatform.GetInstance().Pay(outTradeNo, goods.GetIapId());
        }
    }

    private void BuyItemFail(JsonValue jsonData)
    {
        isLock_ = false;
    }

    /// <summary>
    /// VelneVia purchases go straight to the SDK without a server order request.
    /// </summary>
    private void DirectBuyItem(GoodsInfo goods)
    {
        // Takes the same lock as BuyItem. The SDK receives the IAP id, the login id, the last area
        // id as a string, the user id and the price.
        isLock_ = true;
        GamePlatform.GetInstance().VelneViaPay(
            goods.GetIapId(),
            SessionManager.GetInstance().GetLoginId(),
            SessionManager.GetInstance().GetLastAreaId().ToString(),
            PlayerInfo.GetInstance().GetUserId(),
            goods.GetPrice());
    }

    public void OnVIP()
    {
        // The closing animation is removed before the VIP panel opens, and this panel then ends
        // through EndWithMask.
        RemoveCloseAnimation();
        VIPController.Create();
        EndWithMask();
    }

    public void OnClose()
    {
        End();
    }
}

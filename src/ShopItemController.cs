/*
 * Displays one goods row in the shop. Create instantiates the row prefab under a parent, and Init
 * fills the diamond amount, an optional first-pay bonus badge with a VIP level, the
 * platform-specific price text and the icon. GetCurrency picks the currency symbol from the
 * platform type and channel. Taps reach OnButtonDown, which passes the row to the callback given
 * at creation.
 */
using UnityEngine;
using static SystemDelegate;

public class ShopItemController : MonoBehaviour
{
    private static string GUI_PATH = "GUI/Shop/ShopItem";
    private static string SPRITE_FORMATE = "diamond_{0}";
    private static string CURRENCY_FORMATE = "{0} {1}";
    /// <summary>
    /// The bracketed hex and [-] are NGUI color markup around the rate. With money 60 and rate 2
    /// the label text is "60 [34e23c]x2[-]".
    /// </summary>
    private static string DOUBLE_FORMATE = "{0} [34e23c]x{1}[-]";
    private static string VIP_FORMATE = "VIP {0}";


    public Transform moneyTrans;
    public Transform priceTrans;
    public Transform iconTrans;
    public GameObject currencySpriteObj;
    public GameObject firstSpriteObj;
    public UISprite rateOf1stPaySprite;
    public GameObject vipObj;
    public Transform vipLabelTrans;

    public delegate void ItemDelegate(ShopItemController item);

    private GoodsInfo item_;
    private ItemDelegate callback_;

    public ImageWordsShift wordsShift;

    public void Start()
    {
        // wordsShift is optional, and rows without it skip the refresh.
        if (wordsShift != null)
        {
            wordsShift.Refresh();
        }
    }

    public static ShopItemController Create(GoodsInfo goods, ItemDelegate callback, GameObject parent)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);

        go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1);
        ShopItemController shopItemController = go.GetComponent<ShopItemController>();
        shopItemController.Init(goods, callback);
        return shopItemController;
    }

    private void Init(GoodsInfo goods, ItemDelegate callback)
    {
        item_ = goods;
        callback_ = callback;

        // The bonus badge shows only while the shop flag is on and the player's money total is
        // zero or less.
        if (SessionManager.GetInstance().IsShopDoubleMoney() && PlayerInfo.GetInstance().GetMoneyTotal() <= 0)
        {
            int rate = SessionManager.GetInstance().GetRateOf1stPay();
            string spriteName = "double";
            // Any rate other than 3 uses the double sprite, while the label still prints the
            // actual rate.
            if (rate == 3) spriteName = "triple";

            NGUITools.SetActive(firstSpriteObj, true);
            NGUIUtility.SetSprite(spriteName, rateOf1stPaySprite.transform, true);
            NGUIUtility.SetLabelText(string.Format(DOUBLE_FORMATE, item_.GetMoney(), rate), moneyTrans);

            // The VIP level is computed from this goods' money amount. A level of 0 or less hides
            // the VIP badge.
            int vip = PlayerManager.GetInstance().CalVipLevel(item_.GetMoney());
            if (vip > 0)
            {
                NGUITools.SetActive(vipObj, true);
                NGUIUtility.SetLabelText(string.Format(VIP_FORMATE, vip), vipLabelTrans);
            }
            else
            {
                NGUITools.SetActive(vipObj, false);
            }
        }
        else
        {
            // Outside the bonus case vipObj is left untouched, so it keeps its prefab state.
            NGUITools.SetActive(firstSpriteObj, false);
            NGUIUtility.SetLabelText(item_.GetMoney().ToString(), moneyTrans);
        }
        // ND shows the currency sprite next to a bare price. PP writes the price, then the
        // currency, and every other platform writes the currency, then the price, e.g. "US$ 4.99".
        if (GamePlatform.GetInstance().IsNDPlatform())
        {
            NGUITools.SetActive(currencySpriteObj, true);
            NGUIUtility.SetLabelText(item_.GetPrice().ToString(), priceTrans);
        }
        else if (GamePlatform.GetInstance().IsPPPlatform())
        {
            NGUITools.SetActive(currencySpriteObj, false);
            NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, item_.GetPrice(), GetCurrency()), priceTrans);
        }
        else if (GamePlatform.GetInstance().IsGarvofenPlatform())
        {
            NGUITools.SetActive(currencySpriteObj, false);
            NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GetCurrency(), item_.GetPrice()), priceTrans);
        }
        else
        {
            NGUITools.SetActive(currencySpriteObj, false);
            NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GetCurrency(), item_.GetPrice()), priceTrans);
        }
        // The icon sprite name is diamond_ followed by the goods' icon value, so icon 3 gives
        // diamond_3.
        NGUIUtility.SetSprite(string.Format(SPRITE_FORMATE, item_.GetIcon()), iconTrans, true);
    }

    public GoodsInfo GetData()
    {
        return item_;
    }

    public string GetCurrency()
    {
        string currency = string.Empty;
        switch (GamePlatform.GetInstance().GetPlatformType())
        {
            case PlatformType.ND91:
                currency = "91豆";
                break;
            case PlatformType.PPIOS:
                currency = "PP币";
                break;
            // Dummy shares VelneVia's currency choice so that test builds show the same prices.
            case PlatformType.Dummy:
            case PlatformType.VelneVia:
                // Within VelneVia and Dummy, the ESA group check comes before the Thai check, and
                // anything else falls to NT$.
                if(GamePlatform.GetInstance().IsEsaChannelGroup())
                {
                    currency = "US$";
                }
                else if(GamePlatform.GetInstance().IsThaiChannel())
                {
                    currency = "THB฿";
                }
                else
                {
                    currency = "NT$";
                }
                break;
            case PlatformType.Garvofen:
                currency = "US$";
                break;
            default:
                currency = "NT$";
                break;
        }
        return currency;
    }

    public void OnButtonDown(GameObject sender)
    {
        // A row created without a callback ignores taps.
        if (callback_ == null)
        {
            return;
        }
        callback_(this);
    }
}

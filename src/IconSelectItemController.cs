/*
 * One cell in the icon selection grid. Create clones a prefab under the panel's drag panel and
 * runs Init, which stores the config and panel and draws the cell. RefreshItem picks the gray or
 * colored atlas, the lock, the price and the VIP hint from the player's current state. A tap goes
 * through OnSelectIcon, which opens a detail or buy panel for a locked icon, or sends a set-icon
 * request. The reply updates PlayerInfo and marks this cell selected, which tells the panel to
 * clear the previous selection.
 */
using UnityEngine;
using MiniJson;
using static SystemDelegate;

public class IconSelectItemController : MonoBehaviour
{
    private const string ATLAS_GRAY_NAME = "Atlas/PlayerIconGrayAtlas";
    private const string ATLAS_NAME = "Atlas/PlayerIconAtlas";
    private const short CMD_PLAYER_SET_ICON = 21704;

    public GameObject selectObj_;
    public GameObject noSelectObj_;
    public GameObject lockObj_;
    public Transform iconTrans_;

    public GameObject requireCurrencyObj_;
    public Transform requireCurrencyIcon_;
    public UILabel requireCurrencyValue_;

    public GameObject vipRequireObj_;
    public UILabel vipLabel_;

    public GameObject preDetailPanel_;
    public GameObject preBuyPanel_;

    private IconConfigHelper requireConfigHelper_ = new IconConfigHelper();

    private RequireConfig iconConfig_;
    private bool isSelect_ = false;

    private IconSelectPanel iconSelectPanel_;
    
    public static IconSelectItemController Create(GameObject preItem, RequireConfig iconConfig, IconSelectPanel iconSelectPanel)
    {
        GameObject newItemObj = Instantiate(preItem) as GameObject;
        NGUIUtility.SetParent(newItemObj, iconSelectPanel.dragPanel.gameObject);
        newItemObj.transform.localPosition = NGUIUtility.GetRefineVec(newItemObj.transform.localPosition, Vector3Flag.z, -1);

        IconSelectItemController selectItemController = newItemObj.GetComponent<IconSelectItemController>();
        // Init runs before Create returns, so an item matching the player's current icon registers
        // with the panel during creation.
        selectItemController.Init(iconConfig, iconSelectPanel);

        return selectItemController;
    }

    public void Init(RequireConfig iconConfig, IconSelectPanel iconSelectPanel)
    {
        iconConfig_ = iconConfig;
        iconSelectPanel_ = iconSelectPanel;

        RefreshItem();
    }

    public void RefreshItem()
    {
        // The VIP hint is hidden first, so only the check at the end of this method can show it.
        vipRequireObj_.SetActive(false);

        // Passing true calls back into the panel, so the cell for the current icon becomes the
        // panel's selected item on every refresh.
        SetSelect(PlayerInfo.GetInstance().GetIcon() == iconConfig_.id_);

        // A cell counts as locked only when the helper denies use and the icon is not in the
        // player's owned list.
        if (!requireConfigHelper_.IsPermitUse(iconConfig_) &&
            (PlayerInfo.GetInstance().IsInIcons(iconConfig_.id_) == false))
        {
            NGUIUtility.SetAtlas(ATLAS_GRAY_NAME, iconTrans_, GlobalConfig.GetPhotoNameById(iconConfig_.id_));
            lockObj_.SetActive(true);
            if (requireConfigHelper_.IsPermitBuy(iconConfig_))
            {
                requireCurrencyObj_.SetActive(true);

                NGUIUtility.SetSprite(MoneyTypeHelper.GetCurrencyIconName(iconConfig_.moneyType_), requireCurrencyIcon_);
                // Prices above 10000 are shown in units of 10000 with integer division, so 25000
                // shows as "2W". A price of exactly 10000 is shown in full.
                if (iconConfig_.moneyCount_ > 10000)
                {
                    requireCurrencyValue_.text = iconConfig_.moneyCount_ / 10000 + "W";
                }
                else
                {
                    requireCurrencyValue_.text = iconConfig_.moneyCount_.ToString();
                }
            }
            else
            {
                requireCurrencyObj_.SetActive(false);
            }
        }
        else
        {
            NGUIUtility.SetAtlas(ATLAS_NAME, iconTrans_, GlobalConfig.GetPhotoNameById(iconConfig_.id_));
            lockObj_.SetActive(false);
            requireCurrencyObj_.SetActive(false);
        }

        // The VIP hint is checked separately from the lock state, so it can appear on an owned
        // icon too.
        if (iconConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
        {
            vipRequireObj_.SetActive(true);
            vipLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_icon_need_vip"), iconConfig_.vipLevel_.ToString());
        }
    }

    public void SetSelect(bool isSelect)
    {
        isSelect_ = isSelect;
        // Selecting notifies the panel, which deselects the previous cell. Deselecting does not
        // notify the panel, so the two calls do not loop.
        if (isSelect_)
        {
            noSelectObj_.SetActive(false);
            selectObj_.SetActive(true);
            iconSelectPanel_.SelectItem(this);
        }
        else
        {
            noSelectObj_.SetActive(true);
            selectObj_.SetActive(false);
        }
    }

    public bool IsSelect()
    {
        return isSelect_;
    }

    public void OnSelectIcon()
    {
        // There are three outcomes: a locked icon that cannot be bought opens the detail panel, a
        // locked icon that can be bought opens the buy panel, and a usable icon not yet selected
        // is requested from the server. A usable icon that is already selected does nothing.
        if (!requireConfigHelper_.IsPermitUse(iconConfig_) && 
            (PlayerInfo.GetInstance().IsInIcons(iconConfig_.id_) == false))
        {
            if (!requireConfigHelper_.IsPermitBuy(iconConfig_))
            {
                IconDetailPanel.Create(preDetailPanel_, iconConfig_, this);
            }
            else
            {
                IconBuyPanel.Create(preBuyPanel_, iconConfig_);
            }
        }
        else if(!isSelect_)
        {
            OnRequireSelect();
        }
    }

    public void OnRequireSelect()
    {
        // OnUseIcon runs with the server's reply; nothing changes locally until that reply
        // arrives.
        SocketNetCommand cmd = new SocketNetCommand(CMD_PLAYER_SET_ICON, OnUseIcon);
        cmd.AddField("icon", iconConfig_.id_);
        SocketManager.GetInstance().Send(cmd);
    }

    public void OnUseIcon(JsonValue json)
    {
        // The reply supplies both the new current icon and the owned icon list, and both are
        // stored before the cell is marked selected.
        PlayerInfo.GetInstance().SetIcon(json.Get("icon").GetInt());
        PlayerInfo.GetInstance().SetIcons(json.Get("icons"));
        SetSelect(true);
    }
}

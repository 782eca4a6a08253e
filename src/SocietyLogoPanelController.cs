/*
 * Drives the society logo popup. It builds a grid of logo items for one of two tabs and shows the
 * price, limit, remaining count and buyer text for the selected logo. It sends buy or apply
 * requests through SocietyManager. Awake wires the buttons and registers two SocietyManager events
 * under this instance's id, then builds the UI; OnDestroy removes those events with the same id.
 * Selection runs through OnLogoSelectedEventHandler, which also decides whether the action button
 * buys, applies or is hidden. The SOCIETY_BUY_LOGO listener updates the same fields after a
 * purchase. lastSelectedLogo and isNoramlIcon are the state the handlers share.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Societyロゴ設定ポップアップスクリプト
/// </summary>
public class SocietyLogoPanelController : MonoBehaviour
{
    /// <summary>
    /// ロゴの購入価格
    /// </summary>
    public UILabel labPrice;
    /// <summary>
    /// ロゴの購入回数
    /// </summary>
    public UILabel labLimit;
    /// <summary>
    /// ロゴの残りの購入回数
    /// </summary>
    public UILabel labLeft;
    /// <summary>
    /// ロゴの詳細
    /// </summary>
    public UILabel labDesc;
    /// <summary>
    /// ボタンの名前を設定
    /// </summary>
    public UILabel labBtnName;
    /// <summary>
    /// コイン、ダイヤ。
    /// </summary>
    public UILabel labIcon;
    /// <summary>
    /// ウィンドウの閉じるボタンのラベル
    /// </summary>
    public UILabel labClose;
    /// <summary>
    /// ロゴレンダリング
    /// </summary>
    public UITexture texLogo;
    /// <summary>
    /// 適用ボタンを設定する
    /// </summary>
    public GameObject btnApply;
    /// <summary>
    /// ウィンドウを閉じるボタンを選択する。
    /// </summary>
    public GameObject btnClose;
    /// <summary>
    /// ロゴを通常ロゴOR特別印
    /// </summary>
    public GameObject btnNormal;
    /// <summary>
    /// 固有のロゴ
    /// </summary>
    public GameObject btnSpecial;
    /// <summary>
    /// 通常ロゴアイコンの表示/非表示状態
    /// </summary>
    public UISprite sprNormal;
    /// <summary>
    /// 特別なロゴアイコンの表示/非表示状態
    /// </summary>
    public UISprite sprSpecial;
    /// <summary>
    /// マウントするロゴプレハブを設定する。
    /// </summary>
    public GameObject logoPerab;
    /// <summary>
    /// ロゴ名タイトル
    /// </summary>
    public UILabel logoTitle;
    /// <summary>
    /// 通常ロゴタブ名
    /// </summary>
    public UILabel logoNormalName;
    /// <summary>
    /// 特別なロゴタブ名
    /// </summary>
    public UILabel logoSpecialName;
    /// <summary>
    /// ロゴアイコンスクロールバー
    /// </summary>
    public UIGrid container;
    /// <summary>
    /// ロゴアイコンリストスクロール
    /// </summary>
    public UIDraggablePanel dragPanel;
    /// <summary>
    /// スクロールオフセット
    /// </summary>
    public int moveOffset = 300;
    /// <summary>
    /// 最後に選択したロゴ
    /// </summary>
    private SocietyLogoContent lastSelectedLogo;
    /// <summary>
    /// 通常ロゴの状態
    /// </summary>
    private bool isNoramlIcon = true;

    /// <summary>
    /// ロゴのリスト
    /// </summary>
    private List<GameObject> scrollCache = new List<GameObject>();
    /// <summary>
    /// 残り回数のタグ
    /// </summary>
    private GameObject tagLeft;
    /// <summary>
    /// アニメーション移動の持続時間
    /// </summary>
    private static float TIME_MOVE = 0.5f;

    /// <summary>
    /// ロゴ設定コントローラの作成
    /// </summary>
    /// <returns></returns>
    public static SocietyLogoPanelController Create()
    {
        // Loads the popup prefab from Resources, instantiates it and returns the controller
        // component on the copy.
        GameObject obj = (GameObject) Instantiate(Resources.Load("Society/UISocietyLogoPanel"));
        SocietyLogoPanelController panel = obj.GetComponent<SocietyLogoPanelController>();
        return panel;
    }
    /// <summary>
    /// 事件监听与函数调用
    /// </summary>
    public void Awake()
    {
        // onClick is assigned, not added to, so later assignments in the handlers replace the
        // button's action instead of stacking with it.
        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
        UIEventListener.Get(btnClose).onClick = OnCloseClickEventHandler;
        UIEventListener.Get(btnNormal).onClick = OnNormalEventHandler;
        UIEventListener.Get(btnSpecial).onClick = OnSpecialEventHandler;
        //SOCIETY_BUY_LOGOイベント
		SocietyManager.GetInstance().AddEventListener("SOCIETY_BUY_LOGO", delegate
        {
            //ロゴの購入金額
            SocietyLogoConfig t_SocietyLogoConfig = SocietyManager.GetInstance().GetLogoConfig(lastSelectedLogo.GetId());
            //ロゴ情報を取得する
            SocietyLogoInfo t_SocietyLogoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
            //SocietyLogoItemInfo
            SocietyLogoItemInfo t_SocietyLogoItemInfo = t_SocietyLogoInfo.GetLogoByID(lastSelectedLogo.GetId());
            // All lookups use the id of whichever item is selected when the event arrives.
            SocietyLogoItemUserInfo t_SocietyLogoItemUserInfo = t_SocietyLogoInfo.GetLogoUserByID(lastSelectedLogo.GetId());
            //購入金額を差し引く
            if (t_SocietyLogoConfig != null)
            {
                // Deducts the configured price from the player's local balance in the configured
                // currency.
                MoneyTypeHelper.CutDown(t_SocietyLogoConfig.GetMoneyType(), t_SocietyLogoConfig.GetMoneyCount(), true);
            }
            //値がnullでない場合
            if (t_SocietyLogoConfig != null)
            {
                //購入数を取得
                int buytime = t_SocietyLogoItemInfo == null ? 0 : t_SocietyLogoItemInfo.GetBoughtCount();
                //残りの購入回数
                int leave = t_SocietyLogoConfig.GetCountLimit() - buytime;
                // Clamped at 0, so a limit of 5 with 7 purchases shows 0 rather than -2.
                leave = leave > 0 ? leave : 0;
                // A limit of 0 or a price of 0 hides the remaining-count label and its tag, the
                // same rule the selection handler uses.
                if (t_SocietyLogoConfig.GetCountLimit() == 0 || t_SocietyLogoConfig.GetMoneyCount() == 0)
                {
                    labLeft.gameObject.SetActive(false);
                    tagLeft.SetActive(false);
                }
                else
                {
                    labLeft.gameObject.SetActive(true);
                    tagLeft.SetActive(true);
                    labLeft.text = leave.ToString();
                }
            }
            //Societyでの自分の役職
            if (SocietyManager.GetInstance().GetMySocietyDuty() != 2)
            {
                // After a purchase, any duty value other than 2 switches the button to apply. For
                // duty 2 the button is hidden.
                labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
            }
            else
            {
                btnApply.SetActive(false);
            }
            //購入状況
            if ((t_SocietyLogoItemInfo != null && t_SocietyLogoItemInfo.GetIsBought() == 1) ||
                t_SocietyLogoConfig.GetMoneyCount() == 0)
            {
                // The item is unlocked when its record says bought or the logo is free, and locked
                // otherwise.
                lastSelectedLogo.SetItemLock(false);
            }
            else
            {
                lastSelectedLogo.SetItemLock(true);
            }
            // Description priority is a stored buyer name first, then the player and society tied
            // to the logo on the special tab only, else empty text.
            if (t_SocietyLogoItemInfo != null && !string.IsNullOrEmpty(t_SocietyLogoItemInfo.GetBuyer()))
            {
                string buyDes =
                    string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip"), t_SocietyLogoItemInfo.GetBuyer());
                labDesc.text = buyDes;
            }
            else if (!isNoramlIcon && t_SocietyLogoItemUserInfo != null && t_SocietyLogoInfo.IsContainLogo(t_SocietyLogoItemUserInfo.GetLogoID()))
            {
                string buyDes = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip_2"),
                    t_SocietyLogoItemUserInfo.GetPlayer(), t_SocietyLogoItemUserInfo.GetSocietyName());
                labDesc.text = buyDes;
            }
            else
            {
                labDesc.text = string.Empty;
            }
            // The success tip appears after the labels have been refreshed.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_buy_success"));
        }, this.GetInstanceID().ToString());

        //ロゴ申請活動讯息
		SocietyManager.GetInstance().AddEventListener("SOCIETY_APPLY_LOGO", delegate
                {
					WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_apply_success"));
				}, this.GetInstanceID().ToString());
        // InitUI must run first, because the selection handler called inside InitLogo shows or
        // hides tagLeft, which InitUI looks up.
        InitUI();
        InitLogo();
    }

    /// <summary>
    /// オブジェクトが破壊された場合
    /// </summary>
    public void OnDestroy()
    {
        //SOCIETY_BUY_LOGO消息释放
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_BUY_LOGO", this.GetInstanceID().ToString());
        //SOCIETY_APPLY_LOGO消息释放
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_APPLY_LOGO", this.GetInstanceID().ToString());
    }
    /// <summary>
    /// UIの初期化
    /// </summary>
    private void InitUI()
    {
        // Resets every value label and sets the buy caption. The static captions below are found
        // by child name and get their localized text plus a colon.
        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
        labPrice.text = string.Empty;
        labLimit.text = string.Empty;
        labLeft.text = string.Empty;
        labDesc.text = string.Empty;

        // tagLeft is cached for the selection handler and the buy listener.
        tagLeft = transform.Find("LabLeft").gameObject;
        tagLeft.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_left_tag") + ":";

        GameObject limitObj = transform.Find("LabLimit").gameObject;
        limitObj.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_limit_tag") + ":";

        GameObject moneyObj = transform.Find("LabPrice").gameObject;
        moneyObj.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_price_tag") + ":";

        logoTitle.text = LanguageManager.GetInstance().GetText("society_logo_name_tag");

        GameObject tempTitle = transform.Find("CustomLogoTitle").gameObject;
        tempTitle.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_define");

        GameObject tempUtitle = transform.Find("UITilteLabel").gameObject;
        tempUtitle.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_society_tile");

        labClose.text = LanguageManager.GetInstance().GetText("dialog_button_close");
        logoNormalName.text = LanguageManager.GetInstance().GetText("society_logo_normal_name");
        logoSpecialName.text = LanguageManager.GetInstance().GetText("society_logo_special_name");
    }
    /// <summary>
    ///ロゴの初期化
    /// </summary>
    private void InitLogo()
    {
        //ロゴマスターデータを取得
        SocietyLogoConfig[] tempIconArray = SocietyManager.GetInstance().GetLogoConfigArray();
        //ロゴ情報を取得
        SocietyLogoInfo logoData = SocietyManager.GetInstance().GetSocietyLogoCache();
        //mySociety
        SocietyInfo mySociety = SocietyManager.GetInstance().GetSocietyInfo();
        GameObject targetLogoCtrl = null;
        SocietyLogoConfig targetLogoConfig = null;
        SocietyLogoConfig tempLogoConfig = null;
        int index = 0;
        // Sorts a copy of the config array with SocietyLogoConfig's own ordering, leaving the
        // manager's array unchanged.
        List<SocietyLogoConfig> iconList = new List<SocietyLogoConfig>(tempIconArray);
        iconList.Sort();
        //ロゴクリア
        for (int idx = 0; idx < scrollCache.Count; idx++)
        {
            Debug.Log("xxxx");
            // Destroys the previous tab's items at once, so the Reposition below lays out an empty
            // grid before new items are added.
            DestroyImmediate(scrollCache[idx]);
        }
        scrollCache.Clear();
        container.Reposition();
        //すべてのロゴデータを反復して作成する
        for (int idx = 0; idx < iconList.Count; idx++)
        {
            SocietyLogoConfig tempLogoItem = iconList[idx];
            // The normal tab shows logos whose count limit is anything but 1. The special tab
            // shows only logos with a limit of exactly 1.
            if (isNoramlIcon)
            {
                if (tempLogoItem.GetCountLimit() == 1)
                {
                    continue;
                }
            }
            else
            {
                if (tempLogoItem.GetCountLimit() != 1)
                {
                    continue;
                }
            }


            // The first logo that passes the filter is kept as the fallback selection.
            if (tempLogoConfig == null)
            {
                tempLogoConfig = tempLogoItem;
            }

            SocietyLogoContent logo =
                SocietyLogoContent.Create(logoPerab, container.gameObject, tempLogoItem.GetLogoId());
            scrollCache.Add(logo.gameObject);

            // If the society's current logo is on this tab, it is selected and its list position
            // becomes the scroll index, so the eighth item shown gives index 7.
            if (mySociety.GetSocietyLogoID() == tempLogoItem.GetLogoId())
            {
                OnLogoSelectedEventHandler(logo.gameObject);
                targetLogoCtrl = logo.gameObject;
                targetLogoConfig = tempLogoItem;
                index = scrollCache.Count - 1;
            }

            SocietyLogoItemInfo tempInfo = logoData.GetLogoByID(tempLogoItem.GetLogoId());
            //購入状況、料金または非表示かどうかに基づいて、ロックされているかどうかを判断。
            if ((tempInfo != null && tempInfo.GetIsBought() == 1) || tempLogoItem.GetMoneyCount() == 0)
            {
                // Unlocked when bought or free, locked otherwise, the same rule the buy listener
                // applies.
                logo.SetItemLock(false);
            }
            else
            {
                logo.SetItemLock(true);
            }

            UIEventListener.Get(logo.gameObject).onClick = OnLogoSelectedEventHandler;
        }
        // Lays out the new items so their local positions are final before the grid is scrolled to
        // one of them.
        container.Reposition();
        //該当するものが見つからない場合、最初のデフォルトのロゴを選択します。
        if (targetLogoCtrl == null)
        {
            // With no match for the current logo, the first created item is selected and index
            // stays 0, so the list scrolls to the start.
            targetLogoCtrl = scrollCache[0].gameObject;
            OnLogoSelectedEventHandler(targetLogoCtrl);
            targetLogoConfig = tempLogoConfig;
        }
        Debug.Log("index is " + index);
        // Only an index above 5 scrolls to the item itself. An item at local x 900 with moveOffset
        // 300 gives a target of -900 + 300 = -600. Lower indexes scroll to 0.
        if (index > 5)
        {
            float destPosX = -targetLogoCtrl.transform.localPosition.x + moveOffset;
            StartCoroutine(MoveToCurrent((int)destPosX));
        }
        else
        {
            StartCoroutine(MoveToCurrent(0));
        }
    }
    /// <summary>
    /// 目標位置に移動する
    /// </summary>
    /// <param name="destPosX"></param>
    /// <returns></returns>
    private IEnumerator MoveToCurrent(int destPosX)
    {
        //まず1フレーム待つ
        yield return 2;
        // Yielding a plain value makes Unity wait one frame, then the draggable panel's Move
        // property is tweened to (destPosX, 0) over TIME_MOVE seconds.
        HOTween.To(
            dragPanel, 
            TIME_MOVE, 
            new TweenParms().Prop("Move", new Vector3(destPosX, 0))).Play();
    }
    /// <summary>
    /// 申请使用logo时触发
    /// </summary>
    /// <param name="go"></param>
    private void OnApplyClickEventHandler(GameObject go)
    {
        // Duty 2 is refused with a tip, matching the button being hidden or set to buy for that
        // duty.
        if (SocietyManager.GetInstance().GetMySocietyDuty() == 2)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_duty_is_not_enough"));
            return;
        }
        if (lastSelectedLogo != null)
        {
            //取得を求めるSocietyLogロゴ画像
            SocietyManager.GetInstance().PullSocietyApplyLogo(lastSelectedLogo.GetId());
        }
    }
    /// <summary>
    ///ロゴ画像 購入クリック イベントハンドラ
    /// </summary>
    /// <param name="go"></param>
    private void OnBuyClickEventHandler(GameObject go)
    {
        //ロゴを購入する金額
        SocietyLogoConfig t_SocietyLogoConfig = SocietyManager.GetInstance().GetLogoConfig(lastSelectedLogo.GetId());
        //ロゴ情報の取得
        SocietyLogoInfo t_SocietyLogoInfo = SocietyManager.GetInstance().GetSocietyLogoCache();
        //ロゴ情報の取得
        SocietyLogoItemInfo t_SocietyLogoItemInfo = t_SocietyLogoInfo.GetLogoByID(lastSelectedLogo.GetId());
        // Checks run in order. A missing config stops silently, too little money shows the
        // currency-specific tip, and an already bought logo shows its tip; only then is the
        // purchase requested.
        if (t_SocietyLogoConfig == null)
        {
            return;
        }
        //金額が足りているかを判定
		if (!MoneyTypeHelper.CheckEnough(t_SocietyLogoConfig.GetMoneyType(), t_SocietyLogoConfig.GetMoneyCount()))
        {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(t_SocietyLogoConfig.GetMoneyType()));
            return;
        }
        //購入したかどうかに基づいて
        if (t_SocietyLogoItemInfo != null && t_SocietyLogoItemInfo.GetIsBought() > 0)
        {
            Debug.Log("是否已经购买过" + LanguageManager.GetInstance().GetText("society_logo_has_buy"));
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_has_buy"));
            return;
        }
        if (lastSelectedLogo != null)
        {
            //ロゴの購入
            SocietyManager.GetInstance().PullSocietyBuyLogo(lastSelectedLogo.GetId());
        }
    }
    /// <summary>
    /// ダイアログボックスクローズイベントハンドラ
    /// </summary>
    /// <param name="go"></param>
    private void OnCloseClickEventHandler(GameObject go)
    {
        GetComponent<UIRootComponent>().EndWithMask();
    }
    /// <summary>
    ///ロゴグラフィック選択 イベントハンドラ
    /// </summary>
    /// <param name="go"></param>
    private void OnLogoSelectedEventHandler(GameObject go)
    {
        // Only one item shows as selected, because the previous item is cleared before the new one
        // is marked.
        if (lastSelectedLogo)
        {
            lastSelectedLogo.SelectItem(false);
        }
        SocietyLogoContent logo = go.GetComponent<SocietyLogoContent>();
        logo.SelectItem(true);
        lastSelectedLogo = logo;
        // get logo config
		SocietyLogoConfig config = SocietyManager.GetInstance().GetLogoConfig(logo.GetId());
        //ロゴ情報の取得
        SocietyLogoInfo logoData = SocietyManager.GetInstance().GetSocietyLogoCache();
        SocietyLogoItemInfo tempInfo = logoData.GetLogoByID(logo.GetId());
        //購入者の名前を取得
        SocietyLogoItemUserInfo logoUserInfo = logoData.GetLogoUserByID(logo.GetId());
        if (config != null)
        {
            //購入回数を取得
            int buytime = tempInfo == null ? 0 : tempInfo.GetBoughtCount();
            //残りの購入回数
            int leave = config.GetCountLimit() - buytime;
            // Clamped at 0 as in the buy listener.
            leave = leave > 0 ? leave : 0;
            SailPartType mData = SailFactory.GetInstance().GetBadgePart(logo.GetId());
            texLogo.mainTexture = (Texture2D) Resources.Load(mData.texturePath_);
            // A limit of 0 is shown as the no-limit text and a price of 0 as the free text. Other
            // values are shown as numbers.
            string limitTem = config.GetCountLimit() == 0
                ? LanguageManager.GetInstance().GetText("society_logo_no_limit_tag")
                : config.GetCountLimit().ToString();
            string moneyTem = config.GetMoneyCount() == 0
                ? LanguageManager.GetInstance().GetText("society_logo_free_tag")
                : config.GetMoneyCount().ToString();
            // Same description priority as the buy listener: stored buyer, then special-tab owner
            // info, then empty.
            if (tempInfo != null && !string.IsNullOrEmpty(tempInfo.GetBuyer()))
            {
                string buyDes =
                    string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip"), tempInfo.GetBuyer());
                labDesc.text = buyDes;
            }
            else if (!isNoramlIcon && logoUserInfo != null && logoData.IsContainLogo(logoUserInfo.GetLogoID()))
            {
                string buyDes = string.Format(LanguageManager.GetInstance().GetText("society_logo_buyer_tip_2"),
                    logoUserInfo.GetPlayer(), logoUserInfo.GetSocietyName());
                labDesc.text = buyDes;
            }
            else
            {
                labDesc.text = string.Empty;
            }

            labLimit.text = limitTem;
            labPrice.text = moneyTem;
            if (config.GetMoneyCount() != 0)
            {
                // Coin shows "c" and any other currency shows "d". Free logos show no currency
                // mark.
                labIcon.text = config.GetMoneyType() == MoneyType.Coin ? "c" : "d";
            }
            else
            {
                labIcon.text = string.Empty;
            }
            GetComponent<LabelSequence>().RefreshContents(null);
            if (config.GetCountLimit() == 0 || config.GetMoneyCount() == 0)
            {
                labLeft.gameObject.SetActive(false);
                tagLeft.SetActive(false);
            }
            else
            {
                labLeft.gameObject.SetActive(true);
                tagLeft.SetActive(true);
                labLeft.text = leave.ToString();
            }
            //マネーが存在する場合
            if (config.GetMoneyCount() > 0)
            {
                // For a paid logo, duty 2 gets a buy button that disappears once the logo is
                // bought. Other duties get apply once it is bought and buy before that.
                btnApply.SetActive(true);
                if (SocietyManager.GetInstance().GetMySocietyDuty() == 2)
                {
                    //購入済みかどうか
                    if (tempInfo != null && tempInfo.GetIsBought() == 1)
                    {
                        btnApply.SetActive(false);
                    }
                    else
                    {
                        btnApply.SetActive(true);
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
                        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
                    }
                }
                else
                {
                    if (tempInfo != null && tempInfo.GetIsBought() == 1)
                    {
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                        UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
                    }
                    else
                    {
                        labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_buy_tag");
                        UIEventListener.Get(btnApply).onClick = OnBuyClickEventHandler;
                    }
                }
            }
            else
            {
                // A free logo can only be applied, and the button is hidden for duty 2.
                if (SocietyManager.GetInstance().GetMySocietyDuty() != 2)
                {
                    btnApply.SetActive(true);
                    labBtnName.text = LanguageManager.GetInstance().GetText("society_logo_apply_tag");
                    UIEventListener.Get(btnApply).onClick = OnApplyClickEventHandler;
                }
                else
                {
                    btnApply.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    ///通常ロゴ画像イベントハンドラ
    /// </summary>
    /// <param name="go"></param>
    private void OnNormalEventHandler(GameObject go)
    {
        // Clicking the tab already shown does nothing. Otherwise the tab sprites swap, the flag
        // flips and the grid is rebuilt, which reselects an item and rescrolls.
        if (isNoramlIcon)
        {
            return;
        }
        Debug.Log("OnNormalEventHandler");
        sprNormal.spriteName = NGUIUtility.SPRITE_TAB_SELECTED;
        sprSpecial.spriteName = NGUIUtility.SPRITE_TAB_NORMAL;
        isNoramlIcon = true;
        //ロゴをリフレッシュ
        InitLogo();
    }
    /// <summary>
    ///固有のロゴ画像イベントハンドラ
    /// </summary>
    /// <param name="go"></param>
    private void OnSpecialEventHandler(GameObject go)
    {
        // Mirrors the normal tab handler with the flag and sprites reversed.
        if (!isNoramlIcon)
        {
            return;
        }
        Debug.Log("OnSpecialEventHandler");
        sprNormal.spriteName = NGUIUtility.SPRITE_TAB_NORMAL;
        sprSpecial.spriteName = NGUIUtility.SPRITE_TAB_SELECTED;
        isNoramlIcon = false;
        //ロゴをリフレッシュ
        InitLogo();
    }
}

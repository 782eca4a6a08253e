/*
 * One reward box in the panel's box grid. Init sets the title, picks a sprite by grid position and
 * greys or highlights the box depending on whether it is receivable and whether it was already
 * collected. A click either claims the box through request 24006, after checks against the coin
 * cap, or opens a panel listing its rewards. A successful claim disables the click collider, hides
 * the highlight and tells the parent SixteenPiratePanel to record the box.
 */
using UnityEngine;

public class SixteenPiratelBoxItem : MonoBehaviour
{
    private BudoRewardConfig config_;
    public UILabel lbTitle;
    public UISprite sptBox;
    public UISprite sptBorder;

    private int index_;
    private int count_;
    private bool isCanReceive_;
    private bool isGetted_;
	void Awake ()
    {

	}
    /// <summary>
    /// count is the grid position and is stored as index_, while count_ takes the config's Type,
    /// which is used as the box id and the success threshold.
    /// </summary>
    public void Init(int count,bool isCanReceive,bool isGetted,BudoRewardConfig config)
    {
        this.index_ = count;
        this.config_ = config;
        this.count_ = config_.Type;
        lbTitle.text=string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.lable_success_box_title.ToString()),count_);
        // The sprite name must parse as an integer, and the position is added to it; for example,
        // a base name of 10 at index 2 becomes 12.
        this.sptBox.spriteName = (int.Parse(this.sptBox.spriteName)+this.index_).ToString();

        // Greyed only when the box is neither collected nor yet reachable; collected boxes keep
        // their colour.
        if (isGetted == false && isCanReceive == false)
        {
            this.SetGray(sptBox.gameObject);
        }
        // The highlight border shows only on boxes that can be claimed now.
        this.sptBorder.gameObject.SetActive(isCanReceive && isGetted == false);

        this.isCanReceive_ = isCanReceive;
        this.isGetted_ = isGetted;
    }

    /// <summary>
    /// Swaps the sprite's atlas for a grey copy loaded from Resources, using the atlas name with
    /// "Atlas" replaced by "GrayAtlas"; for example, BudoAtlas loads Atlas/BudoGrayAtlas. If the
    /// sprite is not found in the grey atlas, the original atlas is put back.
    /// </summary>
    private void SetGray(GameObject obj)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        // A sprite with no atlas entry is left as it is.
        if (sprite.GetAtlasSprite()==null)
        {
            return;
        }
        UIAtlas cur = sprite.atlas;

        string resLoadName = "Atlas/" + cur.name.Replace("Atlas", "GrayAtlas");

        sprite.atlas = (UIAtlas)Resources.Load(resLoadName, typeof(UIAtlas));

        if (sprite.GetAtlasSprite() == null)
        {
            sprite.atlas = cur;
            sprite.GetAtlasSprite();
        }
    }
    public void OnClicked()
    {
        // Any box that cannot be claimed now, collected or not yet reached, opens the detail panel
        // instead, with isGetted_ passed along.
        if (this.isCanReceive_ && this.isGetted_ == false)
        {
            this.OnRequest();
        }
        else
        {
            BudoRewardConfig config = BudoManager.GetInstance().GetConfig(3, this.count_);

            string active = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_box_reward_item.ToString()), this.count_);

            BudoBoxRewardDetailPanel.Create(active, isGetted_, config.GetRewardInfo());
        }
    }

    private void OnRequest()
    {
        BudoRewardConfig config = BudoManager.GetInstance().GetConfig(3, this.count_);

        // The coin reward amount, or 0 when the reward has no coin item, in which case the cap
        // checks are skipped.
        int coinValue = config.GetRewardInfo().GetItem(KnapsackType.Coin) != null ? config.GetRewardInfo().GetItem(KnapsackType.Coin).GetNum() : 0;
        if (coinValue > 0)
        {
            // Full coins block the claim outright; when the reward would nearly fill them, a
            // confirmation is shown, and confirming runs OnRequestNow.
            if (PlayerInfo.GetInstance().IsCoinFull())
            {
                //金币上限了
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }
            if (PlayerInfo.GetInstance().IsCoinWillFull(coinValue))
            {
                //金币过多,出现提示框
                ConfirmDlg.CreateConfirm(OnRequestNow, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"), true);
                return;
            }
        }
        this.OnRequestNow(this.gameObject);
    }
    private void OnRequestNow(GameObject go)//直接向后台请求
    {
        SocketNetCommand packet = new SocketNetCommand(this, 24006,
            new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestSucceess)),
            new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestFail)));

        // The config Type held in count_ is what the server receives as the box id.
        packet.AddField("boxId", count_);
        SocketManager.GetInstance().Send(packet);
    }
    private void OnRequestSucceess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);

        // Disables the collider on the border's parent so the box cannot be clicked again;
        // isGetted_ itself is left unchanged.
        this.sptBorder.transform.parent.collider.enabled = false;
        this.sptBorder.gameObject.SetActive(false);

        // Searches upward for the panel, so the item has to sit beneath a SixteenPiratePanel.
        NGUITools.FindInParents<SixteenPiratePanel>(this.gameObject).AddBoxGetted(this.count_);
    }
    private void OnRequestFail(MiniJson.JsonValue json)
    {
        // The status code comes from the sc field; codes other than 3705 and 3706 show nothing.
        int statusCode = json.Get("sc").GetInt();

        if (statusCode == 3705)
        {
            //挑战成功次数不足
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_enough_success_count.ToString()));
            return;
        }
        else if (statusCode == 3706)
        {
            //宝箱已经领取
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_challenge_box_getted.ToString()));
        }
    }
}

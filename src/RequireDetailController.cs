/*
 * Lists the unlock requirements in a RequireConfig as one label row each: a non-zero level, VIP
 * level or story id, and a positive money type. Unmet rows turn red and met ones add to
 * availCount_. unlockText then shows met over needed, where GetRequireCount counts the same four
 * conditions. Subclasses can add content in RefreshDetail before the grid is repositioned. The
 * panel fades in on NextFrame and fades out on a click, then calls End.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class RequireDetailController : UIComponent {

    public GridAdjust gridAdjust;
    public string prefix;

    public LanguageBasicTextPair unlockText;

    public GameObject clickCollider;
    public GameObject preLabel;

    protected UIPanel panel;
    protected RequireConfig requireConfig_;

    //前置条件， 条件达成数， 条件达成数
    protected int availCount_ = 0;


    public void Init(RequireConfig requireConfig )
    {

        panel = gameObject.GetComponent<UIPanel>();
        panel.alpha = 0;

        requireConfig_ = requireConfig;

        // Uses the same tests as the row blocks below, so the needed count always equals the
        // number of rows.
        int need_count = GetRequireCount(requireConfig_);
        
        UIEventListener listenr = UIEventListener.Get(clickCollider);
        listenr.onClick = OnClickIt;

        GameObject go;

        if (requireConfig_.limitLevel_ != 0)
        {
            string str = LanguageManager.GetInstance().GetText("dialog_require_level");
            str = string.Format(str, requireConfig_.limitLevel_);
            
            // Each row is a copy of preLabel under the grid, activated and given the template's
            // scale, then registered with gridAdjust so Reposition lays it out.
            go = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
            go.SetActive(true);
            go.transform.localScale = preLabel.transform.localScale;
            
            UILabel label = go.GetComponent<UILabel>();
            label.text = prefix + str;

            // Met when the player's level is at least the required one: required 10 counts at
            // level 12 but shows red at level 9.
            if (requireConfig_.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
            {
                label.color = Color.red;
            }
            else
            {
                availCount_++;
            }
            gridAdjust.GetItem().Add(go);
            
        }

        if (requireConfig_.vipLevel_ != 0)
        {
            string str = LanguageManager.GetInstance().GetText("dialog_require_vipLevel");
            str = string.Format(str, requireConfig_.vipLevel_);
            
            go = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
            go.SetActive(true);
            go.transform.localScale = preLabel.transform.localScale;
            
            UILabel label = go.GetComponent<UILabel>();
            label.text = prefix + str;

            if (requireConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
            {
                label.color = Color.red;
            }
            else
            {
                availCount_++;
            }
            gridAdjust.GetItem().Add(go);
        }

        if (requireConfig_.storyId_ != 0)
        {
            string str = LanguageManager.GetInstance().GetText("dialog_require_story");

            int chapterId = GlobalConfig.CalChapterId(requireConfig_.storyId_);
            string chapter = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
            string storyName = LanguageManager.GetInstance().GetText(GlobalConfig.GetStoryName(requireConfig_.storyId_));
            str = string.Format(str, chapter, storyName); ;
            
            go = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
            go.SetActive(true);
            go.transform.localScale = preLabel.transform.localScale;
            
            UILabel label = go.GetComponent<UILabel>();
            label.text = prefix + str;
            
            // The story requirement is met only when the player's story id is strictly greater, so
            // required 5 with the player at story 5 still shows red.
            if (requireConfig_.storyId_ >= PlayerInfo.GetInstance().GetStoryId())
            {
                label.color = Color.red;
            }
            else
            {
                availCount_++;
            }
            gridAdjust.GetItem().Add(go);
        }

        // The currency row is always drawn red and is always counted in availCount_.
        if (requireConfig_.moneyType_ > 0)
        {
            string str = LanguageManager.GetInstance().GetText("dialog_require_currency");
            string currency = MoneyTypeHelper.GetMoneyTypeName(requireConfig_.moneyType_) ;

            str = string.Format(str, currency, requireConfig_.moneyCount_.ToString());
            
            go = NGUITools.AddChild(gridAdjust.grid.gameObject, preLabel);
            go.SetActive(true);
            go.transform.localScale = preLabel.transform.localScale;
            
            UILabel label = go.GetComponent<UILabel>();
            label.text = prefix + str;
            label.color = Color.red;

            availCount_++;
            gridAdjust.GetItem().Add(go);
        }

        RefreshDetail();

        // Example: with level 10 and VIP 2 required, a player at level 12 and VIP 1 has one of two
        // met, so the text receives "1" and "2".
        unlockText.Refresh(availCount_.ToString(), need_count.ToString());

        // Repositioning comes last, after RefreshDetail may have added items.
        gridAdjust.Reposition();

    }

    #region moduled

    
    public override void NextFrame()
    {
        StartCoroutine(PlayAnimation());
    }


    /// <summary>
    /// Empty by default. It runs after the rows are built and before the count text and layout.
    /// </summary>
    protected virtual void RefreshDetail()
    {

    }
    #endregion

    protected IEnumerator PlayAnimation()
    {
        yield return 1;
        HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
    }

    protected void OnClickIt(GameObject go)
    {
        // A click on clickCollider fades the panel out over 0.3 s and then calls End.
        HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
    }

    protected int GetRequireCount(RequireConfig config)
    {
        int result = 0;
        if (config.limitLevel_ != 0)
        {
            result++;
        }
        if (config.vipLevel_ != 0)
        {
            result++;
        }
        if (config.storyId_ != 0)
        {
            result++;
        }
        if (config.moneyType_ > 0)
        {
            result++;
        }
        return result;
    }
}

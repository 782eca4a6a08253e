/*
 * Builds a popup that lists the unlock requirements held in a RequireConfig: player level, VIP
 * level, story progress and a currency cost. Init picks the one-, two- or three-row label group by
 * the number of requirements. It writes one localized row per present requirement in that fixed
 * order, colours unmet level, VIP or story rows red, and reports met and total counts to
 * unlockText_. The panel starts transparent; NextFrame fades it in a frame later, and OnClick
 * fades it out and then calls End. Subclasses may override GetRequireCount and RefreshDetail to
 * change the count or fill more rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RequireDetailPanel : UIComponent
{
    /// <summary>
    /// Parents of the one-, two- and three-row label layouts; Init deactivates all three and then
    /// activates exactly one.
    /// </summary>
    public GameObject requireLabelsObj_;
    public GameObject requireLabels2Obj_;
    public GameObject requireLabels3Obj_;

    public UILabel[] requireLabels1_;
    public UILabel[] requireLabels2_;
    public UILabel[] requireLabels3_;

    public LanguageBasicTextPair unlockText_;

    protected UIPanel panel;
    protected RequireConfig requireConfig_;
    protected int availCount_;


    public RequireDetailPanel()
    {
    }

    /// <summary>
    /// The prefab is expected to carry a RequireDetailPanel, since Init is called on the component
    /// found on the clone.
    /// </summary>
    public static RequireDetailPanel Create(GameObject prePanel, RequireConfig requireConfig)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(prePanel);
        RequireDetailPanel script = panel.GetComponent<RequireDetailPanel>();
        script.Init(requireConfig);
        return script;
    }

    public virtual void Init(RequireConfig requireConfig)
    {
        panel = gameObject.GetComponent<UIPanel>();
        // Starts invisible; PlayAnimation later tweens alpha to 1.
        panel.alpha = 0;
        requireConfig_ = requireConfig;

        int requireCount = GetRequireCount(requireConfig_);
        UILabel[] curLabelArray = null;
        requireLabelsObj_.SetActive(false);
        requireLabels2Obj_.SetActive(false);
        requireLabels3Obj_.SetActive(false);
        // A count of 0 or above 3 also falls to the three-row group. Example: limitLevel_ 10 plus
        // a money cost gives count 2, so requireLabels2_ is used with the level in row 0 and the
        // currency in row 1.
        if (requireCount == 1)
        {
            curLabelArray = requireLabels1_;
            requireLabelsObj_.SetActive(true);
        }
        else if (requireCount == 2)
        {
            curLabelArray = requireLabels2_;
            requireLabels2Obj_.SetActive(true);
        }
        else
        {
            curLabelArray = requireLabels3_;
            requireLabels3Obj_.SetActive(true);
        }

        // curActiveIndex is the next free row and only advances for requirements that are present,
        // so rows fill top-down without gaps; availCount counts the met ones.
        int curActiveIndex = 0;
        int availCount = 0;
        string detailContent = null;
        if (requireConfig_.limitLevel_ != 0)
        {
            detailContent = LanguageManager.GetInstance().GetText("dialog_require_level");
            curLabelArray[curActiveIndex].text = string.Format(detailContent, requireConfig_.limitLevel_);
            // Met when the player's level is at least the required one; for example, limit 10 with
            // player level 10 counts as met.
            if (requireConfig_.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
            {
                curLabelArray[curActiveIndex].color = Color.red;
            }
            else
            {
                availCount ++;
            }
            curActiveIndex ++;
        }
        if (requireConfig_.vipLevel_ != 0)
        {
            detailContent = LanguageManager.GetInstance().GetText("dialog_require_vipLevel");
            curLabelArray[curActiveIndex].text = string.Format(detailContent, requireConfig_.vipLevel_);
            if (requireConfig_.vipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
            {
                curLabelArray[curActiveIndex].color = Color.red;
            }
            else
            {
                availCount ++;
            }
            curActiveIndex ++;
        }

        if (requireConfig_.storyId_ != 0)
        {
            detailContent = LanguageManager.GetInstance().GetText("dialog_require_story");
            // The chapter is derived from the story id so both chapter and story names can be
            // shown.
            int chapterId = GlobalConfig.CalChapterId(requireConfig_.storyId_);
            string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
            string storyName = LanguageManager.GetInstance().GetText(GlobalConfig.GetStoryName(requireConfig_.storyId_));
            curLabelArray[curActiveIndex].text = string.Format(detailContent, chapterName, storyName);
            // Met only when the player's story id is strictly past the required one: storyId_ 5
            // with player story 5 stays red, with 6 it counts.
            if (requireConfig_.storyId_ >= PlayerInfo.GetInstance().GetStoryId())
            {
                curLabelArray[curActiveIndex].color = Color.red;
            }
            else
            {
                availCount ++;
            }
            curActiveIndex ++;
        }
        // The currency row shows type and amount but is not compared with the player's funds, so
        // it always counts as met.
        if ((int)requireConfig_.moneyType_ > 0)
        {
            detailContent = LanguageManager.GetInstance().GetText("dialog_require_currency");
            string moneyTypeName = MoneyTypeHelper.GetMoneyTypeName(requireConfig_.moneyType_);
            curLabelArray[curActiveIndex].text = string.Format(detailContent, moneyTypeName, requireConfig_.moneyCount_.ToString());
            curActiveIndex ++;
            availCount ++;
        }
        // Passes the number of filled rows and the array to the subclass hook; the base version
        // does nothing.
        RefreshDetail(curActiveIndex, curLabelArray);
        // Reports met and total counts as strings, e.g. "2" and "3".
        unlockText_.Refresh(availCount.ToString(), requireCount.ToString());
    }

    public override void NextFrame()
    {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        // Waits one frame, then fades alpha from its current value to 1 over 0.3 s.
        yield return 1;
        HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 1)).Play();
    }

    protected virtual void RefreshDetail(int curIndex, UILabel[] labelArray)
    {
    }

    public void OnClick()
    {
        // The panel stays visible during the 0.3 s fade and End runs only from the tween's
        // completion callback.
        HOTween.To(panel, 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(End)).Play();
    }

    /// <summary>
    /// Must test the same four conditions as Init, because this count chooses the label group that
    /// Init writes rows into.
    /// </summary>
    protected virtual int GetRequireCount(RequireConfig config)
    {
        int count = 0;
        if (config.limitLevel_ != 0)
        {
            count ++;
        }
        if (config.vipLevel_ != 0)
        {
            count ++;
        }
        if (config.storyId_ != 0)
        {
            count ++;
        }
        if ((int)config.moneyType_ > 0)
        {
            count ++;
        }
        return count;
    }
}

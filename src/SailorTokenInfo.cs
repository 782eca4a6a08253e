/*
 * Holds one sailor token stack as the UI sees it: an id, a count, display text, whether the sailor
 * is already owned, and a Start/Finish state. SailorTokenManager creates and fills these,
 * attaching the SailorInfo that the name, icon and star getters read, and the item and switch
 * controllers render them. CompareTo puts finished tokens before unfinished ones, then larger
 * counts first.
 */
using UnityEngine;

public class SailorTokenInfo : System.IComparable
{
    /// <summary>
    /// Both title formats wrap the count in an NGUI color tag closed by [-]. They differ only in
    /// the color: GetTitle uses the first and GetListTitle the second.
    /// </summary>
    private const string TOKEN_TITLE_FORMAT = "{0} [004d6c]x{1}[-]";
    private const string SWITCH_TOKEN_TITLE_FORMAT = "{0} [8cc763]x{1}[-]";
    
    public enum State {
        Start = 0,
        Finish
    }

    private long id_;
    private int num_;
    private string desc_;
    private string extraInfo_;
    private bool hasSailor_;
    private State state_;

    private SailorInfo sailor_;

    public SailorTokenInfo()
    {
    }

    /// <summary>
    /// Returns 0 for anything that is not a SailorTokenInfo. Otherwise Finish sorts before Start,
    /// and within the same state a larger count sorts first: with counts 5 and 2 the 5 gets -1, so
    /// the order is descending.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is SailorTokenInfo)) {
            return 0;
        }

        SailorTokenInfo otherItem = other as SailorTokenInfo;

        if (this.IsFinish() && !otherItem.IsFinish()) {
            return -1;
        }

        if (!this.IsFinish() && otherItem.IsFinish()) {
            return 1;
        }

        if (this.GetNum() < otherItem.GetNum()) {
            return 1;
        } else if(this.GetNum() == otherItem.GetNum()) {
            return 0;
        }

        return -1;
    }

    public KnapsackItem GetKnapsackItem()
    {
        KnapsackItem item = new KnapsackItem();
        item.SetData(id_.ToString());
        item.SetNum(GetNum());
        item.SetItemType(KnapsackType.SailorToken);

        return item;
    }

    public void SetStartState()
    {
        state_ = State.Start;
    }

    public void SetFinishState()
    {
        state_ = State.Finish;
    }

    public bool IsStart()
    {
        return state_ == State.Start;
    }

    public bool IsFinish()
    {
        return state_ == State.Finish;
    }

    public void SetID(long val)
    {
        id_ = val;
    }

    public long GetID()
    {
        return id_;
    }

    public void AddNum(int val)
    {
        num_ += val;
    }

    public void DecNum(int val)
    {
        // Clamps at zero rather than going negative: with 3 tokens, DecNum(5) leaves 0.
        num_ = Mathf.Max(num_ - val, 0);
    }

    public void SetNum(int val)
    {
        num_ = val;
    }

    public int GetNum()
    {
        return num_;
    }

    /// <summary>
    /// This and the other sailor-backed getters dereference sailor_, so SetSailor must have run
    /// first. The manager's InitTokenInfo does that.
    /// </summary>
    public string GetName()
    {
        return sailor_.GetLocalName();
    }

    public string GetTitle()
    {
        return string.Format(TOKEN_TITLE_FORMAT, sailor_.GetLocalName(), num_);
    }

    public string GetListTitle()
    {
        return string.Format(SWITCH_TOKEN_TITLE_FORMAT, sailor_.GetLocalName(), num_);
    }

    public void SetDesc(string val)
    {
        desc_ = val;
    }

    public string GetDesc()
    {
        return desc_;
    }

    public void SetExtraInfo(string val)
    {
        extraInfo_ = val;
    }

    public string GetExtraInfo()
    {
        return extraInfo_;
    }

    public void SetHasSailor(bool val)
    {
        hasSailor_ = val;
    }

    public bool HasSailor()
    {
        return hasSailor_;
    }

    public string GetIcon()
    {
        return sailor_.GetIconImage();
    }

    public int GetIconId()
    {
        return sailor_.GetIcon();
    }

    public int GetStar()
    {
        return sailor_.GetStar();
    }

    public void SetSailor(SailorInfo val)
    {
        sailor_ = val;
    }
}

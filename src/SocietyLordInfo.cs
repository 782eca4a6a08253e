using System;
using System.Text;
using MiniJson;

/// <summary>
/// 公会成员信息
/// </summary>

public class SocietyLordInfo : AbilityInfo, IComparable
{
    /// <summary>
    /// 公会功勋
    /// </summary>
    protected int societyFame_;
    /// <summary>
    /// 获取公会成员列表后，的返回的位置
    /// </summary>
    protected int order_;
    /// <summary>
    /// 会员的gpId
    /// </summary>
    protected string userId_;
    /// <summary>
    /// 爵位等级(nobility_)
    /// </summary>
    protected int nobility_;

    /// <summary>
    /// 信息初始化(公会成员)
    /// </summary>
    /// <param name="json"></param>
    public override void Init(JsonValue json)
    {
        base.Init(json);

        userId_ = json.Get("gpId").GetString();
        // Falls back to "nobilityLevel" when "nobility" is absent or null, so both payload shapes
        // fill the same field.
        if (json.Get("nobility").IsNull())
        {
            nobility_ = json.Get("nobilityLevel").GetInt();
        }
        else
        {
            nobility_ = json.Get("nobility").GetInt();
        }

        // Level and vip are read after base.Init, so these values replace anything the base set
        // for them.
        level_ = json.Get("level").GetInt();
        order_ = json.Get("order").GetInt();
        societyFame_ = json.Get("fame").GetInt();
        vip_ = json.Get("vipLevel").GetInt();
    }
    /// <summary>
    /// ユーザーIDを取得する
    /// </summary>
    /// <returns></returns>
    public override string GetUserId()
    {
        return userId_;
    }
    /// <summary>
    /// ユーザーIDを設定する
    /// </summary>
    /// <param name="id"></param>
    public void SetUserId(string id)
    {
        userId_ = id;
    }
    /// <summary>
    /// 名前を設定
    /// </summary>
    /// <param name="name"></param>
    public void SetName(string name)
    {
        name_ = name;
    }
    /// <summary>
    /// 公会功勋を取得する
    /// </summary>
    /// <returns></returns>
    public int GetSocietyFame()
    {
        return societyFame_;
    }
    /// <summary>
    /// ランクを取得
    /// </summary>
    /// <returns></returns>
    public int GetOrder()
    {
        return order_;
    }
    /// <summary>
    /// ランキングアレイの設定
    /// </summary>
    /// <param name="order"></param>
    public void SetOrder(int order)
    {
        order_ = order;
    }
    /// <summary>
    /// 爵位等級を取得
    /// </summary>
    /// <returns></returns>
    public int GetNobility()
    {
        return nobility_;
    }
    /// <summary>
    /// 品質（など）を取得。
    /// </summary>
    /// <returns></returns>
    public override int GetStar()
    {
        // The star value shown for a member is the nobility rank.
        return nobility_;
    }
    /// <summary>
    /// ランクにより(リスト)シーケンスソート昇順
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public int CompareTo(object other)
    {
        // Non-member objects compare as equal.
        if (!(other is SocietyLordInfo))
        {
            return 0;
        }
        SocietyLordInfo left = (SocietyLordInfo) other;
        // Sorts by order ascending; equal orders return 1 rather than 0, so two members with the
        // same order each compare as greater than the other.
        if (left.GetOrder() > order_)
        {
            return -1;
        }
        return 1;
    }
}

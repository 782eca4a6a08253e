using System.Text;
using MiniJson;

/// <summary>
/// ロゴ購入データ
/// </summary>
public class SocietyLogoItemInfo
{
    /// <summary>
    /// ロゴID
    /// </summary>
    private int logoId_ = 0;
    /// <summary>
    /// ロゴ購入数
    /// </summary>
    private int boughtCount_ = 0;
    /// <summary>
    /// ロゴの現在の所有者
    /// </summary>
    private int logoOwner_ = 0;
    /// <summary>
    /// ロゴを購入したかどうか
    /// </summary>
    private int isBought_ = 0;
    /// <summary>
    /// 購入したロゴの購入者名
    /// </summary>
    private string buyer_ = string.Empty;

    /// <summary>
    /// ロゴ購入データの初期化
    /// </summary>
    /// <param name="jsonData"></param>
    public void Init(JsonValue jsonData)
    {
        // isBought is kept as an int; the panel treats 1 as bought.
        logoId_ = jsonData.Get("badgeId").GetInt();
        boughtCount_ = jsonData.Get("boughtCount").GetInt();
        isBought_ = jsonData.Get("isBought").GetInt();
        buyer_ = jsonData.Get("buyer").GetString();
    }
    /// <summary>
    ///  ロゴ購入データを作成
    /// </summary>
    /// <param name="logoId"></param>
    /// <param name="boughtCount"></param>
    /// <param name="isBought"></param>
    /// <param name="buyer"></param>
    public void Init(int logoId, int boughtCount, int isBought, string buyer)
    {
        logoId_ = logoId;
        boughtCount_ = boughtCount;
        isBought_ = isBought;
        buyer_ = buyer;
    }
    /// <summary>
    /// ロゴIDの取得
    /// </summary>
    /// <returns></returns>
    public int GetLogoID()
    {
        return logoId_;
    }
	/// <summary>
	/// ロゴの購入者名を取得。
	/// </summary>
	/// <returns></returns>
    public string GetBuyer()
    {
        return buyer_;
    }
    /// <summary>
    /// ロゴの購入者名を設定
    /// </summary>
    /// <param name="buyerName"></param>
    public void SetBuyer(string buyerName)
    {
        buyer_ = buyerName;
    }
    /// <summary>
    /// ロゴの購入回数を取得する
    /// </summary>
    /// <returns></returns>
    public int GetBoughtCount()
    {
        return boughtCount_;
    }
    /// <summary>
    /// ロゴ購入数の増加
    /// </summary>
    /// <param name="detalCount"></param>
    public void AddBoughtCount(int detalCount)
    {
        // No upper bound is enforced here; the panel clamps the remaining count at zero instead.
        boughtCount_ += detalCount;
    }
    /// <summary>
    /// ロゴの所有者取得
    /// </summary>
    /// <returns></returns>
    public int GetLogoOwner()
    {
        // logoOwner_ is never assigned in this class, so this always returns 0.
        return logoOwner_;
    }
    /// <summary>
    /// 获取是否已购买
    /// </summary>
    /// <returns></returns>
    public int GetIsBought()
    {
        return isBought_;
    }
    /// <summary>
    /// ロゴが購入されているかどうかの設定
    /// </summary>
    /// <param name="status"></param>
    public void SetIsBought(int status)
    {
        isBought_ = status;
    }
}

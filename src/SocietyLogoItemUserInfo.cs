using System.Text;
using MiniJson;

/// <summary>
/// Societyロゴ設定の選択データ
/// </summary>
public class SocietyLogoItemUserInfo
{
    /// <summary>
    /// 選択したロゴのID
    /// </summary>
    private int logoId_ = 0;
    /// <summary>
    /// プレイヤーの名前
    /// </summary>
    private string gpName_ = string.Empty;
    /// <summary>
    /// Society名
    /// </summary>
    private string societyName_ = string.Empty;

    /// <summary>
    /// Reads one exclusive badge record: which badge it is, and the player and society names shown
    /// as its holder.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        logoId_ = jsonData.Get("badgeId").GetInt();
        gpName_ = jsonData.Get("gpName").GetString();
        societyName_ = jsonData.Get("societyName").GetString();
    }
	/// <summary>
	/// ロゴIDを取得
	/// </summary>
	/// <returns></returns>
    public int GetLogoID()
    {
        return logoId_;
    }
	/// <summary>
	/// プレイヤー名を取得する
	/// </summary>
	/// <returns></returns>
    public string GetPlayer()
    {
        return gpName_;
    }
	/// <summary>
	/// Society名を取得する
	/// </summary>
	/// <returns></returns>
    public string GetSocietyName()
    {
        return societyName_;
    }
}

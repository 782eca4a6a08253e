/*
 * Holds the society logo state sent by the server. It keeps a list of per-logo purchase records
 * from "badges" and a map from logo id to the player and society tied to that logo from
 * "exclusiveBadges". Init fills both, the lookup methods search them by logo id, and
 * AddBoughtLogoInfo records a purchase locally by updating or appending a list record. GetLogos
 * and GetLogoUsers hand out the list and the map themselves.
 */
using System.Collections.Generic;
using MiniJson;


/// <summary>
/// サーバからマッピングされたマスターとロゴを受け取る
/// データ構造
/// 
//  badges->[{badgeId,boughtCount,isBought,buyer}] 
//  exclusiveBadges -> [{badgeId,gpName,societyName}]
/// </summary>
public class SocietyLogoInfo
{
    /// <summary>
    /// ロゴマスターデータ
    /// </summary>
    private List<SocietyLogoItemInfo> logoList_ = new List<SocietyLogoItemInfo>();
    /// <summary>
    /// ロゴには特別なアイコンが含まれています
    /// </summary>
    private Dictionary<int, SocietyLogoItemUserInfo> logoUserMap_ = new Dictionary<int, SocietyLogoItemUserInfo>();

    /// <summary>
    /// サーバーデータの取得
    /// </summary>
    /// <param name="json"></param>
    public void Init(JsonValue json)
    {
        // Only the list is cleared. Map entries survive across calls and are replaced only when a
        // later entry carries the same logo id.
        logoList_.Clear();
        //ロゴマスターデータの取得
        JsonValue badges = json.Get("badges");
        for (int idx = 0; idx < badges.GetLength(); ++idx)
        {
            JsonValue obj = badges.Get(idx);
            // Null elements in either array are skipped.
            if(obj.IsNull())
            {
                continue;
            }
            SocietyLogoItemInfo logoInfo = new SocietyLogoItemInfo();
            logoInfo.Init(obj);
            logoList_.Add(logoInfo);
        }
        //属性付きロゴデータの取得
        JsonValue exbadges = json.Get("exclusiveBadges");
        for (int idx = 0; idx < exbadges.GetLength(); ++idx)
        {
            JsonValue obj = exbadges.Get(idx);
            if (obj.IsNull())
            {
                continue;
            }
            SocietyLogoItemUserInfo logoInfo = new SocietyLogoItemUserInfo();
            logoInfo.Init(obj);
            logoUserMap_[logoInfo.GetLogoID()] = logoInfo;
        }
    }
    /// <summary>
    /// シーケンス返却ロゴマスターデータを返す
    /// </summary>
    /// <returns></returns>
    public List<SocietyLogoItemInfo> GetLogos()
    {
        return logoList_;
    }
    /// <summary>
    /// 属性付きロゴマスターデータの取得
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, SocietyLogoItemUserInfo> GetLogoUsers()
    {
        return logoUserMap_;
    }
    /// <summary>
    /// ロゴを持っているかどうか
    /// </summary>
    /// <param name="logoId"></param>
    /// <returns></returns>
    public bool IsContainLogo(int logoId)
    {
        if (logoUserMap_.ContainsKey(logoId))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 特定のロゴ返却データ
    /// </summary>
    /// <param name="logoId"></param>
    /// <returns></returns>
    public SocietyLogoItemInfo GetLogoByID(int logoId)
    {
        SocietyLogoItemInfo temp = null;
        // The scan has no early exit, so if two records share an id, the later one is returned. No
        // match returns null.
        for (int idx = 0; idx < logoList_.Count; ++idx)
        {
            if (logoList_[idx].GetLogoID() == logoId)
            {
                temp = logoList_[idx];
            }
        }
        return temp;
    }

    /// <summary>
    /// 購入実績データの作成
    /// </summary>
    /// <param name="logoId"></param>
    public void AddBoughtLogoInfo(int logoId)
    {
        bool isHave = false;
        // Every record with this id gains one purchase, is marked bought, and takes the current
        // player's name as buyer, so a count of 2 becomes 3. If no record matches, a new one is
        // appended with count 1, bought 1 and that name.
        for (int idx = 0; idx < logoList_.Count; ++idx)
        {
            if (logoList_[idx].GetLogoID() == logoId)
            {
                logoList_[idx].AddBoughtCount(1);
                logoList_[idx].SetIsBought(1);
                logoList_[idx].SetBuyer(PlayerInfo.GetInstance().GetUserName());
                isHave = true;
            }
        }
        if (!isHave)
        {
            SocietyLogoItemInfo item = new SocietyLogoItemInfo();
            item.Init(logoId, 1, 1, PlayerInfo.GetInstance().GetUserName());
            logoList_.Add(item);
        }
    }
    /// <summary>
    /// ロゴIDで特定の購入者情報を返す
    /// </summary>
    /// <param name="logoId"></param>
    /// <returns></returns>
    public SocietyLogoItemUserInfo GetLogoUserByID(int logoId)
    {
        SocietyLogoItemUserInfo temp = null;
        if (logoUserMap_.ContainsKey(logoId))
        {
            temp = logoUserMap_[logoId];
        }
        return temp;
    }
}

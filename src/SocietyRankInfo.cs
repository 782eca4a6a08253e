/*
 * Holds one society entry from a ranking or search response, filled by Init from a JSON object and
 * read through getters. Init reads ten keys: id, name, rank, logo, fame, societyLordName,
 * memberNum, maxMemberNum, chapterCount and isKing.
 */
using MiniJson;

public class SocietyRankInfo
{
    private string id_;
    private string idname_;
    /// <summary>
    /// SocietyRankItem shows any negative rank as the no-rank text.
    /// </summary>
    private int rank_;
    /// <summary>
    /// Badge id that SocietyRankItem looks up through SailFactory to load the logo texture.
    /// </summary>
    private int logo_;
    private int fame_;
    private string societyLordName_;
    private int memberNum_;
    private int maxMemberNum_;
    /// <summary>
    /// Shown by SocietyRankItem in its territory label.
    /// </summary>
    private int chapterCount_;
    /// <summary>
    /// Decides whether SocietyRankItem shows the crown.
    /// </summary>
    private bool isKing_;

    public SocietyRankInfo()
    {

    }

    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetString();
        idname_ = jsonData.Get("name").GetString();
        rank_ = jsonData.Get("rank").GetInt();
        logo_ = jsonData.Get("logo").GetInt();
        fame_ = jsonData.Get("fame").GetInt();
        societyLordName_ = jsonData.Get("societyLordName").GetString();
        memberNum_ = jsonData.Get("memberNum").GetInt();
        maxMemberNum_ = jsonData.Get("maxMemberNum").GetInt();
        chapterCount_ = jsonData.Get("chapterCount").GetInt();
        isKing_ = jsonData.Get("isKing").GetBoolean();
    }

    public bool IsKing()
    {
        return isKing_;
    }

    public string GetSocietyID()
    {
        return id_;
    }

    public string GetSocietyName()
    {
        return idname_;
    }

    public int GetSocietyRank()
    {
        return rank_;
    }

    public int GetSocietyLogo()
    {
        return logo_;
    }

    public int GetSocietyFame()
    {
        return fame_;
    }

    public string GetSocietyLordName()
    {
        return societyLordName_;
    }

    public int GetSocietyMemberNum()
    {
        return memberNum_;
    }

    public int GetSocietyMaxNum()
    {
        return maxMemberNum_;
    }

    public int GetChapterCount()
    {
        return chapterCount_;
    }
}

/*
 * Holds one applicant's fields read from a JSON object, plus a disposed flag that Load never sets;
 * SocietyAuditController skips records whose flag is true when it rebuilds its list.
 */
using UnityEngine;
using MiniJson;

public class SocietyAuditInfo
{	
	private string gpId_;
    private int lv_;
    private int honorValue_;
    private string name_;
    private int vipLv_;
    private int iconID_;
    private int nobilityLevel_;
    private bool isDisposed_; //记录申请者状态 是否同意拒绝
    
    public void Load(JsonValue json)
    {
        lv_ = json.Get("level").GetInt();
        honorValue_ = json.Get("fame").GetInt();
        vipLv_ = json.Get("vipLevel").GetInt();
		iconID_ = json.Get("icon").GetInt();
        nobilityLevel_ = json.Get("nobilityLevel").GetInt();
        name_ = json.Get("name").GetString();
		gpId_ = json.Get("gpId").GetString();
    }

    public string GetGpId () {
		return gpId_;
	}
	
	public int GetLv()
	{
		return lv_;
	}
    public int GetHonor()
    {
        return honorValue_;
    }
    public string GetName()
    {
        return name_;
    }
    public int GetVipLv()
    {
        return vipLv_;
    }
    public int GetIconID()
    {
        return iconID_;
    }
    public string GetIcon()
    {
        // Returns the icon name GlobalConfig maps to the stored numeric icon id.
        return GlobalConfig.GetSailorIconNameById(iconID_);
    }
    public int GetNobilityLevel()
    {
        return nobilityLevel_;
    }
    public bool GetIsDisposed()
    {
        return isDisposed_;
    }
    /// <summary>
    /// Marks the applicant as handled; the list reflects this only at the next RefreshList.
    /// </summary>
    public void SetIsDisposed(bool isDispose)
    {
        isDisposed_ = isDispose;
    }
}

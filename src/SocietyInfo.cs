/*
 * Holds one society's data as parsed from a JSON object and keeps its roster split into owner,
 * vice owners and plain members. Init fills every field and sorts both lists by member rank;
 * getters and setters then read or overwrite single values. UpgradeDuty, DemotionDuty and
 * TransferDuty move a member between roster groups locally and rewrite the nobility value that the
 * member rows read (0 owner, 1 vice owner, 2 member). Each then re-sorts the vice owner list and,
 * where it changed, the member list.
 */
using MiniJson;
using System;
using System.Collections.Generic;
using System.Text;

public class SocietyInfo
{
    public const int MAX_VICE_COUNT = 3;

    private string societyID_;
    private string name_;
    private int logo_;
    private int logoColorID_;
    private string desc_;
    private int userCount_;
    private int userMaxCount_;
    private int rank_;
    private int fame_;
    /// <summary>
    /// The player's own duty value, read from societyDuty; TransferDuty sets it to 1.
    /// </summary>
    private int duty_;
    /// <summary>
    /// The player's own fame within the society, read from societyFame.
    /// </summary>
    private int myfame_;
    private int terrioryNum_;

    private SocietyUserInfo owner_;
    private List<SocietyUserInfo> viceOwner_ = new List<SocietyUserInfo>();
    private List<SocietyUserInfo> members_ = new List<SocietyUserInfo>();

    private int lordChapter_;
    private long occupyOpenTime_;
    
    /// <summary>
    /// The roster entry whose user ID matches the logged-in player; only Init sets it.
    /// </summary>
    private SocietyUserInfo myInfo_;
    private bool isKing_;

    public void Init(MiniJson.JsonValue jsonData)
    {
        societyID_ = jsonData.Get("id").GetString();
        name_ = jsonData.Get("name").GetString();
        logo_ = jsonData.Get("logo").GetInt();
        logoColorID_ = jsonData.Get("logoColor").GetInt();
        desc_ = jsonData.Get("des").GetString();
        userCount_ = jsonData.Get("count").GetInt();
        userMaxCount_ = jsonData.Get("maxCount").GetInt();
        rank_ = jsonData.Get("rank").GetInt();
        fame_ = jsonData.Get("fame").GetInt();
        duty_ = jsonData.Get("societyDuty").GetInt();
        myfame_ = jsonData.Get("societyFame").GetInt();
        terrioryNum_ = jsonData.Get("chapterCount").GetInt();
        lordChapter_ = jsonData.Get("lordChapter").GetInt();
        occupyOpenTime_ = jsonData.Get("occupyOpenTime").GetInt();
        isKing_ = jsonData.Get("isKing").GetBoolean();

        // One roster array carries owner, vice owners and members together, told apart by each
        // entry's type field.
        JsonValue membersJson = jsonData.Get("members");
        int count = membersJson.GetLength();
        // The vice owner and member lists are emptied before the roster is read again. owner_ and
        // myInfo_ are only overwritten when a matching entry appears.
        viceOwner_.Clear();
        members_.Clear();

        for (int i = 0; i < count; i++)
        {
            JsonValue memberJson = membersJson.Get(i);

            int type = memberJson.Get("type").GetInt();

            SocietyUserInfo member = new SocietyUserInfo();
            member.Init(memberJson);
            switch (type)
            {
                case 0:
                    owner_ = member;
                    break;

                case 1:
                    viceOwner_.Add(member);
                    break;

                case 2:
                    members_.Add(member);
                    break;

                // An unknown type skips the rest of the loop body, so that entry is neither stored
                // nor checked against the player's ID.
                default:
                    continue;
            }

            if (PlayerInfo.GetInstance().GetUserId() == member.GetSocietyUserID())
            {
                myInfo_ = member;
            }
        }

        // Sorts in ascending rank, so ranks 3, 1, 2 become 1, 2, 3. List.Sort is not stable, so
        // members with equal ranks may swap places.
        Comparison<SocietyUserInfo> comparer = delegate(SocietyUserInfo info1, SocietyUserInfo info2)
        {
            if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
            {
                return 1;
            }
            else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
            {
                return -1;
            }
            else
            {
                return 0;
            }
        };

        viceOwner_.Sort(comparer);
        members_.Sort(comparer);
    }

    public SocietyUserInfo GetMyInfo()
    {
        return myInfo_;
    }

    public string GetSocietyName()
    {
        return name_;
    }
    public void SetSocietyName(string name)
    {
        name_ = name;
    }

    public string GetSocietyID()
    {
        return societyID_;
    }

    public int GetSocietyDuty()
    {
        return duty_;
    }

    public int GetSocietyMyFame()
    {
        return myfame_;
    }

    public int GetSocietyLogoID()
    {
        return logo_;
    }

    public void SetSocietyLogoID(int logoId)
    {
        logo_ = logoId;
    }

    public int GetSocietyLogoColorID()
    {
        return logoColorID_;
    }

    public bool IsKing()
    {
        return isKing_;
    }

    public string GetSocietyDesc()
    {
        return desc_;
    }

    public int GetSocietyMemberCount()
    {
        return userCount_;
    }

    public void SetSocietyMemberCount(int count)
    {
        userCount_ = count;
    }

    public int GetSocietyMemberLimit()
    {
        return userMaxCount_;
    }

    public int GetSocietyRank()
    {
        return rank_;
    }

    public int GetSocietyFame()
    {
        return fame_;
    }

    public void SetSocietyFame(int fame)
    {
        fame_ = fame;
    }

    public SocietyUserInfo GetSocietyOwner()
    {
        return owner_;
    }

    public int GetTerrioryNum()
    {
        return terrioryNum_;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes made through it alter this object.
    /// </summary>
    public List<SocietyUserInfo> GetSocietyViceOwners()
    {
        return viceOwner_;
    }

    public List<SocietyUserInfo> GetSocietyMembers()
    {
        return members_;
    }

    public int GetLordChapter()
    {
        return lordChapter_;
    }

    public void SetLordChapter(int lordChapter)
    {
        lordChapter_ = lordChapter;
    }

    public void SetOccupyOpenTime(long occupyOpenTime)
    {
        occupyOpenTime_ = occupyOpenTime;
    }

    public long GetOccupyOpenTime() {
        return occupyOpenTime_;
    }


    /// <summary>
    /// Compares by society ID only; calling it with a null info throws.
    /// </summary>
    public bool IsEqual(SocietyInfo info)
    {
        return info.GetSocietyID().Equals(GetSocietyID());
    }

    public void SetLogo(int logo, int color)
    {
        logoColorID_ = color;
        logo_ = logo;
    }

    public void SetDesc(string desc)
    {
        desc_ = desc;
    }

    /// <summary>
    /// Promotes the plain member whose ID is gpId. A new entry is built from the member's fields
    /// with nobility set to 1, the original leaves members_, the copy is appended to viceOwner_,
    /// and both lists are re-sorted by rank. If no member has that ID, nothing changes.
    /// </summary>
    public void UpgradeDuty(string gpId)
    {
        SocietyUserInfo info = new SocietyUserInfo();
        SocietyUserInfo originInfo = null;
        foreach (SocietyUserInfo item in members_)
        {
            if (item.GetSocietyUserID() == gpId)
            {
                info.SetSocietyUserID(item.GetSocietyUserID());
                info.SetSocietyUserRank(item.GetSocietyUserRank());
                info.SetSocietyUserLevel(item.GetSocietyUserLevel());
                info.SetSocietyUserName(item.GetSocietyUserName());
                info.SetSocietyUserIconID(item.GetSocietyUserIconID());
                info.SetSocietyUserNobility(1);
                info.SetSocietyUserNobilityColor(item.GetSocietyUserNobilityColor());
                info.SetSocietyUserFame(item.GetSocietyUserFame());
                info.SetSocietyUserLastTime(item.GetSocietyUserLastTime());
                info.SetSocietyUserDonateCount(item.GetSocietyUserDonateCount());
                originInfo = item;
                // Only the first matching member is taken.
                break;
            }
        }
        if (originInfo != null)
        {
            members_.Remove(originInfo);
            viceOwner_.Add(info);
            viceOwner_.Sort(delegate(SocietyUserInfo info1, SocietyUserInfo info2)
            {
                if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
                {
                    return 1;
                }
                else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            );

            members_.Sort(delegate(SocietyUserInfo info1, SocietyUserInfo info2)
            {
                if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
                {
                    return 1;
                }
                else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            );
        }
    }

    /// <summary>
    /// Hands ownership to the vice owner gpId. The current owner joins viceOwner_ with nobility 1
    /// and duty_ becomes 1; then the first vice owner with that ID gets nobility 0, becomes owner_
    /// and leaves the list. Example: with owner A and vice owners B and C, TransferDuty(C) gives
    /// owner C and vice owners A and B, sorted by rank.
    /// </summary>
    public void TransferDuty(string gpId)
    {
        viceOwner_.Add(owner_);
        owner_.SetSocietyUserNobility(1);
        duty_ = 1;
        foreach (SocietyUserInfo item in viceOwner_)
        {
            if (item.GetSocietyUserID() == gpId)
            {
                item.SetSocietyUserNobility(0);
                owner_ = item;
                // Removing inside foreach works only because break leaves the loop at once; going
                // on with the enumeration after Remove would throw.
                viceOwner_.Remove(item);
                break;
            }
        }

        viceOwner_.Sort(delegate (SocietyUserInfo info1, SocietyUserInfo info2)
        {
            if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
            {
                return 1;
            }
            else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        );
    }

    /// <summary>
    /// Works like UpgradeDuty in reverse. The vice owner gpId is replaced by a copy with nobility 2
    /// that is appended to members_, and both lists are re-sorted; an unknown ID changes nothing.
    /// </summary>
    public void DemotionDuty(string gpId)
    {
        SocietyUserInfo info = new SocietyUserInfo();
        SocietyUserInfo originInfo = null;
        foreach (SocietyUserInfo item in viceOwner_)
        {
            if (item.GetSocietyUserID() == gpId)
            {
                info.SetSocietyUserID(item.GetSocietyUserID());
                info.SetSocietyUserRank(item.GetSocietyUserRank());
                info.SetSocietyUserLevel(item.GetSocietyUserLevel());
                info.SetSocietyUserName(item.GetSocietyUserName());
                info.SetSocietyUserIconID(item.GetSocietyUserIconID());
                info.SetSocietyUserNobility(2);
                info.SetSocietyUserNobilityColor(item.GetSocietyUserNobilityColor());
                info.SetSocietyUserFame(item.GetSocietyUserFame());
                info.SetSocietyUserLastTime(item.GetSocietyUserLastTime());
                info.SetSocietyUserDonateCount(item.GetSocietyUserDonateCount());
                originInfo = item;
                break;
            }
        }
        if (originInfo != null)
        {
            viceOwner_.Remove(originInfo);
            members_.Add(info);
            viceOwner_.Sort(delegate (SocietyUserInfo info1, SocietyUserInfo info2)
            {
                if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
                {
                    return 1;
                }
                else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            );
            members_.Sort(delegate (SocietyUserInfo info1, SocietyUserInfo info2)
            {
                if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
                {
                    return 1;
                }
                else if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            );
        }
    }
}

/*
 * Parses a JSON object that describes a society occupation into the occupation state, the
 * occupying society, the lord society and two lists of SocietyLordInfo. Init clears both lists
 * before refilling them, so calling it again replaces the lists instead of adding to them. The
 * society fields are only replaced when their key is non-null. The getters hand out the live lists
 * and objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocietyOccupyInfo
{
    public static String OCCUPY_SOCIETY_KEY = "occupySociety";
    public static String OCCUPY_STATE_KEY = "state";
    public static String OCCUPY_LORD_PLAYER_KEY = "lordPlayers";
    public static String LORD_SOCIETY_KEY = "society";
    public static String OCCUPY_MEMBERS_KEY = "members" ;

    /// <summary>
    /// Caps how many lord players are read.
    /// </summary>
    private const int MEMBER_COUNT = 3;
    private SocietyInfo occupySociety_;
    private SocietyInfo lordSociety_;
    private SocietyOccupyState occupyState_;
    private List<SocietyLordInfo> memberInfos_ = new List<SocietyLordInfo>();
    private List<SocietyLordInfo> lordInfos_ = new List<SocietyLordInfo>();

    public void Init(MiniJson.JsonValue json)
    {
        // The state is read as an int and cast directly to SocietyOccupyState.
        occupyState_ = (SocietyOccupyState)json.Get(OCCUPY_STATE_KEY).GetInt();

        // With a null value, occupySociety_ keeps whatever it held before: null on the first call,
        // or the previous society on later calls.
        if (!json.Get(OCCUPY_SOCIETY_KEY).IsNull())
        {
            occupySociety_ = new SocietyInfo();
            occupySociety_.Init(json.Get(OCCUPY_SOCIETY_KEY));
        }

        lordInfos_.Clear();
        MiniJson.JsonValue lordValue = json.Get(OCCUPY_LORD_PLAYER_KEY);
        // Only the first three lord entries are kept; for example, five entries in the JSON give
        // three lords with orders 1, 2 and 3.
        int memberCount = Mathf.Min(lordValue.GetLength(), MEMBER_COUNT);
        for (int i = 0; i < memberCount; i++)
        {
            SocietyLordInfo info = new SocietyLordInfo();
            info.Init(lordValue.Get(i));
            // Order is the 1-based position in the JSON array.
            info.SetOrder(i + 1);
            lordInfos_.Add(info);
        }

        if (!json.Get(LORD_SOCIETY_KEY).IsNull())
        {
            lordSociety_ = new SocietyInfo();
            lordSociety_.Init(json.Get(LORD_SOCIETY_KEY));
        }

        memberInfos_.Clear();
        MiniJson.JsonValue membersValue = json.Get(OCCUPY_MEMBERS_KEY);
        memberCount = Mathf.Min(membersValue.GetLength(), MEMBER_COUNT);
        // Each member entry is parsed and numbered from 1 in array order.
        for (int i = 0; i < membersValue.GetLength(); i++)
        {
            SocietyLordInfo info = new SocietyLordInfo();
            info.Init(membersValue.Get(i));
            info.SetOrder(i + 1);
            memberInfos_.Add(info);
        }
    }

    public List<SocietyLordInfo> GetMemberInfos()
    {
        return memberInfos_;
    }

    public List<SocietyLordInfo> GetLordInfo()
    {
        return lordInfos_;
    }

    public SocietyInfo GetOccupySociety()
    {
        return occupySociety_;
    }

    public SocietyInfo GetLordSociety()
    {
        return lordSociety_;
    }

    public SocietyOccupyState GetOccupyState()
    {
        return occupyState_;
    }
}

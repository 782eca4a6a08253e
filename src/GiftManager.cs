/*
 * A lazily created singleton that holds the player's gifts in two lists, energy and bag, split by
 * GiftInfo.IsEng. Pull asks the server for gifts, and the reply goes to SetGifts. SetGifts
 * replaces both lists, updates the navigator icons through DetectDisplayGiftIcon and broadcasts
 * REFRESH_EVENT. Remove drops a claimed gift and sends a navigator command when its list becomes
 * empty. DetectDisplayGiftIcon sends commands only while display is enabled, and EnableDisplay
 * reruns the check immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class GiftManager
{
    public const string REFRESH_EVENT = "GiftManager_Refresh_Event";

    private static GiftManager instance_;
    private List<GiftInfo> bagGifts_ = new List<GiftInfo>();
    private List<GiftInfo> engGifts_ = new List<GiftInfo>();
    /// <summary>
    /// Gates DetectDisplayGiftIcon only; the commands sent by Remove ignore this flag.
    /// </summary>
    private bool isDisplay_ = false;

    public static GiftManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new GiftManager();
        }
        return instance_;
    }

    public void Clear()
    {
        bagGifts_.Clear();
        engGifts_.Clear();
    }

    public bool IsDisplay()
    {
        return isDisplay_;
    }

    public void EnableDisplay()
    {
        isDisplay_ = true;
        DetectDisplayGiftIcon();
    }

    public void DisableDisplay()
    {
        isDisplay_ = false;
    }


    private void DetectDisplayGiftIcon()
    {
        if (!IsDisplay()) 
		{
			return;
		}
        // Commands 303 and 304 follow whether any energy gifts exist, and 301 and 302 follow
        // whether any bag gifts exist. Exactly one command from each pair is run.
        if (HasEngGift())
        {
            NavigatorManager.GetInstance().RunCommand(303);
        }
        else
        {
            NavigatorManager.GetInstance().RunCommand(304);
        }
        if (HasBagGift())
        {
            NavigatorManager.GetInstance().RunCommand(301);
        }
        else
        {
            NavigatorManager.GetInstance().RunCommand(302);
        }

    }


    public void SetGifts(JsonValue jsonData)
    {
        Clear();
        // A null gift list leaves both lists empty and returns before the icons update or the
        // event is broadcast.
        if (jsonData.IsNull())
        {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            GiftInfo g = new GiftInfo();
            g.Init(jsonData.Get(i));
            Add(g);
        }
        DetectDisplayGiftIcon();
        EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
    }

    public void Add(GiftInfo gift)
    {
        // Any gift that is not energy, including type None, goes into the bag list.
        if (gift.IsEng())
        {
            engGifts_.Add(gift);
        }
        else
        {
            bagGifts_.Add(gift);
        }
    }

    public void Remove(GiftInfo gift)
    {
		Debug.Log("isRemove");
        if (gift.IsEng())
        {
            engGifts_.Remove(gift);
			if (!HasEngGift())
			{
				NavigatorManager.GetInstance().RunCommand(304);
			}
        }
        else
        {
            bagGifts_.Remove(gift);
			if (!HasBagGift()) 
			{
				NavigatorManager.GetInstance().RunCommand(302);
			}
        }
    }

    public List<GiftInfo> GetBagGifts()
    {
        return bagGifts_;
    }

	public List<GiftInfo> GetEngGifts()
    {
        return engGifts_;
    }

    public bool HasEngGift()
    {
		return engGifts_.Count > 0;
    }

    public bool HasBagGift()
    {
        return bagGifts_.Count > 0;
    }

    /// <summary>
    /// The first gift in list order is the one the panels show. Returns null when the list is
    /// empty.
    /// </summary>
    public GiftInfo GetTopEngGift()
    {
        if (engGifts_.Count <= 0)
        {
            return null;
        }
        return engGifts_[0];
    }

    public GiftInfo GetTopBagGift()
    {
        if (bagGifts_.Count <= 0) 
		{
			return null;
		}
        return bagGifts_[0];
    }

    public void Pull()
    {
        SocketNetCommand cmd = new SocketNetCommand((short)ProtocolsID.PullGift, PullSuccess);
        cmd.SetIsBlock(false);
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Reads the "gifts" array from the response.
    /// </summary>
    private void PullSuccess(JsonValue jsonData)
    {
        SetGifts(jsonData.Get("gifts"));
    }
}

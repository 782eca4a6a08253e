/*
 * Holds all chat messages in one time-sorted list, capped at ChatMaxCount. From that list it
 * builds per-type message lists and per-type lists of chat partners. Messages come in through
 * Load, from pulls or raw JSON arrays, or through AddChat for locally sent ones. Load rebuilds the
 * per-type lists through WashData after sorting. Other code reaches it through the static instance
 * set in Awake, so Init must run before the per-type lists hold every ChatType key.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class ChatManager : MonoBehaviour
{
	/// <summary>
	/// 迷你訊息顯示區最多顯示數
	/// </summary>
	private const int MINI_CHAT_COUNT = 3;
	/// <summary>
	/// 目前ChatManager實體物件
	/// </summary>
	private static ChatManager instance_;
	
	#region "私有變數"
	/// <summary>
	/// 訊息資料
	/// </summary>
	List<ChatInfo> data_ = new List<ChatInfo>();
	/// <summary>
	/// 每個類別的訊息資料
	/// </summary>
	private Dictionary<ChatType, List<ChatInfo>> mapData_ = new Dictionary<ChatType, List<ChatInfo>>();
	/// <summary>
	/// 每個類別的聊天訊息對象
	/// </summary>
	private Dictionary<ChatType, List<ChatterInfo>> mapChatter_ = new Dictionary<ChatType, List<ChatterInfo>>();
	/// <summary>
	/// 是否有新訊息
	/// </summary>
	private bool hasNew_ = false;
	
	#endregion
	public void Awake()
	{
        // A second instance logs an error but still takes over instance_.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
		instance_ = this;
	}
	/// <summary>
	/// 取得目前ChatManager實體
	/// </summary>
	/// <returns>目前ChatManager實體</returns>
	public static ChatManager GetInstance()
	{
		return instance_;
	}
	
	#region 初始化選單
	/// <summary>
	/// 初始化
	/// </summary>
	public void InitConfig()
	{
		// Measures Init's run time with DateTime ticks and logs it only in develop mode.
		System.TimeSpan timeSpanStart = new System.TimeSpan(System.DateTime.Now.Ticks);
		Init();
		System.TimeSpan timeSpanEnd = new System.TimeSpan(System.DateTime.Now.Ticks);
		System.TimeSpan timeSpanResult = timeSpanEnd.Subtract(timeSpanStart).Duration(); 
		string strTime = timeSpanResult.TotalSeconds.ToString();
		if(SystemConstant.DEVELOP_MODE)
		{
			Debug.Log(GetType().Name + " : " + strTime);
		}
	}
	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{
		foreach(ChatType chatType in System.Enum.GetValues(typeof(ChatType)))
		{
			// Gives every ChatType value an empty message list and chatter list, so the lookups
			// below find a key for each type.
			mapData_[chatType] = new List<ChatInfo>();
			mapChatter_[chatType] = new List<ChatterInfo>();
		}
	}
	
	/// <summary>
	/// 装载Config完成(測試區)
	/// </summary>
	private void TestChat()
	{
		// Builds a JSON array of sample messages with types 1 to 4 and feeds it through Load, as a
		// pull response would be.
		JsonValue jsonData = JsonValue.Array();
		JsonValue chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("fromGpId", "10000");
		chat.Add("fromName", "海上小霸王");
		chat.Add("content", "谁来挑战我！！！！！！");
		chat.Add("type", 1);
		chat.Add("fromLevel", 30);
		chat.Add("fromIcon", 4);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime() + 1000);
		jsonData.Add(chat);
		
		chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("fromGpId", "10000");
		chat.Add("fromName", "海上小霸王");
		chat.Add("content", "谁来挑战我！！！！！！");
		chat.Add("type", 1);
		chat.Add("fromLevel", 30);
		chat.Add("fromIcon", 4);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime() + 2000);
		jsonData.Add(chat);
		
		chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("fromGpId", "10006");
		chat.Add("fromName", "海上霸");
		chat.Add("content", "收人！！！！！！");
		chat.Add("type", 1);
		chat.Add("fromLevel", 80);
		chat.Add("fromIcon", 8);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime() + 3000);
		jsonData.Add(chat);
		
		chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("fromGpId", "10002");
		chat.Add("fromName", "去年买了个表");
		chat.Add("content", "兄弟们，去占领地盘吧！！！！！！");
		chat.Add("type", 2);
		chat.Add("fromLevel", 60);
		chat.Add("fromIcon", 1);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime());
		jsonData.Add(chat);
		
		chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("content", "各位玩家，为保证账号安全，请不要随便泄露您的VelneVia账号。");
		chat.Add("type", 3);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime() + 4000);
		jsonData.Add(chat);
		
		chat = JsonValue.Object();
		chat.Add("id", PlatformUtility.GenerateGUID());
		chat.Add("fromGpId", "10003");
		chat.Add("fromName", "去年买了个粉");
		chat.Add("content", "来咬我啊！！！！！！");
		chat.Add("toGpId", "10002");
		chat.Add("toName", "去年买了个表");
		chat.Add("type", 4);
		chat.Add("fromLevel", 50);
		chat.Add("fromIcon", 6);
		chat.Add("time", GameManager.GetInstance().GetCurrentTime() + 1000);
		jsonData.Add(chat);
		Load(jsonData);
	}
	#endregion
	
	/// <summary>
	/// 清除資料
	/// </summary>
	public void Clear()
	{
		data_.Clear();
		ClearClassifyData();
		ClearChatterData();
	}
	/// <summary>
	/// 装载Config
	/// </summary>
	/// <param name="jsonData">JSON 格式资料</param>
	public void Load(JsonValue jsonData)
	{
		// A null payload leaves every list and the hasNew_ flag unchanged.
		if(jsonData.IsNull())
		{
			return;
		}
		//加入新資料
		for(int i = 0; i < jsonData.GetLength(); ++i)
		{
			ChatInfo chat = new ChatInfo();
			chat.Init(jsonData.Get(i));
			#region 只显示最新聊天讯息
			// Contains uses ChatInfo's ID equality, so a message whose ID is already stored, such
			// as one sent through AddChat, is skipped.
			if(data_.Contains(chat))
			{
				continue;
			}
			#endregion
			data_.Add(chat);
			// Trimming happens while appending, before the sort. The element removed is whatever
			// sits at index 0 at that moment. A cap of 0 or less disables trimming.
			if(data_.Count > GlobalConfigManager.ChatMaxCount && GlobalConfigManager.ChatMaxCount > 0)
			{
				data_.RemoveAt(0);
			}
			// Every new sender is registered as a chatter under the message's type, subject to
			// AddToChatterData's filters.
			AddToChatterData(chat.GetChatter());
			hasNew_ = true;
		}
		// Sort uses ChatInfo.CompareTo, which orders by send time, oldest first; WashData then
		// rebuilds the per-type lists in that order.
		data_.Sort();
		WashData();
	}
	/// <summary>
	/// 更新分類後的資料
	/// </summary>
	public void WashData()
	{
		ClearClassifyData();
		foreach(ChatInfo chat in data_)
		{
			AddToClassifyData(chat);
		}
	}
	/// <summary>
	/// 加入資料
	/// </summary>
	/// <param name="chat">訊息資料</param>
	public void AddChat(ChatInfo chat)
	{
		data_.Add(chat);
		//如有限制聊天資訊保留数量，就作資料刪除
		if(data_.Count > GlobalConfigManager.ChatMaxCount && GlobalConfigManager.ChatMaxCount > 0)
		{
			data_.RemoveAt(0);
		}
		// Unlike Load, this neither sorts nor rebuilds the per-type lists; the new message is only
		// appended to its type's list.
		AddToClassifyData(chat);
		hasNew_ = true;
	}
	/// <summary>
	/// 取得全部資料
	/// </summary>
	/// <returns></returns>
	public List<ChatInfo> GetData()
	{
		return data_;
	}
	/// <summary>
	/// 依據類型取得資料
	/// </summary>
	/// <param name="chatType">聊天類型</param>
	public List<ChatInfo> GetData(ChatType chatType)
	{
		if(chatType == ChatType.World)
		{
			// World returns the live data_ list of all types, not a copy, so callers see later
			// changes to it. Other types return a fresh copy.
			return GetData();
		}
		List<ChatInfo> chatInfos = new List<ChatInfo>();
		if(mapData_.ContainsKey(chatType))
		{
			chatInfos.AddRange(mapData_[chatType]);
		}
		return chatInfos;
	}
	
	/// <summary>
	/// 依據類型取得聊天對象資料
	/// </summary>
	/// <param name="chatType">Chat type.</param>
	public List<ChatterInfo> GetChatterData(ChatType chatType)
	{
		List<ChatterInfo> chatterInfos = new List<ChatterInfo>();
		if(mapChatter_.ContainsKey(chatType))
		{
			chatterInfos.AddRange(mapChatter_[chatType]);
		}
		return chatterInfos;
	}
	#region 通訊
	#region pull
	/// <summary>
	/// 下載聊天訊息
	/// </summary>
	public void Pull()
	{
		// Sends the same request 23200 as the chat panel's pull, but with no failure handler, so
		// errors are silently dropped.
		SocketNetCommand command = new SocketNetCommand((short) 23200, PullSuccess);
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(command);
	}
	/// <summary>
	/// 下載成功
	/// </summary>
	/// <param name="jsonData">回傳資料</param>
	private void PullSuccess(JsonValue jsonData)
	{
		if(!jsonData.Get("chat").IsNull())
		{
			Load(jsonData.Get("chat"));
		}
	}
	#endregion
	#endregion
	/// <summary>
	/// 添加進分類後的資料
	/// </summary>
	/// <param name="chat">訊息資料</param>
	private void AddToClassifyData(ChatInfo chat)
	{
		List<ChatInfo> chatInfos = null;
		if(mapData_.ContainsKey(chat.GetChatType()))
		{
			chatInfos = mapData_[chat.GetChatType()];
		}
		else
		{
			chatInfos = new List<ChatInfo>();
			mapData_[chat.GetChatType()] = chatInfos;
		}
		chatInfos.Add(chat);
	}
	/// <summary>
	/// 是否有找到聊天對象資料
	/// </summary>
	/// <returns><c>true</c> if has chatter data the specified chatter; otherwise, <c>false</c>.</returns>
	/// <param name="chatter">聊天對象</param>
	public bool HasChatterData(ChatterInfo chatter)
	{
		if(chatter == null)
		{
			return false;
		}
		List<ChatterInfo> chatterInfos = null;
		// Contains uses ChatterInfo's own equality, which is not the GpId match that
		// AddToChatterData uses.
		if(mapChatter_.ContainsKey(chatter.GetChatType()))
		{
			chatterInfos = mapChatter_[chatter.GetChatType()];
			return chatterInfos.Contains(chatter);
		}
		return false;
	}
	/// <summary>
	/// 添加进聊天对象资料
	/// </summary>
	/// <param name="chatter">聊天对象</param>
	public void AddToChatterData(ChatterInfo chatter)
	{
		if(chatter == null)
		{
			return;
		}
		//忽略加進系統帳號及自己
		if(chatter.GetChatType() == ChatType.System || chatter.GetGpId() == PlayerInfo.GetInstance().GetUserId())
		{
			return;
		}
		Debug.Log("Chatter: " + chatter.GetName());
		List<ChatterInfo> chatterInfos = null;
		if(mapChatter_.ContainsKey(chatter.GetChatType()))
		{
			chatterInfos = mapChatter_[chatter.GetChatType()];
		}
		else
		{
			chatterInfos = new List<ChatterInfo>();
			mapChatter_[chatter.GetChatType()] = chatterInfos;
		}
		// An existing entry is matched by GpId alone, within the list for the chatter's type.
		ChatterInfo info = chatterInfos.Find(delegate(ChatterInfo item)
		{
			return item.GetGpId() == chatter.GetGpId();
		});
		//已存在
		if(info != null)
		{
			// A repeat sender gets more weight, and the list is re-sorted by ChatterInfo's
			// ordering.
			info.IncWeight();
			chatterInfos.Sort();
		}
		else
		{
			//最多保存數量
			if(chatterInfos.Count >= GlobalConfigManager.ChatterMaxCount && GlobalConfigManager.ChatterMaxCount > 0)
			{
				switch(chatter.GetChatType())
				{
				case ChatType.World:
					chatterInfos.RemoveAt(0);
					break;
				case ChatType.PrivateChat:
					chatterInfos.RemoveAt(chatterInfos.Count - 1);
					break;
				}
			}
			chatterInfos.Add(chatter);
		}
		Debug.Log("Size: " + chatterInfos.Count);
	}
	/// <summary>
	/// 是否有新聊天訊息
	/// </summary>
	/// <returns>是否有新訊息</returns>
	public bool HasNewChat()
	{
		return hasNew_;
	}
	/// <summary>
	/// 取得迷你聊天室訊息
	/// </summary>
	/// <returns>資訊訊息</returns>
	public List<ChatInfo> GetMiniChatData()
	{
		List<ChatInfo> data = new List<ChatInfo>();
		// With three or fewer messages they are returned oldest first. Otherwise the newest three
		// come back newest first: with five messages the loop takes indices 4, 3 and 2.
		if(data_.Count <= MINI_CHAT_COUNT)
		{
			data.AddRange(data_);
		}
		else
		{
			//僅顯示最新的數量
			for(int i = data_.Count - 1; i > data_.Count - MINI_CHAT_COUNT - 1; --i)
			{
				data.Add(data_[i]);
			}
		}
		// Reading the mini chat data counts as seeing the new messages, so HasNewChat returns
		// false until the next Load or AddChat.
		hasNew_ = false;
		return data;
	}
	#region 处理聊天对象
	#region 军团
	/// <summary>
	/// 依據社團資訊更新聊天對象
	/// </summary>
	/// <param name="societyInfo">社團資訊資料</param>
	public void UpdateSocietyChatters(SocietyInfo societyInfo)
	{
		// The society list is cleared first, so a null society or missing leader leaves it empty.
		ClearSocietyChatters();
		if(societyInfo == null)
		{
			return;
		}
		SocietyUserInfo leader = societyInfo.GetSocietyOwner();
		if(leader == null)
		{
			return;
		}
		// The leader is added first, then vice owners, then members. Each passes through
		// AddToChatterData, so the player is left out and duplicate GpIds only gain weight.
		AddToChatterData(leader.ToChatter());
		//加入副團長
		foreach(SocietyUserInfo viceOwner in societyInfo.GetSocietyViceOwners())
		{
			AddToChatterData(viceOwner.ToChatter());
		}
		//之後加入一般成員
		foreach(SocietyUserInfo member in societyInfo.GetSocietyMembers())
		{
			AddToChatterData(member.ToChatter());
		}
	}
	/// <summary>
	/// 清除軍團聊天對象資料
	/// </summary>
	public void ClearSocietyChatters()
	{
		Debug.Log("ClearSocietyChatters");
		if(mapChatter_.ContainsKey(ChatType.Society))
		{
			List<ChatterInfo> chatterInfos = mapChatter_[ChatType.Society];
			chatterInfos.Clear();
		}
	}
	#endregion
	#endregion
	/// <summary>
	/// Empties each per-type list in place and keeps the dictionary keys.
	/// </summary>
	private void ClearClassifyData()
	{
		foreach(ChatType chatType in System.Enum.GetValues(typeof(ChatType)))
		{
			if(mapData_.ContainsKey(chatType))
			{
				mapData_[chatType].Clear();
			}
		}
	}
	/// <summary>
	/// Empties each per-type chatter list in place and keeps the dictionary keys.
	/// </summary>
	private void ClearChatterData()
	{
		foreach(ChatType chatType in System.Enum.GetValues(typeof(ChatType)))
		{
			if(mapChatter_.ContainsKey(chatType))
			{
				mapChatter_[chatType].Clear();
			}
		}
	}
}

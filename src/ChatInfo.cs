using System;
using MiniJson;

/// <summary>
/// One chat message. Equality uses the id only, and ordering uses the time.
/// </summary>
public class ChatInfo : IComparable<ChatInfo>, IEquatable<ChatInfo>
{
	/// <summary>
	/// 聊天室id
	/// </summary>
	private string id_ = string.Empty;
	/// <summary>
	/// 发话者帐号
	/// </summary>
	private string fromGpId_ = string.Empty;
	/// <summary>
	/// 发话者姓名
	/// </summary>
	private string fromName_ = string.Empty;
	/// <summary>
	/// 受话者帐号
	/// </summary>
	private string toGpId_ = string.Empty;
	/// <summary>
	/// 接受者姓名
	/// </summary>
	private string toName_ = string.Empty;
	/// <summary>
	/// 聊天内容
	/// </summary>
	private string content_ = string.Empty;
	/// <summary>
	/// 类型
	/// </summary>
	private ChatType chatType_;
	/// <summary>
	/// 发话者等级
	/// </summary>
	private int fromLevel_;
	/// <summary>
	/// 发话者icon
	/// </summary>
	private int fromIcon_;
	/// <summary>
	/// 发讯息时间
	/// </summary>
	private long time_;
	/// <summary>
	/// 是否已讀
	/// </summary>
	private bool isRead_;
	private ChatterInfo chatter_;
	
	public ChatInfo()
	{
		
	}
	/// <summary>
	/// Fills the message from server JSON. Messages built here are always unread. The sender is
	/// also wrapped as a chatter for the chatter lists.
	/// </summary>
	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetString();
		fromGpId_ = jsonData.Get("fromGpId").GetString();
		fromName_ = jsonData.Get("fromName").GetString();
		toGpId_ = jsonData.Get("toGpId").GetString();
		toName_ = jsonData.Get("toName").GetString();
		// Content arrives escaped, so it is unescaped here. ToJson sends content_ as it is stored.
		content_ = JsonUtility.UnEscapeJavascriptString(jsonData.Get("content").GetString());
		chatType_ = (ChatType) jsonData.Get("type").GetInt();
		fromLevel_ = jsonData.Get("fromLevel").GetInt();
		fromIcon_ = jsonData.Get("fromIcon").GetInt();
		time_ = jsonData.Get("time").GetLong();
		
		chatter_ = new ChatterInfo();
		chatter_.SetGpId(fromGpId_);
		chatter_.SetName(fromName_);
		chatter_.SetLevel(fromLevel_);
		chatter_.SetIcon(fromIcon_);
		chatter_.SetChatType(chatType_);
		
		isRead_ = false;
	}
	#region Get/Set
	/// <summary>
	/// 設定ID
	/// </summary>
	/// <param name="val">值</param>
	public void SetID(string val)
	{
		id_ = val;
	}
	/// <summary>
	/// 取得ID
	/// </summary>
	/// <returns></returns>
	public string GetID()
	{
		return id_;
	}
	//from
	/// <summary>
	/// 設定from
	/// </summary>
	/// <param name="val">值</param>
	public void SetFromGpId(string val)
	{
		fromGpId_ = val;
	}
	/// <summary>
	/// 取得from
	/// </summary>
	public string GetFromGpId()
	{
		return fromGpId_;
	}
	/// <summary>
	/// 設定fromName
	/// </summary>
	/// <param name="val">值</param>
	public void SetFromName(string val)
	{
		fromName_ = val;
	}
	/// <summary>
	/// 取得fromName
	/// </summary>
	public string GetFromName()
	{
		return fromName_;
	}
	//to
	/// <summary>
	/// 設定to
	/// </summary>
	/// <param name="val">值</param>
	public void SetToGpId(string val)
	{
		toGpId_ = val;
	}
	/// <summary>
	/// 取得to
	/// </summary>
	public string GetToGpId()
	{
		return toGpId_;
	}
	/// <summary>
	/// 設定toName
	/// </summary>
	/// <param name="val">值</param>
	public void SetToName(string val)
	{
		toName_ = val;
	}
	/// <summary>
	/// 取得toName
	/// </summary>
	public string GetToName()
	{
		return toName_;
	}
	/// <summary>
	/// 設定聊天內容
	/// </summary>
	/// <param name="val">值</param>
	public void SetContent(string val)
	{
		content_ = val;
	}
	/// <summary>
	/// 取得聊天內容
	/// </summary>
	public string GetContent()
	{
		return content_;
	}
	/// <summary>
	/// 設定聊天類型
	/// </summary>
	/// <param name="val">值</param>
	public void SetChatType(ChatType val)
	{
		chatType_ = val;
	}
	/// <summary>
	/// 取得聊天類型
	/// </summary>
	public ChatType GetChatType()
	{
		return chatType_;
	}
	/// <summary>
	/// 設定等級
	/// </summary>
	/// <param name="val">值</param>
	public void SetFromLevel(int val)
	{
		fromLevel_ = val;
	}
	/// <summary>
	/// 取得等級
	/// </summary>
	public int GetFromLevel()
	{
		return fromLevel_;
	}
	/// <summary>
	/// 設定icon
	/// </summary>
	/// <param name="val">值</param>
	public void SetFromIcon(int val)
	{
		fromIcon_ = val;
	}
	/// <summary>
	/// 取得icon
	/// </summary>
	public int GetFromIcon()
	{
		return fromIcon_;
	}
	/// <summary>
	/// 設定發話時間
	/// </summary>
	/// <param name="val">發话时间</param>
	public void SetTime(long val)
	{
		time_ = val;
	}
	/// <summary>
	/// 取得發話時間
	/// </summary>
	public long GetTime()
	{
		return time_;
	}
	public int CompareTo(ChatInfo other)
	{
		// The time difference is narrowed to int, so the sign is only correct while the two times
		// differ by less than about 2.1 billion units.
		return (int) (GetTime() - other.GetTime());
	}
	
	public bool Equals(ChatInfo b)
	{
		// Only ids are compared, so two messages with the same id count as duplicates.
		// List.Contains in ChatManager relies on this.
		return this.GetID() == b.GetID();
	}

	/// <summary>
	/// 將發話時間，轉為指定顯示格式
	/// </summary>
	/// <returns>顯示時間</returns>
	public string GetTimeStr()
	{
		// time_ is in seconds. It is multiplied by 1000 for the millisecond-based conversion.
		// Example: 60 becomes 60000.
		return HTUtility.ToDataTime(time_ * 1000).ToLocalTime().ToString("HH:mm:ss");
	}
	public bool IsRead()
	{
		return isRead_;
	}
	public void SetRead()
	{
		isRead_ = true;
	}

	/// <summary>
	/// Gets the chatter.
	/// </summary>
	/// <returns>The chatter.</returns>
	public ChatterInfo GetChatter()
	{
		return chatter_;
	}
	#endregion
	public JsonValue ToJson()
	{
		JsonValue retObj = new JsonValue();
		retObj.Add("id", id_);
		retObj.Add("fromGpId", fromGpId_);
		retObj.Add("fromName", fromName_);
		retObj.Add("toGpId", toGpId_);
		retObj.Add("toName", toName_);
		retObj.Add("content", content_);
		int val = (int) chatType_;
		retObj.Add("type", val);
		retObj.Add("fromLevel", fromLevel_);
		retObj.Add("fromIcon", fromIcon_);
		retObj.Add("time", time_);
		
		return retObj;
	}
}

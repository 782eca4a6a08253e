/*
 * Runs a chat panel that shows messages of one chat type at a time, lets the player send messages,
 * and keeps polling the server for new ones. Create instantiates the panel and Init loads the
 * World tab. Each Load rebuilds the message and chatter lists from the ChatManager singleton.
 * Update starts a pull whenever none is pending, and FinishPullChatCallback clears isLoading_
 * after a delay, so at most one pull is in flight at a time. Sent messages go into the manager and
 * the list straight away, before the server replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class ChatController : UIComponent
{
	//元件路徑
	private const string GUI_PATH = "GUI/Chat/ChatPanel";
	/// <summary>
	/// 載入訊息的預設時間周期
	/// </summary>
	private const int LOAD_TIME_STEP = 5;
	/// <summary>
	/// 切換標籤按鈕精靈 - 一般
	/// </summary>
	private const string TAB_NORMAL = "dialog_button_4";
	/// <summary>
	/// 切換標籤按鈕精靈 - 選取
	/// </summary>
	private const string TAB_PRESSED = "dialog_button_4_pressed";
	/// <summary>
	/// 聊天小部件名稱
	/// </summary>
	private const string CHAT_CONTENT_NAME_FORMAT = "{0:0000000}";
	/// <summary>
	/// 聊天內容index起始值
	/// </summary>
	private const int CHAT_MAX = 9000000;
	
	//公開變數
	/// <summary>
	/// 世界label
	/// </summary>
	public Transform worldLabelTrans;
	/// <summary>
	/// 私聊label
	/// </summary>
	public Transform privateChatTrans;
	/// <summary>
	/// 軍團label
	/// </summary>
	public Transform unionTrans;
	/// <summary>
	/// 系統label
	/// </summary>
	public Transform systemTrans;
	/// <summary>
	/// 送出label
	/// </summary>
	public Transform sendTrans;
	/// <summary>
	/// 名稱trans
	/// </summary>
	public Transform nameTrans;
	/// <summary>
	/// 聊天輸入用UIInput
	/// </summary>
	public UIInput chatUIInput;
	/// <summary>
	/// 不同类型的聊天对象
	/// </summary>
	public UIGrid chatterGrid;
	/// <summary>
	/// 聊天内容
	/// </summary>
	public UITable chatContentTable;
	/// <summary>
	/// 切換標籤按鈕陣列
	/// </summary>
	public GameObject[] tabObjs;
	/// <summary>
	/// 聊天object
	/// </summary>
	public GameObject chatObject;
	/// <summary>
	/// 聊天容器
	/// </summary>
	public Transform chatContainer;
	
	//私有變數
	/// <summary>
	/// 目前聊天類別
	/// </summary>
	private ChatType currentType_;
	/// <summary>
	/// 目前聊天對象
	/// </summary>
	private ChatterInfo currentChatter_;
	/// <summary>
	/// 聊天內容清單[]
	/// </summary>
	private List<ChatContentListItemController> chatContentData_ = new List<ChatContentListItemController>();
	/// <summary>
	/// 聊天對象清單
	/// </summary>
	private List<ChatterListItemController> chatterData_ = new List<ChatterListItemController>();
	/// <summary>
	/// 是否正在載入(若前次訊息尚未下載完成)
	/// </summary>
	private bool isLoading_;
	/// <summary>
	/// 現在的index
	/// </summary>
	private int currentIndex_;
    /// <summary>
    /// 是否從主頁選單打開
    /// </summary>
    private bool isFromMainOpen_;
	
	public static ChatController Create(bool isFromMainOpen)
	{
		// The prefab loaded from GUI_PATH must carry a ChatController component, or GetComponent
		// returns null and Init fails.
		GameObject gameObj = (GameObject) GameObject.Instantiate(Resources.Load(GUI_PATH));
		ChatController controller = gameObj.GetComponent<ChatController>();
        controller.Init(isFromMainOpen);
		return controller;
	}
	
	public void Init(bool isFromMainOpen)
	{
        isLoading_ = false;
        isFromMainOpen_ = isFromMainOpen;
        // Watching is switched off only when the panel was opened from the main menu; OnClose
        // switches it back on under the same flag, so the two calls stay paired.
        if (isFromMainOpen_)
        {
            NavigatorManager.GetInstance().RunCommand(CommandType.QUEST_CMD_WATCH_OFF);
        }
		//語系初始
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_LABEL_WORLD_CHAT), worldLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_LABEL_PRIVATE_CHAT), privateChatTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_LABEL_UNION_CHAT), unionTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_LABEL_SYSTEM_CHAT), systemTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_LABEL_SEND), sendTrans);
		NGUIUtility.SetLabelText(string.Empty, nameTrans);
		chatUIInput.label.text = LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHAT_INPUT_NOTIFY);
		chatUIInput.label.alpha = 0.8f;
		// The input's maxChars uses the same ChatContentMaxCount that SendChatFail formats into
		// its tip.
		chatUIInput.maxChars = GlobalConfigManager.ChatContentMaxCount;
		//初始化
		Load(ChatType.World);
	}
	#region Chatter
	/// <summary>
	/// 到私聊的區域
	/// </summary>
	/// <param name="chatter">對象資料</param>
	public void GoPrivateChat(ChatterInfo chatter)
	{
		currentChatter_ = chatter;
		// If the panel is already on the private tab, only the name label changes; the message and
		// chatter lists are not rebuilt.
		if(currentType_ == ChatType.PrivateChat)
		{
			RefreshUI();
			return;
		}
		Load(ChatType.PrivateChat);
	}
	#endregion
	#region Load
	/// <summary>
	/// 讀取
	/// </summary>
	public void Load(ChatType chatType)
	{
		// The tab is found by the enum value minus one, so tabObjs must follow the ChatType
		// numbers starting at 1; a type with value 1 selects tabObjs[0].
		Load(tabObjs[((int) chatType) - 1], chatType);
	}
	/// <summary>
	/// 讀取
	/// </summary>
	/// <param name="target">目標物件</param>
	public void Load(GameObject target, ChatType chatType)
	{
		// For Society, the membership check happens before the tab or currentType_ changes, so a
		// player with no society stays on the current tab.
		if(chatType == ChatType.Society)
		{
			//還沒加入軍團時
			if(!SocietyManager.GetInstance().IsJoinSociety())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHAT_NOT_JOIN_SOCIETY));
				return;
			}
			LoadSociety();
		}
        OnTab(target);
        currentType_ = chatType;
        // Each old list item is ended before the list is cleared, so its widget does not stay
        // under the table.
        foreach (ChatContentListItemController controller in chatContentData_)
        {
            controller.End();
        }
		chatContentData_.Clear();
		List<ChatInfo> chatData = ChatManager.GetInstance().GetData(currentType_);
		// Item names count down from CHAT_MAX, formatted to seven digits, so each new item gets a
		// smaller name: the first is 8999999, the next 8999998.
		currentIndex_ = CHAT_MAX;
		foreach(ChatInfo chat in chatData)
		{
			currentIndex_--;
			// Every loaded message is marked read, so PullSuccess only appends messages that
			// arrive after this load.
			chat.SetRead();
			chatContentData_.Add(ChatContentListItemController.Create(chat, string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_), chatContentTable.gameObject));
		}
		chatContentTable.Reposition();
		RefreshChatters();
		RefreshUI();
	}
	/// <summary>
	/// 讀取軍團聊天資料
	/// </summary>
	private void LoadSociety()
	{
		// The listener is keyed by this instance's ID and removes itself on its first call. It
		// rebuilds the society chatters once the info requested below arrives. Until then,
		// RefreshChatters in Load shows whatever the manager already holds.
		SocietyManager.GetInstance().AddEventListener(SocietyManager.SOCIETY_OPEN_SIGNIN, delegate()
		{
			ChatManager.GetInstance().UpdateSocietyChatters(SocietyManager.GetInstance().GetSocietyInfo());
			SocietyManager.GetInstance().RemoveEventListener(SocietyManager.SOCIETY_OPEN_SIGNIN, GetInstanceID().ToString());
			RefreshChatters();
		}, GetInstanceID().ToString());
		SocietyManager.GetInstance().PullMySocietyInfo();
	}
	/// <summary>
	/// 更新聊天對象資訊
	/// </summary>
	private void RefreshChatters()
	{
		//清空舊的資料
		foreach(ChatterListItemController item in chatterData_)
		{
			item.End();
		}
		// GetChatterData returns a copy, so this list can be rebuilt without changing the
		// manager's data.
		chatterData_.Clear();
		List<ChatterInfo> chatterInfos = ChatManager.GetInstance().GetChatterData(currentType_);
		Debug.Log("Count:" + chatterInfos.Count);
		foreach(ChatterInfo chatter in chatterInfos)
		{
			// Clicking a chatter item calls GoPrivateChat with that chatter.
			chatterData_.Add(ChatterListItemController.Create(chatter, GoPrivateChat, chatterGrid.gameObject));
		}
		chatterGrid.Reposition();
	}
	#endregion
	#region RefreshUI
	/// <summary>
	/// 更新畫面
	/// </summary>
	public void RefreshUI()
	{
		// The numeric type picks the chat color and also forms the language key, for example
		// dialog_label_chat_type_1 for a type with value 1.
		int chatType = (int) currentType_;
		Color chatColor = ColorsFactory.GetInstance().GetChatColor(chatType);
		switch(currentType_)
		{
		case ChatType.World:
			NGUIUtility.SetLabelText(NGUIUtility.GetTextWithColor(chatColor, LanguageManager.GetInstance().GetText(string.Format("dialog_label_chat_type_{0}", chatType))), nameTrans);
			NGUITools.SetActive(chatObject, true);
			break;
		case ChatType.Society:
			NGUIUtility.SetLabelText(NGUIUtility.GetTextWithColor(chatColor, LanguageManager.GetInstance().GetText(string.Format("dialog_label_chat_type_{0}", chatType))), nameTrans);
			NGUITools.SetActive(chatObject, true);
			break;
		case ChatType.System:
			NGUIUtility.SetLabelText(NGUIUtility.GetTextWithColor(chatColor, LanguageManager.GetInstance().GetText(string.Format("dialog_label_chat_type_{0}", chatType))), nameTrans);
			// System is the only type that hides chatObject.
			NGUITools.SetActive(chatObject, false);
			break;
		case ChatType.PrivateChat:
			// With no chatter chosen, the private tab shows the generic type name instead of a
			// person's name.
			if(currentChatter_ != null)
			{
				NGUIUtility.SetLabelText(NGUIUtility.GetTextWithColor(chatColor, currentChatter_.GetName()), nameTrans);
			}
			else
			{
				NGUIUtility.SetLabelText(NGUIUtility.GetTextWithColor(chatColor, LanguageManager.GetInstance().GetText(string.Format("dialog_label_chat_type_{0}", chatType))), nameTrans);
			}
			NGUITools.SetActive(chatObject, true);
			break;
		}
	}
	#endregion
	#region 按鈕事件
	/// <summary>
	/// 按鈕[世界]
	/// </summary>
	/// <param name="target">操作物件</param>
	public void OnWorld(GameObject target)
	{
		Load(ChatType.World);
	}
	/// <summary>
	/// 按鈕[私聊]
	/// </summary>
	/// <param name="target">操作物件</param>
	public void OnPrivateChat(GameObject target)
	{
		Load(ChatType.PrivateChat);
	}
	/// <summary>
	/// 按鈕[聯盟]
	/// </summary>
	/// <param name="target">操作物件</param>
	public void OnUnion(GameObject target)
	{
		Load(ChatType.Society);
	}
	
	/// <summary>
	/// 按鈕[系統]
	/// </summary>
	/// <param name="target">操作物件</param>
	public void OnSystem(GameObject target)
	{
		Load(ChatType.System);
	}
	/// <summary>
	/// 切換標籤按鈕事件
	/// </summary>
	/// <param name="target">操作物件</param>
	private void OnTab(GameObject target)
	{
		foreach(GameObject tabObj in tabObjs)
		{
			if(tabObj == target)
			{
				SelectTab(tabObj, true);
			}
			else
			{
				SelectTab(tabObj, false);
			}
		}
	}
	/// <summary>
	/// 選取標籤按鈕事件
	/// </summary>
	/// <param name="tabObj">標籤</param>
	/// <param name="isSelect">是否選取</param>
	private void SelectTab(GameObject tabObj, bool isSelect)
	{
		UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
		if(sprite != null)
		{
			sprite.spriteName = isSelect ? TAB_PRESSED : TAB_NORMAL;
		}
	}
	/// <summary>
	/// 按鈕[送出]
	/// </summary>
	public void OnChat()
	{
		switch(currentType_)
		{
		case ChatType.World:
			SendChat();
			break;
		case ChatType.Society:
			SendChat();
			break;
		case ChatType.System:
			// System messages cannot be sent, so pressing Send on that tab does nothing.
			break;
		case ChatType.PrivateChat:
			//指定私聊對象正確才能發話
			if(currentChatter_ == null)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHAT_PRIVATE_CHAT_LIMIT_NOTIFY));
			}
			else
			{
				SendChat();
			}
			break;
		}
	}
	/// <summary>
	/// 送出聊天訊息
	/// </summary>
	private void SendChat()
	{
		// The check below runs on the escaped text, so any backslash left after
		// HTUtility.EscapeSpecialString rejects the whole message.
		string content = HTUtility.EscapeSpecialString(chatUIInput.label.text);
        bool isXg = false;
        foreach (char c in content.ToCharArray())
        {
            Debug.Log("isXg : " + c);
            // "\"
            if (c.Equals('\u005c'))
            {
                isXg = true;
                break;
            }
        }
        // 字串中有非法字元
        if (isXg)
        {
             WeakTipController.Create(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_ILLEGAL_CHARACTER));
            return;
        }
		//检查输入字符，不发送空白讯息
		if(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHAT_INPUT_NOTIFY).Equals(content))
		{
			return;
		}
		//检查输入字符，不发送空白讯息
		if(string.IsNullOrEmpty(content))
		{
			return;
		}
		// The level check runs only after the content checks, so empty input never shows the level
		// tip.
		if(PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfChat)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHATTING_NO_ENOUGH_LEVEL), GlobalConfigManager.BaseLevelOfChat));
			return;
		}
		ChatInfo chatInfo = new ChatInfo();
		// Every sent message gets a new GUID. ChatInfo equality compares IDs, so ChatManager.Load
		// skips a pulled copy with the same ID.
		chatInfo.SetID(PlatformUtility.GenerateGUID());
		chatInfo.SetFromGpId(PlayerInfo.GetInstance().GetUserId());
		chatInfo.SetFromName(PlayerInfo.GetInstance().GetUserName());
		chatInfo.SetFromLevel(PlayerInfo.GetInstance().GetLevel());
		chatInfo.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
		chatInfo.SetChatType(currentType_);
		chatInfo.SetContent(content);
		chatInfo.SetTime(GameManager.GetInstance().GetCurrentTime());
		// It is marked read so PullSuccess does not append it a second time.
		chatInfo.SetRead();
		//私聊須指定對象
		if(currentType_ == ChatType.PrivateChat)
		{
			// This is reached only through OnChat, which checks currentChatter_ for null on the
			// private tab.
			chatInfo.SetToGpId(currentChatter_.GetGpId());
			chatInfo.SetToName(currentChatter_.GetName());
		}
		// The message is stored and shown before the request below is sent. Neither callback
		// removes it, so it stays even if sending fails.
		ChatManager.GetInstance().AddChat(chatInfo);
		currentIndex_--;
		chatContentData_.Add(ChatContentListItemController.Create(chatInfo, string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_), chatContentTable.gameObject));
		chatContentTable.Reposition();
		if(currentType_ == ChatType.PrivateChat)
		{
			// A copy tagged PrivateChat is used, so a chatter taken from another tab's list keeps
			// its own type.
			ChatterInfo chatter = currentChatter_.Copy();
			chatter.SetChatType(ChatType.PrivateChat);
			// A new list item is added only when the manager doesn't hold this chatter yet.
			// AddToChatterData then adds it, or raises its weight if one with the same GpId
			// exists.
			if(!ChatManager.GetInstance().HasChatterData(chatter))
			{
				chatterData_.Add(ChatterListItemController.Create(chatter, GoPrivateChat, chatterGrid.gameObject));
				chatterGrid.Reposition();
			}
			ChatManager.GetInstance().AddToChatterData(chatter);
		}
		ResetChatInput();
		// Request 23201 carries the message as JSON under the field "chat".
		SocketNetCommand command  = new SocketNetCommand(this, (short) 23201, SendChatSuccess, SendChatFail);
		command.AddField("chat", chatInfo.ToJson());
		SocketManager.GetInstance().Send(command);
	}
	/// <summary>
	/// 傳送訊息成功
	/// </summary>
	/// <param name="jsonData">回傳資料</param>
	private void SendChatSuccess(JsonValue jsonData)
	{
	}
	/// <summary>
	/// 傳送訊息失敗
	/// </summary>
	/// <param name="jsonData">回傳資料</param>
	private void SendChatFail(JsonValue jsonData)
	{
		// Status 3000 is the only one handled; it shows a tip formatted with ChatContentMaxCount.
		// Any other status is ignored.
		int responseStatus = NetUtility.GetStatusCode(jsonData);
		switch(responseStatus)
		{
		case 3000:
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_FRIEND_SEND_MSG_FULL_WORD_NOTIFY), GlobalConfigManager.ChatContentMaxCount));
			break;
		}
	}
	/// <summary>
	/// 重置聊天輸入欄
	/// </summary>
	public void ResetChatInput()
	{
		chatUIInput.label.text = LanguageManager.GetInstance().GetText(ConstantManager.DIALOG_CHAT_INPUT_NOTIFY);
		chatUIInput.label.alpha = 0.8f;
	}
	/// <summary>
	/// 按鈕[關閉]
	/// </summary>
	public void OnClose()
	{
        if (isFromMainOpen_)
        {
            NavigatorManager.GetInstance().RunCommand(CommandType.QUEST_CMD_WATCH_ON);
        }
        // Resets ChatWidgetController.ChatWinCount before the panel is ended.
        ChatWidgetController.ChatWinCount = 0;
        End();
        UIManager.GetInstance().UnloadUnusedAssets();
	}
	#endregion
	#region Input
	public void OnTouchInput()
	{
		// Raises the label from the 0.8 hint alpha to full when the player touches the input.
		chatUIInput.label.alpha = 1.0f;
	}
	#endregion
	#region Update
	/// <summary>
	/// Runs every frame. The isLoading_ guard turns it into a poll: pull, wait for the reply, wait
	/// the interval, then pull again on the next frame. Polling starts on the first frame after
	/// Init clears the flag.
	/// </summary>
	public void Update()
	{
		//實作每隔一段時間載入新訊息
		if(isLoading_)
		{
			return;
		}
		isLoading_ = true;
		PullChat();
	}
	#region pull
	/// <summary>
	/// 下載聊天訊息
	/// </summary>
	public void PullChat()
	{
		SocketNetCommand command = new SocketNetCommand(this, (short) 23200, PullSuccess, PullFail);
		// The pull is sent as non-blocking and skips the global handler; only PullSuccess or
		// PullFail react to it.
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
			// The manager merges the new messages first; the per-type list read next then holds
			// them with their read flag still unset.
			ChatManager.GetInstance().Load(jsonData.Get("chat"));
			List<ChatInfo> chatData = ChatManager.GetInstance().GetData(currentType_);
			//加入尚未讀取的訊息，最多保留ChatMaxCount個
			foreach(ChatInfo chat in chatData)
			{
				if(!chat.IsRead())
				{
					currentIndex_--;
					chat.SetRead();
					chatContentData_.Add(ChatContentListItemController.Create(chat, string.Format(CHAT_CONTENT_NAME_FORMAT, currentIndex_), chatContentTable.gameObject));
					// The oldest shown item is dropped once the count passes a positive
					// ChatMaxCount. With a cap of 50, adding the 51st item ends and removes item
					// 0. A cap of 0 or less keeps every item.
					if(chatContentData_.Count > GlobalConfigManager.ChatMaxCount && GlobalConfigManager.ChatMaxCount > 0)
					{
						ChatContentListItemController remove = chatContentData_[0];
						remove.End();
						chatContentData_.RemoveAt(0);
					}
				}
			}
			// repositionNow asks the table to lay out its children again.
			chatContentTable.repositionNow = true;
			RefreshChatters();
			System.GC.Collect();
		}
		// Both success and failure reach FinishPullChat, so isLoading_ is always cleared after the
		// delay and polling continues after an error.
		FinishPullChat();
	}
	/// <summary>
	/// 下載失敗
	/// </summary>
	/// <param name="jsonData">回傳資料</param>
	private void PullFail(JsonValue jsonData)
	{
		FinishPullChat();
	}
	/// <summary>
	/// 完成讀取最新聊天訊息(檢查更新後無任何更新的動作)
	/// </summary>
	public void FinishPullChat()
	{
		StartCoroutine(FinishPullChatCallback());
	}
	public IEnumerator FinishPullChatCallback()
	{
		// The interval is LOAD_TIME_STEP (5 seconds) unless ChatLoadTimeInterval is positive: a
		// config value of 0 gives 5 seconds, a value of 10 gives 10 seconds.
		int timeInterval = LOAD_TIME_STEP;
		if(GlobalConfigManager.ChatLoadTimeInterval > 0)
		{
			timeInterval = GlobalConfigManager.ChatLoadTimeInterval;
		}
		Debug.Log("[ChatController] Time interval: " + timeInterval);
		yield return new WaitForSeconds(timeInterval);
		isLoading_ = false;
	}
	#endregion
	#endregion
}

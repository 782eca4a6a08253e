/*
 * One guide step parsed from JSON. Init copies every field once, and the getters and Is…Action
 * predicates let callers test what kind of step it is. Values are stored as read and never
 * validated. The event id has more than one use in this document: a delay in seconds for
 * GuideDelayController and a command for GuideEventHandler.
 */
using MiniJson;

public class GuideItem
{
	/// <summary>
	/// Values match the integer "action" field in the JSON. An integer with no member still casts
	/// without error but matches no predicate.
	/// </summary>
	public enum GuideAction
	{ 
		ActionTalk			= 0,
		ActionTouch			= 1,
		ActionDrag			= 2,
		ActionDelay			= 3,
		ActionSpeedUp		= 50,
		ActionCollectCoin	= 51,
		ActionSelectCabin	= 52,
		ActionGetRewardForTranscript = 98,
		ActionGetReward 	= 99,
		ActionAutoRunCMD	= 100,
		ActionPause			= 101,
		ActionPlay			= 102,
		ActionWaitNet		= 103,
		ActionWaitNetSuccess	= 104,
		ActionCloseAllWin	= 998,
		ActionRelocateCamera		= 999,
		ActionPlayBattle			= 1000,
		ActionFinishNewPlayerGuide	= 1001,
	}

	/// <summary>
	/// Members are numbered 0 to 3 in order. Init casts the JSON "direction" integer directly, so
	/// other numbers are kept unchecked.
	/// </summary>
	public enum IndicatorDirection
	{
		LeftUp = 0,
		RightUp,
		RightDown,
		LeftDown,
	}

	private int			id_;
	private int			level_;
	private GuideAction action_;
	private string 		desc_;
	private float 		aPointX_;
	private float		aPointY_;
	private float		bPointX_;
	private float		bPointY_;
	private int			eventId_;
	private IndicatorDirection direction_;
	private int			transactionId_;

	/// <summary>
	/// Every key is read unconditionally, so the JSON object must supply all eleven.
	/// </summary>
	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetInt();
		level_ = jsonData.Get("level").GetInt();
		action_ = (GuideAction)jsonData.Get("action").GetInt();
		// desc_ is stored unescaped but untranslated; GetLocalDesc uses it as a language key.
		desc_ = MiniJson.JsonUtility.UnEscapeJavascriptString(jsonData.Get("desc").GetString());
		aPointX_ = jsonData.Get("aPointX").GetFloat();
		aPointY_ = jsonData.Get("aPointY").GetFloat();
		bPointX_ = jsonData.Get("bPointX").GetFloat();
		bPointY_ = jsonData.Get("bPointY").GetFloat();
		eventId_ = jsonData.Get("eventId").GetInt();
		direction_ = (IndicatorDirection)jsonData.Get("direction").GetInt();
		transactionId_ = jsonData.Get("transactionId").GetInt();
	}

	public int GetID()
	{
		return id_;
	}

	public int GetLevel()
	{
		return level_;
	}

	/// <summary>
	/// Looks up desc_ at call time, so the result follows the language active at that moment.
	/// </summary>
	public string GetLocalDesc()
	{
		return LanguageManager.GetInstance().GetText(desc_);
	}

	public float GetAPointX()
	{
		return aPointX_;
	}
	
	public float GetAPointY()
	{
		return aPointY_;
	}
	
	public float GetBPointX()
	{
		return bPointX_;
	}

	public float GetBPointY()
	{
		return bPointY_;
	}

	public int GetTransactionId()
	{
		return transactionId_;
	}

	/// <summary>
	/// True for touch, speed-up, select-cabin and collect-coin steps (values 1, 50, 52 and 51).
	/// Talk, drag and every other action give false.
	/// </summary>
	public bool IsClick()
	{
		return IsTouchAction() || IsSpeedUpAction() || IsSelectCabinAction() || IsCollectCoinAction();
	}
	
	public bool IsTalkAction()
	{
		return action_ == GuideAction.ActionTalk; 
	}

	public bool IsTouchAction()
	{
		return action_ == GuideAction.ActionTouch; 
	}
	
	public bool IsDragAction()
	{
		return action_ == GuideAction.ActionDrag;
	}
	
	public bool IsGetRewardAction()
	{
		return action_ == GuideAction.ActionGetReward;
	}

	public bool IsSpeedUpAction()
	{
		return action_ == GuideAction.ActionSpeedUp;
	}
	
	public bool IsSelectCabinAction()
	{
		return action_ == GuideAction.ActionSelectCabin;
	}
	
	public bool IsCollectCoinAction()
	{
		return action_ == GuideAction.ActionCollectCoin;
	}
	
	public bool IsGetRewardForTranscriptAction()
	{
		return action_ == GuideAction.ActionGetRewardForTranscript;
	}
	
	public bool IsAutoRunCMDAction()
	{
		return action_ == GuideAction.ActionAutoRunCMD;
	}
	
	public bool IsPauseAction()
	{
		return action_ == GuideAction.ActionPause;
	}
	
	public bool IsPlayAction()
	{
		return action_ == GuideAction.ActionPlay;
	}
	
	public bool IsWaitNetAction()
	{
		return action_ == GuideAction.ActionWaitNet;
	}
	
	public bool IsWaitNetSuccessAction()
	{
		return action_ == GuideAction.ActionWaitNetSuccess;
	}

	public bool IsDelayAction()
	{
		return action_ == GuideAction.ActionDelay;
	}

	public bool IsCloseAllWinAction()
	{
		return action_ == GuideAction.ActionCloseAllWin;
	}

	public bool IsRelocateCameraAction()
	{
		return action_ == GuideAction.ActionRelocateCamera;
	}


	public bool IsPlayBattleAction()
	{
		return action_ == GuideAction.ActionPlayBattle;
	}

	public bool IsFinishNewPlayerGuideAction()
	{
		return action_ == GuideAction.ActionFinishNewPlayerGuide;
	}
	
	public IndicatorDirection GetDirection()
	{
		return direction_;
	}
	
	public int GetEventId()
	{
		return eventId_;
	}
}

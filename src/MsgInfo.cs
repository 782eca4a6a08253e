/*
 * Wraps one JSON message. Init reads its integer type and keeps the whole object, and the Is
 * methods classify it for MessageManager's dialog and tip queues. GetContent builds the tip text
 * according to the type.
 */
using UnityEngine;

public class MsgInfo {

	public enum MsgType {
		System = 0,
		ArenaInfo = 1,
		ArenaReward = 2,
		BuyMoney = 3,
		Friend = 4,
		Society = 6,
		HornMsg = 101,
		LevelUp = 10000,
		AppRate = 10001,
	}

	protected MsgType type_;
	protected MiniJson.JsonValue data_;

	public MsgInfo(){
	}	

	public void Init(MiniJson.JsonValue jsonData){
		// Any integer casts to MsgType, even one that has no named member.
		type_ = (MsgType)jsonData.Get("type").GetInt();
		data_ = jsonData;
	}

	public string GetContent() {
		string content = string.Empty;

		switch (type_) {
		case MsgType.ArenaInfo:
			string rank;
			// Ranks above 1000 are capped for display, so 1500 shows as "1000+" and 37 shows as
			// "37".
			if(data_.Get("targetRank").GetInt() > 1000) {
				rank = "1000+";
			} else {
				rank = data_.Get("targetRank").GetInt().ToString();
			}
			content = string.Format(LanguageManager.GetInstance().GetText("dialog_tip_message_arena_info_notify"), data_.Get("battleName").GetString(), rank);
			break;
		case MsgType.ArenaReward:
			content = LanguageManager.GetInstance().GetText("dialog_tip_message_arena_reward_notify");
			break;
		// System, horn and any other type read their text from the "msg" field.
		default:
			content = data_.Get("msg").GetString();
			break;
		}
		return content;
	}

	public bool IsDialog() {
		// Friend and Society fall in neither this group nor the tip group.
		return type_ == MsgType.LevelUp || type_ == MsgType.BuyMoney || type_ == MsgType.AppRate;
	}

	public bool IsTip() {
		return type_ == MsgType.ArenaInfo || type_ == MsgType.ArenaReward || type_ == MsgType.System || type_ == MsgType.HornMsg;
	}

	public bool IsLevelUp() {
		return MsgType.LevelUp == type_;
	}

	public bool IsBuyMoney() {
		return MsgType.BuyMoney == type_;
	}

	public bool IsAppRate() {
		return MsgType.AppRate == type_;
	}

	public bool IsHornMsg() {
		return MsgType.HornMsg == type_;
	}

	public MiniJson.JsonValue GetData() {
		return data_;
	}
}

/*
 * Holds one chapter territory from a server entry: its chapter id, whether its reward was
 * received, and the members listed as lords. It also holds a reward that is built separately from
 * an occupy reward config; GetReward returns null until SetReward runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocietyTerritoryInfo {
	private int chapterId_;
	private bool isReceived_;
	private List<SocietyLordInfo> lordInfos_ = new List<SocietyLordInfo>();
	private RewardInfo rewardInfo_;

	public void Init(MiniJson.JsonValue json) {
		chapterId_ = json.Get("chapterId").GetInt();		
		// Any positive "received" value counts as received.
		isReceived_ = (json.Get("received").GetInt() > 0)? true : false;
		// Members are replaced only when the key is present, so a null members field keeps the
		// earlier list on a repeated Init.
		if (!json.Get("members").IsNull()) {
			lordInfos_.Clear();
			MiniJson.JsonValue membersJson = json.Get("members");
			for (int i = 0; i < membersJson.GetLength(); i++) {
				SocietyLordInfo info = new SocietyLordInfo();
				info.Init(membersJson.Get(i));
				lordInfos_.Add(info);
			}
		}
	}
	
	public void SetReward(OccupyRewardConfig rewardConfig) {
		rewardInfo_ = new RewardInfo();
		rewardInfo_.InitWithConfig(rewardConfig.GetRewardInfoJson());
	}
	
	//returns
	public int GetChapterId() {
		return chapterId_;
	}
	
	public bool IsReceived() {
		return isReceived_;
	}
	
	public void SetReceived(bool isReceived) {
		isReceived_ = isReceived;
	}
	
	public RewardInfo GetReward() {
		return rewardInfo_;
	}
	
	public List<SocietyLordInfo> GetMembers() {
		return lordInfos_;
	}
}

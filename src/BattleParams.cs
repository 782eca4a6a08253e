/*
 * Carries what one battle needs: its source type, the server battle data, the result, and the
 * story, elite story, star or boss it belongs to. The constructor takes the win flag from the data
 * and marks guide, occupation video, budo log and cross-server log battles as videos. The Is
 * methods answer from battleSourceType_, and GetRoundCount with a type picks a turn count from
 * GlobalConfigManager, reading the story set by SetStory for story battles.
 */
using UnityEngine;
using MiniJson;

[System.Serializable]
public class BattleParams {

    public BattleSourceType battleSourceType_;

    // only for battle log
	public bool isVideo_;
	
	public bool isRevert_;

	public JsonValue leaderJson_;

	public JsonValue battleData_;

	public bool isWin_;

	public bool isEliteStory_;

	public bool isLastAttackWin_;

	public bool isLastGame_;
	
	// only for battle data
	
	public bool isFirstField_ = true;
	
	private Story story_;
	private EliteStory eliteStory_;
	
	private StarConfig star_;

	private string bossId_ = string.Empty;

	private int turnTotalCount_;
	
	public BattleParams(BattleSourceType battleSourceType, JsonValue battleDataJson){
		battleSourceType_ = battleSourceType;
		battleData_ = battleDataJson;

		// The data must not be null; isWin is stored as an integer, and any value above zero
		// counts as a win.
		isWin_ = battleData_.Get("isWin").GetInt()>0?true:false;
		
		// Source types not listed here keep isVideo_ false.
		switch(battleSourceType_){
		case BattleSourceType.guide:
		case BattleSourceType.occupyVideo:
		case BattleSourceType.budoMyGameLog:
		case BattleSourceType.gvgLog:// 跨服战斗视频
			isVideo_ = true;
			break;
		}
	}
	
	public void SetStory(Story story){
		story_ = story;
	}
	
	/// <summary>
	/// The elite overload also sets isEliteStory_, which moves IsInPureStory and GetRoundCount to
	/// the elite branch; the plain Story overload never clears that flag.
	/// </summary>
	public void SetStory(EliteStory eliteStroy){
		eliteStory_ = eliteStroy;
		isEliteStory_ = true;
	}
	
	public Story GetStory(){
		return story_;
	}
	
	public EliteStory GetEliteStory(){
		return eliteStory_;
	}
	
	public BattleSourceType GetBattleType() {
		return battleSourceType_;
	}
	
	/// <summary>
	/// The elite story wins when both are set; -1 means neither was set.
	/// </summary>
	public int GetChapterId(){
		if(eliteStory_!=null){
			return eliteStory_.GetChapterId();
		}
		if(story_!=null){
			return story_.GetChapterId();
		}
		return -1;
	}
	
	public void SetStar(StarConfig star){
		star_ = star;
	}
	
	public StarConfig GetStar(){
		return star_;
	}

	/// <summary>
	/// Resets the per-battle flags for a new battle; isWin_ and isLastGame_ keep their values.
	/// </summary>
	public void NewBattle(){
		isFirstField_ = true;
		isLastAttackWin_ = false;
		isLastAttackWin_ = false;
	}

	public bool IsInStory(){
		return battleSourceType_ == BattleSourceType.story;
	}

	public bool IsInGVG(){
		return battleSourceType_==BattleSourceType.gvgLog;
	}

	/// <summary>
	/// Boss status comes only from a non-empty id, so SetBoss with null or "" clears it.
	/// </summary>
	public bool IsBoss(){
		return !string.IsNullOrEmpty(bossId_);
	}
	
	public void SetBoss(string bossId){
		bossId_ = bossId;
	}
	
	public string GetBoss(){
		return bossId_;
	}
	
	public bool IsInPureStory(){
		return battleSourceType_ == BattleSourceType.story && !isEliteStory_;
	}

	public bool IsGuide(){
		return battleSourceType_==BattleSourceType.guide;
	}

	public bool IsTreasure(){
		return battleSourceType_==BattleSourceType.treasure;
	}

	public bool IsShowLeaderInfo(){
		return (battleSourceType_==BattleSourceType.story || battleSourceType_==BattleSourceType.occupy || battleSourceType_==BattleSourceType.occupyVideo);
	}
	
	public bool IsInStar(){
		return battleSourceType_ == BattleSourceType.star;
	}

    public bool IsShowFameInfo()
    {
        return battleSourceType_ == BattleSourceType.arena;
    }

	public bool IsInEndlessSea(){
		return battleSourceType_==BattleSourceType.endSea;
	}

	public void SetRoundCount(int val){
		turnTotalCount_ = val;
	}
	
	public int GetRoundCount(){
		return turnTotalCount_;
	}

    /// <summary>
    /// Battles the player has already passed get the short turn count, and current or later ones
    /// get the skip count; e.g. story 12 while the player is on story 15 gives
    /// TurnsOfBattleAtShort. Elite stories compare chapter ids and endless sea compares the current
    /// floor with the player's record the same way; unlisted types give 0. The matching Story or
    /// EliteStory must be set, or the call throws, and the result is not stored for
    /// GetRoundCount().
    /// </summary>
    public int GetRoundCount(BattleSourceType battleSourceType)
    {
        Debug.Log("battleSourceType-----------------:"+battleSourceType);
        int roundCount = 0;
        switch (battleSourceType)
        {
            case BattleSourceType.story:
                if (isEliteStory_)
                {
                    if (eliteStory_.GetChapterId() < PlayerInfo.GetInstance().GetEliteChapterId())
                    {
                        roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                    }
                    else
                    {
                        roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                    }
                }else
                {
                    if (story_.GetStoryId() < PlayerInfo.GetInstance().GetStoryId())
                    {
                        roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                    }else
                    {
                        roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                    }
                }
                break;
            case BattleSourceType.rob:
                roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                break;
            case BattleSourceType.arena:
                roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                break;
            case BattleSourceType.friend:
                roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                break;
            case BattleSourceType.treasure:
                roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                break;
            case BattleSourceType.occupy:
                roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                break;
            case BattleSourceType.budoChallenge:
                roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                break;
            case BattleSourceType.star:
                roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                break;
            case BattleSourceType.endSea:
                Debug.Log("endSea----------------------------------------endSea");
                if (EndlessSeaManager.GetInstance().GetCurFloor() < EndlessSeaManager.GetInstance().GetMyRecordNum())
                {
                    roundCount = GlobalConfigManager.TurnsOfBattleAtShort;
                }else
                {
                    roundCount = GlobalConfigManager.TurnsOfBattleSkip;
                }
                break;
            default:
                break;
        }
        return roundCount;
    }
}

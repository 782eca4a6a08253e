/*
 * Holds one side of a logged battle. LoadBase fills the match-wide fields from the top-level log
 * entry. LoadPerson then sets that side's name and area, and it overrides the win flag only when
 * the side's own isWin is present.
 */
using System;
using MiniJson;

public class GVGSocietyItemInfo
{
	private JsonValue rewardInfo_;
	private string areaName_;
	private long timeStamp_;
	
	private long logId_;
	
	private string name_;

    private bool roleType_;
	
	private int cup_;
	
	private int stage_;
	
	private int group_;
	
	private bool isWinner_;

	private bool isReceive_;
	
	public void LoadPerson (JsonValue json)
	{
		name_ = json.Get ("name").GetString ();
		areaName_ = json.Get ("areaName").GetString ();
		// A null isWin keeps the value LoadBase set.
		isWinner_ = !json.Get ("isWin").IsNull () ? json.Get ("isWin").GetInt () > 0 : isWinner_;
	}
	
	public void LoadBase (JsonValue json)
	{
		timeStamp_ = json.Get ("currentTime").GetLong ();
		
		cup_ = json.Get ("session").GetInt ();

		// A worldGvgType of "2" becomes "Stage_2" and is parsed into BudoStage. Enum.Parse throws
		// if no such member exists.
		stage_ = (int)Enum.Parse(typeof(BudoStage), "Stage_" + json.Get ("worldGvgType").GetString ());
		
		group_ = json.Get ("groupNum").GetInt ();
		// isAttack and isWin are integers, and any positive value means true.
		roleType_ = json.Get ("isAttack").GetInt () > 0;
		isWinner_ = json.Get ("isWin").GetInt () > 0;
		isReceive_ = json.Get ("hasGetReward").GetBoolean ();
		logId_ = json.Get ("log").GetLong ();
		
	}
	
	public string AreaName {
		get {
			return areaName_;
		}
		set {
			areaName_ = value;
		}
	}
	
	public long TimeStamp {
		get {
			return timeStamp_;
		}
		set {
			timeStamp_ = value;
		}
	}
	
	public long LogId {
		get {
			return logId_;
		}
		set {
			logId_ = value;
		}
	}
	
	public string Name {
		get {
			return name_;
		}
		set {
			name_ = value;
		}
	}
	
	public bool RoleType {
		get {
			return roleType_;
		}
		set {
			roleType_ = value;
		}
	}

	public int Cup{
		get {
			return cup_;
		}
		set {
			cup_ = value;
		}
	}

	public int Stage{
		get {
			return stage_;
		}
		set {
			stage_ = value;
		}
	}

	public int Group{
		get {
			return group_;
		}
		set {
			group_ = value;
		}
	}

	public bool IsWinner{
		get {
			return isWinner_;
		}
		set {
            isWinner_ = value;
		}
	}

	public bool IsReceive{
		get {
			return isReceive_;
		}
		set {
			isReceive_ = value;
		}
	}
}

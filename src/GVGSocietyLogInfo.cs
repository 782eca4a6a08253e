/*
 * Pairs the player's and the enemy's sides of one logged battle with its rewards.
 */
using MiniJson;

public class GVGSocietyLogInfo
{
	
	private GVGSocietyItemInfo enemy_ = new GVGSocietyItemInfo ();
	
	private GVGSocietyItemInfo myself_ = new GVGSocietyItemInfo ();
	
	private RewardInfo rewards_ = new RewardInfo ();
	
	public void Load (JsonValue json)
	{
		myself_.LoadBase (json);
		myself_.LoadPerson (json.Get ("myself"));
		enemy_.LoadBase (json);
		enemy_.LoadPerson (json.Get ("enemy"));
		// Both sides read the same top-level isAttack and isWin, so the enemy's values are flipped
		// afterwards. This also flips any isWin read from "enemy".
		enemy_.IsWinner = ! enemy_.IsWinner;
		enemy_.RoleType = !enemy_.RoleType;
		rewards_.Init (json);
	}
	
	public GVGSocietyItemInfo Enemy {
		get {
			return enemy_;
		}
		set {
			enemy_ = value;
		}
	}
	
	public GVGSocietyItemInfo Myself {
		get {
			return myself_;
		}
		set {
			myself_ = value;
		}
	}
	
	public RewardInfo Rewards {
		get {
			return rewards_;
		}
		set {
			rewards_ = value;
		}
	}
}

/// <summary>
/// Holds one match-log entry: my side, the enemy side and its rewards. Load fills both sides from
/// the same top-level fields plus their own "myself" or "enemy" object. It then negates the enemy's
/// IsWinner and RoleType so the enemy ends with the opposite of the loaded values. Rewards come
/// from the top level.
/// </summary>
public class BudoMyGameLogInfo
{
    BudoItemInfo enemy_ = new BudoItemInfo();
    BudoItemInfo myself_ = new BudoItemInfo();
    RewardInfo rewards_ = new RewardInfo();

    public void Load(MiniJson.JsonValue json)
    {
        myself_.LoadBase(json);
        myself_.LoadPerson(json.Get("myself"));
        enemy_.LoadBase(json);
        enemy_.LoadPerson(json.Get("enemy"));

        enemy_.IsWinner = !enemy_.IsWinner;
        enemy_.RoleType = !enemy_.RoleType;
        rewards_.Init(json);
    }

    public BudoItemInfo Enemy
    {
        get
        {
            return enemy_;
        }
        set
        {
            enemy_ = value;
        }
    }

    public BudoItemInfo Myself
    {
        get
        {
            return myself_;
        }
        set
        {
            myself_ = value;
        }
    }

    public RewardInfo Rewards
    {
        get
        {
            return rewards_;
        }
        set
        {
            rewards_ = value;
        }
    }
}

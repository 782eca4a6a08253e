using MiniJson;

public class StarEnemy : AbilityInfo
{
	private int enemyId_;
	private int starId_;
	private int star_;

	public override void Init(JsonValue enemyJson)
	{
		base.Init(enemyJson);
		enemyId_ = enemyJson.Get("enemyId").GetInt();
		starId_ = enemyJson.Get("starId").GetInt();
		star_ = enemyJson.Get("star").GetInt();
	}

	public int GetEnemyId()
	{
		return enemyId_;
	}

	public int GetStarId()
	{
		return starId_;
	}

	// The language key of the name: the text before the first '#'. Callers look it up.
	public string GetLocalName()
	{
		string[] key = name_.Split(new char[] { '#' });
		return key[0];
	}

	// At least 1, since the star count picks a star prefab and a quality colour.
	public override int GetStar()
	{
		if (star_ <= 0)
		{
			return 1;
		}
		return star_;
	}
}

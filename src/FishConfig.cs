/*
 * Holds the settings of one fish kind, which Init reads from a single JSON object: id, score, and
 * the generate, caught and treasure rates.
 */
using MiniJson;

public class FishConfig
{
	public int id_;
	public int score_;
	public float genRate_;
	public float caughtRate_;
	public float treasureRate_;

	public void Init(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		score_ = json.Get("score").GetInt();
		genRate_ = json.Get("genRate").GetFloat();
		caughtRate_ = json.Get("caughtRate").GetFloat();
		treasureRate_ = json.Get("treasureRate").GetFloat();
	}
}

using MiniJson;

// One nobility rank of the nobility config; its name is the language text position_index_<level>.
public class NobilityInfo
{
	private int level_;

	public void Init(JsonValue json)
	{
		level_ = json.Get("level").GetInt();
	}

	public int GetLevel()
	{
		return level_;
	}

	public string GetLocalName()
	{
		return LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactNobility(level_));
	}
}

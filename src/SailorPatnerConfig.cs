using System.Collections.Generic;
using MiniJson;

public class SailorPatnerConfig
{
	public int id_;
	public string name_;
	public int addRate_;
	public List<int> members_ = new List<int>();

	public void Init(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		name_ = json.Get("name").GetString();
		addRate_ = json.Get("addRate").GetInt();

		// The member icons may arrive as an array or as a string holding one.
		JsonValue membersJson = JsonUtility.ToObjectFromJS(json.Get("members").GetString());
		JsonUtility.CopyJsonToIntList(membersJson, members_);
	}
}

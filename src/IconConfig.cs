/*
 * Adds a needSailor flag to requirement config parsing.
 */
using MiniJson;

public class IconConfig : RequireConfig
{
	public bool needSailor_;

	public override void Init(JsonValue requireJson)
	{
		base.Init(requireJson);
		// Positive values give true; zero or negative give false.
		needSailor_ = requireJson.Get("needSailor").GetInt() > 0 ? true : false;
	}
}

/// <summary>
/// Serializable record pairing a numeric id with an equip id and texture path.
/// </summary>
[System.Serializable]
public class SailPartType
{
	public int id_;
	public string equipId_;
	public string texturePath_;
}

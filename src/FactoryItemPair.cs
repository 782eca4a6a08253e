/// <summary>
/// A serializable record that pairs a number id and a string id with a model path.
/// </summary>
[System.Serializable]
public class FactoryItemPair
{
	public int id;
	public string sid;
	public string modelPath;
}

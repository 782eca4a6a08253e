/// <summary>
/// Serializable record pairing a cabin id and level with a model name and path.
/// </summary>
[System.Serializable]
public class CabinModelPair
{
	public int id;
	public int level;
	public string modelName;
	public string modelPath;
}

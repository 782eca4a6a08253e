/// <summary>
/// Serializable record linking an id, a level and a cloth flag to a model path.
/// </summary>
[System.Serializable]
public class ShipModelPair
{
	public int id;
	public int level;
	public bool isCloth;
	public string modelPath;
}

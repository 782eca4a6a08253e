/// <summary>
/// Serializable pair of an integer id and a model resource path.
/// </summary>
[System.Serializable]
public class SailorModelPair
{
	public int id;
	public string modelPath;
}

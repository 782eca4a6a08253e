/// <summary>
/// Names one Vector3 axis, passed with a value to NGUIUtility.GetRefineVec.
/// </summary>
public enum Vector3Flag
{
	x,
	y,
	z,
}

/// <summary>
/// Linear(2, 6, 0.25) is 3; a t outside 0..1 extrapolates.
/// </summary>
public static class Interpolation
{
	public static float Linear(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}

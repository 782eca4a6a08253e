/// <summary>
/// Each value is copied from the KnapsackType member of the same name.
/// </summary>
public enum MetallElementType
{
	MetallAir = (int)KnapsackType.MetallAir,
	MetallFire = (int)KnapsackType.MetallFire,
	MetallWater = (int)KnapsackType.MetallWater,
	MetallSoil = (int)KnapsackType.MetallSoil,
}

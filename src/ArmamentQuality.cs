/// <summary>
/// Quality tiers White to Gold run 1 to 5; Invalid is 0.
/// </summary>
public enum ArmamentQuality
{
	Invalid = 0,
	White = 1,
	Green = 2,
	Blue = 3,
	Purple = 4,
	Gold = 5,
}

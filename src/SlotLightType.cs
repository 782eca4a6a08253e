/// <summary>
/// Two slot light kinds: shine is 0 and loop is 1.
/// </summary>
public enum SlotLightType
{
	shine,
	loop,
}

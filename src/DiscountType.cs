/// <summary>
/// Declares one member, AdvancedReinforce, fixed at the value 11.
/// </summary>
public enum DiscountType
{
	AdvancedReinforce = 11,
}

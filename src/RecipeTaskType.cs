/// <summary>
/// Recipe task kinds with fixed, non-consecutive values 2, 3 and 5.
/// </summary>
public enum RecipeTaskType
{
	ShipSkillMaxLevel = 2,
	ArmamentReinforceTo = 3,
	PetLvMax = 5,
}

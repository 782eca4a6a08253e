/// <summary>
/// Exposes one RecipeTaskType value as a constant under the nested TaskType class.
/// </summary>
public class RecipeTaskConfig
{
	public static class TaskType
	{
		public const RecipeTaskType ShipSkillMaxLevel = RecipeTaskType.ShipSkillMaxLevel;
	}
}

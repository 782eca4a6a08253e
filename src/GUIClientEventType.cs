/// <summary>
/// One event, FIGHT_CHANGED, whose value is CommandNumber.pet_fight.
/// </summary>
public enum GUIClientEventType
{
	FIGHT_CHANGED = CommandNumber.pet_fight,
}

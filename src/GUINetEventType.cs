/// <summary>
/// Pet success events, each valued as the matching CommandNumber pet command.
/// </summary>
public enum GUINetEventType
{
	HATCH_PET_SUCCESS = CommandNumber.pet_hatch,
	FEED_PET_SUCCESS = CommandNumber.pet_feed,
	UPGRADE_PET_SUCCESS = CommandNumber.pet_upgrade,
	FREE_PET_SUCCESS = CommandNumber.pet_free,
	REFRESH_PET_SKILL_SUCCESS = CommandNumber.pet_refresh_skill,
}

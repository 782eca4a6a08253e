/// <summary>
/// Pet skill event ids, each taken from the matching CommandNumber value.
/// </summary>
public enum EventTypeEnum
{
	PetRefreshSkill = CommandNumber.pet_refresh_skill,
	PetLearnSkill = CommandNumber.pet_learn_skill,
	PetAddSkillSlot = CommandNumber.pet_add_skill_slot,
}

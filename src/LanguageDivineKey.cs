/// <summary>
/// Eight keys numbered 0 to 7 in order; null_key is 0.
/// </summary>
public enum LanguageDivineKey
{
	null_key,
	divine_attack_btn,
	divine_attr_add,
	divine_check_index,
	divine_lock_level,
	divine_lock_success,
	divine_progress_desc,
	divine_reward_info
}

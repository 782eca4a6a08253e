/// <summary>
/// Eight keys numbered 0 to 7 in declaration order.
/// </summary>
public enum LanguageMetallKey
{
	null_key,
	metall_choose_bagitem,
	metall_choose_comp,
	metall_choose_element,
	metall_comp_success,
	metall_no_enough_element,
	metall_no_target_recipe,
	metall_target_mount_no_empty
}

/// <summary>
/// Thirteen keys numbered 0 to 12 in declaration order, with null_key as 0, so a
/// default-initialized value of this type is null_key.
/// </summary>
public enum LanguageFriendSocialKey
{
	null_key,
	friend_social_fetch_friend_error,
	friend_social_help_ta_fee_dialog,
	friend_social_help_ta_tip,
	friend_social_log_system_enemy,
	friend_social_no_coin_stolen_tip,
	friend_social_no_help_ta_count,
	friend_social_no_permit_buy,
	friend_social_no_store,
	friend_social_self_visit_warning,
	friend_social_steal_coin_tip,
	friend_social_tribute_help_state_fail,
	friend_social_player_name
}

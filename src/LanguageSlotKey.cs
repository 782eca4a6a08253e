/// <summary>
/// Four keys numbered 0 to 3; null_key is 0.
/// </summary>
public enum LanguageSlotKey
{
	null_key,
	slot_dialog_no_reward,
	slot_exchange_no_enough_score,
	slot_cost_coin
}

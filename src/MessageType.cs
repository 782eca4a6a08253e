public enum MessageType
{
	CS_BUDO_CHALLENGE = 24005,
	// The same request as the log fetch of BudoMyGameItem.
	CS_BUDO_RECORD = 24009,
	CS_BUDO_BET = 24010,
	CS_BUDO_AWARD = 24011,
}

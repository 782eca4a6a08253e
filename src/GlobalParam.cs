/// <summary>
/// Defines integer identifiers for discount categories, numbered 0 through 18 without gaps or
/// duplicates, so a new category fits next at 19.
/// </summary>
public class GlobalParam
{
	/// <summary>
	/// These are compile-time constants, so referencing assemblies embed the numbers themselves,
	/// and any renumbering requires rebuilding every assembly that uses them.
	/// </summary>
	public const int DISCOUNT_SAILOR_SKILL         = 0;
	public const int DISCOUNT_PP_BUY               = 1;
	public const int DISCOUNT_STORE                = 2;
	public const int DISCOUNT_BAR_ADVANCED         = 3;
	public const int DISCOUNT_SAILOR_UPGRADE       = 4;
	public const int DISCOUNT_ROB_RECOVER          = 5;
	public const int DISCOUNT_CONVOY_RECOVER       = 6;
	public const int DISCOUNT_ARENA_BUY            = 7;
	public const int DISCOUNT_SLOT_EXCHANGE        = 8;
	public const int DISCOUNT_CLOTH_BUY            = 9;
	public const int DISCOUNT_UNLOCK_PET_SKILL     = 10;
	public const int DISCOUNT_ADVANCE_SHIP_STEP_UP = 11;
	public const int DISCOUNT_BUDO_EXCHANGE        = 12;
	public const int DISCOUNT_EQUIP_STRENGTH       = 13;
	public const int DISCOUNT_MAZE                 = 14;
	public const int DISCOUNT_UP_CABIN_COIN        = 15;
	public const int DISCOUNT_GVG_SIGN_UP_COIN     = 16;
	public const int DISCOUNT_ARTIFACT_COST_COIN   = 17;
	public const int DISCOUNT_STORY_ADD_EXP        = 18;
}

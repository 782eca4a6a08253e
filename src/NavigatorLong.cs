/// <summary>
/// Twelve ids for buttons and armament cabins, numbered 0 to 11 in order.
/// </summary>
public enum NavigatorLong
{
	StoryButtonDisplay,
	StoryButton,
	PlayerInfoButton,
	TaskButton,
	SkillButton,
	ArenaButton,
	TranscriptButton,
	FirstArmamentCabin,
	SecondArmamentDeckOneCabin,
	SecondArmamentDeckTwoCabin,
	SecondArmamentDeckThreeCabin,
	ThirdArmamentCabin,
}

/// <summary>
/// Three node states, numbered 0 to 2: fight, locked and cleared.
/// </summary>
public enum DivineMapNodeType
{
	fight = 0,
	locked = 1,
	cleared = 2,
}

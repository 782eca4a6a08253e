// The names MazeControlPanel broadcasts.
public class EventMazeKey
{
	/// <summary>
	/// Each value is spelled exactly as its constant name.
	/// </summary>
	public const string CLICK_EVENT_LEFT = "CLICK_EVENT_LEFT";
	public const string CLICK_EVENT_RIGHT = "CLICK_EVENT_RIGHT";
	/// <summary>
	/// Forward has two events, one sent when it is pressed and one when it is released.
	/// </summary>
	public const string PRESSED_EVENT_FORWARD = "PRESSED_EVENT_FORWARD";
	public const string UNPRESSED_EVENT_FORWARD = "UNPRESSED_EVENT_FORWARD";
	public const string ITEM_SPRAY_PAINT_EVENT = "ITEM_SPRAY_PAINT_EVENT";
}

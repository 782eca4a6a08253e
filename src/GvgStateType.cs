/// <summary>
/// States of gvg: none, open, apply, game, over, cancel and blank.
/// </summary>
public enum GvgStateType
{
	none,
	open,
	apply,
	game,
	over,
	cancel,
	blank,
}

/// <summary>
/// Four animation name strings, each constant equal to its own name.
/// </summary>
public class AnimationKeyMaze
{
	public const string stand = "stand";
	public const string walk = "walk";
	public const string happy = "happy";
	public const string laugh = "laugh";
}

/// <summary>
/// Three codes; ok is first, so it is the default value.
/// </summary>
public enum UpgradePermitCode
{
	ok,
	countLimit,
	levelLimit,
}

/// <summary>
/// Page ids for NavigatorManager.OpenPage; Arena to Fame take 0 to 3.
/// </summary>
public enum NavigatorPage
{
	Arena,
	Rob,
	Friend,
	Fame,
	EndlessSea = 31000,
	Fish = 100000,
	Budo = 320000,
}

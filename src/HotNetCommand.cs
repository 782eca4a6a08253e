public enum HotNetCommand
{
	// The same request as NetProtocol.KTRequestFireSailor.
	FireSailor = 21207,
	ExpelSailor = 21217,
}

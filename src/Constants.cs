public class Constants
{
	public class NetCommand
	{
		// The same requests as SocietyManager's join agree and refuse.
		public enum SocietyCmd
		{
			OpenSocietyJoin = 23305,
			CloseSocietyJoin = 23306,
		}
	}
}

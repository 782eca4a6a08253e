/// <summary>
/// Social log kinds numbered 1 to 4: helpTA, buy, steal and like.
/// </summary>
public enum FriendSocialLogType
{
	helpTA = 1,
	buy = 2,
	steal = 3,
	like = 4,
}

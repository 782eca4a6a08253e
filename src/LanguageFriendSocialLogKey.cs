/// <summary>
/// null_key is 0; the explicit 1 to 4 equal the implicit numbering.
/// </summary>
public enum LanguageFriendSocialLogKey
{
	null_key,
	friend_social_log_helpTA = 1,
	friend_social_log_buy = 2,
	friend_social_log_steal = 3,
	friend_social_log_like = 4
}

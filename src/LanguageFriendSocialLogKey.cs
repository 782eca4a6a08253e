public enum LanguageFriendSocialLogKey
{
	null_key
}

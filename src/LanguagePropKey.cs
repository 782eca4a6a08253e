/// <summary>
/// A single key, null_key, with the value 0.
/// </summary>
public enum LanguagePropKey
{
	null_key
}

/// <summary>
/// Two keys: null_key is 0, the dialog one 1.
/// </summary>
public enum LanguageTitlesKey
{
	null_key,
	dialog_user_battleinfo_panel_name
}

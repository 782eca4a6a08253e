/*
 * Singleton that holds the text table and the random-name lists. FetchLanguage picks the language
 * from GamePlatform when an instance exists, else from PlatformMetaData, and turns it into a
 * suffix. InitConfig then loads texts by that suffix, so it must run after FetchLanguage or the
 * English default suffix is used. GetText and GetRandomName only read what InitConfig filled, and
 * Clear empties it all.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class LanguageManager
{
	// The text table: a synced config named LANGUAGE_CONFIG + suffix, or else the bundled setting
	// of that name, or else the bundled English one.
	private const string LANGUAGE_CONFIG = "Language";
	private const string DEFAULT_SUFFIX = "_en";
	private const string CONFIG_ROOT = "root";
	private const string RANDOM_NAME = "randomName";

	private static LanguageManager instance_;

	private SystemLanguage language_ = SystemLanguage.English;
	private string suffix_ = DEFAULT_SUFFIX;
	private Dictionary<string, string> texts_ = new Dictionary<string, string>();
	private List<string> firstNames_ = new List<string>();
	private List<string> lastNames_ = new List<string>();

	public static LanguageManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new LanguageManager();
		}
		return instance_;
	}

	public void FetchLanguage()
	{
		if (GamePlatform.GetInstance() != null)
		{
			language_ = GamePlatform.GetInstance().GetLanguage();
		}
		else
		{
			language_ = PlatformMetaData.Instance.GetLanguage();
		}
		// Only Chinese, Russian and Turkish get their own suffix; German, for one, falls back to
		// "_en".
		suffix_ = ToSuffix(language_);
	}

	public void InitConfig()
	{
		JsonValue json = HTUtility.LoadJsonConfig(LANGUAGE_CONFIG + suffix_);
		// Each fallback is judged by whether "root" is an object; if even the English setting
		// lacks it, root is JsonNull and the table stays empty.
		if (!json.Get(CONFIG_ROOT).IsObject())
		{
			json = HTUtility.LoadJsonSetting(LANGUAGE_CONFIG + suffix_);
		}
		if (!json.Get(CONFIG_ROOT).IsObject())
		{
			json = HTUtility.LoadJsonSetting(LANGUAGE_CONFIG + DEFAULT_SUFFIX);
		}

		// Cleared before filling so keys of a language loaded earlier do not linger.
		texts_.Clear();
		JsonValue root = json.Get(CONFIG_ROOT);
		foreach (string key in root.GetKeys())
		{
			// Non-string values go through GetString, so 5 becomes "5" and an object becomes its
			// JSON text.
			texts_[key] = root.Get(key).GetString();
		}

		JsonValue names = json.Get(RANDOM_NAME);
		if (names.IsObject())
		{
			// The name lists are reset only when randomName is an object; otherwise earlier names
			// are kept.
			firstNames_.Clear();
			lastNames_.Clear();
			JsonValue first = names.Get("first");
			for (int i = 0; i < first.GetLength(); ++i)
			{
				firstNames_.Add(first.Get(i).GetString());
			}
			JsonValue last = names.Get("last");
			for (int i = 0; i < last.GetLength(); ++i)
			{
				lastNames_.Add(last.Get(i).GetString());
			}
		}
	}

	public void Clear()
	{
		texts_.Clear();
		firstNames_.Clear();
		lastNames_.Clear();
	}

	// A key with no text gives the key itself.
	public string GetText(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		string text;
		if (texts_.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	public string GetFBShareText(string key)
	{
		return GetText(key);
	}

	public string GetLanguage()
	{
		// Drops the leading underscore: "_ru" gives "ru".
		return suffix_.Substring(1);
	}

	public string GetLanguageSuffix()
	{
		return suffix_;
	}

	public bool IsChinese()
	{
		// Reads the platform language, not the suffix.
		return language_ == SystemLanguage.Chinese;
	}

	public string GetRandomName()
	{
		// The integer Random.Range excludes its upper bound, so the index stays in 0..Count-1; an
		// empty list adds "".
		string first = firstNames_.Count > 0 ? firstNames_[Random.Range(0, firstNames_.Count)] : string.Empty;
		string last = lastNames_.Count > 0 ? lastNames_[Random.Range(0, lastNames_.Count)] : string.Empty;
		return first + last;
	}

	private static string ToSuffix(SystemLanguage language)
	{
		switch (language)
		{
		case SystemLanguage.Chinese:
			return "_cn";
		case SystemLanguage.Russian:
			return "_ru";
		case SystemLanguage.Turkish:
			return "_tr";
		}
		return DEFAULT_SUFFIX;
	}
}

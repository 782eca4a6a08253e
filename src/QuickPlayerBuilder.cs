using System;
using UnityEngine;

public class QuickPlayerBuilder
{
	private const string QUICK_PLAYER_ID_KEY = "quick_player_id";
	private const string TEMP_NAME_PREFIX = "Guest";

	private string id_;

	public QuickPlayerBuilder()
	{
		id_ = PlayerPrefs.GetString(QUICK_PLAYER_ID_KEY, string.Empty);
		// The guest id is made once on this device and kept, so quick play always returns to the
		// same account.
		if (string.IsNullOrEmpty(id_))
		{
			id_ = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(QUICK_PLAYER_ID_KEY, id_);
			PlayerPrefs.Save();
		}
	}

	public string GetID()
	{
		return id_;
	}

	public string GetTempName()
	{
		return TEMP_NAME_PREFIX + id_.Substring(0, 6);
	}
}

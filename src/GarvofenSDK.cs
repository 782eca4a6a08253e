/*
 * Holds a lazily created single instance that maps event keys to token strings. GetInstance builds
 * the instance and fills the map with Init on first use. GetMetaData looks up a key. Example:
 * GetMetaData("120") returns "EVENT_TOKEN_120_GEMS". Any key not in the map returns an empty
 * string rather than throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarvofenSDK
{
	private static GarvofenSDK instance;
	private Dictionary<string, string> metaData = new Dictionary<string, string> ();
	public const string ADJUST_EVENT_PURCHASE_120_GEMS = "120";
	public const string ADJUST_EVENT_PURCHASE_315_GEMS = "315";
	public const string ADJUST_EVENT_PURCHASE_560_GEMS = "560";
	public const string ADJUST_EVENT_PURCHASE_1145_GEMS = "1145";
	public const string ADJUST_EVENT_PURCHASE_2405_GEMS = "2405";
	public const string ADJUST_EVENT_PURCHASE_3530_GEMS = "3530";
	public const string ADJUST_EVENT_TUTORIAL_COMPLETION = "ADJUST_EVENT_PURCHASE_3530_GEMS";
	
	private GarvofenSDK ()
	{
	}
	
	public static GarvofenSDK GetInstance ()
	{
		if (instance == null) {
			instance = new GarvofenSDK ();
			// Init runs once here when the instance is first created. Calling it again writes the
			// same entries over by key.
			instance.Init ();
		}
		return instance;
	}
	
	public void Init ()
	{
		metaData [ADJUST_EVENT_PURCHASE_120_GEMS] = "EVENT_TOKEN_120_GEMS";
		metaData [ADJUST_EVENT_PURCHASE_315_GEMS] = "EVENT_TOKEN_315_GEMS";
		metaData [ADJUST_EVENT_PURCHASE_560_GEMS] = "EVENT_TOKEN_560_GEMS";
		metaData [ADJUST_EVENT_PURCHASE_1145_GEMS] = "EVENT_TOKEN_1145_GEMS";
		metaData [ADJUST_EVENT_PURCHASE_2405_GEMS] = "EVENT_TOKEN_2405_GEMS";
		metaData [ADJUST_EVENT_PURCHASE_3530_GEMS] = "EVENT_TOKEN_3530_GEMS";
		metaData [ADJUST_EVENT_TUTORIAL_COMPLETION] = "EVENT_TOKEN_TUTORIAL_COMPLETION";
	}
	
	public string GetMetaData (string key)
	{
		if (metaData.ContainsKey (key)) {
			return metaData [key];
		}
		return string.Empty;
	}
}

/*
 * Holds recipe task event name strings; each value equals its field name.
 */
using UnityEngine;

public class RecipeTaskEvent
{
	public static string RecipeTaskEvent_INIT = "RecipeTaskEvent_INIT";
	public static string RecipeTaskEvent_UPDATE = "RecipeTaskEvent_UPDATE";
}

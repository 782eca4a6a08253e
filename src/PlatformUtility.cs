/*
 * Makes a new random GUID, written as 32 hex digits without hyphens.
 */
using System;

public class PlatformUtility
{
	public static string GenerateGUID()
	{
		return Guid.NewGuid().ToString("N");
	}
}

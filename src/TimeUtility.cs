public static class TimeUtility
{
	private const long MINUTE = 60;
	private const long HOUR = 60 * MINUTE;
	private const long DAY = 24 * HOUR;

	// How long ago time was, both in seconds: "just now", then minutes, hours and days.
	public static string GetTimeInfoText(long time, long now)
	{
		long passed = now - time;
		if (passed < MINUTE)
		{
			return LanguageManager.GetInstance().GetText("time_info_just_now");
		}
		if (passed < HOUR)
		{
			return string.Format(LanguageManager.GetInstance().GetText("time_info_minutes_ago"), passed / MINUTE);
		}
		if (passed < DAY)
		{
			return string.Format(LanguageManager.GetInstance().GetText("time_info_hours_ago"), passed / HOUR);
		}
		return string.Format(LanguageManager.GetInstance().GetText("time_info_days_ago"), passed / DAY);
	}
}
